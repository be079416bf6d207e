namespace CalveTor.UI.Module.Analysis.Table
{
    /// <summary>
    /// Values start at 0, so default(ColumnMode) is TextColumn.
    /// </summary>
    public enum ColumnMode
    {
        TextColumn,
        CheckBoxColumn,
        ComboxColumn,
        ButtonColumn,
        TextBoxColumn,
        NumberColumn,
        BlockTreeColumn,
        TreeColumn,
        MoreButtonColumn,
        MoreButtonBorderColumn,
        ComboxBorderColumn,
        NumberBorerColumn
    }
}
