/*
 * Provides enums for tree sort order, checkbox state, hit-test position and selection mode.
 */
using System;

namespace CalveTor.UI.Module.Analysis.Tree
{
    public enum ESortType
    {
        Asc,
        Des
    }

    public enum ECheckType
    {
        UnChecked,
        Checked,
        SemiChecked
    }

    public enum EPosition
    {
        ExpandButton,
        CheckBox,
        Node,
        Text,
        ExtraButton,
        /// <summary>
        /// None is last at 5 rather than 0, so a default EPosition is ExpandButton.
        /// </summary>
        None
    }

    public enum ESelectMode
    {
        Single,
        Multi,
    }
}
