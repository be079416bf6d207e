/*
 * Draws and drives an advanced stock-selection panel on a chart surface. It has a left header
 * column with a title, a 34-pixel strip with a pinyin indicator search box and an OK button, and a
 * NewBroadFilter table of indicator rows below. Indicators reach the table three ways. Picking a
 * node in the search tree looks the indicator up in DataCore, or requests it from the server and
 * adds it when the matching reply packet arrives. AddIndicaotorFormTemplate and
 * AddDataInfoForTemplate restore saved templates. OK, and the end of each template restore, raise
 * AddFilterIndicator with the table's indicators and filter helper. OnSizeChanged lays everything
 * out.
 */
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataPacket;
using CalveTor.Data.Define;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.Tree;
using CalveTor.UI.Module.FilterManager;
using CalveTor.UI.Module.Parameter;
using CalveTor.UI.Module.StockDevice.BroadBC;
using CalveTor.UI.Module.StockDevice.NewTemplate;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
namespace CalveTor.UI.Module.StockDevice.BroadForm
{
    public class SeniorStockButton : ChartBase
    {
        private ButtonExChart btnOk;
        private NewBroadFilter newBroadFilter;
        /// <summary>
        /// Header column area where the title is drawn, recomputed in OnSizeChanged.
        /// </summary>
        Rectangle titleRect = new Rectangle();
        /// <summary>
        /// Strip to the right of the header holding the label, the search box and the OK button. It
        /// is 34 pixels high, or 0 when the panel has no height.
        /// </summary>
        Rectangle seniorTileRect = new Rectangle();
        const string title = "高级选股";
        private SearchTextBoxChart search_box_chart = null;
        private SearchTextBox searchIndicatorTextBox = null;
        /// <summary>
        /// The last request sent for an indicator not found locally. Replies are matched by its
        /// MsgId, so only the reply to the newest request adds a row.
        /// </summary>
        private IndicatorEntityListDataPacket indEntityListDataPacket;
        /// <summary>
        /// Children go into Charts in this order: OK button, filter table, then the search box
        /// chart added by IniSearchBox. HeaderWidth starts at 76 and is used by OnSizeChanged and
        /// DrawBackground.
        /// </summary>
        public SeniorStockButton(Control pControl)
        {
            ParentControl = pControl;
            HeaderWidth = 76;
            btnOk = new ButtonExChart(ParentControl);
            btnOk.ID = "ok";
            btnOk.Caption = "确定";
            btnOk.BackImage = ImageIconManager.Statcal_Btn_Image;
            btnOk.MouseClickImage = ImageIconManager.Statcal_Btn_Click_Image;
            btnOk.MouseHoverImage = ImageIconManager.Statcal_Btn_Moving_Image;
            btnOk.ButtonClick+=new ButtonExChart.ButtonClickHandler(btnOk_ButtonClick);
            this.Charts.Add(btnOk);

            newBroadFilter = new NewBroadFilter(ParentControl);
            newBroadFilter.TableMouseDown+=new NewBroadFilter.TableMouseDownHandler(newBroadFilter_TableMouseDown);
            newBroadFilter.DeleteRowClick += new NewBroadFilter.DeleteRowHandler(newBroadFilter_DeleteRowClick);
            newBroadFilter.MouseWheel += new NewBroadFilter.MouseWheelHandler(newBroadFilter_MouseWheel);
            this.Charts.Add(newBroadFilter);            
            IniSearchBox();
        }
        /// <summary>
        /// 设置指标控件
        /// </summary>
        /// <param name="point"></param>
        public void SetNewBroadTableChildControlVisible(Point point)
        {
            // Shows the floating search list only when the point falls inside the drawn search
            // box, and hides it otherwise. The table is then told to close its own popups for that
            // point.
            searchIndicatorTextBox.Visible = search_box_chart.ClientRectangle.Contains(point);
            newBroadFilter.CloseControl(point, false);
        }
        /// <summary>
        /// 布局指标
        /// </summary>
        /// <param name="dictIndicator"></param>
        /// <param name="dictNewBroadFilterElement"></param>
        public void AddIndicaotorFormTemplate(Dictionary<string, IndicatorEntity> dictIndicator, Dictionary<string, NewBroadFilterElement> dictNewBroadFilterElement)
        {
            try
            {
                // With no indicators the method returns before adding rows or raising the OK path.
                if (dictIndicator == null || dictIndicator.Count == 0)
                    return;
                foreach (IndicatorEntity indicator in dictIndicator.Values)
                {
                    string strCompareOperation = "";
                    string strCompareValue = "";
                    string strCalcRange = "";
                    string strStartRegReportDate = "";
                    string strEndRegReportDate = "";
                    NewBroadFilterElement newBroadFilterElement = null;
                    // The saved element is matched by IndicatorCode. Without one, the row keeps
                    // its default cells.
                    if (dictNewBroadFilterElement.ContainsKey(indicator.IndicatorCode))
                        newBroadFilterElement = dictNewBroadFilterElement[indicator.IndicatorCode];
                    if (newBroadFilterElement != null && !string.IsNullOrEmpty(newBroadFilterElement.ShowValue))
                    {
                        // ShowValue holds "operation|value|range" separated by '|'; empty parts
                        // are kept, so "大于||5" yields three fields and the range stays in its
                        // own slot.
                        string[] showArray = newBroadFilterElement.ShowValue.Split(new char[] { '|' }, StringSplitOptions.None);
                        if (showArray.Length > 0)
                            strCompareOperation = showArray[0];
                        if (showArray.Length > 1)
                            strCompareValue = showArray[1];
                        if (showArray.Length > 2)
                            strCalcRange = showArray[2];
                        strStartRegReportDate = newBroadFilterElement.StartReportDate;
                        strEndRegReportDate = newBroadFilterElement.EndReportDate;
                    }
                    // An id of 0 means the base indicator is used as is. Any other id is resolved
                    // to a derived indicator built for the saved report dates and calculation
                    // range.
                    int newIndicatorId = ParameterManagerNew.Intance.GetNewIndicatorId(indicator, strStartRegReportDate, strEndRegReportDate, strCalcRange);
                    IndicatorEntity newIndaicator = newIndicatorId == 0 ? indicator : DataCore.CreateInstance().GetIndicatorEntityByCustomerId(newIndicatorId, false);
                    GarmeRia garmeRia = newBroadFilter.AddIndicator(newIndaicator, false);
                    if (newBroadFilterElement == null)
                        continue;
                    // Only the operation (cell 3) and value (cell 5) are restored. Dates and range
                    // are carried by the indicator chosen above.
                    garmeRia.CellList[3].CellValue = strCompareOperation;
                    garmeRia.CellList[5].CellValue = strCompareValue;                    
                }
                // The table is refreshed once after all rows are in, not once per row.
                newBroadFilter.TableUpdate();
                ButtonClickDelegateHandler buttonClickDelegate = new ButtonClickDelegateHandler(btnOk_ButtonClick);
                // Runs btnOk_ButtonClick on the parent control's thread with a null sender and
                // null args, so the restored filter is applied as if OK were pressed.
                ParentControl.Invoke(buttonClickDelegate, new object[2]);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 布局指标数据
        /// </summary>
        /// <param name="filterElementList"></param>
        public void AddDataInfoForTemplate(List<NewBroadFilterElement> filterElementList)
        {
            try
            {
                // Rows that compare against another indicator need that indicator's row number,
                // which exists only after every row is added. Those rows are collected here and
                // patched in a second pass.
                List<GarmeRia> listGarmeRia=new List<GarmeRia>();
                List<int> listCustomerId = new List<int>();
                Dictionary<int, int> dictRowNumber = new Dictionary<int, int>();
                foreach (NewBroadFilterElement item in filterElementList)
                {
                    string strCompareOperation = "";
                    string strCompareValue = "";
                    if (!string.IsNullOrEmpty(item.ShowValue))
                    {
                        string[] showArray = item.ShowValue.Split(new char[] { '|' }, StringSplitOptions.None);
                        if (showArray.Length > 0)
                            strCompareOperation = showArray[0];
                        if (showArray.Length > 1)
                            strCompareValue = showArray[1];
                    }

                    GarmeRia garmeRia = newBroadFilter.AddIndicator(item.Indicator, false);
                    garmeRia.CellList[3].CellValue = strCompareOperation;
                    // When the operation is "全部", the value cell shows the same word instead of a
                    // compare value.
                    garmeRia.CellList[5].CellValue = strCompareOperation == "全部" ? "全部":strCompareValue;
                    if (strCompareOperation == "大于指标" || strCompareOperation == "小于指标")
                    {
                        listGarmeRia.Add(garmeRia);
                        listCustomerId.Add(item.CompareIndicator.CustomerId);
                    }
                    // Keyed by IndicatorId. A later row with the same id overwrites the earlier
                    // row number.
                    dictRowNumber[garmeRia.IndicatorId] = garmeRia.RowNumber;
                }
                for (int i = 0; i < listGarmeRia.Count; i++)
                {
                    int customerId = listCustomerId[i];
                    // Tag becomes "customerId|rowNumber", e.g. customer id 1203 on row 4 gives
                    // "1203|4". The compared indicator has to be a row in this same list, or the
                    // dictionary lookup throws and the catch below logs it.
                    listGarmeRia[i].CellList[5].Tag = customerId + "|" + dictRowNumber[customerId];
                }
                newBroadFilter.TableUpdate();
                ButtonClickDelegateHandler buttonClickDelegate = new ButtonClickDelegateHandler(btnOk_ButtonClick);
                ParentControl.Invoke(buttonClickDelegate, new object[2]);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Write-only pass-through to the filter table.
        /// </summary>
        public NewBroadSelectedStock BroadSelectedStock
        {
            set {  this.newBroadFilter.BroadSelectedStock = value; }
        }
        /// <summary>
        /// The bottom border is drawn only when this is true.
        /// </summary>
        public bool IsDrawBottomLine { get; set; }
        public int HeaderWidth { get; set; }
        /// <summary>
        /// This and the next two properties expose the filter table's own collections.
        /// </summary>
        public Dictionary<int, string> DcitFilterReport
        {
            get { return newBroadFilter.DcitFilterReport; }
        }
        public Dictionary<int, string> DictFilterValue
        {
            get { return newBroadFilter.DictFilterValue; }
        }
        public List<int> CancelFilterRowNoList
        {
            get { return newBroadFilter.CancelFilterRowNoList; }
        }
        /// <summary>
        /// Draws the strip fill, the top and side borders (the bottom one is optional), a divider
        /// at Left+HeaderWidth, the title centred in titleRect, and the "添加指标" label in the strip's
        /// first 80 pixels.
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            Pen pen = PenManager.Pen_223_223_223;
            graphics.FillRectangle(BrushManager.Brush_240_240_240, seniorTileRect);
            graphics.DrawLine(pen, Left, Top, Right, Top);
            graphics.DrawLine(pen, Left, Top, Left, Bottom);
            graphics.DrawLine(pen, Right, Top, Right, Bottom);
            if (IsDrawBottomLine)
                graphics.DrawLine(pen, Left, Bottom, Right, Bottom);
            graphics.DrawLine(pen, Left + HeaderWidth, Top, Left + HeaderWidth, Bottom);
            graphics.DrawString(title, FontHelper.GetCurrentFont(true, true, false), BrushManager.Brush_80_80_80, titleRect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));
            graphics.DrawLine(pen, seniorTileRect.Left, seniorTileRect.Bottom, seniorTileRect.Right, seniorTileRect.Bottom);
            Rectangle addIndiRect = new Rectangle(seniorTileRect.Left, seniorTileRect.Top + 2, 80, seniorTileRect.Height);
            graphics.DrawString("添加指标", FontHelper.GetCurrentFont(false, true, false), BrushManager.Brush_80_80_80, addIndiRect, FontHelper.GetStringFormat(FontHelper.Anthor.Center));                        
        }
        /// <summary>
        /// search_box_chart is the box drawn on the chart. searchIndicatorTextBox is a real control
        /// added to the parent and kept hidden until a click lands inside that box.
        /// </summary>
        private void IniSearchBox()
        {
            search_box_chart = new SearchTextBoxChart(ParentControl);
            search_box_chart.Context = "输入拼音查找指标：";
            search_box_chart.IsDrawUpLine = true;
            search_box_chart.BoderPen = PenManager.Pen_194_194_194;
            search_box_chart.MouseDownClick += new SearchTextBoxChart.MouseDownClickHandler(search_box_chart_MouseDownClick);
            search_box_chart.MouseWheel += new SearchTextBoxChart.MouseWheelHandler(search_box_chart_MouseWheel);
            this.Charts.Add(search_box_chart);                        

            searchIndicatorTextBox = new SearchTextBox(ParentControl);
            searchIndicatorTextBox.Visible = false;
            searchIndicatorTextBox.BrowserType = BrowserType.New3Board;
            searchIndicatorTextBox.TreeNodeFocusEvent += new SearchTextBox.TreeNodeFocusHandler(searchIndicatorTextBox_TreeNodeFocusEvent);
            // The control is added to the parent only if it is not already there.
            if(!ParentControl.Contains(searchIndicatorTextBox))
                ParentControl.Controls.Add(searchIndicatorTextBox);

            // Every packet on the shared connection reaches the handler, which filters by MsgId.
            ConnectManager.CreateInstance().DataPacketReceived += new EventHandler<DataPacketEventArgs>(SeniorStockButton_DataPacketReceived);
        }
        void search_box_chart_MouseWheel(object sender, MouseEventArgs e)
        {
            newBroadFilter_MouseWheel(sender, e);
        }    
        private void SeniorStockButton_DataPacketReceived(object sender, DataPacketEventArgs e)
        {
            try
            {
                // Returns when no request has been sent, when the packet answers another message,
                // or when the reply failed.
                if (indEntityListDataPacket == null || e.DataPacket.MsgId != indEntityListDataPacket.MsgId || !e.Success)
                    return;
                IndicatorEntityListDataPacket obj = e.DataPacket as IndicatorEntityListDataPacket;
                foreach (IndicatorEntity entity in obj.IndicatorEntityDict.Values)
                {
                    // Each indicator in the reply becomes a new table row.
                    AddIndicator(entity);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 选择指标
        /// </summary>
        /// <param name="nodeSource"></param>
        /// <param name="nodeId"></param>
        private void searchIndicatorTextBox_TreeNodeFocusEvent(List<NodeData> nodeSource, string nodeId)
        {            
            if (string.IsNullOrEmpty(nodeId))
                return;
            // Tries the local lookup first. If that misses, it sends a server request for the node
            // id and adds the row later from SeniorStockButton_DataPacketReceived.
            IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCategoryCode(nodeId, false);
            if (indicator == null)
            {
                indEntityListDataPacket = new IndicatorEntityListDataPacket(new List<string>() { nodeId }, new List<string>() { "101004" });
                ConnectManager.CreateInstance().Request(indEntityListDataPacket);
            }
            else
            {
                AddIndicator(indicator);
            }
        }
         
        private void search_box_chart_MouseDownClick(Point location)
        {
            SearchTextBoxVisible(location);
        }
        private void newBroadFilter_TableMouseDown(Point point)
        {
            SearchTextBoxVisible(point);
        }
        private void SearchTextBoxVisible(Point point)
        {
            searchIndicatorTextBox.Visible = search_box_chart.ClientRectangle.Contains(point);
            newBroadFilter.CloseControl(point, false);
        }
        public void DeleteRowsBySeniorKey(List<int> seniorKeyList)
        {
            newBroadFilter.DeleteRowBySeniorKey(seniorKeyList);
        }
        /// <summary>
        /// 添加指标
        /// </summary>
        /// <param name="indicator"></param>
        private void AddIndicator(IndicatorEntity indicator)
        {
            // Passes true as the second argument, unlike the template loads, which pass false and
            // call TableUpdate once at the end.
            newBroadFilter.AddIndicator(indicator, true);            
        }
        public delegate void AddFilterIndicatorHandler(Dictionary<int, IndicatorEntity> dictIndicator, StockFilterHelper filterHelper);
        public event AddFilterIndicatorHandler AddFilterIndicator;
        /// <summary>
        /// Has the same signature as btnOk_ButtonClick, so the template loads can pass it to
        /// Control.Invoke.
        /// </summary>
        private delegate void ButtonClickDelegateHandler(object sender, MouseEventArgs e);
        /// <summary>
        /// Hides the search list, then raises AddFilterIndicator only when it has a subscriber and
        /// the table yields at least one indicator. An empty table raises nothing.
        /// </summary>
        private void btnOk_ButtonClick(object sender, MouseEventArgs e)
        {
            if (searchIndicatorTextBox.Visible)
                searchIndicatorTextBox.Visible = false;
            if (AddFilterIndicator == null)
                return;
            Dictionary<int, IndicatorEntity> dictIndicator = newBroadFilter.GetIndicatorEntityDict();
            if (dictIndicator == null || dictIndicator.Count == 0)
                return;
            AddFilterIndicator(dictIndicator, newBroadFilter.FilterHelper);
        }
        public delegate void DeleteRowHandler(int seniorKey);
        public event DeleteRowHandler DeleteRowClick;
        /// <summary>
        /// Forwards the table's row-delete key to this panel's subscribers.
        /// </summary>
        private void newBroadFilter_DeleteRowClick(int seniorKey)
        {
            if (DeleteRowClick != null)
                DeleteRowClick(seniorKey);
        }
        /// <summary>
        /// 更新请选择控件
        /// </summary>
        /// <param name="rowNumber"></param>
        /// <param name="stockFilter"></param>
        public void UpdateFilter(int rowNumber,StockFilter stockFilter)
        {
            newBroadFilter.UpdateFilter(rowNumber, stockFilter);
        }
        /// <summary>
        /// 转换
        /// </summary>
        /// <param name="operation"></param>
        /// <returns></returns>
        public TableContextMenu.MenuItemMode StringToItemMode(string operation)
        {
            return newBroadFilter.StringToItemMode(operation);
        }
        /// <summary>
        /// Each of these mouse overrides repaints the whole panel. OnMouseDown also updates the
        /// search list's visibility for the click point.
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);        
            InvalidateRegion(this);
        }
        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);            
            InvalidateRegion(this);
        }
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);           
            SearchTextBoxVisible(e.Location);
            InvalidateRegion(this);
        }
        public delegate void MouseWheelHandler(object sender, MouseEventArgs e);
        /// <summary>
        /// Hides the base MouseWheel event. Wheel input on this panel, the filter table and the
        /// search box chart is all forwarded to its subscribers.
        /// </summary>
        public new event MouseWheelHandler MouseWheel;
        public override bool OnMouseWheel(object sender, MouseEventArgs e)
        {
            bool result= base.OnMouseWheel(sender, e);
            if (MouseWheel != null)
                MouseWheel(sender,e);
            return result;
        }
        private void newBroadFilter_MouseWheel(object sender, MouseEventArgs e)
        {
            if (MouseWheel != null)
                MouseWheel(sender, e);
        }
        /// <summary>
        /// Example with Left=0, Top=0, Width=800, Height=300 and HeaderWidth=76: titleRect is
        /// (0,3,76,300) and the strip is (76,0,724,34). The search box is (146,5,200,24). The OK
        /// button is at x=76+724-80=720, y=(34-24)/2=5, size 70x24. The table is (77,35,722,265),
        /// since 300-34-1=265.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            titleRect = new Rectangle(Left, Top + 3, HeaderWidth, Height);
            // A zero or negative Height collapses the strip, search box, button and table to zero
            // height, and hides the search list.
            seniorTileRect = new Rectangle(titleRect.Right, Top, this.Width - HeaderWidth, Height <= 0 ? 0 : 34);
            search_box_chart.ClientRectangle = new Rectangle(seniorTileRect.Left + 70, seniorTileRect.Top + 5, 200, Height<=0?0:24);
            searchIndicatorTextBox.Width = search_box_chart.Width - 2;
            if (Height <= 0 && searchIndicatorTextBox.Visible)
                searchIndicatorTextBox.Visible = false;
            SetSearchIndicatorDelegate setSearchIndicatorDelagate = new SetSearchIndicatorDelegate(SetSearchIndicator);
            // Moves the search list under the drawn box through Invoke on that control's thread.
            searchIndicatorTextBox.Invoke(setSearchIndicatorDelagate);
            btnOk.ClientRectangle = new Rectangle(seniorTileRect.Right - 80, seniorTileRect.Top + (seniorTileRect.Height - 24) / 2, 70, Height <= 0 ? 0 : 24);
            newBroadFilter.ClientRectangle = new Rectangle(seniorTileRect.Left + 1, seniorTileRect.Bottom + 1, seniorTileRect.Width - 2, Height <= 0 ? 0 : Height - seniorTileRect.Height - 1);            
            InvalidateRegion(this);
        }
        /// <summary>
        /// Detaches the filter-table, search-box-chart and connection handlers and clears this
        /// panel's events before base disposal.
        /// </summary>
        public override void Dispose()
        {
            newBroadFilter.MouseWheel -= new NewBroadFilter.MouseWheelHandler(newBroadFilter_MouseWheel);
            newBroadFilter.DeleteRowClick -= new NewBroadFilter.DeleteRowHandler(newBroadFilter_DeleteRowClick);
            newBroadFilter.TableMouseDown -= new NewBroadFilter.TableMouseDownHandler(newBroadFilter_TableMouseDown);
            search_box_chart.MouseDownClick -= new SearchTextBoxChart.MouseDownClickHandler(search_box_chart_MouseDownClick);
            search_box_chart.MouseWheel -= new SearchTextBoxChart.MouseWheelHandler(search_box_chart_MouseWheel);
            ConnectManager.CreateInstance().DataPacketReceived -= new EventHandler<DataPacketEventArgs>(SeniorStockButton_DataPacketReceived);
            this.AddFilterIndicator = null;
            this.DeleteRowClick = null;
            this.MouseWheel = null;
            base.Dispose();
        }        
        private delegate void SetSearchIndicatorDelegate();
        private void SetSearchIndicator()
        {
            // Offset by 1 and 3 pixels so the list sits inside the drawn box border.
            searchIndicatorTextBox.Location = new Point(search_box_chart.Left + 1, search_box_chart.Top + 3);
        }
    }
}
