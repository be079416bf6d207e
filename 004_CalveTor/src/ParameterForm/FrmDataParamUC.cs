/*
 * Stacks one parameter editor per visible ParamterObject into a single-column table, one row each,
 * and sizes the table and this control to fit. The editors come from
 * ParameterFormSize.GetFrmWithSize, and the list and UnitCodeItem passed to InitParamFrmSetting
 * are kept in the two properties.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using CalveTor.Global;
using CalveTor.CommData;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;


namespace CalveTor.ParameterForm
{
    public partial class FrmDataParamUC : UserControl
    {
        private List<ParamterObject> currentList;
        private UnitCodeItem unitCodeItem;
        public FrmDataParamUC()
        {
            InitializeComponent();
        }

        public FrmDataParamUC(List<ParamterObject> li)
        {
            InitializeComponent();
        }

        public List<ParamterObject> CurrentList
        {
            get
            {
                return this.currentList;
            }
            set
            {
                this.currentList = value;
            }
        }

        public UnitCodeItem UnitCodeItem
        {
            get
            {
                return this.unitCodeItem;
            }
            set
            {
                this.unitCodeItem = value;
            }
        }

        /// <summary>
        /// 用于数据还原，初始化表格
        /// </summary>
        public void InitParamFrmSetting(List<ParamterObject> list, UnitCodeItem _unitCodeItem, bool isBatchEdit)
        {
            // The list must be non-null, because a foreach over a null list throws.
            currentList = list;

            unitCodeItem = _unitCodeItem;

            // Layout is suspended while the rows are rebuilt, so the table is not laid out again
            // after every Add.
            emPanelControl1.SuspendLayout();
            SuspendLayout();

            tlpCtls.SuspendLayout();
            tlpCtls.Controls.Clear();
            tlpCtls.RowCount = 1;
            tlpCtls.RowStyles.Clear();

            // xh is the 1-based number of the next row; hidden parameters and null editors do not
            // advance it.
            int xh = 1;
            int height = 0; //tlp高
            int width = 0;
            foreach (ParamterObject po in currentList)
            {
                if (po.IsHide)
                {
                    continue;
                }
                tlpCtls.RowCount = xh;
                BaseUserControl userCtl = ParameterFormSize.GetFrmWithSize(po, isBatchEdit);
                if (userCtl == null)
                {
                    continue;
                }

                if (width < userCtl.Size.Width)
                    width = userCtl.Size.Width;
                height += userCtl.Size.Height;

                userCtl.Dock = DockStyle.Fill;
                // Each row gets an absolute height equal to its editor's height. For example,
                // editors of 37 and 97 pixels give rows of 37 and 97, a table height of 134 and a
                // control height of 184.
                tlpCtls.RowStyles.Add(new RowStyle(SizeType.Absolute, userCtl.Height));
                tlpCtls.Controls.Add(userCtl, 0, xh - 1);
                xh++;
            }

            // After the loop, RowCount is one more than the number of rows filled.
            tlpCtls.RowCount = xh;
            tlpCtls.Height = height;

            this.Height = emPanelControl1.Height = height + 50;

            tlpCtls.ResumeLayout();
            emPanelControl1.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
