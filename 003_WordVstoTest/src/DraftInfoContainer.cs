/*
 * Read-only grid with one row per association from the BookmarkDataCore instance, showing its
 * name, link state and file count. ClearTable rebuilds the rows and stores each row's
 * ChoiceAssociationInfoEntity in its Tag. The double-click event and GetSelectRowAssInfo both read
 * the entity back from that Tag, so rows have to be filled through ClearTable for either of them
 * to return an entity.
 */
using System.Windows.Forms;
using WordVstoTest.Entity;

namespace WordVstoTest
{
    /// <summary>
    /// 底稿关联统计表：当前文档的每个关联一行，双击一行跳到它的编辑
    /// </summary>
    public class DraftInfoContainer : UserControl
    {
        public delegate void DoubleClickHandler(ChoiceAssociationInfoEntity cAssInfo);

        /// <summary>
        /// 双击一行
        /// </summary>
        public event DoubleClickHandler DoubleClickEvent;

        private DataGridView gridDraft;

        public DraftInfoContainer()
        {
            gridDraft = new DataGridView();
            gridDraft.Dock = DockStyle.Fill;
            gridDraft.ReadOnly = true;
            gridDraft.AllowUserToAddRows = false;
            gridDraft.AllowUserToDeleteRows = false;
            gridDraft.RowHeadersVisible = false;
            gridDraft.MultiSelect = false;
            gridDraft.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            gridDraft.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            gridDraft.Columns.Add("Name", "名称");
            gridDraft.Columns.Add("State", "状态");
            gridDraft.Columns.Add("Files", "文件数");
            gridDraft.CellDoubleClick += (s, e) =>
            {
                // A double-click on the column header reports RowIndex -1 and is ignored.
                if (e.RowIndex >= 0)
                {
                    // If the row's Tag is not a ChoiceAssociationInfoEntity, the handler receives
                    // null.
                    DoubleClickEvent?.Invoke(gridDraft.Rows[e.RowIndex].Tag as ChoiceAssociationInfoEntity);
                }
            };
            Controls.Add(gridDraft);
        }

        /// <summary>
        /// 清空表格，重新列出当前文档的关联
        /// </summary>
        public void ClearTable()
        {
            gridDraft.Rows.Clear();
            foreach (AssociateEntityItem item in BookmarkDataCore.GetInstance().AllAssociation)
            {
                ChoiceAssociationInfoEntity info = item.ChoiceAssociation;
                // The state column reads the entity's own Associate value, not the item's
                // AssociateState that CountControl counts, and anything other than SUCCESS shows
                // 未关联.
                int row = gridDraft.Rows.Add(info.Name, info.Associate == AssociateState.SUCCESS ? "已关联" : "未关联", info.AssociateFiles.Count);
                gridDraft.Rows[row].Tag = info;
            }
        }

        /// <summary>
        /// 选中行的关联；没有选中行时取第一行，表格为空时为 null
        /// </summary>
        public ChoiceAssociationInfoEntity GetSelectRowAssInfo()
        {
            // CurrentRow is null when no cell is current, and then the first row stands in for it.
            DataGridViewRow row = gridDraft.CurrentRow ?? (gridDraft.Rows.Count > 0 ? gridDraft.Rows[0] : null);
            return row == null ? null : row.Tag as ChoiceAssociationInfoEntity;
        }
    }
}
