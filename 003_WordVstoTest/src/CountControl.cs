/*
 * Label that shows how many associations the shared BookmarkDataCore instance holds and how many
 * of them are confirmed.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WordVstoTest.Entity;

namespace WordVstoTest
{
    /// <summary>
    /// 统计视图的计数：当前文档的关联总数和已确认数
    /// </summary>
    public class CountControl : UserControl
    {
        private Label lblNum;

        public CountControl()
        {
            lblNum = new Label();
            lblNum.Dock = DockStyle.Fill;
            lblNum.TextAlign = ContentAlignment.MiddleLeft;
            lblNum.Font = new Font("微软雅黑", 10.5f);
            Controls.Add(lblNum);
        }

        /// <summary>
        /// 按当前文档的关联刷新计数
        /// </summary>
        public void SetNum()
        {
            // Nothing refreshes the label on its own: it stays empty until SetNum is first called,
            // and callers call it again after the list changes.
            var all = BookmarkDataCore.GetInstance().AllAssociation;
            // Only items whose AssociateState is SUCCESS count, so 5 items with 2 SUCCESS read 关联
            // 5 项，已确认 2 项.
            int done = all.Count(item => item.AssociateState == AssociateState.SUCCESS);
            lblNum.Text = "关联 " + all.Count + " 项，已确认 " + done + " 项";
        }
    }
}
