/*
 * Declares the Office enumerations and the button click delegate this program uses; each carries a
 * TypeIdentifier so it matches the Office type of the same name.
 */
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{

    /// <summary>
    /// Members take implicit values from 0, so Left is 0 and Floating is 4; reordering them would
    /// change the numbers sent to COM.
    /// </summary>
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoCTPDockPosition")]
    public enum MsoCTPDockPosition
    {
        msoCTPDockPositionLeft,
        msoCTPDockPositionTop,
        msoCTPDockPositionRight,
        msoCTPDockPositionBottom,
        msoCTPDockPositionFloating
    }

    /// <summary>
    /// This enumeration is also numbered from 0, with None through NoVertical taking the values 0
    /// to 3.
    /// </summary>
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoCTPDockPositionRestrict")]
    public enum MsoCTPDockPositionRestrict
    {
        msoCTPDockPositionRestrictNone,
        msoCTPDockPositionRestrictNoChange,
        msoCTPDockPositionRestrictNoHorizontal,
        msoCTPDockPositionRestrictNoVertical
    }

    /// <summary>
    /// Values are implicit and sequential: msoControlCustom is 0, msoControlButton is 1 and
    /// msoControlPopup is 10, so inserting a member shifts every later value.
    /// </summary>
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoControlType")]
    public enum MsoControlType
    {
        msoControlCustom,
        msoControlButton,
        msoControlEdit,
        msoControlDropdown,
        msoControlComboBox,
        msoControlButtonDropdown,
        msoControlSplitDropdown,
        msoControlOCXDropdown,
        msoControlGenericDropdown,
        msoControlGraphicDropdown,
        msoControlPopup,
        msoControlGraphicPopup,
        msoControlButtonPopup,
        msoControlSplitButtonPopup,
        msoControlSplitButtonMRUPopup,
        msoControlLabel,
        msoControlExpandingGrid,
        msoControlSplitExpandingGrid,
        msoControlGrid,
        msoControlGauge,
        msoControlGraphicCombo,
        msoControlPane,
        msoControlActiveX,
        msoControlSpinner,
        msoControlLabelEx,
        msoControlWorkPane,
        msoControlAutoCompleteCombo
    }

    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.MsoTriState")]
    public enum MsoTriState
    {
        /// <summary>
        /// msoTrue is -1, matching the COM VARIANT_BOOL true, while msoCTrue is 1.
        /// </summary>
        msoTrue = -1,
        msoFalse = 0,
        msoCTrue = 1,
        msoTriStateToggle = -3,
        msoTriStateMixed = -2
    }

    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core.RibbonControlSize")]
    public enum RibbonControlSize
    {
        RibbonControlSizeRegular,
        RibbonControlSizeLarge
    }

    /// <summary>
    /// CancelDefault is passed by reference, so a handler can write back a value that the caller
    /// reads after the event.
    /// </summary>
    [TypeIdentifier("2df8d04c-5bfa-101b-bde5-00aa0044de52", "Microsoft.Office.Core._CommandBarButtonEvents_ClickEventHandler")]
    public delegate void _CommandBarButtonEvents_ClickEventHandler([In][MarshalAs(UnmanagedType.Interface)] CommandBarButton Ctrl, [In][Out] ref bool CancelDefault);
}
