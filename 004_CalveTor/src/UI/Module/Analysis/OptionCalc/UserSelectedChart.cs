/*
 * Builds an option-selection panel with a grid and a side list of chosen contracts: rows are
 * strike prices, call months sit left of a central strike column and put months mirror them on the
 * right. SetContract loads the tradeable contracts and any earlier selections, rebuilds the month
 * and strike columns and rows, then lays out and fills the grid. Releasing the mouse on a
 * tradeable cell opens an integer editor over it. The next press, scroll or wheel commits that
 * value through HideControl: a positive number buys, a negative one sells, and zero or blank
 * removes the selection. Cells are matched to contracts by a key of month, strike text and 1 for
 * call or -1 for put, shared by allDataDict, selectedDataDict and the list items' names; the clear
 * and OK buttons raise ButtonClick, and GetOptionInfoList hands the selections back.
 */
using CalveTor.Data.DataCore;
using CalveTor.Data.Define;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Module.Analysis.SearchControl;
using CalveTor.Global;

namespace CalveTor.UI.Module.Analysis.OptionCalc
{
    /// <summary>
    /// 用户选择的标的
    /// </summary>
    public class UserSelectedChart : ChartBase
    {
        /// <summary>
        /// Raised from Chart_ButtonClick with the clicked button's ID, "clear" or "ok"; the "ok"
        /// click is not raised while no contract is selected.
        /// </summary>
        public delegate void ButtonClickHandler(string id);
        public event ButtonClickHandler ButtonClick;

        #region 控件
        LableChart lblGou, lblGu, lblSeleted, lblMsg;
        TableChart table;
        ButtonExChart btnClear, btnOk;
        ListControlChart listBox;
        /// <summary>
        /// Integer editor shown over a grid cell while a lot count is typed; it lives on
        /// ParentControl and stays hidden until a tradeable cell is released on.
        /// </summary>
        MyTextBox num = null;
        /// <summary>
        /// Entries of the selected-contract list; each item's Name is the cell key and its Tag the
        /// selected OptionInfo, which is how both deletion paths find the matching selection.
        /// </summary>
        List<Item> itemList;
        /// <summary>
        /// Visible row objects handed over by the table in Table_FillDataChanged; FillData and the
        /// mouse-up handler index their cells, and it stays null until the table first reports.
        /// </summary>
        List<GarmeRia> rowList;
        #endregion

        #region 字段
        /// <summary>
        /// Cell key of the contract being edited; empty when no editor is open, which makes
        /// HideControl return at once.
        /// </summary>
        string curKey = "";
        /// <summary>
        /// Visible column and row range last reported by the table; lastRowIndex - firstRowIndex is
        /// the number of rows FillData writes.
        /// </summary>
        int firstColIndex = 0;
        int lastColIndex = 0;
        int firstRowIndex = 0;
        int lastRowIndex = 0;
        int curColIndex = 0;
        int curRowIndex = 0;
        /// <summary>
        /// Strike prices as strings in ascending order, one per grid row; each string is the row
        /// key stored in the hidden code cell.
        /// </summary>
        List<string> infoIdList;
        /// <summary>
        /// Distinct expiry months in yyyy-MM form, sorted in CraeteColumn so both sides of the grid
        /// get the same month columns.
        /// </summary>
        List<string> colNameList;
        /// <summary>
        /// Current selections by cell key (month + strike text + 1 for call or -1 for put).
        /// </summary>
        Dictionary<string, OptionInfo> selectedDataDict;
        /// <summary>
        /// Every tradeable contract by the same cell key; a cell whose key is absent is greyed and
        /// opens no editor.
        /// </summary>
        Dictionary<string, OptionInfo> allDataDict;
        /// <summary>
        /// Strike values keyed by 行权价 plus the strike text, read when FillData writes the strike
        /// column.
        /// </summary>
        Dictionary<string, double> priceDict;
        /// <summary>
        /// Column index of the strike column; columns left of it are calls, columns right of it are
        /// puts.
        /// </summary>
        int excePriceColIndex = 0;
        #endregion

        #region 构造
        public UserSelectedChart(Control con)
            : base()
        {
            // ParentControl must be set before IniBaseChart, since the editor and every child
            // chart are created on it.
            ParentControl = con;
            selectedDataDict = new Dictionary<string, OptionInfo>();
            allDataDict = new Dictionary<string, OptionInfo>();
            itemList = new List<Item>();
            priceDict = new Dictionary<string, double>();
            colNameList = new List<string>();
            infoIdList = new List<string>();
            this.IniBaseChart();
        }

        private void IniBaseChart()
        {
            // The editor accepts only whole numbers but allows a minus sign, so a negative entry
            // can mean a sell.
            num = new MyTextBox();
            num.DecimalPlaces = 0;
            num.IsNumberControl = true;
            num.IsContainNegative = true;
            num.IsContainPoint = false;
            ParentControl.Controls.Add(num);
            num.Visible = false;
            // itemList is recreated here before the list control is bound to it.
            itemList = new List<Item>();
            lblGou = CreateLable("认购", StringFormatManager.StringFormat_VCenter_HCenter, true);
            lblGou.IsDrawBorder = true;
            lblGou.FontBrush = BrushManager.Brush_67_67_67;
            lblGou.Background = BrushManager.Brush_224_204_204;
            lblGou.IsBoldFont = true;
            lblGou.IsDrawBottomLine = false;
            lblGu = CreateLable("认沽", StringFormatManager.StringFormat_VCenter_HCenter, true);
            lblGu.IsDrawBorder = true;
            lblGu.FontBrush = BrushManager.Brush_67_67_67;
            lblGu.Background = BrushManager.Brush_207_224_204;
            lblGu.IsBoldFont = true;
            lblGu.IsDrawBottomLine = false;
            lblSeleted = CreateLable("已选合约", StringFormatManager.StringFormat_VCenter_HCenter, true);
            lblSeleted.IsDrawBorder = true;
            lblSeleted.IsDrawBottomLine = false;
            lblSeleted.FontBrush = BrushManager.Brush_67_67_67;
            lblMsg = CreateLable("输入正整数代表买入相应手数的合约,负整数为卖出", StringFormatManager.StringFormat_VCenter_HLeft, false);
            lblMsg.FontBrush = BrushManager.Brush_67_67_67;
            lblMsg.Background = BrushManager.Brush_235_235_235;
            // Both button images are 80x22 regions of the same sheet, the one at x 80 for hover
            // and click and the one at x 0 for the normal state.
            Image img_big_clear_esc = ImageIconManager.GetImage(Global.PathUtility.ImagePath + "big_button.png", DPIHelper.Instance.GetDPIValue(70), new Point(80, 0), 80, 22);
            Image img_big_def = ImageIconManager.GetImage(Global.PathUtility.ImagePath + "big_button.png", DPIHelper.Instance.GetDPIValue(70), new Point(0, 0), 80, 22);
            btnClear = CreateButton("清空", "clear", img_big_clear_esc, img_big_def);
            btnOk = CreateButton("确定", "ok", img_big_clear_esc, img_big_def);
            // The list control is given itemList itself; after each change to itemList the code
            // assigns ItemList again.
            listBox = new ListControlChart(ParentControl);
            listBox.Delete_Image = ImageIconManager.Del_Select_Image;
            listBox.Delete_Hover_Image = ImageIconManager.Del_Image;
            listBox.Delete_Click_Image = ImageIconManager.Del_Select_Image;
            listBox.IsHasMoreButton = true;
            listBox.IsShowDeleteButton = true;
            listBox.IsAlwaysShow = true;
            listBox.ItemList = itemList;
            listBox.IsShowEllipsis = true;
            // Pressing the list commits any open edit; its delete buttons report removed items to
            // ListBox_DeleteItem, which drops the matching selections.
            listBox.MouseDown += ListBox_MouseDown;
            listBox.DeleteItem += ListBox_DeleteItem;
            Charts.Add(listBox);
            this.IniTable();
        }

        private void IniTable()
        {
            table = new TableChart(this.ParentControl);
            table.Property.IsDistinguishOddRow = true;
            table.Property.IsAllowSelectedColumn = true;
            table.Property.IsDrawCellBorder = true;
            table.Property.IsDrawBoder = true;
            table.Property.IsHasFrozenLine = false;
            table.Property.IsAllowDropColumn = false;
            table.Property.IsAllowEditColumnWidth = false;
            table.Property.IsAllowEditFrozenColumnWidth = false;
            table.Property.IsHasNullDefaultValue = false;
            table.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(30);
            table.Property.RowHeight = DPIHelper.Instance.GetDPIValue(26);
            table.Property.IsHideParamter = true;
            table.Property.SelectedBorderColor = ColorThemeManager.CurrentColorTheme.Color_249_107_39;
            FunctionHelper.ColumnCount = 50;
            table.Style.TableBorderPen = PenManager.Pen_153_153_153;
            table.Property.IsAllowSetCellBackBrush = true;

            // The two leading zero-width columns hold the row number and the strike text; FillData
            // writes them, the mouse-up handler reads the strike back from cell 1, and SetContract
            // keeps them when it deletes columns from index 2.
            CyviRa colNum = table.AddColumn("序号", null, true, ColumnMode.NumberColumn, false, -1, true);
            colNum.Width = 0;
            colNum.ShowParam = false;
            CyviRa colCode = table.AddColumn("code", null, true, ColumnMode.TextColumn, false, -1, true);
            colCode.Width = 0;
            colCode.ShowParam = false;
            Charts.Add(table);
            // The table reports its visible rows through FillDataChanged; every press, release,
            // scroll and wheel handler wired here first commits any open edit through HideControl.
            table.FillDataChanged += Table_FillDataChanged;
            table.GuideMouseDown += Table_GuideMouseDown;
            table.TableMouseDown += Table_TableMouseDown;
            table.TableMouseUp += Table_TableMouseUp;
            table.TableMouseWheel += Table_TableMouseWheel;
            table.VScrollBarPositionChanged += Table_VScrollBarPositionChanged;
        }
        #endregion

        /// <summary>
        /// 创建标签控件
        /// </summary>
        private LableChart CreateLable(string text, StringFormat stringFormat, bool isDrawBorder = false)
        {
            // Each label commits any open edit when pressed, so clicking outside the grid ends an
            // edit.
            LableChart lable = new LableChart(ParentControl);
            lable.Text = text;
            lable.IsDrawBorder = isDrawBorder;
            lable.FontAnthor = stringFormat;
            if (isDrawBorder)
                lable.BorderPen = PenManager.Pen_153_153_153;
            lable.MouseDown += Chart_MouseDown;
            Charts.Add(lable);
            return lable;
        }

        /// <summary>
        /// 创建按钮
        /// </summary>
        private ButtonExChart CreateButton(string text, string id, Image downImage, Image movingImage)
        {
            // Both buttons share one click handler that tells them apart by ID.
            ButtonExChart btn = new ButtonExChart(ParentControl);
            btn.Caption = text;
            btn.ID = id;
            btn.BackImage = movingImage;
            btn.MouseClickImage = downImage;
            btn.MouseHoverImage = downImage;
            btn.ButtonClick += Chart_ButtonClick;
            Charts.Add(btn);
            return btn;
        }

        /// <summary>
        /// 填充数据
        /// </summary>
        private void FillData()
        {
            try
            {
                // Only the visible window is written: cells 0 and 1 of each visible row get the
                // 1-based row number and the strike text of that data row, e.g. with firstRowIndex
                // 10 and lastRowIndex 15 the five row objects receive numbers 11 to 15 and
                // infoIdList[10] to infoIdList[14].
                int totalRow = lastRowIndex - firstRowIndex;
                int dataRowIndex = firstRowIndex;
                for (int i = 0; i < totalRow; i++)
                {
                    string rowIndex = (dataRowIndex + 1).ToString();
                    rowList[i].CellList[0].CellValue = rowIndex;
                    rowList[i].CellList[1].CellValue = infoIdList[dataRowIndex];
                    dataRowIndex++;
                }
                // The cell index inside a row object is tracked apart from the table column index
                // i: it starts from the value FunctionHelper.FirstVisibleCellIndex returns and
                // advances one cell per visible column.
                int colIndex = FunctionHelper.FirstVisibleCellIndex(firstColIndex, lastColIndex, 2);
                for (int i = firstColIndex; i <= lastColIndex; i++)
                {
                    if (totalRow <= 0 || i > table.ColumnList.Count - 1)
                    {
                        break;
                    }
                    colIndex = colIndex + 1;
                    string header = table.ColumnList[i].Header;
                    bool isExecPrice = header == "行权价";
                    for (int j = 0; j < lastRowIndex - firstRowIndex; j++)
                    {
                        if (j > rowList.Count - 1 || colIndex > rowList[j].CellList.Count - 1)
                        {
                            break;
                        }
                        string rowKey = rowList[j].CellList[1].CellValue;
                        string key = "";
                        string value = "";
                        SolidBrush fontbrush = null;
                        SolidBrush brush = BrushManager.Brush_247_247_247;
                        bool isdrow = true;
                        // The strike column is bold, centred and grey, shows the strike to three
                        // decimals with group separators, and never draws a selection border,
                        // matching the mouse-up handler that ignores this column.
                        if (isExecPrice)
                        {
                            isdrow = false;
                            key = header + rowKey;
                            fontbrush = BrushManager.Brush_67_67_67;
                            brush = BrushManager.Brush_232_232_232;
                            value = priceDict[key].ToString("N3");
                        }
                        else
                        {
                            // Other columns use month + strike text + 1 left of the strike column
                            // or -1 right of it, e.g. month column M on the call side with row 2.5
                            // gives M + "2.5" + "1".
                            key = header + rowKey + (i < excePriceColIndex ? 1 : -1);
                            // Keys with no tradeable contract get a darker grey and no selection
                            // border.
                            if (!allDataDict.ContainsKey(key))
                            {
                                brush = BrushManager.Brush_229_229_229;
                                isdrow = false;
                            }
                            // A selected cell is pale yellow and shows its lot count, positive in
                            // red for a buy and negated in blue for a sell.
                            if (selectedDataDict.ContainsKey(key))
                            {
                                brush = BrushManager.Brush_255_255_204;
                                OptionInfo info = selectedDataDict[key];
                                fontbrush = info.BuySellType == BuySell.Buy ? BrushManager.Brush_214_54_54 : BrushManager.Brush_49_116_194;
                                value = info.BuySellType == BuySell.Buy ? info.ShouCount.ToString() : (-info.ShouCount).ToString();
                            }
                        }
                        rowList[j].CellList[colIndex].IsFontBold = isExecPrice;
                        rowList[j].CellList[colIndex].FontAnthor = isExecPrice ? Analysis.Table.FontHelper.Anthor.Center : Analysis.Table.FontHelper.Anthor.Right;
                        rowList[j].CellList[colIndex].FontBrush = fontbrush;
                        rowList[j].CellList[colIndex].CellBackground = brush;
                        rowList[j].CellList[colIndex].IsDrawSeletedCellBorder = isdrow;
                        rowList[j].CellList[colIndex].CellValue = value;
                    }
                }
                // Errors are logged and swallowed, leaving the grid as far as it was filled.
                table.Refresh();
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("期权计算器：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 设置数据总行数
        /// </summary>
        private void SetDataSource()
        {
            // The table gets one row per strike; RowCount is reassigned only when that count
            // changes.
            table.CodeList = infoIdList;
            if (table.RowCount != infoIdList.Count)
                table.RowCount = infoIdList.Count;
        }

        /// <summary>
        /// 构建列名
        /// </summary>
        private void CraeteColumn()
        {
            // yyyy-MM text sorts in date order; the call side adds months from last to first, so
            // the latest month is at the far left and the earliest next to the strike column, and
            // the put side mirrors that order.
            colNameList.Sort();
            int index = 2;
            for (int i = colNameList.Count - 1; i >= 0; i--)
            {
                string name = colNameList[i];
                CyviRa col = table.AddColumn(name, null, false, ColumnMode.TextColumn, false, -1, false);
                col.IsAllowSetCellBackBrush = true;
                index++;
            }
            CyviRa col_exce = table.AddColumn("行权价", null, false, ColumnMode.TextColumn, false, -1, false);
            col_exce.DataType = EmCore.Utils.DataType.float4;
            col_exce.IsAllowSetCellBackBrush = true;
            // index starts at 2 after the hidden columns and rises once per call column, so with
            // three months the calls are columns 2 to 4, the strike column is 5 and the puts are 6
            // to 8.
            excePriceColIndex = index;
            index++;
            for (int i = 0; i < colNameList.Count; i++)
            {
                string name = colNameList[i];
                CyviRa col = table.AddColumn(name, null, false, ColumnMode.TextColumn, false, -1, false);
                col.IsAllowSetCellBackBrush = true;
                index++;
            }
        }

        /// <summary>
        /// 构建
        /// </summary>
        private void BuiltData(List<double> priceList)
        {
            infoIdList = new List<string>();
            // Sorting changes the caller's list; the ascending strikes become the row keys,
            // written with double.ToString so they match the strike text in the allDataDict and
            // priceDict keys.
            priceList.Sort();
            for (int i = 0; i < priceList.Count; i++)
            {
                double price = priceList[i];
                infoIdList.Add(price.ToString());
            }
        }

        /// <summary>
        /// 获取当年年份期权
        /// </summary>
        private Dictionary<DateTime, Dictionary<string, OptionInfo>> GetCurYearContractDict(string code, DateTime date)
        {
            // Only contract groups whose date key falls in the same calendar year as date are
            // kept; a null result from DataCore gives an empty dictionary.
            Dictionary<DateTime, Dictionary<string, OptionInfo>> dict = DataCore.CreateInstance().GetOptionContract(code);
            Dictionary<DateTime, Dictionary<string, OptionInfo>> newDict = new Dictionary<DateTime, Dictionary<string, OptionInfo>>();
            if (dict == null)
                return newDict;
            foreach (var item in dict.Keys)
            {
                if (item.Year != date.Year)
                    continue;
                newDict[item] = dict[item];
            }
            return newDict;
        }

        /// <summary>
        /// 隐藏控件
        /// </summary>
        private void HideControl(Point point)
        {
            try
            {
                // Nothing is committed without a current cell key or with a negative current row
                // or column index.
                if (curRowIndex < 0 || curColIndex < 0 || string.IsNullOrEmpty(curKey))
                    return;
                bool isFillData = false;
                // A commit happens only when the editor is visible and the point is outside its
                // ClientRectangle; the scroll and wheel handlers pass (-1, -1), which lies outside
                // a client rectangle starting at the origin, to force one.
                if (num.Visible && !num.ClientRectangle.Contains(point))
                {
                    int value;
                    bool isRemove = true;
                    // A non-zero integer sets the direction from its sign and the lot count from
                    // its magnitude, e.g. -3 becomes a sell of 3 lots; zero removes the selection.
                    if (int.TryParse(num.TextBox.Text.Trim(), out value))
                    {
                        isFillData = true;
                        isRemove = value == 0;
                        OptionInfo info = null;
                        if (!isRemove)
                        {
                            if (selectedDataDict.ContainsKey(curKey))
                            {
                                info = selectedDataDict[curKey];
                            }
                            else
                            {
                                // A first selection of this cell is a copy of the tradeable
                                // contract with a fresh Id, so edits change the copy and not the
                                // entry in allDataDict.
                                info = new OptionInfo();
                                info.Copy(allDataDict[curKey]);
                                info.Id = Guid.NewGuid().ToString();
                                selectedDataDict[curKey] = info;
                                this.CreateItem(info, curKey);
                                listBox.ItemList = itemList;
                            }
                            info.BuySellType = value > 0 ? BuySell.Buy : BuySell.Sell;
                            info.ShouCount = Math.Abs(value);
                        }
                    }
                    else
                    {
                        // Text that is not an integer, blank included, leaves isRemove true, so an
                        // existing selection is dropped and a missing one is left alone.
                        if (selectedDataDict.ContainsKey(curKey))
                        {
                            isRemove = true;
                        }
                    }
                    if (isRemove)
                    {
                        if (selectedDataDict.ContainsKey(curKey))
                        {
                            isFillData = true;
                            this.DeleteItem(selectedDataDict[curKey]);
                            selectedDataDict.Remove(curKey);
                        }
                    }
                    // The edit ends either way; the grid is refilled only when a selection was
                    // added, changed or removed.
                    curKey = "";
                    num.Visible = false;
                }
                if (isFillData)
                    this.FillData();
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("期权计算器：" + e.Message + e.StackTrace);
            }
        }

        /// <summary>
        /// 创建列表元素
        /// </summary>
        private void CreateItem(OptionInfo info, string key)
        {
            Item item = new Item();
            item.Item_Type = Item.ItemType.Text;
            // The list text is the security code and contract name, with A appended for IsShare
            // contracts.
            item.ItemText = info.Secucode + info.Contract_Name + (info.IsShare ? "A" : "");
            item.Tag = info;
            // Name carries the cell key that ListBox_DeleteItem uses to remove the selection.
            item.Name = key;
            itemList.Add(item);
        }

        /// <summary>
        /// 删除列表中存在的元素
        /// </summary>
        private void DeleteItem(OptionInfo info)
        {
            // Matches by reference on the Tag and stops after the first removal, since the list
            // cannot change while it is enumerated.
            foreach (var item in itemList)
            {
                OptionInfo model = item.Tag as OptionInfo;
                if (model != info)
                    continue;
                itemList.Remove(item);
                break;
            }
            listBox.ItemList = itemList;
        }

        #region 外部接口

        /// <summary>
        /// 获取已选合约
        /// </summary>
        public Dictionary<string, OptionInfo> GetOptionInfoList()
        {
            // Entries whose count went negative through netting in SetContract take the opposite
            // direction with a positive lot count before being returned.
            foreach (string key in selectedDataDict.Keys)
            {
                OptionInfo info = selectedDataDict[key];
                if (info.ShouCount >= 0)
                    continue;
                info.BuySellType = info.BuySellType == BuySell.Buy ? BuySell.Sell : BuySell.Buy;
                info.ShouCount = Math.Abs(info.ShouCount);
            }
            // The selection dictionary itself is returned, not a copy, with its entries already
            // normalised by the loop.
            return selectedDataDict;
        }

        /// <summary>
        /// 设置合约
        /// </summary>
        public void SetContract(Dictionary<string, OptionInfo> tradeContractDict, List<OptionInfo> infoList)
        {
            try
            {
                // A new contract set resets all selections and the month and strike columns built
                // for the previous set.
                itemList.Clear();
                itemList.TrimExcess();
                colNameList.Clear();
                // Columns from index 2 on are the month and strike columns of the previous set;
                // the two hidden leading columns stay.
                table.DeleteColumn(table.ColumnList.GetRange(2, table.ColumnList.Count - 2), null);
                List<double> priceList = new List<double>();
                selectedDataDict = new Dictionary<string, OptionInfo>();
                allDataDict = new Dictionary<string, OptionInfo>();
                priceDict = new Dictionary<string, double>();
                //构建所有合约Dictionary，行权价作为行key，yyyy-MM + 认购认沽 作为列名
                foreach (OptionInfo info in tradeContractDict.Values)
                {
                    string month = info.Date.ToString("yyyy-MM");
                    if (!colNameList.Contains(month))
                        colNameList.Add(month);
                    string key = (month + info.Price + (info.GouGuType == GouGu.Gou ? 1 : -1));
                    allDataDict[key] = info;
                    // Each distinct strike gives one row and one priceDict entry keyed by 行权价 plus
                    // the strike text, as FillData reads it.
                    if (priceList.Contains(info.Price))
                        continue;
                    priceList.Add(info.Price);
                    string priceKey = "行权价" + info.Price;
                    priceDict[priceKey] = info.Price;
                }
                // Columns, then rows, are built before selections are restored and before layout
                // and filling, which depend on excePriceColIndex and infoIdList.
                this.CraeteColumn();
                this.BuiltData(priceList);
                Dictionary<string, OptionInfo> newdict = new Dictionary<string, OptionInfo>();
                foreach (OptionInfo info in infoList)
                {
                    // Summary entries are skipped; the rest are merged by a signature of call/put,
                    // exercise style, strike, date, unit, volatility and rate types, the effective
                    // rate and volatility (the custom value when the type is Customer) and, for
                    // American options only, the step.
                    if (info.IsSum)
                        continue;
                    double interest = info.InterestRateType == InterestRate.Customer ? info.InterestRateValue_Customer : info.InterestRateValue;
                    double volat = info.WaveRateType == WaveRate.Customer ? info.WaveRateValue_Customer : info.WaveRateValue;
                    string step_str = info.ExerType == Exer.American ? info.Step.ToString() : "";
                    string str = info.GouGuType + "" + info.ExerType + "" + info.Price + "" + info.Date.ToString("yyyy-MM-dd") + "" + info.Unit + "" + info.WaveRateType + "" + info.InterestRateType + "" + interest + "" + volat + "" + step_str;
                    if (newdict.ContainsKey(str))
                    {
                        OptionInfo newinfo = newdict[str];
                        // Same direction: the stored entry is replaced by a copy with a new Id and
                        // the lots added, e.g. buy 2 then buy 3 gives buy 5.
                        if (newinfo.BuySellType == info.BuySellType)
                        {
                            OptionInfo aa = new OptionInfo();
                            aa.Copy(newinfo);
                            aa.Id = Guid.NewGuid().ToString();
                            newdict[str] = aa;
                            aa.ShouCount += info.ShouCount;
                            continue;
                        }
                        else
                        {
                            // Opposite direction: lots are subtracted from the stored entry, e.g.
                            // buy 3 then sell 5 leaves Buy with -2, which GetOptionInfoList later
                            // turns into a sell of 2.
                            if (newinfo.BuySellType == info.BuySellType)
                                newdict[str].ShouCount += info.ShouCount;
                            else
                                newdict[str].ShouCount -= info.ShouCount;
                        }
                    }
                    else
                    {
                        // A first entry is rebuilt from the tradeable contract found by call/put,
                        // exercise style, strike, date and unit, with the user's direction,
                        // volatility, rate, StockRateLv, step and lots laid over it; without a
                        // match the input object itself is kept.
                        string secuStr = info.GouGuType + "" + info.ExerType + "" + info.Price + "" + info.Date.ToString("yyyy-MM-dd") + "" + info.Unit;
                        OptionInfo newinfo = new OptionInfo();
                        if (tradeContractDict.ContainsKey(secuStr))
                        {
                            newinfo.Copy(tradeContractDict[secuStr]);
                            newinfo.Id = Guid.NewGuid().ToString();
                            newinfo.BuySellType = info.BuySellType;
                            newinfo.WaveRateType = info.WaveRateType;
                            newinfo.WaveRateValue = info.WaveRateValue;
                            newinfo.WaveRateValue_Customer = info.WaveRateValue_Customer;
                            newinfo.InterestRateType = info.InterestRateType;
                            newinfo.InterestRateValue = info.InterestRateValue;
                            newinfo.InterestRateValue_Customer = info.InterestRateValue_Customer;
                            newinfo.StockRateLv = info.StockRateLv;
                            newinfo.Step = info.Step;
                            newinfo.ShouCount = info.ShouCount;
                        }
                        else
                        {
                            newinfo = info;
                        }
                        newdict[str] = newinfo;
                    }
                }
                foreach (OptionInfo info in newdict.Values)
                {
                    string secuStr = info.GouGuType + "" + info.ExerType + "" + info.Price + "" + info.Date.ToString("yyyy-MM-dd") + "" + info.Unit;
                    // Only merged entries that map to a tradeable contract become selections in
                    // the grid and list.
                    if (!tradeContractDict.ContainsKey(secuStr))
                        continue;
                    string month = info.Date.ToString("yyyy-MM");
                    string key = (month + info.Price + (info.GouGuType == GouGu.Gou ? 1 : -1));
                    // A sell netted to zero lots is shown as a buy of zero.
                    if (info.ShouCount == 0 && info.BuySellType == BuySell.Sell)
                        info.BuySellType = BuySell.Buy;
                    selectedDataDict[key] = info;
                    this.CreateItem(info, key);
                }
                // With the selections in place, the table gets its rows, layout and cell values in
                // that order.
                listBox.ItemList = itemList;
                this.SetDataSource();
                this.SetClient();
                this.FillData();
            }
            catch (Exception e)
            {
                // Any failure is logged and the control keeps whatever state was reached.
                LogUtility.LogTableMessage("期权计算器：" + e.Message + e.StackTrace);
            }
        }

        #endregion

        #region 绘制
        public override void DrawBackground(Graphics graphics)
        {
            base.DrawBackground(graphics);
            // After filling the panel, the top border is drawn across the strike-column gap
            // between the call and put labels and from the put label to the table's right edge,
            // then a right border down to the table top.
            graphics.FillRectangle(BrushManager.Brush_235_235_235, ClientRectangle);
            graphics.DrawLine(PenManager.Pen_153_153_153, lblGou.Right, lblGou.Top, lblGu.Left, lblGou.Top);
            graphics.DrawLine(PenManager.Pen_153_153_153, lblGu.Right, lblGou.Top, table.Right, lblGou.Top);
            graphics.DrawLine(PenManager.Pen_153_153_153, table.Right, lblGou.Top, table.Right, table.Top);
        }


        #endregion

        #region 事件
        /// <summary>
        /// 滚动条位置改变
        /// </summary>
        private void Table_VScrollBarPositionChanged(int pos)
        {
            // Scrolling moves rows under the editor, so any open edit is committed first.
            HideControl(new Point(-1, -1));
        }

        /// <summary>
        /// 鼠标滚轮滚动
        /// </summary>
        private void Table_TableMouseWheel(object sender, EventArgs e)
        {
            HideControl(new Point(-1, -1));
        }

        /// <summary>
        /// 删除合约回调
        /// </summary>
        private void ListBox_DeleteItem(List<Item> items)
        {
            // Each removed item's Name is its cell key; the matching selections are dropped and
            // the grid refilled.
            if (items == null || items.Count == 0)
                return;
            foreach (var item in items)
            {
                string key = item.Name;
                if (selectedDataDict.ContainsKey(key))
                    selectedDataDict.Remove(key);
            }
            this.FillData();
        }

        /// <summary>
        /// 鼠标按下已选合约列表
        /// </summary>
        private void ListBox_MouseDown(object sender, EventArgs e)
        {
            // The list raises a plain EventArgs that is cast to MouseEventArgs for its location.
            MouseEventArgs mouse = (e as MouseEventArgs);
            HideControl(mouse.Location);
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            HideControl(e.Location);
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        private void Chart_MouseDown(object sender, MouseEventArgs e)
        {
            HideControl(e.Location);
        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        private void Chart_ButtonClick(object sender, MouseEventArgs e)
        {
            // Any open edit is committed before the button acts, so OK sees the latest entry.
            HideControl(e.Location);
            ButtonExChart btn = sender as ButtonExChart;
            switch (btn.ID)
            {
                // Clear empties both the list and the selections; ButtonClick is still raised with
                // "clear".
                case "clear":
                    itemList.Clear();
                    itemList.TrimExcess();
                    listBox.ItemList = itemList;
                    selectedDataDict.Clear();
                    FillData();
                    break;
                case "ok":
                    // OK with nothing selected shows a message and returns without raising
                    // ButtonClick.
                    if (itemList.Count == 0)
                    {
                        MessageHelper.MessageShow("提示", "至少选择一个合约");
                        return;
                    }
                    break;
            }
            if (ButtonClick != null)
                ButtonClick(btn.ID);
        }

        /// <summary>
        /// 鼠标按下表格
        /// </summary>
        private void Table_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            HideControl(e.Location);
        }

        /// <summary>
        /// 鼠标按下导航条
        /// </summary>
        private void Table_GuideMouseDown(Point location)
        {
            HideControl(location);
        }

        /// <summary>
        /// 鼠标抬起
        /// </summary>
        private void Table_TableMouseUp(MouseEventArgs e, int colIndex, int rowIndex, bool isSwap)
        {
            try
            {
                // The indices are stored before HideControl, which commits the previous cell's
                // edit through its curKey.
                curColIndex = colIndex;
                curRowIndex = rowIndex;
                HideControl(e.Location);
                // The strike column cannot be edited.
                if (colIndex == excePriceColIndex)
                    return;
                // No editor opens while the table reports one row object or fewer.
                if (rowList.Count <= 1)
                    return;
                if (rowList.Count > 0)
                {
                    // The last visible row's first cell gives the bottom of the filled area; a
                    // release below it, e.g. in empty space under a short strike list, is ignored.
                    int index = lastRowIndex - firstRowIndex - 1;
                    if (index < 0) index = 0;
                    if (index > rowList.Count - 1) index = rowList.Count - 1;
                    Rectangle rect = rowList[index].CellList[0].TextRect;
                    if (e.Location.Y > rect.Bottom)
                        return;
                }
                string header = table.ColumnList[colIndex].Header;
                GarmeRia row = rowList[rowIndex];
                string rowKey = row.CellList[1].CellValue;
                // The key is built as in FillData, and cells without a tradeable contract open no
                // editor.
                string key = header + rowKey + (colIndex < excePriceColIndex ? 1 : -1);
                if (!allDataDict.ContainsKey(key))
                    return;
                curKey = key;
                EllaDex cell = row.CellList[colIndex];
                // At 20 selected contracts only cells that already show a value can be edited; an
                // empty cell brings a message instead.
                if (itemList.Count >= 20 && string.IsNullOrEmpty(cell.CellValue))
                {
                    MessageHelper.MessageShow("提示", "最多选择20个合约。");
                    return;
                }
                Rectangle rectCell = cell.TextRect;
                // The editor sits 2 pixels inside the cell on each side and starts with the cell's
                // current value and the caret at its end, or empty for an unselected cell.
                num.Location = new Point(rectCell.Left + 2, rectCell.Top + 2);
                num.Size = new Size(rectCell.Width - 4, rectCell.Height - 4);
                num.TextBox.Text = selectedDataDict.ContainsKey(key) ? cell.CellValue : "";
                num.TextBox.SelectionStart = selectedDataDict.ContainsKey(key) ? cell.CellValue.Length : 0;
                num.Visible = true;
            }
            catch (Exception e1)
            {
                LogUtility.LogTableMessage("期权计算器：" + e1.Message + e1.StackTrace);
            }
        }

        /// <summary>
        /// 填充数据
        /// </summary>
        private void Table_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex, uint chartId, bool isScrollBar)
        {
            // The table's visible window is stored so FillData and the mouse-up handler index the
            // same row objects.
            this.rowList = rowList;
            this.firstColIndex = firstColumnIndex;
            this.lastColIndex = lastColumnIndex;
            this.firstRowIndex = firstRowIndex;
            this.lastRowIndex = lastRowIndex;
            this.FillData();
        }

        /// <summary>
        /// 鼠标滑动
        /// </summary>
        public override void OnMouseHover(object sender, MouseEventArgs e)
        {
            base.OnMouseHover(sender, e);
            // Hover repaints the whole chart region.
            this.InvalidateRegion(this);
        }

        /// <summary>
        /// 大小改变
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Layout depends on the chart size, so it is recomputed on every resize.
            SetClient();
        }

        /// <summary>
        /// 客户区设置
        /// </summary>
        private void SetClient()
        {
            // The right panel, 188 at DPI scale, holds the selected list and buttons; the table
            // gets the rest minus three paddings.
            int padding = 8;
            int top = 16;
            int right = DPIHelper.Instance.GetDPIValue(188);
            int tableWidth = this.Width - right - padding * 3;
            // 20 pixels are held back for the strike column, which gets them after the shared
            // width is split.
            int totalWidth = tableWidth - 20;
            if (table.VscrollBarVisible && table.RowCount > 0)
                totalWidth -= DPIHelper.Instance.ScrollBarSize;
            int colCount = table.ColumnList.Count - 2;
            // Before SetContract adds columns only the two hidden columns exist, so there is
            // nothing to size and the division below would fail.
            if (colCount == 0)
                return;
            // Data columns share the width evenly and the last one takes the remainder, e.g. 705
            // over 7 columns gives 100 each and 105 for the last.
            int colWidth = totalWidth / colCount;
            int remainderCol = totalWidth % colCount;
            int gouWidth = 0;
            int guWidth = 0;
            for (int i = 2; i < table.ColumnList.Count; i++)
            {
                if (i == table.ColumnList.Count - 1 && remainderCol > 0)
                    table.ColumnList[i].Width = colWidth + remainderCol;
                else
                    table.ColumnList[i].Width = colWidth;
                // The call label spans the columns left of the strike column and the put label
                // those to its right; the strike width is read after its extra 20.
                if (i < excePriceColIndex)
                    gouWidth += table.ColumnList[i].Width;
                if (i > excePriceColIndex)
                    guWidth += table.ColumnList[i].Width;
                if (excePriceColIndex == i)
                    table.ColumnList[i].Width += 20;
            }
            int h = DPIHelper.Instance.GetDPIValue(22);
            int w = table.ColumnList[excePriceColIndex].Width;
            // With zero chart height every element gets zero height; otherwise the table height
            // leaves room for the label, three 16-pixel gaps and the button row.
            lblGou.ClientRectangle = new Rectangle(Left + padding, Top + top, gouWidth, Height > 0 ? DPIHelper.Instance.GetDPIValue(30) : 0);
            lblGu.ClientRectangle = new Rectangle(lblGou.Right + w, lblGou.Top, guWidth, lblGou.Height);
            table.ClientRectangle = new Rectangle(lblGou.Left, lblGou.Bottom + 1, tableWidth, Height > 0 ? Height - lblGou.Height - (top * 3) - h : 0);
            lblSeleted.ClientRectangle = new Rectangle(table.Right + padding, lblGou.Top, right, lblGou.Height);
            listBox.ClientRectangle = new Rectangle(lblSeleted.Left, lblSeleted.Bottom + 1, right, table.Height);
            btnClear.ClientRectangle = new Rectangle(listBox.Left, listBox.Bottom + top + 1, DPIHelper.Instance.GetDPIValue(70), Height > 0 ? h : 0);
            // OK sits 48 pixels right of Clear with the same size.
            btnOk.ClientRectangle = new Rectangle(btnClear.Right + 48, btnClear.Top, btnClear.Width, btnClear.Height);
            lblMsg.ClientRectangle = new Rectangle(lblGou.Left, table.Bottom + top, DPIHelper.Instance.GetDPIValue(500), Height > 0 ? DPIHelper.Instance.GetDPIValue(20) : 0);
        }
        #endregion

        #region 资源释放

        public override void Dispose()
        {
            // ButtonClick subscribers are dropped, the editor on ParentControl is disposed, the
            // lists are cleared and the references released.
            base.Dispose();
            ButtonClick = null;
            if (num != null)
            {
                num.Dispose();
                num = null;
            }
            if (itemList != null)
            {
                itemList.Clear();
                itemList.TrimExcess();
                itemList = null;
            }
            if (rowList != null)
            {
                rowList.Clear();
                rowList.TrimExcess();
                rowList = null;
            }
            DisposeListString(infoIdList);
            DisposeListString(colNameList);
            lblGou = null;
            lblGu = null;
            lblSeleted = null;
            lblMsg = null;
            table = null;
            btnClear = null;
            btnOk = null;
            listBox = null;
            allDataDict = null;
            selectedDataDict = null;
            priceDict = null;
        }

        /// <summary>
        /// Empties the list and releases its spare storage.
        /// </summary>
        private void DisposeListString(List<string> strList)
        {
            if (strList != null)
            {
                strList.Clear();
                strList.TrimExcess();
                strList = null;
            }
        }

        #endregion
    }
}
