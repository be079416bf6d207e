/*
 * Runs a dialog for editing indicator parameters. Callers add one object[] per indicator with the
 * Insert methods. StartLoad then turns that queue into owner-drawn rows of the left list, and each
 * row's editor is built the first time the row is selected and is shown in pramPanel. Confirm,
 * Apply and Enter all go through SaveAndUpdateData: it first collects the edited rows into Items
 * according to the single or batch modify mode, then turns them into IndicatorEntityEx records
 * sent to DataCore for ChartId, with report-period parameters expanded into one record per period.
 * pList entries and paramList rows are matched by position, so both must be filled in the same
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EmCore;
using System.Drawing;
using CalveTor.Data.Define;
using CalveTor.UI.Base;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.UI.Module.Analysis.Table;
using static CalveTor.UI.Module.Parameter.ParameterManagerNew;
using CalveTor.ParameterForm;
using CalveTor.UI.Module.Parameter;

namespace CalveTor.ParameterFormNew
{
    /// <summary>
    /// 参数设置,公式,有效数字,单位设置
    /// </summary>
    public partial class ParamsSettingFrmNew : EmAppBase.EMBaseForm
    {
        /// <summary>
        /// Static, so every open dialog shares it. UpdateIndicator holds it while building and
        /// sending records, so updates from two dialogs are not interleaved.
        /// </summary>
        private static object ObjLock = new object();
        public int LeftDpi = 12;
        #region private
        private Font font;
        /// <summary>
        /// Together with midlle and end this builds the count label; three rows give "[共计3个指标]".
        /// </summary>
        private readonly string first = "[共计";
        private string midlle = string.Empty;
        private readonly string end = "个指标]";
        /// <summary>
        /// Becomes true after the first Apply. From then on each selection change raises
        /// ApplyAfterUpdateDataType with the editor being shown.
        /// </summary>
        private bool isApple;
        /// <summary>
        /// Passed on to every editor that CreateItemControl builds.
        /// </summary>
        private ParamIn Param;
        private ToolTip toolTip;
        /// <summary>
        /// Set by StartLoad and handed to each editor when it is built, so it must be set before
        /// rows are selected.
        /// </summary>
        private bool isBatchEdit;
        /// <summary>
        /// Set only inside SaveParamList. btnConfirm_Click keeps the dialog open while it is true.
        /// </summary>
        private bool saveFailed;
        /// <summary>
        /// Largest editor width and height seen so far, plus small margins. SetSize sizes the form
        /// from these after clamping them to the screen working area.
        /// </summary>
        private int maxWith;
        private int maxHeight;
        /// <summary>
        /// DPI-scaled lower bounds; SetSize never makes the form smaller than these.
        /// </summary>
        private int MinHeight = DPIHelper.Instance.GetDPIValue(301);
        private int MinWidth = DPIHelper.Instance.GetDPIValue(400);
        /// <summary>
        /// Draws the separator along the top of panel1 and is released in the Disposed handler.
        /// </summary>
        private Pen pen = null;
        /// <summary>
        /// 是否显示发布日期
        /// </summary>
        public bool IsShowReleaseDate = false;
        /// <summary>
        /// 界面应用
        /// </summary>
        /// <param name="paramUc"></param>
        public delegate void ApplyAfterUpdateDataTypeHandler(FrmDataParamUCNew paramUc);
        /// <summary>
        /// Raised from paramList_SelectedIndexChanged, and only after an Apply has run. The
        /// Disposed handler clears all subscribers.
        /// </summary>
        public event ApplyAfterUpdateDataTypeHandler ApplyAfterUpdateDataType;
        //List<object[]>   
        private List<object[]> pList = new List<object[]>();
        #endregion

        #region Contructed
        /// <summary>
        /// 构造实例，初始化组件
        /// </summary>
        /// <param name="chartId"></param>
        /// <param name="param"></param>
        public ParamsSettingFrmNew(uint chartId, ParamIn param = ParamIn.Tree)
        {
            // Must run first, because every following line touches the designer-created controls.
            InitializeComponent();
            this.font = new Font("微软雅黑", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            // 左侧参数列表设置     

            this.pramPanel.AutoScroll = true;
            this.pen = new Pen(Color.FromArgb(169, 169, 169), 1);

            // 绑定事件
            rdMultiModify.CheckedChanged += new EventHandler(RdMultiModify_CheckedChanged);
            // Both radio buttons share one handler, so a mode switch fires it twice: once for the
            // button losing its check and once for the button gaining it. The handler only
            // reapplies the mode, so the second call changes nothing further.
            rdSingleModify.CheckedChanged += new EventHandler(RdMultiModify_CheckedChanged);
            // Starts empty; SaveParamList clears and refills it on every save.
            this.Items = new List<ParamSettingItem>();

            this.Param = param;
            // Load gets two handlers. This one scrolls the list to the selected row; the one added
            // below reapplies the base control back colors.
            this.Load += new EventHandler(ParamsSettingFrm_Load);
            ChartId = chartId;
            // Both group boxes use the shared GroupBox_Paint handler, which DisposeGroupBox later
            // detaches.
            groupBox1.Paint += CalveTor.ParameterForm.CommonControlFun.GroupBox_Paint;
            groupBox2.Paint += CalveTor.ParameterForm.CommonControlFun.GroupBox_Paint;
            btnClose.Click += new EventHandler(btnClose_Click);
            btnConfirm.Click += new EventHandler(btnConfirm_Click);
            btnApply.Click += new EventHandler(btnApply_Click);
            // 修改主题样式
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_236_236_236;
            this.Style = EmAppBase.EMBaseFormStyle.BaseFormTitleStyle;
            CalveTor.ParameterForm.CommonControlFun.SetBaseUserControlBackColor(this);
            this.Load += new EventHandler(ParamsSettingFrmNew_Load);


            // 左侧参数列表设置,显示参数信息  
            paramList.ItemHeight = DPIHelper.Instance.GetDPIValue(20);
            // OwnerDrawVariable hands all row painting to paramList_DrawItem, which also records
            // each row's bounds for the tooltip hit test.
            paramList.DrawMode = DrawMode.OwnerDrawVariable;
            paramList.DrawItem += new DrawItemEventHandler(paramList_DrawItem);
            paramList.MouseMove += ParamList_MouseMove;
            this.paramList.MouseLeave += ParamList_MouseLeave;
            paramList.Font = FontHelper.GetCurrentFont(false, true, false);//默认微软雅黑
            lblCount.Paint += new PaintEventHandler(lblCount_Paint);

            // 绑定事件
            this.ShowInTaskbar = false;
            // DataCore is reached through CreateInstance, so this subscription lives on an object
            // outside the form. The Disposed handler removes it so the event no longer reaches a
            // closed dialog.
            CalveTor.Data.DataCore.DataCore.CreateInstance().CustomerIndicatorEntityGenerated += BrowserTableContainer_CustomerIndicatorEntityGenerated;

            // 其他
            this.chkSave.ForeColor = ColorThemeManager.CurrentColorTheme.Color_249_108_37;
            // Single-modify mode lets the list select several rows (MultiExtended); batch-modify
            // mode allows only one. RdMultiModify_CheckedChanged applies the same mapping whenever
            // the mode changes.
            this.paramList.SelectionMode = rdSingleModify.Checked ? SelectionMode.MultiExtended : SelectionMode.One;

            // A short initial delay and no reshow delay make the full text of a too-wide row
            // appear almost at once. ParamList_MouseMove decides what text the tooltip shows.
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 100;
            toolTip.ReshowDelay = 0;
            this.SizeChanged += new EventHandler(ParamsSettingFrmNew_SizeChanged);
            this.Disposed += new EventHandler(ParamsSettingFrmNew_Disposed);
        }

        /// <summary>
        /// Paints a one-pixel gray line across the top edge of the button bar, as wide as the form.
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            e.Graphics.DrawLine(pen, new Point(0, 0), new Point(this.Width, 0));
        }

        /// <summary>
        /// Tears the dialog down on Disposed. It clears the outgoing event, unsubscribes from
        /// DataCore, detaches the list handlers and disposes each ParamSettingItem, then releases
        /// the lists, tooltip, pen and child controls.
        /// </summary>
        private void ParamsSettingFrmNew_Disposed(object sender, EventArgs e)
        {
            this.ApplyAfterUpdateDataType = null;
            CalveTor.Data.DataCore.DataCore.CreateInstance().CustomerIndicatorEntityGenerated -= BrowserTableContainer_CustomerIndicatorEntityGenerated;
            //解决右侧指标列表黑框
            if (paramList != null)
            {
                paramList.DrawItem -= new DrawItemEventHandler(paramList_DrawItem);
               
                paramList.MouseMove -= ParamList_MouseMove;
               
                this.paramList.MouseLeave -= ParamList_MouseLeave;
               
                // Entries that are not ParamSettingItem are skipped instead of stopping the
                // teardown.
                for (int i = 0; i < paramList.Items.Count; i++)
                {
                    ParamSettingItem item = paramList.Items[i] as ParamSettingItem;
                    if (item == null)
                    {
                        continue;
                    }
                    item.Dispose();
                    item = null;
                }
               
                paramList.Items.Clear();


                paramList.Dispose();
                paramList = null;
            }

           
            // Each remaining block tests its field for null before releasing it.
            if (Items != null)
            {
                Items.Clear();
                Items.TrimExcess();
                Items = null;
            }
            if (pList != null)
            {
                pList.Clear();
                pList.TrimExcess();
                pList = null;
            }
            if (toolTip != null)
            {
                toolTip.Dispose();
                toolTip = null;
            }
            if (pen != null)
            {
                pen.Dispose();
                pen = null;
            }

            // Disposes the form's direct child controls and then empties the collection; the
            // blocks after this also handle the named controls one by one.
            if (this.Controls != null && this.Controls.Count > 0)
            {
                for (int i = 0; i < this.Controls.Count; i++)
                {
                    Control ctrl = this.Controls[i];
                    ctrl.Dispose();
                    ctrl = null;
                }
                this.Controls.Clear();
            }

            if (btnConfirm != null)
            {
                btnConfirm.Click -= new EventHandler(btnConfirm_Click);
                btnConfirm.Dispose();
                btnConfirm = null;
            }
            if (btnClose != null)
            {
                btnClose.Click -= new EventHandler(btnClose_Click);
                btnClose.Dispose();
                btnClose = null;
            }
            if (btnApply != null)
            {
                btnApply.Click -= new EventHandler(btnApply_Click);
                btnApply.Dispose();
                btnApply = null;
            }

            this.DisposePanel(pramPanel);

            if (panel1 != null)
            {
                panel1.Paint -= new PaintEventHandler(panel1_Paint);
                panel1.Dispose();
                panel1 = null;
            }

            if (lblCount != null)
            {
                lblCount.Paint -= new PaintEventHandler(lblCount_Paint);
                lblCount.Dispose();
                lblCount = null;
            }
            if (chkSave != null)
            {
                chkSave.Dispose();
                chkSave = null;
            }

            DisposeRadioButton(rdMultiModify);
            
            
            DisposeRadioButton(rdSingleModify);

            DisposeGroupBox(groupBox2);

            DisposeGroupBox(groupBox1);
        }
        /// <summary>
        /// 释放界面的panel
        /// </summary>
        /// <param name="panl"></param>
        private void DisposePanel(Panel panl)
        {
            if (panl != null)
            {
                panl.Dispose();
                panl = null;
            }
        }
        /// <summary>
        /// 释放界面的单选按钮
        /// </summary>
        /// <param name="radio"></param>
        private void DisposeRadioButton(RadioButton radio)
        {
            // Detaches the CheckedChanged handler that the constructor attached to both radio
            // buttons, then disposes the button.
            if (radio != null)
            {
                radio.CheckedChanged -= new EventHandler(RdMultiModify_CheckedChanged);
                radio.Dispose();
                radio = null;
            }
        }
        /// <summary>
        /// 释放界面的panel
        /// </summary>
        /// <param name="gb"></param>
        private void DisposeGroupBox(GroupBox gb)
        {
            if (gb != null)
            {
                // Removes the shared GroupBox_Paint handler the constructor attached, then
                // disposes the box.
                gb.Paint -= new PaintEventHandler(CalveTor.ParameterForm.CommonControlFun.GroupBox_Paint);
                gb.Dispose();
                gb = null;
            }
        }
        
        /// <summary>
        /// Lays every control out from the current form size using 10-pixel gaps. The list group
        /// goes on the left at nearly full height, the mode group to its right, the editor panel
        /// below the mode group, and the buttons right-aligned in the bottom bar. SetSize calls
        /// this directly when the size does not change.
        /// </summary>
        private void ParamsSettingFrmNew_SizeChanged(object sender, EventArgs e)
        {
            int ctrlSpace = 10;
            panel1.Size = new Size(this.Width, DPIHelper.Instance.GetDPIValue((34)));
            //groupBox1 如果设置了高度自动适应这里可以去掉
            groupBox1.Location = new Point(ctrlSpace, ctrlSpace);
            // If GetDPIValue returned its input, a 440-high form with a 34-high bar would give 440
            // - 34 - 40 - 20 = 346 for the list group height.
            groupBox1.Size = new Size(260, this.Height - panel1.Height - ctrlSpace * 4 - DPIHelper.Instance.GetDPIValue(ctrlSpace * 2));
            groupBox2.Size = new Size(this.Width - groupBox1.Width - ctrlSpace * 4, DPIHelper.Instance.GetDPIValue(54));
            //
            groupBox2.Location = new Point(groupBox1.Right + ctrlSpace, groupBox1.Top);
            rdSingleModify.Location = new Point(DPIHelper.Instance.GetDPIValue(26), DPIHelper.Instance.GetDPIValue(20));
            // The batch radio sits four gaps to the right of the single radio, on the same row.
            rdMultiModify.Location = new Point(rdSingleModify.Right + DPIHelper.Instance.GetDPIValue(ctrlSpace * 4), rdSingleModify.Top);

            panel1.Location = new Point(0, this.Height - DPIHelper.Instance.GetDPIValue(35));
            btnConfirm.Size = new Size(DPIHelper.Instance.GetDPIValue(60), DPIHelper.Instance.GetDPIValue(24));
            btnClose.Size = btnConfirm.Size;
            btnApply.Size = btnConfirm.Size;

            // Buttons are placed right to left. Close sits 10 pixels from the right edge, Confirm
            // 10 pixels left of Close, and Apply 10 pixels left of Confirm, all centered
            // vertically in the bar.
            btnClose.Location = new Point(this.Width - btnClose.Width - ctrlSpace, (panel1.Height - btnClose.Height) / 2);
            btnConfirm.Location = new Point(btnClose.Left - btnConfirm.Width - ctrlSpace, btnClose.Top);
            btnApply.Location = new Point(btnConfirm.Left - btnApply.Width - ctrlSpace, btnClose.Top);
            chkSave.Location = new Point(ctrlSpace, (panel1.Height - chkSave.Height) / 2);
             
            // The list fills the group below the count label, less three 10-pixel gaps.
            int listHeight = groupBox1.Height - lblCount.Bottom - 3 * ctrlSpace;
            paramList.Size = new Size(groupBox1.Width - ctrlSpace * 2, listHeight);
            //右侧参数信息列表重新设置信息
            if (paramList.SelectedItem != null)
            {
                ParamSettingItem item = paramList.SelectedItem as ParamSettingItem;
                if (item.FrmDataParamUC != null)
                {
                    item.FrmDataParamUC.Location = new Point(0, 0);
                }
            }
            SetParamPanelSize();
            paramList.Location = new Point(ctrlSpace, lblCount.Bottom + ctrlSpace);
        }
        /// <summary>
        /// 设置右侧参数panel的大小和位置
        /// </summary>
        private void SetParamPanelSize()
        {
            // pramPanel starts 2 pixels below the mode group. It is DPI(14) wider than that group,
            // and its height is the list group height minus the mode group height plus 8.
            pramPanel.Location = new Point(groupBox2.Left, groupBox2.Bottom + 2);
            pramPanel.Size = new Size(DPIHelper.Instance.GetDPIValue(14) + groupBox2.Width, groupBox1.Height - groupBox2.Height + 8);
        }
        private void ParamList_MouseLeave(object sender, EventArgs e)
        {
            // Hides the tooltip once the pointer leaves the list.
            if (toolTip.Active)
                toolTip.Active = false;
        }
        /// <summary>
        /// Finds the first row whose painted bounds contain the pointer and whose text was measured
        /// as too wide, and shows that row's full text. Over any other row the text is empty and
        /// the tooltip is switched off. Any exception is swallowed.
        /// </summary>
        private void ParamList_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                string strtext = "";
                for (int i = 0; i < paramList.Items.Count; i++)
                {
                    // Every row is cast to ParamSettingItem, so only such items may be added to
                    // the list.
                    var item = (ParamSettingItem)paramList.Items[i];
                    if (item.TextRect.Contains(e.Location)
                        && item.IsShowEllipsis)
                    {
                        strtext = item.Text;
                        break;
                    }
                }
                // Tag remembers the last text shown. While the pointer stays over the same
                // truncated row, the method returns early so the tooltip is not reset on every
                // move.
                if (toolTip.Tag != null && toolTip.Tag.ToString() == strtext && !string.IsNullOrEmpty(strtext))
                {
                    return;
                }
                this.toolTip.SetToolTip(paramList, strtext);
                toolTip.Tag = strtext;
                toolTip.Active = !string.IsNullOrEmpty(strtext);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 修改方式切换时，重新设置列表的选择模式并保持当前选中项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdMultiModify_CheckedChanged(object sender, EventArgs e)
        {
            // The current item is remembered first. If the mode change leaves a different item
            // selected, the remembered one is selected again.
            object selectedItem = paramList.SelectedItem;
            paramList.SelectionMode = rdSingleModify.Checked ? SelectionMode.MultiExtended : SelectionMode.One;
            if (selectedItem != null && paramList.SelectedItem != selectedItem)
                paramList.SelectedItem = selectedItem;
        }
        /// <summary>
        /// 指标生成后恢复应用按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BrowserTableContainer_CustomerIndicatorEntityGenerated(object sender, IndicatorEntityEventArgs e)
        {
            // Only events for this dialog's chart re-enable Apply.
            if (e.ChartId == ChartId)
                btnApply.Enabled = true;
        }
        /// <summary>
        /// 绘制左侧参数列表项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void paramList_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Each paint stores the row's bounds on its item, so ParamList_MouseMove can hit-test
            // rows. The text gets one leading space as a small left margin.
            Graphics g = e.Graphics;
            bool isSelected = (e.State & DrawItemState.Selected) == DrawItemState.Selected;
            ParamSettingItem item = (ParamSettingItem)paramList.Items[e.Index];
            item.TextRect = e.Bounds;
            string text = " " + item.Text;
            if (isSelected)
            {
                // Selected rows are painted orange with white text; other rows are white with
                // black text.
                g.FillRectangle(BrushManager.Brush_249_108_37, e.Bounds);
                g.DrawString(text, e.Font, Brushes.White, e.Bounds, StringFormatManager.StringFormat_VCenter_HLeft);
            }
            else
            {
                g.FillRectangle(Brushes.White, e.Bounds);
                g.DrawString(text, e.Font, Brushes.Black, e.Bounds, StringFormatManager.StringFormat_VCenter_HLeft);
            }
        }
        private void ParamsSettingFrmNew_Load(object sender, EventArgs e)
        {
            CalveTor.ParameterForm.CommonControlFun.SetBaseUserControlBackColor(this);
        }
        #endregion

        /// <summary>
        /// ChartId
        /// </summary>
        public uint ChartId { get; set; }

        #region 事件
        /// <summary>
        /// When the form loads, scrolls so the selected row is the first visible one.
        /// </summary>
        private void ParamsSettingFrm_Load(object sender, EventArgs e)
        {
            paramList.TopIndex = paramList.SelectedIndex;
        }
        /// <summary>
        /// 批量编辑接口
        /// </summary>
        public List<ParamSettingItem> Items { get; set; }

        /// <summary>
        /// 选择默认指标，根据列下标选择批量编辑框中的指标
        /// </summary>
        /// <param name="selectedColumnIndex"></param>
        public void SelectDefault(int selectedColumnIndex)
        {
            // A negative column index falls back to the first row. An index at or past the row
            // count selects nothing.
            if (selectedColumnIndex < 0)
                selectedColumnIndex = 0;

            for (int i = 0; i < paramList.Items.Count; i++)
            {
                if (selectedColumnIndex == i)
                {
                    ParamSettingItem item = paramList.Items[i] as ParamSettingItem;
                    // Setting the selection raises paramList_SelectedIndexChanged once StartLoad
                    // has subscribed it. That handler may build and parent the editor before the
                    // check below runs.
                    paramList.SelectedItem = item;
                    paramList.SelectedIndex = i;
                    paramList.TopIndex = i;
                    if (item != null && item.FrmDataParamUC != null)
                    {
                        // An editor that still has no parent is added to the form itself, not to
                        // pramPanel.
                        if (item.FrmDataParamUC.Parent == null)
                            this.Controls.Add(item.FrmDataParamUC);
                        item.FrmDataParamUC.Visible = true;
                        item.FrmDataParamUC.BringToFront();
                    }
                    paramList.Invalidate();
                }
            }
        }
        /// <summary>
        /// 查看所有参数时，将点击的参数放到第一个显示
        /// </summary>
        /// <param name="indicatorIndex"></param>
        public void SelectDefaultFrm(int indicatorIndex)
        {
            // Indexes below zero are ignored. Otherwise the first row with a matching
            // IndicatorIndex is selected, and its editor, if already built, is shown on top.
            if (indicatorIndex > -1)
            {
                foreach (ParamSettingItem item in paramList.Items)
                {
                    if (item.IndicatorIndex == indicatorIndex)
                    {
                        paramList.SelectedItem = item;
                        if (item != null && item.FrmDataParamUC != null)
                        {
                            item.FrmDataParamUC.Visible = true;
                            item.FrmDataParamUC.BringToFront();
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 块数据查看所有参数时，将点击的参数放到最前显示
        /// </summary>
        /// <param name="indicatorNo"></param>
        public void SelectedDefaultForBlock(string indicatorNo)
        {
            // A null or empty number selects nothing. Otherwise the first row whose indicatorNo
            // matches is selected.
            if (string.IsNullOrEmpty(indicatorNo))
                return;
            foreach (ParamSettingItem item in paramList.Items)
            {
                if (item.indicatorNo == indicatorNo)
                {
                    paramList.SelectedItem = item;
                    if (item != null && item.FrmDataParamUC != null)
                    {
                        item.FrmDataParamUC.Visible = true;
                        item.FrmDataParamUC.BringToFront();
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// 开始初始化参数设置框，加载参数列表
        /// </summary>
        /// <param name="isBatchEdit"></param>
        public void StartLoad(bool isBatchEdit)
        {
            // Kept for CreateItemControl, which passes it to each editor built later when a row is
            // selected.
            this.isBatchEdit = isBatchEdit;

            isApple = false;
            // The selection handler is attached here, not in the constructor, so rows selected
            // before StartLoad build no editors. Each call attaches it once more.
            paramList.SelectedIndexChanged += new EventHandler(paramList_SelectedIndexChanged);
            // Builds one row per pList entry without building editors. Each entry must carry the
            // IndicatorEntity in slot 7, as the InsertParamNew overloads store it. Slots 4 and 5
            // must hold integer text for int.Parse.
            for (int i = 0; i < this.pList.Count; i++)
            {
                object[] allParam = this.pList[i];
                object objColumn = allParam[0];
                string caption = allParam[3].ToString() ?? "";
                ParamSettingItem item = new ParamSettingItem();
                item.Column = objColumn;
                item.IndicatorIndex = int.Parse(allParam[4].ToString());
                item.CustomerIndicatorId = int.Parse(allParam[5].ToString());
                item.IndicatorEntity = allParam[7] as IndicatorEntity;
                // The row text is the entity's parameter list joined with no separator;
                // IsShowEllipsis then decides whether the row needs a tooltip.
                item.Text = string.Join("", item.IndicatorEntity.GetParamList().ToArray()); ;
                item.IsShowEllipsis = IsShowEllipsis(item.Text);
                this.paramList.Items.Add(item);
            }
            // Both branches produce the plain decimal count.
            if (this.paramList.Items.Count < 10)
                midlle = this.paramList.Items.Count.ToString() ?? "";
            else
                midlle = this.paramList.Items.Count.ToString();
            this.lblCount.Text = first + midlle + end;


            // The label width is the measured text width plus DPI(20), capped at the list group
            // width minus 20. The label is right-aligned DPI(16) inside the group's right edge.
            int newWidth = (int)FontHelper.GetMessString(true, lblCount.Text).Width + DPIHelper.Instance.GetDPIValue(20);
            int maxWidth = this.groupBox1.Width - 20;
            if (newWidth > maxWidth)
                newWidth = maxWidth;
            this.lblCount.Location = new Point(groupBox1.Right - newWidth - DPIHelper.Instance.GetDPIValue(16), this.groupBox1.Top + 12);
            this.lblCount.Size = new Size(newWidth, DPIHelper.Instance.GetDPIValue(20));
        }
        /// <summary>
        /// 判断字符串显示长度是否需要截断
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private bool IsShowEllipsis(string text)
        {
            // A row needs the tooltip when its text, measured in the list font, is wider than the
            // list. The list width used is the one at load time.
            return FontManager.CurrentFont.MeasureString(text, this.paramList.Font).Width > this.paramList.Width;
        }

        /// <summary>
        /// 设置参数选择框窗
        /// </summary>
        private void SetSize()
        {
            //计算最合适窗口大小（此窗口大小依赖于指标名最大长度 和 界面参数最大长度）
            int space = 10;
            // Uses the working area of the screen at groupBox2.Location as the limit for the form
            // size.
            Rectangle workArea = Screen.GetWorkingArea(this.groupBox2.Location);
            // rightControlWidth is the space to the left of the editor column plus three gaps.
            // maxWith is clamped so that this space plus the editor fits the screen width.
            int rightControlWidth = groupBox2.Left + space * 3;
            if (maxWith > workArea.Width - rightControlWidth)
                maxWith = workArea.Width - rightControlWidth;

            // The vertical space taken around the editor is the mode group bottom, the button bar
            // and DPI(50). maxHeight is clamped the same way against the screen height.
            int bottomWidth = groupBox2.Bottom + panel1.Height + DPIHelper.Instance.GetDPIValue((space * 5));
            if (maxHeight > workArea.Height - bottomWidth)
                maxHeight = workArea.Height - bottomWidth;

            // For example, with maxWith 300 and groupBox2.Left 278 the width is 300 + 278 + 30 =
            // 608, which is raised to MinWidth if smaller.
            int newWidth = maxWith + rightControlWidth;
            if (newWidth < MinWidth)
                newWidth = MinWidth;

            int newHeight = bottomWidth + maxHeight;
            if (newHeight < MinHeight)
                newHeight = MinHeight;
            // Assigning an unchanged Size raises no SizeChanged, so the layout handler is called
            // directly to place the newly shown editor.
            if (newWidth != this.Width || newHeight != this.Height)
                this.Size = new Size(newWidth, newHeight);
            else
                ParamsSettingFrmNew_SizeChanged(null, null);
        }
       /// <summary>
       /// 创建右侧子控件右侧名称和参数
       /// </summary>
       /// <param name="allParam"></param>
       /// <param name="objParaList"></param>
       /// <param name="unitCodeItem"></param>
       /// <param name="item"></param>
       /// <returns></returns>
        private int CreateItemControl(object[] allParam, List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> objParaList, CalveTor.Entity.UnitCodeItem unitCodeItem, ParamSettingItem item)
        {
            // Editors start hidden. paramList_SelectedIndexChanged shows the selected one and
            // hides the rest.
            FrmDataParamUCNew frmDataParamUc = new FrmDataParamUCNew();
            frmDataParamUc.Visible = false;
            frmDataParamUc.NewLeftDpi = 0;
            // Slot 6 (location info) is passed to the editor only when present. Slot 8 is the
            // reference parameter list and is null for entries added without one.
            if (allParam[6] != null)
                frmDataParamUc.InitParamFrmSetting(objParaList, unitCodeItem, this.isBatchEdit, allParam[6].ToString(), Param, allParam[8] as List<ReferenceParamInfo>, this.IsShowReleaseDate);
            else
                frmDataParamUc.InitParamFrmSetting(objParaList, unitCodeItem, this.isBatchEdit, Param, allParam[8] as List<ReferenceParamInfo>, this.IsShowReleaseDate);
            // Placed where pramPanel starts. Once the editor is added to pramPanel, this location
            // counts from the panel's corner.
            frmDataParamUc.Location = new Point(groupBox2.Left, groupBox2.Bottom + 2);
            item.FrmDataParamUC = frmDataParamUc;
            // Returns the stored maximum width unchanged; the new editor reaches the caller
            // through item.
            return maxWith;
        }
        /// <summary>
        /// Block variant of StartLoad. Slot 0 holds the indicator number, editors are built at once
        /// with ParamIn.Tree and no reference list, and the form grows to fit the largest editor.
        /// </summary>
        private void StartLoadForBlock(bool isBatchEdit)
        {
            for (int i = 0; i < pList.Count; i++)
            {
                object[] allParam = pList[i];
                string caption = allParam[0].ToString();
                List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> objParaList = allParam[1] as List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject>;
                CalveTor.Entity.UnitCodeItem unitCodeItem = allParam[2] as CalveTor.Entity.UnitCodeItem;
                string locationInfo = allParam[3].ToString() ?? "";
                ParamSettingItem item = new ParamSettingItem();
                item.IndicatorIndex = int.Parse(allParam[4].ToString());
                item.CustomerIndicatorId = int.Parse(allParam[5].ToString());
                item.indicatorNo = caption;

                item.IndicatorEntity = allParam[7] as IndicatorEntity;

                FrmDataParamUCNew frmDataParamUc = new FrmDataParamUCNew();
                frmDataParamUc.Visible = false;
                frmDataParamUc.InitParamFrmSetting(objParaList, unitCodeItem, isBatchEdit, ParamIn.Tree,null, this.IsShowReleaseDate);      
                item.FrmDataParamUC = frmDataParamUc;
                item.Text = string.Join("", item.IndicatorEntity.GetParamList().ToArray()); ;
                item.IsShowEllipsis = IsShowEllipsis(item.Text);
                // The form is widened to 248 plus the editor width, or made taller to 80 plus the
                // editor height, only when that exceeds its current size.
                if (248 + frmDataParamUc.Width > this.Width)
                    this.Width = 248 + frmDataParamUc.Width;
                if (80 + frmDataParamUc.Height > this.Height)
                    this.Height = 80 + frmDataParamUc.Height;
                frmDataParamUc.Dock = DockStyle.Fill;
                paramList.Items.Add(item);
            }
            lblCount.Text = first + paramList.Items.Count.ToString() + end;
        }
        

        /// <summary>
        /// The Enter key and the Confirm button share this path. The dialog is given OK only when
        /// SaveParamList reported no save failure.
        /// </summary>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            //如果是单选切换滚动栏，数据缺失，保存当前在界面输入的数据
            SaveAndUpdateData();
            if (!saveFailed)
                this.DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Expands report-period parameters of one item into copies, one per period. A
        /// ReportDateItem value, a FirstDaayReportDataItem value or a value of type "312" each
        /// produces a list stored on the item. UpdateIndicator turns MultiReportList into one
        /// record per entry.
        /// </summary>
        private static void BuildMutiReports(List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> list, ParamSettingItem item)
        {
            List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> multiList = null;
            List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> firstDayMultilist = null;
            for (int j = 0; j < list.Count; j++)
            {
                CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject tmPara = list[j];
                if (tmPara.DefaultValue != null && tmPara.DefaultValue is CalveTor.Entity.ReportDateItem)
                {
                    CalveTor.Entity.ReportDateItem date = tmPara.DefaultValue as CalveTor.Entity.ReportDateItem;
                    // If no quarter is chosen, an alert is shown and the method returns, leaving
                    // the item's later parameters unexpanded. The caller carries on with whatever
                    // lists are already set.
                    if (date.ReportQuarterDate == null || date.ReportQuarterDate.Length == 0)
                    {
                        EmAppBase.IApp manager = EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>();
                        manager.ShowMessageBox("提示", "至少选择一个报告期",
                            EmAppBase.MessageBoxButtonType.Ok, EmAppBase.MessageBoxFormType.Alert);
                        return;
                    }
                    // multiList is created once per call, so several ReportDateItem parameters on
                    // one item all add to the same list.
                    if (multiList == null)
                        multiList = new List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject>();
                    // Current year is only a fallback; an unparsable year becomes the current
                    // year.
                    int beginYear = System.DateTime.Now.Year;
                    int endYear = System.DateTime.Now.Year;
                    if (!int.TryParse(date.BeginYear, out beginYear))
                        beginYear = System.DateTime.Now.Year;
                    if (!int.TryParse(date.EndYear, out endYear))
                        endYear = System.DateTime.Now.Year;

                    // Years run from beginYear to endYear inclusive, with quarters nested inside
                    // each year. Begin year Y, end year Y+1 and quarters One and Four give four
                    // copies in the order Y One, Y Four, Y+1 One, Y+1 Four. When beginYear is
                    // above endYear the list stays empty, and UpdateIndicator then treats the item
                    // as having no periods.
                    for (int i = beginYear; i <= endYear; i++)
                    {
                        for (int k = 0; k < date.ReportQuarterDate.Length; k++)
                        {
                            // Each copy takes the source parameter's description, name, types and
                            // sign; only DefaultValue differs per period.
                            CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject tm = new CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject();
                            tm.Description = tmPara.Description;
                            tm.Name = tmPara.Name;
                            tm.ParaType = tmPara.ParaType;
                            tm.Sign = tmPara.Sign;
                            tm.Type = tmPara.Type;
                            CalveTor.Entity.ReportDateByQuarter quarterDate = date.ReportQuarterDate[k];
                            switch (quarterDate)
                            {
                                case CalveTor.Entity.ReportDateByQuarter.QuarterOne:
                                    // 开头第一个 首字母为1
                                    tm.DefaultValue = TimeParameter.GetYearFirstQuarter(i);
                                    break;
                                case CalveTor.Entity.ReportDateByQuarter.QuarterTwo:
                                    tm.DefaultValue = TimeParameter.GetYearSecondQuarter(i);
                                    break;
                                case CalveTor.Entity.ReportDateByQuarter.QuarterThree:
                                    tm.DefaultValue = TimeParameter.GetYearThirdQuarter(i);
                                    break;
                                case CalveTor.Entity.ReportDateByQuarter.QuarterFour:
                                    tm.DefaultValue = TimeParameter.GetYear(i);
                                    break;
                            }
                            multiList.Add(tm);
                        }
                    }
                    item.MultiReportList = multiList;
                }
                else if (tmPara.DefaultValue != null && tmPara.DefaultValue is CalveTor.Entity.FirstDaayReportDataItem)
                {
                    CalveTor.Entity.FirstDaayReportDataItem date = tmPara.DefaultValue as CalveTor.Entity.FirstDaayReportDataItem;
                    // Needs both a current year and at least one chosen quarter.
                    if (string.IsNullOrEmpty(date.CurrentYear) || date.ReportQuarterDate == null || date.ReportQuarterDate.Count == 0)
                    {
                        EmAppBase.IApp manager = EmAppBase.ServiceHelper.GetService<EmAppBase.IApp>();
                        manager.ShowMessageBox("提示", "至少选择一个报告期",
                            EmAppBase.MessageBoxButtonType.Ok, EmAppBase.MessageBoxFormType.Alert);
                        return;
                    }
                    if (firstDayMultilist == null)
                        firstDayMultilist = new List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject>();
                    // Each chosen quarter yields the current-year text followed by the quarter
                    // digit: year text "Y" with quarters Two and Three gives "Y2" and "Y3".
                    for (int k = 0; k < date.ReportQuarterDate.Count; k++)
                    {
                        CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject tm = new CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject();
                        tm.Description = tmPara.Description;
                        tm.Name = tmPara.Name;
                        tm.ParaType = tmPara.ParaType;
                        tm.Sign = tmPara.Sign;
                        tm.Type = tmPara.Type;
                        CalveTor.Entity.ReportDateByQuarter quarterDate = date.ReportQuarterDate[k];
                        switch (quarterDate)
                        {
                            case CalveTor.Entity.ReportDateByQuarter.QuarterOne:
                                // 开头第一个 首字母为1
                                tm.DefaultValue = date.CurrentYear + "1";
                                break;
                            case CalveTor.Entity.ReportDateByQuarter.QuarterTwo:
                                tm.DefaultValue = date.CurrentYear + "2";
                                break;
                            case CalveTor.Entity.ReportDateByQuarter.QuarterThree:
                                tm.DefaultValue = date.CurrentYear + "3";
                                break;
                            case CalveTor.Entity.ReportDateByQuarter.QuarterFour:
                                tm.DefaultValue = date.CurrentYear + "4";
                                break;
                        }
                        firstDayMultilist.Add(tm);
                    }
                    item.FirstDayMultiReportList = firstDayMultilist;
                }
                else if (tmPara.DefaultValue != null && tmPara.Type == "312")
                {
                    List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> multilist = new List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject>();
                    // A dash-separated value expands to every whole number from the first bound to
                    // the second, inclusive: "3-5" gives "3", "4" and "5". A bound that fails to
                    // parse counts as 0, and a value without a dash leaves the list empty.
                    string value = tmPara.DefaultValue.ToString().Trim();
                    if (value.Contains("-"))
                    {
                        string[] newValue = value.Split('-');
                        if (newValue.Length > 1)
                        {
                            int start = 0;
                            int.TryParse(newValue[0], out start);
                            int end = 0;
                            int.TryParse(newValue[1], out end);
                            for (int i = start; i <= end; i++)
                            {
                                CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject tm = new CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject();
                                tm.DefaultValue = i.ToString();
                                tm.Description = tmPara.Description;
                                tm.IsHide = tmPara.IsHide;
                                tm.Name = tmPara.Name;
                                tm.ParaType = tmPara.ParaType;
                                tm.Sign = tmPara.Sign;
                                tm.Type = tmPara.Type;
                                multilist.Add(tm);
                            }
                        }
                    }
                    item.MultiReportList = multilist;
                }
            }
        }
        /// <summary>
        /// 更新自定义指标
        /// </summary>
        /// <param name="values"></param>
        /// <param name="chartId"></param>
        private static void UpdateIndicator(List<ParamSettingItem> values, uint chartId)
        {
            // Builds one IndicatorEntityEx per item, or one per period for expanded items, and
            // sends the whole list to DataCore in a single SetManyCustomerIndicatorEntity call.
            List<IndicatorEntityEx> newEntityList = new List<IndicatorEntityEx>();

            lock (ObjLock)
            {
                for (int i = 0; i < values.Count; i++)
                {
                    ParamSettingItem item = values[i];
                    //新的参数列表
                    List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> tmList = item.ParamterList;
                    // Expansion reads item.ParamterList, which SaveParamList filled from the
                    // editor just before.
                    BuildMutiReports(tmList, item);
                    if (item.MultiReportList != null && item.MultiReportList.Count > 0)
                    {
                        bool isFirstPeriod = true;
                        foreach (CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject tmPara in item.MultiReportList)
                        {
                            //多报告期新构造的指标参数
                            for (int j = 0; j < tmList.Count; j++)
                            {
                                // Every parameter with the same type as the period copy is
                                // replaced by it in place. tmList is the item's own list, so each
                                // later period overwrites the previous one before its JSON is
                                // taken.
                                if (tmList[j].Type != tmPara.Type)
                                    continue;
                                tmList.RemoveAt(j);
                                tmList.Insert(j, tmPara);
                            }
                            IndicatorEntityEx indicatorInfo = new IndicatorEntityEx();
                            // Only the first period of each item keeps its original index; the rest get -1.
                            indicatorInfo.IndicatorIndex = (isFirstPeriod ? item.IndicatorIndex : -1);
                            isFirstPeriod = false;
                            // Each period record fetches the entity from DataCore by customer id
                            // rather than reusing item.IndicatorEntity. Its Parameters are set to
                            // the JSON of tmList at this point in the loop.
                            indicatorInfo.CustomerIndicatorEntity = CalveTor.Data.DataCore.DataCore.CreateInstance().GetIndicatorEntityByCustomerId(item.CustomerIndicatorId, true);
                            indicatorInfo.CustomerIndicatorEntity.Parameters = JSONHelper.SerializeObject(tmList);
                            newEntityList.Add(indicatorInfo);
                        }
                    }
                    else
                    {
                        IndicatorEntityEx indicatorInfo = new IndicatorEntityEx();
                        // An item that already has a record keeps that record's index, and the new
                        // record then replaces it on the item. Repeated Apply runs therefore carry
                        // the index forward.
                        indicatorInfo.IndicatorIndex = (item.IndicatorEntityEx == null ? item.IndicatorIndex : item.IndicatorEntityEx.IndicatorIndex);
                        item.IndicatorEntityEx = indicatorInfo;
                        indicatorInfo.CustomerIndicatorEntity = item.IndicatorEntity;
                        indicatorInfo.CustomerIndicatorEntity.Parameters = JSONHelper.SerializeObject(tmList);
                        newEntityList.Add(indicatorInfo);
                    }
                }
                // Called inside the lock, so ObjLock also covers the DataCore call.
                CalveTor.Data.DataCore.DataCore.CreateInstance().SetManyCustomerIndicatorEntity(newEntityList, chartId);
            }


        }

        /// <summary>
        /// 解决批量编辑窗口光标落在最后一个textbox时回车 确定不同应的问题
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter confirms the dialog unless the focused control implements FocusState and
            // reports true. In either case the key is still passed on to the base form.
            if (keyData == Keys.Return)
            {
                Control ctrl = CalveTor.ParameterForm.CommonControlFun.GetFocusedControl();
                CalveTor.ParameterForm.FocusState state = ctrl as CalveTor.ParameterForm.FocusState;
                if (state == null || !state.FocusState)
                {
                    btnConfirm_Click(null, null);
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// 保存批量编辑界面的参数修改至DLL缓存和客户端缓存
        /// </summary>
        private void SaveParamList()
        {
            // Items is rebuilt on each save, and UpdateData reads it right afterwards.
            Items.Clear();
            saveFailed = false;
            ParamSettingItem selectedParamSettingItem = paramList.SelectedItem as ParamSettingItem;
            // The edited values of the selected row drive all copying to other rows. With nothing
            // selected the list is empty and nothing is copied.
            List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> selectedParamterList = selectedParamSettingItem == null ? new List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject>() : selectedParamSettingItem.FrmDataParamUC.CurrentList;
            List<string> ModifiedTypeList = new List<string>();
            // Compares each visible edited value with the entity's stored value at the same
            // position and collects the types that changed. The editor list and ParameterList must
            // line up index by index.
            for (int k = 0; k < selectedParamterList.Count; k++)
            {
                //解决 北交所指标 及 文本框类型 报错

                if (selectedParamterList[k].IsHide)
                {
                    continue;
                }
                else if (!object.Equals(selectedParamterList[k].DefaultValue, selectedParamSettingItem.IndicatorEntity.ParameterList[k].DefaultValue))
                {
                    ModifiedTypeList.Add(selectedParamSettingItem.IndicatorEntity.ParameterList[k].Type);
                }
            }

            // pList[j] is read for row j, so pList and the list rows must match in order and
            // count.
            for (int j = 0; j < paramList.Items.Count; j++)
            {
                object[] allParam = pList[j];
                object tmItem = paramList.Items[j];
                ParamSettingItem item = tmItem as ParamSettingItem;
                List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> objParaList = null;

                // A row whose editor was never built falls back to slot 1, deserialized from its
                // text as JSON.
                if (item.FrmDataParamUC != null)
                {
                    objParaList = item.FrmDataParamUC.CurrentList;
                }
                else
                {
                    objParaList = JSONHelper.DeserializeObject<List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject>>(allParam[1].ToString());

                }

                if (item != null)
                {
                    // The row keeps this list for UpdateIndicator, which serializes it into the
                    // entity's Parameters.
                    item.ParamterList = objParaList;
                    #region 保存参数值
                     // Single-modify mode, where the list is multi-select. When more than one row
                     // is selected, the selected row's values are copied to every selected row
                     // that has parameters of a matching type.
                     if (IsSingleModify)
                    {
                        // With IsMuitBatchEdit, every row is saved and added to Items whatever
                        // SaveParameter returns; values are copied only to the selected rows.
                        if(IsMuitBatchEdit)
                        {
                            if (paramList.SelectedItems.Count > 1)
                            {
                                if (paramList.SelectedItems.Contains(tmItem))
                                {
                                    UpdateParmter(selectedParamterList, objParaList, selectedParamSettingItem, item);
                                }
                            }
                            item.SaveParameter();
                            Items.Add(item);
                        }
                        else
                        {
                            // Several rows selected: only selected rows get the copied values. A
                            // row whose SaveParameter fails is skipped without stopping the loop
                            // or setting saveFailed.
                            if (paramList.SelectedItems.Count > 1)
                            {
                                if (paramList.SelectedItems.Contains(tmItem))
                                {
                                    UpdateParmter(selectedParamterList, objParaList, selectedParamSettingItem, item);


                                    bool ret = item.SaveParameter();
                                    if (!ret)
                                        continue;
                                    Items.Add(item);
                                }
                            }
                            else
                            {
                                // One row selected: only that row is saved. A failure sets
                                // saveFailed and returns at once, which also skips the cache save
                                // at the end.
                                if (paramList.SelectedItem == tmItem)
                                {
                                   
                                    bool ret = item.SaveParameter();
                                    saveFailed = !ret;
                                    if (!ret)
                                        return;                                 
                                    Items.Add(item);
                                }
                            }

                        }
                    }
                    else
                    {                        

                        //多选
                        List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> otherParamterList =item.IndicatorEntity.ParameterList;
                        // Batch-modify mode: a row is included only if its entity has a parameter
                        // of a type that changed on the selected row. SaveParameter is not called
                        // for these rows.
                        bool needBatchEdit = false;
                        foreach (CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject bitem in otherParamterList)
                        {
                            if (!ModifiedTypeList.Contains(bitem.Type))
                                continue;
                            needBatchEdit = true;
                            break;
                        }
                        if (needBatchEdit)
                        {
                            Items.Add(item);
                            UpdateParmter(selectedParamterList, objParaList, selectedParamSettingItem, item);
                        }
                    }
                    #endregion
                    //勾选保存参数则将界面的参数信息保存至客户端缓存
                    // 保存默认值
                    if (chkSave.Checked)
                        if (!item.IndicatorEntity.IsReferenceIndicator&&item.FrmDataParamUC!=null)
                            CalveTor.ParameterForm.CommonControlFun.UpdateCacheParamterObject(item.FrmDataParamUC.CurrentList);
                }
            }
            // Writes the parameter cache after all rows, whether or not the save box is checked;
            // the box only decides which rows update the cache first.
            CalveTor.ParameterForm.CommonControlFun.SaveParameteCaches();
        }
        
        /// <summary>
        /// For each visible source parameter, every visible target parameter of the same type
        /// receives the source value when the two differ. A copy also marks the target entity as a
        /// reference indicator if the source one is, and refreshes the target editor's control at
        /// that index.
        /// </summary>
        private void UpdateParmter(List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> SelectedParamterList, List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> IndexParamterList, ParamSettingItem targetItem, ParamSettingItem pItem)
        {
            for (int i = 0; i < SelectedParamterList.Count; i++)
            {
                //修复批量的时候参数数量不匹配问题
                if (SelectedParamterList[i].IsHide)
                {
                    continue;
                }
                for (int j = 0; j < IndexParamterList.Count; j++)
                {
                    if (IndexParamterList[j].Type.Equals(SelectedParamterList[i].Type) && !IndexParamterList[j].IsHide)
                    {
                        // Values of type "261" are compared only by the text before the first
                        // colon and are copied only when those prefixes match. "A:1" is copied
                        // onto "A:2" but not onto "B:2". Both values must contain a colon.
                        if (IndexParamterList[j].Type == "261")
                        {
                            string str_source = IndexParamterList[j].DefaultValue.ToString();
                            int tmps = str_source.IndexOf(":");
                            string filterType_v1 = str_source.Substring(0, tmps);
                            str_source = SelectedParamterList[i].DefaultValue.ToString();
                            tmps = str_source.IndexOf(":");
                            string filterType_v2 = str_source.Substring(0, tmps);
                            if (filterType_v2 == filterType_v1)
                            {
                                IndexParamterList[j].DefaultValue = SelectedParamterList[i].DefaultValue;
                                if (targetItem.IndicatorEntity.IsReferenceIndicator)
                                    pItem.IndicatorEntity.IsReferenceIndicator = true;
                                UpdateState(pItem, j);
                            }
                        }
                        else
                        {
                            // Other types are compared by their text form. Targets whose value
                            // text already matches are left untouched and their controls are not
                            // refreshed.
                            if (IndexParamterList[j].DefaultValue.ToString() != SelectedParamterList[i].DefaultValue.ToString())
                            {
                                IndexParamterList[j].DefaultValue = SelectedParamterList[i].DefaultValue;
                                if (targetItem.IndicatorEntity.IsReferenceIndicator)
                                    pItem.IndicatorEntity.IsReferenceIndicator = true;
                                UpdateState(pItem, j);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 更新界面数值
        /// </summary>
        /// <param name="pItem"></param>
        /// <param name="paramIndexSource"></param>
        /// <returns></returns>
        private static bool UpdateState(ParamSettingItem pItem, int paramIndexSource)
        {
            // The position in the parameter list is used as the index into ListControl, so the two
            // must line up. The return value is always true.
            if (pItem.FrmDataParamUC != null && pItem.FrmDataParamUC.ListControl[paramIndexSource] != null)
                pItem.FrmDataParamUC.ListControl[paramIndexSource].UpdateUi();
            return true;
        }

        /// <summary>
        /// 点击应用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApply_Click(object sender, EventArgs e)
        {
            try
            {
                // BeginInvoke queues ApplyExceute on the form's message loop, so the click handler
                // returns before the save runs.
                this.BeginInvoke(new StartLoadDelegate(ApplyExceute));
            }
            catch
            {
            }
        }
        private delegate void StartLoadDelegate();
        private void ApplyExceute()
        {
            // Apply is disabled while saving and enabled again afterwards; the
            // CustomerIndicatorEntityGenerated handler can also re-enable it for this chart.
            this.btnApply.Enabled = false;
            SaveAndUpdateData();
            // Records that an Apply has happened, which lets ApplyAfterUpdateDataType fire on
            // later selection changes.
            this.isApple = true;
            this.btnApply.Enabled = true;
        }
        private void SaveAndUpdateData()
        {
            // SaveParamList fills Items and UpdateData then sends it. UpdateData runs even after a
            // failed save, using whatever Items holds at that point.
            SaveParamList();
            UpdateData();
        }
        /// <summary>
        /// 将保存的参数更新到指标
        /// </summary>
        private void UpdateData()
        {
            List<ParamSettingItem> values = Items;
            UpdateIndicator(values, ChartId);
        }

        /// <summary>
        /// 点击批量编辑框按钮取消则关闭批量编辑框，不做任何操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, EventArgs e)
        {
            // Setting DialogResult ends a modal show; Close covers a form shown without
            // ShowDialog.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
        /// <summary>
        /// 参数修改选项发生变化，则将修改的参数保存至缓存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void paramList_SelectedIndexChanged(object sender, EventArgs e)
        {
            //多次切换后触发的事件为null
            if (paramList.SelectedItem == null)
                return;
            // The first time a row is selected, its editor is built from the pList entry at the
            // same index, with slot 1 deserialized from JSON text. The editor is then parented to
            // pramPanel and shown, and every other built editor is hidden.
            var selectItem = paramList.SelectedItem as ParamSettingItem;
            if (selectItem == null || selectItem.FrmDataParamUC == null)
            {
                object[] allParam = pList[paramList.SelectedIndex];
                List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> objParaList = JSONHelper.DeserializeObject<List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject>>(allParam[1].ToString());
                CalveTor.Entity.UnitCodeItem unitCodeItem = allParam[2] as CalveTor.Entity.UnitCodeItem;
                CreateItemControl(allParam, objParaList, unitCodeItem, selectItem);
            }
            if (selectItem.FrmDataParamUC.Parent == null)
                this.pramPanel.Controls.Add(selectItem.FrmDataParamUC);
            selectItem.FrmDataParamUC.Visible = true;
            selectItem.FrmDataParamUC.BringToFront();
            foreach (ParamSettingItem pitem in paramList.Items)
            {
                if (pitem == selectItem)
                    continue;
                if (pitem.FrmDataParamUC != null)
                    pitem.FrmDataParamUC.Visible = false;
            }
            // Fires only after an Apply and only when someone is subscribed.
            if (ApplyAfterUpdateDataType != null && isApple)
                ApplyAfterUpdateDataType(selectItem.FrmDataParamUC);
            // Grows the remembered maximum: a wider editor is stored as its width plus 10, and a
            // taller one as its height plus 4. SetSize then refits the form.
            if (maxWith < selectItem.FrmDataParamUC.Width)
                maxWith = selectItem.FrmDataParamUC.Width + 10;
            if (maxHeight < selectItem.FrmDataParamUC.Height + 4)
                maxHeight = selectItem.FrmDataParamUC.Height + 4;
            SetSize();
        }

        /// <summary>
        /// Queues a six-slot entry: column, parameter list, unit code item, caption, indicator
        /// index and customer indicator id.
        /// </summary>
        public void InsertParam(object column,List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> objParaList, CalveTor.Entity.UnitCodeItem unitCodeItem, string caption, int indicatorIndex, int customerIndicatorId)
        {
            object[] value = new object[] { column, objParaList, unitCodeItem, caption, indicatorIndex, customerIndicatorId };
            pList.Add(value);
        }

        public void InsertParamNew(object column, string objParaList, CalveTor.Entity.UnitCodeItem unitCodeItem, string caption, int indicatorIndex, int customerIndicatorId, string locationInfo, IndicatorEntity entity, List<ReferenceParamInfo> referenceParamInfoList = null)
        {
            // Slot layout shared by the InsertParamNew overloads: 0 column, 1 parameter list, 2
            // unit code item, 3 caption, 4 indicator index, 5 customer indicator id, 6 location
            // info, 7 entity, 8 reference parameter list. In this overload slot 1 is JSON text,
            // which the lazy editor creation and SaveParamList deserialize.
            object[] value = new object[] { column, objParaList, unitCodeItem, caption, indicatorIndex, customerIndicatorId, locationInfo, entity, referenceParamInfoList}    ;
            pList.Add(value);
        }

        public void InsertParamNew(object column, List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> objParaList, CalveTor.Entity.UnitCodeItem unitCodeItem, string caption, int indicatorIndex, int customerIndicatorId, string locationInfo, IndicatorEntity entity, List<ReferenceParamInfo> referenceParamInfoList = null)
        {
            // Same layout, but slot 1 holds the parameter list object itself.
            object[] value = new object[] { column, objParaList, unitCodeItem, caption, indicatorIndex, customerIndicatorId, locationInfo, entity, referenceParamInfoList};
            pList.Add(value);
        }

        public void InsertParamForBlock(string indicatorNo,List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> objParaList, CalveTor.Entity.UnitCodeItem unitCodeItem, string caption)
        {

            // Block entries added without an index use -1 for both the indicator index and the
            // customer indicator id.
            InsertParamForBlock(indicatorNo, objParaList, unitCodeItem, caption, -1, -1);

        }
        public void InsertParamForBlock(string indicatorNo, List<CalveTor.Data.Define.CustomIndicator.Entity.ParamterObject> objParaList, CalveTor.Entity.UnitCodeItem unitCodeItem, string caption, int indicatorIndex, int customerIndicatorId)
        {
            // Slot 0 holds the indicator number, which StartLoadForBlock copies to the row and
            // SelectedDefaultForBlock matches.
            object[] value = new object[] { indicatorNo, objParaList, unitCodeItem, caption, indicatorIndex, customerIndicatorId };
            pList.Add(value);
        }

        /// <summary>
        /// 判断是否是单个修改
        /// </summary>
        public bool IsSingleModify
        {
            get
            {
                return rdSingleModify.Checked;
            }
            set
            {
                // Checking one radio button unchecks the other in the same group box. The
                // CheckedChanged handler then switches the list's selection mode.
                if (!value)
                    rdMultiModify.Checked = true;
                else
                    rdSingleModify.Checked = true;
            }
        }
        /// <summary>
        /// 是否是批量编辑
        /// </summary>
        public bool IsMuitBatchEdit
        {
            // Set by the caller and read only when saving in single-modify mode.
            get;
            set;
        }
        #endregion
    }
}
