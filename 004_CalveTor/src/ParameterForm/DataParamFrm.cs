/*
 * Shows a borderless parameter dialog. InitParamFrmSetting puts a FrmDataParamUC editor in the top
 * panel and a ConfirmFrm button strip in the bottom panel, then sizes the window to stay within
 * two-thirds of the screen's working area. When the strip raises its save event, the handler walks
 * CurrentList and expands some parameters into several copies. Report-period items become one
 * entry per year and quarter, first-disclosure items become one entry per chosen quarter, and a
 * Type "312" range such as "3-5" becomes one entry per integer. The results go to the public
 * fields MultiReportList, FirstDayMutiReportList and MultiTimeInterval, with DialogResult OK.
 * Escape or the strip's close event close the form without touching those lists.
 */
using System.Collections.Generic;
using System;
using System.Drawing;
using System.Windows.Forms;

using EmAppBase;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Entity;

namespace CalveTor.ParameterForm
{
    public class DataParamFrm : BaseForm
    {
        public bool isMouseDown = false;
        public Point mouseOffset;

        /// <summary>
        /// 作为弹出来选择的参数设置框，传进去的参数列表
        /// </summary>
        public List<ParamterObject> CurrentList = null;

        /// <summary>
        /// 弹出来的设置界面，获得的多报告列表
        /// </summary>
        public List<ParamterObject> MultiReportList = null;

        /// <summary>
        /// 弹出来的设置界面，参数为间距的，生成多个参数，获得的间距列表
        /// </summary>
        public List<ParamterObject> MultiTimeInterval = null;

        /// <summary>
        /// 弹出来的设置界面，参数为首次非预报的，生成多个参数，获得的间距列表
        /// </summary>
        public List<ParamterObject> FirstDayMutiReportList = null;

        /// <summary>
        /// 作为弹出来选择的参数设置框
        /// </summary>
        public FrmDataParamUC mainCtl;

        /// <summary>
        /// Unit-code context passed on to the editor control; InitParamFrmSetting replaces it only
        /// when given a non-null item.
        /// </summary>
        public UnitCodeItem CurrentUnitCodeItem = null;

        private System.Windows.Forms.Panel pnlBottom;
        private System.Windows.Forms.Panel pnlTop;
        private System.ComponentModel.IContainer components = null;

        public DataParamFrm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Win32 key-down message id, so Escape is acted on only when the key goes down.
        /// </summary>
        const int WM_KEYDOWN = 0x0100;

        /// <summary>
        /// This runs before the focused child control handles the key, so Escape closes the dialog
        /// even while an editor inside mainCtl has focus. Returning true stops further handling of
        /// Escape. Every other key goes on to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (msg.Msg == WM_KEYDOWN)
            {
                if (keyData == System.Windows.Forms.Keys.Escape)
                {
                    this.Close();
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }


        /// <summary>
        /// 初始化弹出来的参数设置框
        /// </summary>
        public void InitParamFrmSetting(List<ParamterObject> list,UnitCodeItem _unitCodeItem, bool isBatchEdit)
        {
            // A null list or null unit item leaves the earlier value in place, so a call with null
            // reuses the previous CurrentList or CurrentUnitCodeItem.
            if (list != null)
                CurrentList = list;
            if (_unitCodeItem != null)
                CurrentUnitCodeItem = _unitCodeItem;

            // Layout stays suspended while both child controls are added and the form is resized,
            // then resumes in one pass at the end.
            this.SuspendLayout();
            int height = 24;//加上下边框的大小

            mainCtl = new FrmDataParamUC();
            mainCtl.InitParamFrmSetting(CurrentList, this.CurrentUnitCodeItem,isBatchEdit);
            // The editor's height is read after it has built its rows, and it counts toward the
            // window height.
            height += mainCtl.Size.Height;

            // If the window height is capped below the editor's height, AutoScroll lets the editor
            // scroll inside pnlTop.
            mainCtl.AutoScroll = true;
            this.pnlTop.Controls.Add(mainCtl);

            // The button strip comes from ParameterFormSize.GetConfirmFrm and fills pnlBottom; its
            // save and close events drive the two handlers below.
            ConfirmFrm confirmCtl = CommData.ParameterFormSize.GetConfirmFrm();
            confirmCtl.Dock = DockStyle.Fill;

            confirmCtl.OnCloseParameter += new EventHandler(confirmCtl_OnCloseParameter);
            confirmCtl.OnSaveParameter += new EventHandler(confirmCtl_OnSaveParameter);

            height += confirmCtl.Size.Height;
            // Worked height: border 24 + editor 300 + strip 34 = 358, below a cap of 600 on a
            // 900-pixel working area, so the form becomes 378 high. With an 800-pixel editor the
            // sum is 858, cut to 600, and the form becomes 620 because the extra 20 is added after
            // the cap.
            if (height > Screen.GetWorkingArea(this).Height * 2 / 3)
            {
                //高度太过超过屏幕大小 调整
                height = Screen.GetWorkingArea(this).Height * 2 / 3;
            }
            this.pnlBottom.Controls.Add(confirmCtl);

            this.Height = height + 20;

            // Width grows by 20 from its current value, so every call widens the form again and
            // adds another editor and strip to the panels.
            this.Width += 20;
            this.ResumeLayout();
            this.PerformLayout();
        }

        #region 按钮事件

        /// <summary>
        /// 确认按钮事件
        /// </summary>
        private void confirmCtl_OnSaveParameter(object sender, EventArgs e)
        {
            // Checking and expansion happen in one pass over CurrentList, in list order. The first
            // report-period or first-disclosure parameter with nothing chosen shows a prompt and
            // sets DialogResult to None so the dialog stays open. It then returns before
            // MultiReportList or FirstDayMutiReportList is assigned.
            List<ParamterObject> list = this.CurrentList;
            #region 处理多报告

            // These local lists are created only when needed. They are copied to the public fields
            // only after the whole loop finishes and only if they hold at least one entry;
            // otherwise the fields keep what they held before.
            List<ParamterObject> objMultiReportList = null;
            List<ParamterObject> firstDayList = null;
            if (list != null && list.Count > 0)
            {
                //处理多报告参数
                for (int i = 0; i < list.Count; i++)
                {
                    ParamterObject objParam = list[i];
                    // The branches are tested in this order, so a ReportDateItem or
                    // FirstDaayReportDataItem value is never expanded as a "312" range, even when
                    // its Type is "312".
                    if (objParam.DefaultValue != null && objParam.DefaultValue is ReportDateItem)
                    {
                        ReportDateItem reportItem = objParam.DefaultValue as ReportDateItem;
                        // A null or empty quarter array blocks saving for the whole dialog.
                        if (reportItem.ReportQuarterDate == null || reportItem.ReportQuarterDate.Length == 0)
                        {
                            IApp iApp = ServiceHelper.GetService<IApp>();
                            iApp.ShowMessageBox("提示", "至少选择一个报告期", MessageBoxButtonType.Ok, MessageBoxFormType.InformationInfo);
                            this.DialogResult = DialogResult.None;
                            return;
                        }
                        if (objMultiReportList == null)
                        {
                            objMultiReportList = new List<ParamterObject>();
                        }

                        // An unparsable year keeps the current year. An end year below the begin
                        // year yields no entries.
                        int beginYear = DateTime.Now.Year, endYear = DateTime.Now.Year;
                        int parsedYear;
                        if (int.TryParse(reportItem.BeginYear, out parsedYear))
                            beginYear = parsedYear;
                        if (int.TryParse(reportItem.EndYear, out parsedYear))
                            endYear = parsedYear;
                        // Entries are ordered by year first, then by the order of the chosen
                        // quarters. With begin year Y, end year Y+1 and quarters [One, Four], the
                        // list gets Q1 of Y, the year value of Y, Q1 of Y+1 and the year value of
                        // Y+1: four entries.
                        for (int j = beginYear; j <= endYear; j++)
                        {
                            for (int q = 0; q < reportItem.ReportQuarterDate.Length; q++)
                            {
                                // Each copy takes Description, Name, ParaType, Sign and Type from
                                // the source parameter; only DefaultValue differs.
                                ParamterObject newObj = new ParamterObject();

                                newObj.Description = objParam.Description;
                                newObj.Name = objParam.Name;
                                newObj.ParaType = objParam.ParaType;
                                newObj.Sign = objParam.Sign;
                                newObj.Type = objParam.Type;
                                ReportDateByQuarter item = reportItem.ReportQuarterDate[q];

                                // QuarterFour maps to TimeParameter.GetYear rather than to a
                                // quarter helper. A quarter value outside these four cases leaves
                                // DefaultValue as the new object had it.
                                switch (item)
                                {
                                    case ReportDateByQuarter.QuarterOne:
                                        newObj.DefaultValue = TimeParameter.GetYearFirstQuarter(j);
                                        break;
                                    case ReportDateByQuarter.QuarterTwo:
                                        newObj.DefaultValue = TimeParameter.GetYearSecondQuarter(j);
                                        break;
                                    case ReportDateByQuarter.QuarterThree:
                                        newObj.DefaultValue = TimeParameter.GetYearThirdQuarter(j);
                                        break;
                                    case ReportDateByQuarter.QuarterFour:
                                        newObj.DefaultValue = TimeParameter.GetYear(j);
                                        break;
                                }
                                objMultiReportList.Add(newObj);
                            }
                        }

                    }
                    else if (objParam.DefaultValue != null && objParam.DefaultValue is FirstDaayReportDataItem)
                    {
                        FirstDaayReportDataItem firstDaayReportData = objParam.DefaultValue as FirstDaayReportDataItem;
                        // A first-disclosure item needs a non-empty CurrentYear and at least one
                        // quarter; otherwise the same prompt appears and the dialog stays open.
                        if (string.IsNullOrEmpty(firstDaayReportData.CurrentYear) || firstDaayReportData.ReportQuarterDate == null
                            || firstDaayReportData.ReportQuarterDate.Count == 0)
                        {
                            IApp iApp = ServiceHelper.GetService<IApp>();
                            iApp.ShowMessageBox("提示", "至少选择一个报告期", MessageBoxButtonType.Ok, MessageBoxFormType.InformationInfo);
                            this.DialogResult = DialogResult.None;
                            return;
                        }
                        if (firstDayList == null)
                            firstDayList = new List<ParamterObject>();
                        // One entry is made per chosen quarter, all for the single CurrentYear, in
                        // the order the quarters appear.
                        for (int q = 0; q < firstDaayReportData.ReportQuarterDate.Count; q++)
                        {
                            ParamterObject newObj = new ParamterObject();

                            newObj.Description = objParam.Description;
                            newObj.Name = objParam.Name;
                            newObj.ParaType = objParam.ParaType;
                            newObj.Sign = objParam.Sign;
                            newObj.Type = objParam.Type;
                            ReportDateByQuarter item = firstDaayReportData.ReportQuarterDate[q];

                            // The value is text built by appending the quarter digit to
                            // CurrentYear: CurrentYear "X" with QuarterThree gives "X3". No
                            // TimeParameter helper is used here.
                            switch (item)
                            {
                                case ReportDateByQuarter.QuarterOne:
                                    newObj.DefaultValue = firstDaayReportData.CurrentYear + "1";
                                    break;
                                case ReportDateByQuarter.QuarterTwo:
                                    newObj.DefaultValue = firstDaayReportData.CurrentYear + "2";
                                    break;
                                case ReportDateByQuarter.QuarterThree:
                                    newObj.DefaultValue = firstDaayReportData.CurrentYear + "3";
                                    break;
                                case ReportDateByQuarter.QuarterFour:
                                    newObj.DefaultValue = firstDaayReportData.CurrentYear + "4";
                                    break;
                            }
                            firstDayList.Add(newObj);
                        }
                    }
                    //处理间距为312的参数
                    else if (objParam.DefaultValue != null && objParam.Type == "312")
                    {
                        // MultiTimeInterval is replaced each time a Type "312" parameter is met,
                        // so only the last such parameter in the list decides its content. It is
                        // assigned even when the range yields no entries.
                        MultiTimeInterval = new List<ParamterObject>();
                        // The value is read through ToString and trimmed. Only text containing '-'
                        // is expanded, so a plain "5" leaves the new list empty.
                        string timeInterval = objParam.DefaultValue.ToString().Trim();
                        if (timeInterval.Contains("-"))
                        {
                            // Only the first two parts of the split are used, and a part that
                            // fails to parse counts as 0. "3-5" yields "3", "4", "5"; "5-3" yields
                            // nothing; "-3" splits into "" and "3" and yields 0 through 3.
                            string[] arr = timeInterval.Split('-');
                            if (arr.Length > 1)
                            {
                                int beginInterval;
                                int.TryParse(arr[0], out beginInterval);
                                int endInterval;
                                int.TryParse(arr[1], out endInterval);
                                for (int j = beginInterval; j <= endInterval; j++)
                                {
                                    // Unlike the report-period copies, these copies also carry
                                    // IsHide from the source parameter.
                                    ParamterObject newObj = new ParamterObject();
                                    newObj.DefaultValue = j.ToString();
                                    newObj.Description = objParam.Description;
                                    newObj.IsHide = objParam.IsHide;
                                    newObj.Name = objParam.Name;
                                    newObj.ParaType = objParam.ParaType;
                                    newObj.Sign = objParam.Sign;
                                    newObj.Type = objParam.Type;
                                    MultiTimeInterval.Add(newObj);
                                }
                            }
                        }
                    }
                }
            }

            if (objMultiReportList != null && objMultiReportList.Count > 0)
            {
                MultiReportList = objMultiReportList;
            }

            if (firstDayList != null && firstDayList.Count > 0)
            {
                FirstDayMutiReportList = firstDayList;
            }

            // DialogResult is set to OK before Close, so ShowDialog returns OK on this path.
            this.DialogResult = DialogResult.OK;
            this.Close();
            #endregion
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        private void confirmCtl_OnCloseParameter(object sender, EventArgs e)
        {
            // Closes the dialog without touching CurrentList or the three expansion lists.
            this.Close();
        }
        #endregion

        /// <summary>
        /// Releases the designer component container if one exists, then lets the base form dispose
        /// its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 窗体设计器生成的代码
        /// <summary>
        /// Builds the two docked panels. pnlBottom, 34 pixels high at the bottom, holds the button
        /// strip, and pnlTop fills the rest with the editor. pnlTop is added before pnlBottom, so
        /// the bottom panel is docked first and the fill panel takes the remaining space.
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
            this.pnlBottom.Location = new System.Drawing.Point(0, 340);
            this.pnlBottom.Name = "pnlBottom";
            this.pnlBottom.Size = new System.Drawing.Size(454, 34);
            this.pnlBottom.TabIndex = 0;
            // 
            // pnlTop
            // 
            this.pnlTop.AutoScroll = true;
            this.pnlTop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlTop.Location = new System.Drawing.Point(0, 0);
            this.pnlTop.Name = "pnlTop";
            this.pnlTop.Size = new System.Drawing.Size(454, 340);
            this.pnlTop.TabIndex = 1;
            // 
            // DataParamFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 374);
            this.Controls.Add(this.pnlTop);
            this.Controls.Add(this.pnlBottom);
            this.DoubleBuffered = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataParamFrm";
            this.Text = "参数设置";
            this.ResumeLayout(false);
        }
        #endregion

    }
}
