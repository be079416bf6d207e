/*
 * Provides a modal parameter dialog. InitParamFrmSetting places a FrmDataParamUCNew editor in the
 * scrollable top panel and a ConfirmFrmNew bar in the bottom panel, then sizes the form to fit.
 * Confirming, by button or Enter, calls SaveMulParamters, which can cache the edited values and
 * expands multi-period parameters into MultiReportList, FirstDayMultiReportList and
 * MultiTimeInterval; DialogResult is set to OK and the form closed only when that call succeeds.
 * Cancel or Esc closes the form without that step. While an IndicatorEntity is assigned, the form
 * listens on the event bus for "ReferenceParamInfo" and unregisters when the shell form closes.
 */
using CalveTor.CommData;
using EmAppBase;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;
using CalveTor.UI.Base;
using CalveTor.UI.Module;
using CalveTor.UI.Module.Parameter;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{
    public class DataParamFrmNew : EMBaseForm
    {
        /// <summary>
        /// Holds the negative cursor offset within the dragged control, captured on a left
        /// MouseDown and applied during MouseMove.
        /// </summary>
        public Point mouseOffset;
        public FrmDataParamUCNew mainCtl;
        private IndicatorEntity _indicatorEntity;
        private const int WM_KEYDOWN = 0x100;//KEYDOWN

        #region 成员变量

        public System.Windows.Forms.Panel pnlBottom;
        public System.Windows.Forms.Panel pnlTop;
        public Boolean isMouseDown = false;
        /// <summary>
        /// The parameters being edited; they are kept from the previous call when
        /// InitParamFrmSetting receives null.
        /// </summary>
        public List<ParamterObject> CurrentList = null;
        /// <summary>
        /// 保存多个日期的参数列表
        /// </summary>
        public List<ParamterObject> MultiReportList = null;
        /// <summary>
        /// Holds one object per integer in the "start-end" range of each type-312 parameter, and is
        /// rebuilt on each confirm.
        /// </summary>
        public List<ParamterObject> MultiTimeInterval = null;
        /// <summary>
        /// 保存多个季末日期参数列表
        /// </summary>
        public List<ParamterObject> FirstDayMultiReportList = null;

        /// <summary>
        /// Mirrors chkSave, which starts checked, and decides whether confirming writes the values
        /// to the parameter cache.
        /// </summary>
        public bool BlnSaveParamter = true;

        public UnitCodeItem CurrentUnitCodeItem = null;

        private System.ComponentModel.IContainer components = null;

        #endregion 成员变量
        /// <summary>
        /// Subscribes to the shell's FormClosed so that the event-bus registration made in the
        /// IndicatorEntity setter is undone when the window closes.
        /// </summary>
        public DataParamFrmNew()
        {
            InitializeComponent();

            this.Style = EMBaseFormStyle.UC1;

            CommonControlFun.SetBaseUserControlBackColor(this);
            ((Form)base.Shell).FormClosed += Shell_FormClosed;
            this.ShowInTaskbar = false;
        }

        public IndicatorEntity IndicatorEntity 
        { 
            get 
            { 
                return _indicatorEntity; 
            }
            set
            {
                _indicatorEntity = value;

                // Registration happens only for a non-null entity, because
                // SetReferenceParamInfoState writes to that entity.
                if (_indicatorEntity != null)
                    EventBus.GetInstance().Register("ReferenceParamInfo", SetReferenceParamInfoState);
            }
        }

        private void Shell_FormClosed(object sender, FormClosedEventArgs e)
        {             
            EventBus.GetInstance().UnRegister("ReferenceParamInfo", SetReferenceParamInfoState);         
        }

        /// <summary>
        /// Event-bus callback; the payload must be a boxed bool, otherwise the cast throws.
        /// </summary>
        public void SetReferenceParamInfoState(object isTrue)
        {
           IndicatorEntity.IsReferenceIndicator= (bool)isTrue;
        }

        //初始化要设置的参数
        public void InitParamFrmSetting(List<ParamterObject> list, UnitCodeItem _unitCodeItem, bool isBatchEdit, string pos, ParameterManagerNew.ParamIn param = ParameterManagerNew.ParamIn.Tree, List<ReferenceParamInfo> referenceParamInfoList = null, bool isShowReleaseDate = false)
        {
            if (list != null)
                CurrentList = list;

            if (_unitCodeItem != null)
                CurrentUnitCodeItem = _unitCodeItem;

            SuspendLayout();

            int offsetHeight = 0;
            mainCtl = new FrmDataParamUCNew();
            // When pos has a value, the overload that takes pos is tried first; any exception from
            // it is swallowed and the overload without pos is called instead.
            if (pos == null)
                mainCtl.InitParamFrmSetting(CurrentList, CurrentUnitCodeItem, isBatchEdit, param, referenceParamInfoList, isShowReleaseDate);
            else
            {
                try
                {
                    mainCtl.InitParamFrmSetting(CurrentList, CurrentUnitCodeItem, isBatchEdit, pos, param, referenceParamInfoList, isShowReleaseDate);
                }
                catch
                {
                    mainCtl.InitParamFrmSetting(CurrentList, CurrentUnitCodeItem, isBatchEdit, param, referenceParamInfoList, isShowReleaseDate);
                }
            }
            mainCtl.Location = new Point(0, 0);
            offsetHeight += mainCtl.Size.Height;

            pnlTop.Size = mainCtl.Size;
            pnlTop.Controls.Add(mainCtl);
            int offsetWidth = 0;

            //Bottom
            ConfirmFrmNew confirmCtl = ParameterFormSizeNew.GetConfirmFrm();
            confirmCtl.Dock = DockStyle.Fill;

            // Save goes through SaveMulParamters, close only closes the form, and the check box
            // keeps BlnSaveParamter in sync.
            confirmCtl.OnCloseParameter += new EventHandler(confirmCtl_OnCloseParameter);
            confirmCtl.OnSaveParameter += new EventHandler(confirmCtl_OnSaveParameter);
            confirmCtl.chkSave.CheckedChanged += new EventHandler(chkSave_CheckedChanged);

            offsetHeight += confirmCtl.Size.Height;
            
            // The form height is capped at three quarters of the working area's height. In that
            // case pnlTop scrolls, since it has AutoScroll, and 18 DPI-scaled units are added to
            // the width. Example: a working area 1000 high caps at 750, so an editor of 800 plus a
            // bar of 36 gives 750 and the extra width, while 700 plus 36 stays at 736.
            if (offsetHeight > Screen.GetWorkingArea(this).Height * 3 / 4)
            {
                offsetHeight = Screen.GetWorkingArea(this).Height * 3 / 4;
                offsetWidth = 18;
            }
            pnlBottom.Controls.Add(confirmCtl);
            // Adds 35 DPI-scaled units for the bottom panel, which gets the same height; the width
            // adds 6 more scaled units beyond the editor.
            this.Height = offsetHeight + DPIHelper.Instance.GetDPIValue(35);
            this.Width = mainCtl.Width + DPIHelper.Instance.GetDPIValue(offsetWidth) + DPIHelper.Instance.GetDPIValue(6);
            pnlBottom.Height = DPIHelper.Instance.GetDPIValue(35);
            ResumeLayout();
            PerformLayout();
        }

        //初始化要设置的参数
        public static FrmDataParamUCNew InitParamFrmSettingForSpecail(List<ParamterObject> list, UnitCodeItem _unitCodeItem, bool isBatchEdit, string pos, ParameterManagerNew.ParamIn param = ParameterManagerNew.ParamIn.Tree, List<ReferenceParamInfo> referenceParamInfoList = null, bool isShowReleaseDate = false)
        {         
             
            // Builds a standalone editor with no dialog or confirm bar. Unlike InitParamFrmSetting
            // it has no fallback, so an exception from the pos overload propagates.
            FrmDataParamUCNew ctl = new FrmDataParamUCNew();
            if (pos == null) ctl.InitParamFrmSetting(list, _unitCodeItem, isBatchEdit, param, referenceParamInfoList, isShowReleaseDate);
            else ctl.InitParamFrmSetting(list, _unitCodeItem, isBatchEdit, pos, param, referenceParamInfoList, isShowReleaseDate);
            ctl.Location = new Point(0, 0);

            return ctl;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter saves unless the focused control is a FocusState whose FocusState flag is
            // true, which leaves Enter to that control. The key is still passed to the base
            // afterwards.
            if (keyData == Keys.Return)
            {
                Control focusctl = CommonControlFun.GetFocusedControl();
                FocusState fs = focusctl as FocusState;
                if (fs == null || !fs.FocusState)
                {
                    confirmCtl_OnSaveParameter(null, null);
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        void chkSave_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox chk = sender as CheckBox;
            this.BlnSaveParamter = chk.Checked;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Esc closes the form without setting DialogResult to OK; returning true marks the key
            // as handled.
            if (msg.Msg == WM_KEYDOWN)          //处理键盘按下的消息
            {
                if (keyData == Keys.Escape)      //处理Esc键
                {
                    this.Close();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        void confirmCtl_OnSaveParameter(object sender, EventArgs e)
        {
            var paraMtersList = CurrentList;
            // Fresh lists on each attempt stop results from an earlier failed confirm from piling
            // up. If SaveMulParamters returns false, the dialog stays open.
            MultiTimeInterval = new List<ParamterObject>();
            MultiReportList = new List<ParamterObject>();
            FirstDayMultiReportList = new List<ParamterObject>();
            if (SaveMulParamters(CurrentList, BlnSaveParamter, mainCtl, MultiTimeInterval, MultiReportList, FirstDayMultiReportList))
            {
                DialogResult = DialogResult.OK;
                this.Close();
            }
        }

        /// <summary>
        /// Validates the parameter list and expands it into the three output lists, which must not
        /// be null. It shows a warning and returns false at the first quarter-type parameter that
        /// has no quarter chosen, and returns true for a null or empty list.
        /// </summary>
        public static bool SaveMulParamters(List<ParamterObject> list, bool blnSaveParamter, FrmDataParamUCNew mainCtl, List<ParamterObject> multiTimeInterval, List<ParamterObject> multiReportList, List<ParamterObject> firstDayMultiReportList)
        {
            // Quarter copies are staged in these local lists and appended to the outputs only
            // after every parameter has passed, so an early return leaves multiReportList and
            // firstDayMultiReportList empty. Type-312 copies, by contrast, go straight into
            // multiTimeInterval.
            List<ParamterObject> quaterParams = null;
            List<ParamterObject> firstQuaterParams = null;
            // Caching runs before the checks below, so the cache is already updated even when
            // validation later returns false.
            if (blnSaveParamter)
            {
                //保存定制指标值到本地
                CommonControlFun.UpdateCacheParamterObject(mainCtl.CurrentList);//保存编辑参数到内存变量
                CommonControlFun.SaveParameteCaches();
            }
            //存储多选日期列表数据
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    ParamterObject paramterObject = list[i];

                    // Expands the parameter into one copy per year from BeginYear to EndYear and
                    // per selected quarter, year by year; a year that cannot be parsed becomes the
                    // current year. Example: begin Y, end Y+1 and quarters One and Four give Y Q1,
                    // Y Q4, Y+1 Q1, Y+1 Q4. A begin year after the end year yields no copies and
                    // no warning.
                    if (paramterObject.DefaultValue != null && paramterObject.DefaultValue is ReportDateItem) //季度参数=》参数ID=12
                    {
                        ReportDateItem refItem = paramterObject.DefaultValue as ReportDateItem;
                        if (refItem.ReportQuarterDate == null || refItem.ReportQuarterDate.Length == 0)
                        {
                            IApp app = ServiceHelper.GetService<IApp>();
                            app.ShowMessageBox("提示", "至少选择一个报告期", MessageBoxButtonType.OK, MessageBoxFormType.WarningOk);
                            return false;
                        }
                        if (quaterParams == null)
                        {
                            quaterParams = new List<ParamterObject>();
                        }
                        //拆成多个参数,根据起始年份等拆分           
                        int year = DateTime.Now.Year;
                        int endYear = DateTime.Now.Year;
                        if (!int.TryParse(refItem.BeginYear, out year)) year = DateTime.Now.Year;
                        if (!int.TryParse(refItem.EndYear, out endYear)) endYear = DateTime.Now.Year;
                        for (int j = year; j <= endYear; j++)
                        {

                            for (int k = 0; k < refItem.ReportQuarterDate.Length; k++)
                            {
                                ParamterObject obj = new ParamterObject();
                                obj.Description = paramterObject.Description;
                                obj.Name = paramterObject.Name;
                                obj.ParaType = paramterObject.ParaType;
                                obj.Sign = paramterObject.Sign;
                                obj.Type = paramterObject.Type;
                                obj.IndicatorNo = paramterObject.IndicatorNo;
                                ReportDateByQuarter date = refItem.ReportQuarterDate[k];
                                switch (date)
                                {
                                    case ReportDateByQuarter.QuarterOne:
                                        obj.DefaultValue = TimeParameter.GetYearFirstQuarter(j);
                                        break;
                                    case ReportDateByQuarter.QuarterTwo:
                                        obj.DefaultValue = TimeParameter.GetYearSecondQuarter(j);
                                        break;
                                    case ReportDateByQuarter.QuarterThree:
                                        obj.DefaultValue = TimeParameter.GetYearThirdQuarter(j);
                                        break;
                                    case ReportDateByQuarter.QuarterFour:
                                        obj.DefaultValue = TimeParameter.GetYear(j);
                                        break;
                                }
                                quaterParams.Add(obj);
                            }
                        }
                    }
                    else if (paramterObject.DefaultValue != null && paramterObject.DefaultValue is FirstDaayReportDataItem)
                    {
                        // Requires a current year and at least one quarter. Each copy's value is
                        // that year string followed by the quarter digit; for example, CurrentYear
                        // "X" with quarter Three gives "X3".
                        FirstDaayReportDataItem firstQuaterDate = paramterObject.DefaultValue as FirstDaayReportDataItem;

                        if (string.IsNullOrEmpty(firstQuaterDate.CurrentYear) || firstQuaterDate.ReportQuarterDate == null || firstQuaterDate.ReportQuarterDate.Count == 0)
                        {
                            IApp app = ServiceHelper.GetService<IApp>();
                            app.ShowMessageBox("提示", "至少选择一个报告期", MessageBoxButtonType.OK, MessageBoxFormType.WarningOk);
                            return false;
                        }

                        if (firstQuaterParams == null)
                            firstQuaterParams = new List<ParamterObject>();

                        for (int j = 0; j < firstQuaterDate.ReportQuarterDate.Count; j++)
                        {

                            // These copies carry Description, Name, ParaType, Sign and Type, but
                            // not IndicatorNo.
                            ParamterObject obj = new ParamterObject();
                            obj.Description = paramterObject.Description;
                            
                            obj.Name = paramterObject.Name;
                            obj.ParaType = paramterObject.ParaType;
                            obj.Sign = paramterObject.Sign;
                            obj.Type = paramterObject.Type;

                            ReportDateByQuarter date = firstQuaterDate.ReportQuarterDate[j];
                            switch (date)
                            {
                                case ReportDateByQuarter.QuarterOne:
                                    obj.DefaultValue = firstQuaterDate.CurrentYear + "1";
                                    break;
                                case ReportDateByQuarter.QuarterTwo:
                                    obj.DefaultValue = firstQuaterDate.CurrentYear + "2";
                                    break;
                                case ReportDateByQuarter.QuarterThree:
                                    obj.DefaultValue = firstQuaterDate.CurrentYear + "3";
                                    break;
                                case ReportDateByQuarter.QuarterFour:
                                    obj.DefaultValue = firstQuaterDate.CurrentYear + "4";
                                    break;
                            }
                            firstQuaterParams.Add(obj);
                        }
                    }
                    else if (paramterObject.DefaultValue != null && paramterObject.Type == "312")//任意日期多参数UI
                    {
                        // A value of the form "start-end" yields one copy per integer, inclusive
                        // of both ends, and a part that fails to parse counts as 0. Example: "3-5"
                        // gives "3", "4" and "5", while "-5" splits into "" and "5" and so gives 0
                        // through 5. A value without a hyphen adds nothing.
                        string value = paramterObject.DefaultValue.ToString().Trim();
                        if (value.Contains("-"))
                        {
                            string[] array = value.Split('-');
                            if (array.Length > 1)
                            {
                                int start = 0;
                                int end = 0;
                                int.TryParse(array[0], out start);
                                int.TryParse(array[1], out end);

                                for (int j = start; j <= end; j++)
                                {
                                    ParamterObject obj = new ParamterObject();
                                    obj.DefaultValue = j.ToString();
                                    obj.Description = paramterObject.Description;
                                    obj.IsHide = paramterObject.IsHide;
                                    obj.Name = paramterObject.Name;
                                    obj.ParaType = paramterObject.ParaType;
                                    obj.Sign = paramterObject.Sign;
                                    obj.Type = paramterObject.Type;

                                    multiTimeInterval.Add(obj);
                                }

                            }
                        }
                    }
                }
            }

            if (quaterParams != null && quaterParams.Count > 0)
            {
                multiReportList.AddRange(quaterParams);
            }
            if (firstQuaterParams != null && firstQuaterParams.Count > 0)
            {
                firstDayMultiReportList.AddRange(firstQuaterParams);
            }
            return true;
        }

        void confirmCtl_OnCloseParameter(object sender, EventArgs e)
        {
            this.Close();
        }

        #region 拖拽窗体事件

        /// <summary>
        /// A left press records the negative cursor position within the control. MouseMove then
        /// sets the form's location to the screen cursor plus that offset, so the grabbed point
        /// stays under the cursor. Example: a press at (10,5) with the cursor at screen (300,200)
        /// puts the form at (290,195).
        /// </summary>
        private void emGroupControl1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int xOffset;
                int yOffset;
                xOffset = -e.X;
                yOffset = -e.Y;
                this.mouseOffset = new Point(xOffset, yOffset);
                this.isMouseDown = true;
            }

        }

        private void emGroupControl1_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.isMouseDown)//如果鼠标左键按下
            {
                Point mousePosition = Control.MousePosition;//获得鼠标位置
                mousePosition.Offset(this.mouseOffset.X, this.mouseOffset.Y);//设置移动后的位置
                this.Location = mousePosition;
            }
        }

        private void emGroupControl1_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Releasing the left button ends dragging; releasing any other button leaves
                // dragging active.
                this.isMouseDown = false;
            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// pnlBottom is docked to the bottom and pnlTop fills the rest with AutoScroll on, which
        /// InitParamFrmSetting relies on when it caps the height.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBottom = new System.Windows.Forms.Panel();
            this.pnlTop = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // pnlBottom
            // 
            this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlBottom.Location = new System.Drawing.Point(0, 339);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(384, 35);
            this.pnlBottom.TabIndex = 0;
            // 
            // pnlTop
            // 
            this.pnlTop.AutoScroll = true;
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(384, 339);
            this.pnlTop.TabIndex = 1;
            // 
            // DataParamFrmNew
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(384, 374);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlBottom);
            this.DoubleBuffered = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataParamFrmNew";
            this.Text = "参数设置";
            this.ResumeLayout(false);
        }
    }
}
