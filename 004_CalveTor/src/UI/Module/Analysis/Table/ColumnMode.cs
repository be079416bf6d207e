/*
 * Lists the kinds of cell column a table can use.
 */
namespace CalveTor.UI.Module.Analysis.Table
{
    public enum ColumnMode
    {
        /// <summary>
        /// DataColumn is an alias holding TextColumn's value 0, so the two cannot be told apart at
        /// runtime.
        /// </summary>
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
        NumberBorerColumn,
        ButtonImageTextColumn,
        // 数据列（可排序）即文字列
        DataColumn = TextColumn
    }
}
