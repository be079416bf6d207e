/*
 * Container that only docks one DraftInfoContainer to fill itself; callers reach the grid through
 * the public _DraftInfoContainer field.
 */
using System.Windows.Forms;

namespace WordVstoTest
{
    /// <summary>
    /// 统计视图：承载底稿关联统计表
    /// </summary>
    public class DraftInfoCtrl : UserControl
    {
        /// <summary>
        /// 统计表
        /// </summary>
        public DraftInfoContainer _DraftInfoContainer;

        public DraftInfoCtrl()
        {
            _DraftInfoContainer = new DraftInfoContainer();
            _DraftInfoContainer.Dock = DockStyle.Fill;
            Controls.Add(_DraftInfoContainer);
        }
    }
}
