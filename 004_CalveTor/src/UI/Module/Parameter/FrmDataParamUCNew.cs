using System.Collections.Generic;
using System.Windows.Forms;
using CalveTor.CommData;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.ParameterForm;

namespace CalveTor.UI.Module.Parameter
{
    /// <summary>
    /// Stack of the input controls for an indicator's parameters, one row per visible parameter,
    /// with the unit picker last when the indicator has a unit. The controls edit the parameter
    /// objects of CurrentList in place.
    /// </summary>
    public class FrmDataParamUCNew : UserControl
    {
        private Panel emPanelControl1;
        private TableLayoutPanel tlpCtls;

        public FrmDataParamUCNew()
        {
            emPanelControl1 = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            tlpCtls = new TableLayoutPanel();
            tlpCtls.ColumnCount = 1;
            tlpCtls.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tlpCtls.Location = new System.Drawing.Point(0, 0);
            emPanelControl1.Controls.Add(tlpCtls);
            Controls.Add(emPanelControl1);
            Size = new System.Drawing.Size(450, 168);
            ListControl = new List<BaseUserControl>();
        }

        public List<ParamterObject> CurrentList { get; set; }

        public UnitCodeItem UnitCodeItem { get; set; }

        /// <summary>
        /// The control of each parameter of CurrentList, at the same index; null for a hidden
        /// parameter or one without a control.
        /// </summary>
        public List<BaseUserControl> ListControl { get; private set; }

        /// <summary>
        /// Left margin of the rows, in pixels.
        /// </summary>
        public int NewLeftDpi
        {
            get { return tlpCtls.Left; }
            set { tlpCtls.Left = value; }
        }

        /// <summary>
        /// pos is where the indicator sits; the rows are the same as without it.
        /// </summary>
        public void InitParamFrmSetting(List<ParamterObject> list, UnitCodeItem unitCodeItem, bool isBatchEdit, string pos,
            ParameterManagerNew.ParamIn param, List<ReferenceParamInfo> referenceParamInfoList, bool isShowReleaseDate)
        {
            InitParamFrmSetting(list, unitCodeItem, isBatchEdit, param, referenceParamInfoList, isShowReleaseDate);
        }

        public void InitParamFrmSetting(List<ParamterObject> list, UnitCodeItem unitCodeItem, bool isBatchEdit,
            ParameterManagerNew.ParamIn param, List<ReferenceParamInfo> referenceParamInfoList, bool isShowReleaseDate)
        {
            CurrentList = list;
            UnitCodeItem = unitCodeItem;

            SuspendLayout();
            tlpCtls.SuspendLayout();
            tlpCtls.Controls.Clear();
            tlpCtls.RowStyles.Clear();
            tlpCtls.RowCount = 0;

            List<BaseUserControl> rows = new List<BaseUserControl>();
            ListControl = new List<BaseUserControl>();
            if (CurrentList != null)
            {
                foreach (ParamterObject po in CurrentList)
                {
                    BaseUserControl userCtl = po.IsHide ? null : ParameterFormSizeNew.GetFrmWithSize(po, isBatchEdit, referenceParamInfoList, isShowReleaseDate);
                    ListControl.Add(userCtl);
                    if (userCtl != null)
                        rows.Add(userCtl);
                }
            }
            // Every indicator is given a unit item; only one with a unit type has a unit to pick.
            if (unitCodeItem != null && !string.IsNullOrEmpty(unitCodeItem.UnitType))
            {
                BaseUserControl unitCtl = ParameterFormSizeNew.GetUnitFrm(unitCodeItem);
                if (unitCtl != null)
                    rows.Add(unitCtl);
            }

            int width = 0;
            int height = 0;
            foreach (BaseUserControl userCtl in rows)
            {
                if (width < userCtl.Width)
                    width = userCtl.Width;
                height += userCtl.Height;
                userCtl.Dock = DockStyle.Fill;
                tlpCtls.RowStyles.Add(new RowStyle(SizeType.Absolute, userCtl.Height));
                tlpCtls.Controls.Add(userCtl, 0, tlpCtls.RowCount);
                tlpCtls.RowCount++;
            }
            tlpCtls.Size = new System.Drawing.Size(width, height);
            Size = new System.Drawing.Size(tlpCtls.Left + width, height);

            tlpCtls.ResumeLayout();
            ResumeLayout(false);
        }
    }
}
