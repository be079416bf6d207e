/*
 * Drives the column-header filter drop-down and the column-header right-click menu of the browser
 * table. ShowColFilterMenu builds the floating MapForms once, positions it under the clicked
 * header, and preloads it from any filter already stored in stockFilterHelper.DictFilter. Its two
 * callbacks handle the user's choice: columnDrapDownMenu_ButtonClick takes typed ranges and
 * menuMap_SelectedItemChanged takes menu items. Each replaces the column's filter, updates the
 * column flags, recounts, raises FilterChange and refills the table. Filters are keyed by "#" plus
 * the column number, with DictColNoNo giving a fallback key, while ShowRightMenu likewise builds
 * TableContextMenu once and dispatches its items to row, check-state, indicator and export
 * actions.
 */
namespace CalveTor.UI.Module.Analysis
{
  #region 引用
  using EmCore.Utils;
  using CalveTor.Data.DataCore;
  using CalveTor.Data.Define;
  using CalveTor.DataInterface;
  using CalveTor.Global;
  using CalveTor.UI.Base;
  using CalveTor.UI.Controls;
  using CalveTor.UI.Module.Analysis.BlockBrowser;
  using CalveTor.UI.Module.Analysis.Table;
  using CalveTor.UI.Module.Analysis.TableNew;
  using CalveTor.UI.Module.BackAnalysis;
  using CalveTor.UI.Module.FilterManager;
  using CalveTor.UI.Module.FilterManager.FilterForm;
  using CalveTor.UI.Module.Parameter;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Drawing;
  using System.Linq;
  using System.Windows.Forms;

  #endregion

  /// <summary>
  /// 浏览器列表
  /// </summary>
  public partial class BrowserTableContainer : ChartBase
  {
    #region 外联方法
    /// <summary>
    /// 显示列筛选菜单
    /// </summary>
    /// <param name="col"></param>
    /// <param name="location"></param>
    private void ShowColFilterMenu(CyviRa col, Point location)
    {
      try
      {
        // Nothing is shown before first load, without a column, or while the filter helper reports
        // an operator. Any failure in the body, such as a column number missing from
        // indicatorColNoDict, is caught and logged below.
        if (isFrist || col == null || stockFilterHelper.IsHasOperator) return;
        var rect = DPIHelper.Instance.GetCurMainRect(ParentControl);
        // The form is created and its three handlers wired only once, so later calls reuse the
        // same instance without stacking duplicate handlers.
        if (mForms == null)
        {
          mForms = new MapForms();
          mForms.SelectedItemChanged += new MapForms.SelectedItemChangedHandler(this.menuMap_SelectedItemChanged);
          mForms.ButtonClick += new MapForms.ButtonClickHandler(this.columnDrapDownMenu_ButtonClick);
          mForms.ClosedEvent += mForms_ClosedEvent;
        }
        // An already open form is hidden through the parent control's Invoke, which runs
        // HideMapForm on that control's UI thread, before it is repositioned and refilled.
        if (mForms.Visible) ParentControl.Invoke(new HideControl(HideMapForm));
        var pt = this.ParentControl.PointToScreen(location);
        IndicatorEntity entity = this.indicatorColNoDict[col.ColumnNumber];
        // The indicator type picks one of three menu layouts: numeric with compare options, date,
        // or plain string.
        bool isHasCompare = FunctionHelper.IsDouble(entity);
        bool isDate = FunctionHelper.IsDateTime(entity);
        int arraowY = 0;
        int heigh = 6 + ImageIconManager.Filter_Click_Disble_Image.Height;
        Rectangle screen = Screen.GetWorkingArea(location);
        // Passes the header's screen Y and the working-area bottom so the form can choose its top
        // and report in arraowY where its pointer arrow goes; heigh is the filter icon height plus
        // 6 pixels.
        int top = mForms.GetMapFormTopAndHeight(isDate, isHasCompare, pt.Y, screen.Bottom, out arraowY, heigh);
        this.mForms.Visible = true;
        // Right-aligns the form with the click point, e.g. pt.X 500 and width 200 give a left edge
        // of 301. If its right edge then passes the main window rectangle, X is recomputed using
        // the hover icon width less 10.
        this.mForms.Location = new Point(pt.X - this.mForms.Width + 1, top);
        if (this.mForms.Right > rect.Right)
        {
          this.mForms.Location = new Point(pt.X - this.mForms.Width + ImageIconManager.Filter_Black_Hover_Image.Width - 10 + 1, top);
        }
        // Lookup key for the stored filter, e.g. column 7 gives "#7". If there is none,
        // DictColNoNo may map column 7 to another key such as "#3", which is used only when
        // DictFilter holds it.
        string rowNo = "#" + col.ColumnNumber.ToString();
        if (!stockFilterHelper.DictFilter.ContainsKey(rowNo))
        {
          string mappedRowNo = "";
          if (stockFilterHelper.DictColNoNo.ContainsKey(col.ColumnNumber)) mappedRowNo = stockFilterHelper.DictColNoNo[col.ColumnNumber];
          if (stockFilterHelper.DictFilter.ContainsKey(mappedRowNo)) rowNo = mappedRowNo;
        }
        List<string> requestCodeList = GetAllRequestCode();
        if (stockFilterHelper.DictFilter.ContainsKey(rowNo))
        {
          #region 该指标有筛选菜单
          // Set when the stored filter is the "=" null marker, so the menu reopens with its null
          // option selected.
          bool isNull = false;
          var filter = stockFilterHelper.DictFilter[rowNo];
          if (isHasCompare)
          {
            #region 双精度值筛选菜单
            // The defaults double.MinValue and double.MaxValue stand for an open bound at each
            // end.
            var topNum = filter.TopNum;
            double minDouble = double.MinValue;
            double maxDouble = double.MaxValue;
            var indicatorIfnoOperation = filter.IsCompareIndicator ? filter.CompareIndicatorOperation : "";
            if (filter.IsBetween)
            {
              minDouble = FunctionHelper.FiliterToDouble(col, filter.StartValue, false);
              maxDouble = FunctionHelper.FiliterToDouble(col, filter.EndValue, false);
            }
            else if (filter.IsTop)
            {
              // Top and bottom filters carry their threshold in TopDoubleString. maxDouble is
              // forced to double.MinValue so the menu shows a single threshold and no range. A
              // failed parse leaves topValue at 0, since TryParse resets the out value.
              double topValue = double.MinValue;
              double.TryParse(filter.TopDoubleString, out topValue);
              minDouble = topValue;
              maxDouble = double.MinValue;
            }
            else if (filter.IsBottom)
            {
              // Same as the top branch: the bottom threshold is read from TopDoubleString and
              // maxDouble is set to double.MinValue.
              double bottomValue = double.MinValue;
              double.TryParse(filter.TopDoubleString, out bottomValue);
              minDouble = bottomValue;
              maxDouble = double.MinValue;
            }
            else
            {
              if (filter.Operation == "=")
              {
                // double.MinValue as text is the null marker written by the Null item in
                // menuMap_SelectedItemChanged, so an equality against it means show empty values.
                if (filter.OperationValue == double.MinValue.ToString()) isNull = true;
              }
              // Only ">" and ">=" give a lower bound; every other operation, including "=", "<"
              // and "<=", sets the upper bound, e.g. "<= 5" yields minDouble double.MinValue and
              // maxDouble 5.
              if (filter.Operation == ">" || filter.Operation == ">=")
                minDouble = FunctionHelper.FiliterToDouble(col,
                    filter.OperationValue, false);
              else
                maxDouble = FunctionHelper.FiliterToDouble(col,
                    filter.OperationValue, false);
            }
            // The true argument here and false in the no-filter branch below tell the form whether
            // a filter exists; topNum carries the stored N for top and bottom filters.
            mForms.ShowFilterNumerical(browserMode, requestCodeList, col, minDouble, maxDouble,
                arraowY, true,
                filter.IsTop, indicatorIfnoOperation, isNull, filter.IsBottom, topNum);
            #endregion
          }
          else if (isDate)
          {
            #region 日期型显示
            // Both start at 0001-01-01, which equals DateTime.MinValue, and a failed TryParse also
            // leaves DateTime.MinValue, so an unreadable bound reads as unset.
            DateTime minDate = new DateTime(1, 1, 1);
            DateTime maxDate = new DateTime(1, 1, 1);
            string indicatorIfnoOperation = filter.IsCompareIndicator ? filter.CompareIndicatorOperation : "";
            if (filter.IsBetween)
            {
              // Stored date bounds may be wrapped in single quotes, and Trim('\'') strips them
              // before parsing.
              DateTime.TryParse(filter.StartValue.Trim('\''), out minDate);
              DateTime.TryParse(filter.EndValue.Trim('\''), out maxDate);
            }
            else
            {
              if (!string.IsNullOrEmpty(filter.OperationValue))
              {
                // The date null marker is DateTime.MinValue formatted "yyyy-MM-dd", the same text
                // the Null menu item stores. Operations starting with ">" fill the lower bound and
                // those starting with "<" fill the upper one.
                if (filter.Operation == "=" && filter.OperationValue.Trim('\'') == DateTime.MinValue.ToString("yyyy-MM-dd")) isNull = true;
                if (filter.Operation.StartsWith(">")) DateTime.TryParse(filter.OperationValue.Trim('\''), out minDate);
                if (filter.Operation.StartsWith("<")) DateTime.TryParse(filter.OperationValue.Trim('\''), out maxDate);
              }

            }
            mForms.ShowFilterDataTime(this.browserMode, requestCodeList, col, minDate, maxDate,
                arraowY, true,
                indicatorIfnoOperation, isNull);
            #endregion
          }
          else
          {
            // String columns only report whether the stored filter is the strNull equality; the
            // form's selection comes from the column's MapMenuId.
            isNull = (filter.Operation == "=" && filter.OperationValue == strNull);
            this.mForms.ShowFilterString(col.MapMenuId, isNull);
          }
          #endregion
        }
        else
        {
          #region 该指标没有筛选菜单
          // With no stored filter the form opens unfiltered: the full date or double range, no
          // compare indicator, and a default top count of 10.
          if (isDate)
            mForms.ShowFilterDataTime(this.browserMode, requestCodeList, col, DateTime.MinValue, DateTime.MaxValue,
                arraowY, false,
                "", false);
          else if (isHasCompare)
            mForms.ShowFilterNumerical(this.browserMode, requestCodeList, col, double.MinValue, double.MaxValue,
                arraowY, false,
                false, "", false, false, 10);
          else
            this.mForms.ShowFilterString(col.MapMenuId, false);
          #endregion
        }

      }
      catch (Exception ex)
      {
        LogUtility.LogTableMessage("筛选菜单可见性：" + ex.Message + Environment.NewLine + ex.StackTrace);
      }
    }

    private void mForms_ClosedEvent()
    {
      // Closing the form by any route clears the table's flag saying another control is showing.
      if (tableChart.OtherControlShowing) tableChart.OtherControlShowing = false;
    }

    /// <summary>
    /// 值筛选菜单
    /// </summary>
    /// <param name="startValue"></param>
    /// <param name="endValue"></param>
    /// <param name="isDate"></param>
    private void columnDrapDownMenu_ButtonClick(object startValue, object endValue, bool isDate)
    {
      // The menu is finished once a button is clicked, so the flag is cleared before any early
      // return.
      tableChart.OtherControlShowing = false;
      CyviRa col = tableChart.Property.SelectedColumn;
      // Only columns with a non-negative indicator id can be filtered.
      if (col == null || col.IndicatorId < 0) return;
      col.IsMouseHover = false;
      // A filter stored directly under "#column" keeps its entry with a refreshed IndicatorId. One
      // reachable only through DictColNoNo is removed before the new filter is applied.
      if (stockFilterHelper.DictFilter.Count > 0)
      {
        if (stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString()))
        {
          stockFilterHelper.DictFilter["#" + col.ColumnNumber.ToString()].IndicatorId = col.IndicatorId;
        }
        else
        {
          if (stockFilterHelper.DictColNoNo.ContainsKey(col.ColumnNumber))
          {
            string key = stockFilterHelper.DictColNoNo[col.ColumnNumber];
            if (stockFilterHelper.DictFilter.ContainsKey(key))
            {
              stockFilterHelper.DictFilter.Remove(key);
            }
          }
        }
      }
      // A null start gives "<= end", a null end gives ">= start", and both values use the range
      // overload, e.g. start 3 and end 8 filter from 3 to 8. With both null, nothing is filtered.
      if (startValue == null)
      {
        if (endValue != null)
          stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId,
              TableContextMenu.MenuItemMode.LessOrEqual, //小于等于
              endValue.ToString(),
              0, 0, 0, false, "");
      }
      else if (endValue == null)
      {
        stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId,
            TableContextMenu.MenuItemMode.MoreOrEqual, //大于等于
            startValue.ToString(),
            0, 0, 0, false, "");
      }
      else
      {
        stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId,
            startValue.ToString(),
            endValue.ToString());
      }
      // The column is marked filtered only if an entry now exists under its own key; otherwise the
      // display is left as it was.
      if (!stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString())) return;
      col.IsHasFilter = true;
      col.ColMenu.IsFiltered = true;
      // -1 marks a value-range filter from the buttons. Menu-item filters store the item Id
      // instead, and DeleteFilter resets it to 0.
      col.MapMenuId = -1;
      if (null != backAnalysisContainer) backAnalysisContainer.UpdateFilter(col);
      // The first selected code is read before FillData rebuilds the rows, and FixRow receives it
      // only when quote columns exist.
      string curStockCode = tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count > 0 ? tableChart.SelectedCodeList[0] : "";

      SetTestRowCount();    //筛选之后设置测试区的家数

      // Subscribers get IsHasFilter so they can tell whether any filter is active.
      if (FilterChange != null) FilterChange(IsHasFilter);
      if (!string.IsNullOrEmpty(curStockCode) && quoteColNoList != null && quoteColNoList.Count > 0)
        FixRow(curStockCode);
      FillData(true, false);
    }
    /// <summary>
    /// 下拉菜单筛选有变动
    /// </summary>
    /// <param name="selelctedItem"></param>
    private void menuMap_SelectedItemChanged(Controls.BC.Item selelctedItem, MenuMode mMode)
    {
      try
      {
        // IniFilterUI runs when there is no back-analysis container, before this method reaches
        // its UpdateParam and UpdateFilter calls.
        if (backAnalysisContainer == null)
        {
          IniFilterUI();
        }
        // Reset for every selection; GetTopOrBottom sets it again when its dialog is cancelled.
        isTopOrBottomCancel = false;
        tableChart.OtherControlShowing = false;
        CyviRa col = tableChart.Property.SelectedColumn;
        if (col == null) return;
        col.IsMouseHover = false;
        var menuMode = selelctedItem.MenuItemMode;
        string currentRowNo = "#" + col.ColumnNumber.ToString();
        Dictionary<string, string> indicatorDict = new Dictionary<string, string>();
        // Higher-than and lower-than indicator modes need another comparable column. With none,
        // the method returns before any existing filter is removed.
        if (menuMode == TableContextMenu.MenuItemMode.GeIndicator || menuMode == TableContextMenu.MenuItemMode.LtIndicator)
        {
          indicatorDict = CompareIndciator(col.DataType, col.IndicatorId, true);
          if (indicatorDict == null || indicatorDict.Count == 0) return;
        }

        bool isExcute = false;
        int deleteColNo = 0;
        string deleteRowNo = "";
        // isExcute records that the column already has a filter, stored either under "#column" or
        // under the DictColNoNo key, which is kept in deleteRowNo. In both cases deleteColNo is
        // parsed from "#column", e.g. "#7" gives 7.
        if (stockFilterHelper.DictFilter.ContainsKey(currentRowNo))
        {
          stockFilterHelper.DictFilter["#" + col.ColumnNumber.ToString()].IndicatorId = col.IndicatorId;
          isExcute = true;
          int.TryParse(currentRowNo.Replace("#", ""), out deleteColNo);
        }
        else
        {
          if (stockFilterHelper.DictColNoNo.ContainsKey(col.ColumnNumber))
          {
            deleteRowNo = stockFilterHelper.DictColNoNo[col.ColumnNumber];
            if (stockFilterHelper.DictFilter.ContainsKey(deleteRowNo))
            {
              isExcute = true;
              int.TryParse(currentRowNo.Replace("#", ""), out deleteColNo);
            }
          }
        }
        // Top-N and bottom-N skip removal here because their dialog may be cancelled. They remove
        // the old filter only after the dialog is confirmed, so a cancel leaves it in place.
        if (menuMode != TableContextMenu.MenuItemMode.TenMax
            && menuMode != TableContextMenu.MenuItemMode.TenMin
            && isExcute)
        {
          DeleteFilter(col, deleteRowNo, deleteColNo);
        }
        if (menuMode == TableContextMenu.MenuItemMode.All)//筛选全部
        {
          // Choosing All keeps the filter that was removed above cleared and only pushes the
          // column to the back-analysis container.
          this.backAnalysisContainer.UpdateParam(new List<CyviRa>() { col }, true, false);
        }
        else
        {
          if (menuMode == TableContextMenu.MenuItemMode.GeIndicator || menuMode == TableContextMenu.MenuItemMode.LtIndicator)//高于/低于指标
          {
            if (indicatorDict.Count > 0)
            {
              // CompareIndicator returns "indicatorNo|colNo", the same shape as the
              // CompareIndciator keys, e.g. "12|5". Both parts are read with int.Parse.
              string indicatorNoAndColNo = stockFilterHelper.CompareIndicator(mMode, menuMode, indicatorDict);
              var tmpArr = indicatorNoAndColNo.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
              var indicatorNo = int.Parse(tmpArr[0]);
              var colNo = int.Parse(tmpArr[1]);
              // rowNoDict numbers the non-frozen columns from 1, e.g. with 3 frozen columns the
              // fourth column's number maps to "#1" and the fifth's to "#2". A colNo with no entry
              // throws KeyNotFoundException, which the catch below logs.
              int count = 1;
              Dictionary<int, string> rowNoDict = new Dictionary<int, string>();
              for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++)
              {
                rowNoDict[tableChart.ColumnList[i].ColumnNumber] = "#" + count.ToString();
                count++;
              }
              stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId,
                  menuMode,
                  "",
                  colNo,
                  indicatorNo,
                  0,
                  false,
                  rowNoDict[colNo]);
            }
          }
          else if (menuMode == TableContextMenu.MenuItemMode.Null)//筛选空值和空行新特性
          {
            // Each type gets the null marker that ShowColFilterMenu recognises: DateTime.MinValue
            // as "yyyy-MM-dd" for dates, double.MinValue for numbers, and strNull otherwise. The
            // true argument flags the filter as a null filter.
            var entity = this.indicatorColNoDict[col.ColumnNumber];
            object filterValue = null;
            if (FunctionHelper.IsDateTime(entity))
            {
              DateTime defaultTime = DateTime.MinValue;
              filterValue = defaultTime.ToString("yyyy-MM-dd");
            }
            else if (FunctionHelper.IsDouble(entity))
              filterValue = double.MinValue;
            else
              filterValue = strNull;
            stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId,
                TableContextMenu.MenuItemMode.Equal,
                filterValue.ToString(),
                0, 0, 0, true, "");
          }
          else
          {
            object excuteValue = null;
            switch (menuMode)
            {
              case TableContextMenu.MenuItemMode.TenMax://前N个值
                // The dialog returns N, or -1 when it is cancelled on a column without a filter.
                // On a cancel isTopOrBottomCancel is set and nothing is changed here.
                int maxCount = GetTopOrBottom(selelctedItem.ItemText, true, isExcute);
                #region 10大值
                if (isTopOrBottomCancel) { }
                else
                {
                  DeleteFilter(col, deleteRowNo, deleteColNo);
                  if (maxCount > -1)
                  {
                    // The threshold value for the N largest codes is fetched for the column's
                    // indicator and passed to the helper together with maxCount.
                    excuteValue = CalveTor.Data.DataCore.DataCore.CreateInstance().GetTopValue(browserMode, maxCount, GetCodeDict(), col.IndicatorId, true);
                    stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId,
                                               menuMode,
                                               excuteValue == null ? "" : excuteValue.ToString(),
                                               0, 0, maxCount, false, "");
                  }
                }
                break;
                #endregion
              case TableContextMenu.MenuItemMode.TenMin://后N个值
                int minCount = GetTopOrBottom(selelctedItem.ItemText, false, isExcute);
                #region 10小值
                if (isTopOrBottomCancel) { }
                else
                {
                  DeleteFilter(col, deleteRowNo, deleteColNo);
                  if (minCount > -1)
                  {
                    // Same as the top case, with the last argument false to get the N smallest.
                    excuteValue = CalveTor.Data.DataCore.DataCore.CreateInstance().GetTopValue(browserMode, minCount, GetCodeDict(), col.IndicatorId, false);
                    stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId,
                                               menuMode,
                                               excuteValue == null ? "" : excuteValue.ToString(),
                                               0, 0, minCount, false, "");
                  }
                }
                break;
                #endregion
              // The remaining modes, such as above or below average, filter against the column's
              // average over all requested codes.
              default://平均值
                #region 平均值
                var entity = this.indicatorColNoDict[col.ColumnNumber];
                excuteValue = CalveTor.Data.DataCore.DataCore.CreateInstance().GetAverge(this.browserMode, GetAllRequestCode(), entity, col.DataType, col.IsCustomerIndicator);
                stockFilterHelper.Fileter(col.ColumnNumber, col.IndicatorId,
                                          menuMode, excuteValue.ToString(),
                                          0, 0, 0, false, "");
                #endregion
                break;
            }
          }

          // If no entry exists under the column's own key, for example after a cancelled dialog on
          // an unfiltered column, the method stops before marking the column or refilling the
          // table.
          if (!stockFilterHelper.DictFilter.ContainsKey("#" + col.ColumnNumber.ToString())) return;
          if (!isTopOrBottomCancel)//如果点击取消不需要显示已筛选
            col.MapMenuId = selelctedItem.Id;
          col.IsHasFilter = true;
          this.backAnalysisContainer.UpdateFilter(col);
        }
        // Runs for All as well, so the header menu flags match the column's IsHasFilter.
        SetFilterMenu(col);
        string curStockCode = tableChart.SelectedCodeList != null && tableChart.SelectedCodeList.Count > 0 ? tableChart.SelectedCodeList[0] : "";

        SetTestRowCount();

        // The form is hidden on the UI thread before the refill.
        ParentControl.Invoke(new HideControl(HideMapForm));
        if (FilterChange != null) FilterChange(IsHasFilter);
        if (!string.IsNullOrEmpty(curStockCode) && quoteColNoList != null && quoteColNoList.Count > 0) FixRow(curStockCode);
        FillData(true, false);
      }
      catch (Exception ex)
      {
        LogUtility.LogTableMessage("筛选：" + ex.Message + ex.StackTrace);
      }
    }
    /// <summary>
    /// 根据当前菜单类型删除已有菜单
    /// </summary>
    /// <param name="rowNo"></param>
    /// <param name="colNo"></param>
    private void DeleteFilter(CyviRa selectedCol, string rowNo, int colNo)
    {
      // Removes the filter both by the mapped key, when one was found, and by column number. It
      // then clears the column's flags so the header shows no filter.
      if (!string.IsNullOrEmpty(rowNo)) stockFilterHelper.DictFilter.Remove(rowNo);
      stockFilterHelper.RemoveFileterByColNo(colNo);
      selectedCol.MapMenuId = 0;
      selectedCol.IsHasFilter = false;
      selectedCol.IsShowFileter = false;
    }
    /// <summary>
    /// 对话框
    /// </summary>
    /// <returns></returns>
    private int GetTopOrBottom(string itemText, bool isTop, bool isHasColFilter)
    {
      // The default N is 10 and is overridden by a leading number before '个' in the item text,
      // e.g. "20个最大值" gives 20. Text without '个', or with a non-number before it, keeps 10.
      int top = 10;
      int index = itemText.IndexOf('个');
      if (index > -1)
      {
        string str = itemText.Substring(0, index);
        int intTopNeedCount;
        if (int.TryParse(str, out intTopNeedCount))
        {
          top = intTopNeedCount;
        }
      }
      string title = isTop ? "N个最大值" : "N个最小值";
      var bottomForm = new TopBotttomForm(title);
      bottomForm.TextValue = top.ToString();
      // The dialog's maximum is the number of entries in blockDict.
      bottomForm.Max = blockDict.Count;
      if (bottomForm.ShowDialog() == DialogResult.OK)
      {
        int intTopNeedCount;
        // An unparsable entry in the dialog falls back to the N taken from the item text.
        if (int.TryParse(bottomForm.TextValue, out intTopNeedCount))
        {
          top = intTopNeedCount;
        }
        return top;
      }
      else
      {
        // On cancel, a column that already had a filter gets a valid N back and any other column
        // gets -1; the caller checks isTopOrBottomCancel first either way.
        isTopOrBottomCancel = true;
        return isHasColFilter ? top : -1;
      }
    }
    /// <summary>
    /// 筛选菜单是否已使用
    /// </summary>
    /// <param name="col"></param>
    private void SetFilterMenu(CyviRa col)
    {
      // Mirrors the column state into its header menu. The filtered state and the filter icon's
      // visibility both follow IsHasFilter, and IsHasOperation follows the helper.
      col.ColMenu.IsFiltered = col.IsHasFilter;
      col.ColMenu.IsHasOperation = stockFilterHelper.IsHasOperator;
      col.ColMenu.IsFilterVisible = col.IsHasFilter;
    }
    /// <summary>
    /// 隐藏表头筛选菜单
    /// </summary>
    private void HideMapForm()
    {
      // Called through Invoke from both the menu opener and the selection handler. It clears the
      // showing flag and hides the form only when each is set.
      if (tableChart.OtherControlShowing)
        tableChart.OtherControlShowing = false;
      if (mForms != null && mForms.Visible)
        mForms.Visible = false;
    }
    /// <summary>
    /// 获取符合条件的指标
    /// </summary>
    /// <param name="dataType"></param>
    /// <returns></returns>
    private Dictionary<string, string> CompareIndciator(EmCore.Utils.DataType dataType, int indicatorId, bool isMapChart = false)
    {
      Dictionary<string, string> dict = new Dictionary<string, string>();
      // A Date or Time source column is compared only with Date or Time columns; any other source
      // type is compared with the numeric types listed below.
      bool isDateTime = (dataType == EmCore.Utils.DataType.Date) || (dataType == EmCore.Utils.DataType.Time);
      for (int i = frozenColumnCount; i < tableChart.ColumnList.Count; i++)
      {
        // Frozen columns, columns tagged RaRdExpress and columns of the same indicator are left
        // out, so the source column's own indicator is never offered.
        CyviRa col = tableChart.ColumnList[i];
        if (col.Tag is RaRdExpress) continue;
        if (col.IndicatorId == indicatorId) continue;
        string title = col.Header;
        // When the column has parameters, the title is the header with its parameters shown; it is
        // used when isMapChart is true.
        if (col.ParamContext != null && col.ParamContext.Count > 0)
          title = ParameterManagerNew.Intance.GetShowParam(col.Header, col.ParamContext);
        if (isDateTime)
        {
          if (col.DataType != EmCore.Utils.DataType.Date && col.DataType != EmCore.Utils.DataType.Time) continue;
          // Keys are "IndicatorId|ColumnNumber", e.g. indicator 12 in column 5 gives "12|5", so
          // one indicator in two columns yields two entries; a repeated key is skipped.
          if (!dict.ContainsKey(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString())) dict.Add(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString(),
              isMapChart ? title : col.Header);
          continue;
        }
        switch (col.DataType)
        {
          case EmCore.Utils.DataType.Real:
          case EmCore.Utils.DataType.Integer:
          case EmCore.Utils.DataType.Pct:
          case EmCore.Utils.DataType.Currency:
          case EmCore.Utils.DataType.Lot:
          case EmCore.Utils.DataType.Pips:
          case EmCore.Utils.DataType.Font:
            if (!dict.ContainsKey(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString()))
            {
              string text = col.Header;
              if (isMapChart)
              {
                // For the map menu, an empty parameter title falls back to the header.
                text = string.IsNullOrEmpty(title) ? text : title;
              }
              dict.Add(col.IndicatorId.ToString() + "|" + col.ColumnNumber.ToString(), text);
            }
            break;
          default: break;
        }
      }
      return dict;
    }
    #endregion

    #region 列头右键菜单
    /// <summary>
    /// 显示列头右键菜单
    /// </summary>
    /// <param name="col"></param>
    /// <param name="location"></param>
    private void ShowRightMenu(CyviRa col, Point location)
    {
      // Without a column, the menu offers collecting and turns off the customer and calculated
      // indicator items; otherwise isCollect is the inverse of the column's current state.
      bool isCollect = col != null ? !col.IsCollected : true; //显示为收藏显示可以收藏，显示为不收藏显示可以取消收藏
      bool isCutomerIndicator = col != null ? col.IsCustomerIndicator : false;
      bool isCalculateIndicator = col != null ? col.IsCalculateIndicator : false;
      // True only when at least one column lies past the frozen ones.
      bool existDataCol = tableChart.ColumnList.Count > frozenColumnCount;//是否存在数据栏目

      // The menu is built and its two handlers wired once.
      if (tableRightMenu == null)
      {
        tableRightMenu = new TableContextMenu();
        tableRightMenu.MenuItemClick += new TableContextMenu.MenuItemClickChanged(tableRightMenu_MenuItemClick);
        tableRightMenu.Add_Click += new TableContextMenu.Add_ClickHandler(tableRightMenu_Add_Click);
      }
      tableRightMenu.ShowTableRightMenu(ParentControl, location, isCollect, isCutomerIndicator, existDataCol, isCalculateIndicator, this.browserMode, null);

      if (browserMode == BrowserType.BOND)
      {
        // In bond mode the fix item's visibility follows whether column index 3 has a width, so
        // ColumnList needs at least four entries here.
        bool muneFixVisible = tableChart.ColumnList[3].Width > 0;
        tableRightMenu.SetHideMenuItem(muneFixVisible);
      }
    }
    /// <summary>
    /// 右键菜单添加到板块
    /// </summary>
    /// <param name="blockId"></param>
    private void tableRightMenu_Add_Click(string blockId)
    {
      // Does nothing without a selected row; otherwise all selected codes go to the chosen block.
      if (tableChart.SelectedCodeList == null || tableChart.SelectedCodeList.Count == 0) return;
      ExternalInterface.AddSeftSelectedStock(blockId, tableChart.SelectedCodeList);
    }

    /// <summary>
    /// 右键菜单事件
    /// </summary>
    /// <param name="itemMode"></param>
    /// <param name="isCollect"></param>
    private void tableRightMenu_MenuItemClick(TableContextMenu.MenuItemMode itemMode, bool isCollect)
    {
      // Modes not listed here are ignored. Market trend and depth both go through QuoteOrDepth and
      // differ only in the F5 or F9 key passed.
      switch (itemMode)
      {
        case TableContextMenu.MenuItemMode.MarketTrend:
          FunctionHelper.QuoteOrDepth(Keys.F5, this.tableChart, blockDict, browserMode, this.nodeDict);
          break;
        case TableContextMenu.MenuItemMode.DepthData:
          FunctionHelper.QuoteOrDepth(Keys.F9, this.tableChart, blockDict, browserMode, this.nodeDict);
          break;
        case TableContextMenu.MenuItemMode.ModifyParam:
          if (tableChart.Property.SelectedColumn != null)
            FunctionHelper.ModifyIndicatorParamter(this.parentChartId, tableChart.Property.SelectedColumn, this.indicatorColNoDict, this.browserMode);
          break;
        case TableContextMenu.MenuItemMode.CollectIndicator:
          // Handlers that act on a column check SelectedColumn first. The collect event passes the
          // indicator code after the collect operation has run.
          if (tableChart.Property.SelectedColumn != null)
          {
            FunctionHelper.CollectIndicatorOperate(this.browserMode, tableChart, isCollect,
              this.indicatorColNoDict[tableChart.Property.SelectedColumn.ColumnNumber]);
            if (CollectIndicatorChanged != null) CollectIndicatorChanged(isCollect, this.indicatorColNoDict[tableChart.Property.SelectedColumn.ColumnNumber].IndicatorCode);
          }
          break;
        case TableContextMenu.MenuItemMode.DeleteIndicator:
          DeleteIndicator();
          break;
        case TableContextMenu.MenuItemMode.RepeatInsertIndicator:
          // Repeat insert needs a subscriber and at least one data column.
          if (RepeatInsertIndicatorEvent != null && tableChart.ColumnList.Count > frozenColumnCount)
          {
            if (this.tableChart.Property.SelectedColumn != null)
              RepeatInsertIndicatorEvent(this.tableChart.Property.SelectedColumn.IndicatorId);
          }
          break;
        case TableContextMenu.MenuItemMode.IndicatorSort:
          IndicatorSort();
          break;
        case TableContextMenu.MenuItemMode.IndicatorHelper:
          if (tableChart.Property.SelectedColumn != null)
            FunctionHelper.ShowIndicatorDesc(indicatorColNoDict[tableChart.Property.SelectedColumn.ColumnNumber], this.ParentControl);
          break;
        case TableContextMenu.MenuItemMode.SaveBlock:
          SaveBlock();
          break;
        case TableContextMenu.MenuItemMode.AllSelected:
          AllEliminate(true);
          break;
        case TableContextMenu.MenuItemMode.AllNoSelected:
          AllEliminate(false);
          break;
        case TableContextMenu.MenuItemMode.UpEliminate:
          Eliminate(true);
          break;
        case TableContextMenu.MenuItemMode.DownEliminate:
          Eliminate(false);
          break;
        case TableContextMenu.MenuItemMode.DeleteSelectedRow:
          DeleteRows(true);
          break;
        case TableContextMenu.MenuItemMode.DeleteNoSelectedRow:
          DeleteRows(false);
          break;
        case TableContextMenu.MenuItemMode.Clear:
          DeleteRows();
          break;
        case TableContextMenu.MenuItemMode.ExcelExport:
          ExportExcel(false, false);
          break;
        case TableContextMenu.MenuItemMode.CheckSelectedRows:
          CheckedRows(true);
          break;
        case TableContextMenu.MenuItemMode.CheckNoSelectedRows:
          CheckedRows(false);
          break;
      }
    }

    /// <summary>
    /// 全选/全不选证券切换
    /// </summary>
    /// <param name="isAllEdiminate"></param>
    private void AllEliminate(bool isAllEdiminate)
    {
      int indicatorCount = 0;
      // The last frozen column is the checkbox column when securities can be checked;
      // frozenColumnCount must be at least 1 for this index.
      bool isSecuChecked = tableChart.ColumnList[frozenColumnCount - 1].ColumnType == ColumnMode.CheckBoxColumn;
      // With filters active, the check state is computed on the filtered lists. It is then copied
      // into tableChart.CheckedCodeList, and into crossCheckedCodeList when isBlockCrossMarked is
      // set.
      if (stockFilterHelper.DictFilter.Count > 0)
      {
        filterCheckedCodeList = FunctionHelper.AllEliminate(isAllEdiminate, filterStockCodeList, filterCheckedCodeList);
        // indicatorCount is the number of unchecked codes, e.g. 10 filtered codes with 4 checked
        // give 6, which makes IsHalfChecked true and ticks the header.
        indicatorCount = filterStockCodeList.Count - filterCheckedCodeList.Count;
        if (indicatorCount > 0)
        {
          foreach (string code in filterStockCodeList)//索引操作代码无序
          {
            if (filterCheckedCodeList.Contains(code))
            {
              if (!tableChart.CheckedCodeList.Contains(code)) tableChart.CheckedCodeList.Add(code);
              if (isBlockCrossMarked && !crossCheckedCodeList.Contains(code)) crossCheckedCodeList.Add(code);
            }
            else
            {
              tableChart.CheckedCodeList.Remove(code);
              crossCheckedCodeList.Remove(code);
            }
          }
        }
        else
        {
          // When nothing is unchecked, every filtered code is added to the table's checked list,
          // skipping codes already there.
          foreach (string code in filterStockCodeList)//索引操作代码无序
          {
            if (tableChart.CheckedCodeList.Contains(code)) continue;
            tableChart.CheckedCodeList.Add(code);
            if (isBlockCrossMarked && !crossCheckedCodeList.Contains(code)) crossCheckedCodeList.Add(code);
          }
        }
        if (isSecuChecked)
        {
          // Half-checked means some but not all codes are checked, and the header checkbox is
          // ticked when at least one code is.
          tableChart.IsHalfChecked = (filterStockCodeList.Count != filterCheckedCodeList.Count) && filterCheckedCodeList.Count > 0;
          tableChart.ColumnList[frozenColumnCount - 1].IsChecked = filterCheckedCodeList.Count > 0;
        }
      }
      else
      {
        // Without filters, the helper's result replaces the table's checked list directly.
        tableChart.CheckedCodeList = FunctionHelper.AllEliminate(isAllEdiminate, stockCodeList, tableChart.CheckedCodeList);
        indicatorCount = stockCodeList.Count - tableChart.CheckedCodeList.Count;
        if (isSecuChecked)
        {
          tableChart.IsHalfChecked = stockCodeList.Count != tableChart.CheckedCodeList.Count && tableChart.CheckedCodeList.Count > 0;
          tableChart.ColumnList[frozenColumnCount - 1].IsChecked = tableChart.CheckedCodeList.Count > 0;
        }
      }
      // The full and filtered totals are reported along with the unchecked count, and then
      // statistics and rows are refreshed.
      TriggerCheckedEvent(stockCodeList.Count, filterStockCodeList.Count, indicatorCount);
      Statical(false, false);
      FillData(true, false);
    }
    /// <summary>
    /// 上移/下移证券代码
    /// </summary>
    /// <param name="isUp"></param>
    private void Eliminate(bool isUp)
    {
      int indicatorCount = 0;
      if (stockFilterHelper.DictFilter.Count > 0)
      {
        // Same synchronisation as AllEliminate, except that the helper moves the checked set up or
        // down instead of selecting all or none.
        FunctionHelper.Eliminate(tableChart, isUp, filterStockCodeList, filterCheckedCodeList);
        indicatorCount = filterStockCodeList.Count - filterCheckedCodeList.Count;
        if (indicatorCount > 0)
        {
          foreach (string code in filterStockCodeList)//索引操作代码无序
          {
            if (filterCheckedCodeList.Contains(code))
            {
              if (!tableChart.CheckedCodeList.Contains(code)) tableChart.CheckedCodeList.Add(code);
              if (isBlockCrossMarked && !crossCheckedCodeList.Contains(code)) crossCheckedCodeList.Add(code);
            }
            else
            {
              tableChart.CheckedCodeList.Remove(code);
              crossCheckedCodeList.Remove(code);
            }
          }
        }
        else
        {
          foreach (string code in filterStockCodeList)//索引操作代码无序
          {
            if (tableChart.CheckedCodeList.Contains(code)) continue;
            tableChart.CheckedCodeList.Add(code);
            if (isBlockCrossMarked && !crossCheckedCodeList.Contains(code)) crossCheckedCodeList.Add(code);
          }
        }
        // Here IsHalfChecked is true whenever the checked count differs from the total, including
        // when no code is checked.
        tableChart.IsHalfChecked = filterStockCodeList.Count != filterCheckedCodeList.Count;
      }
      else
      {
        FunctionHelper.Eliminate(tableChart, isUp, stockCodeList, tableChart.CheckedCodeList);
        indicatorCount = stockCodeList.Count - tableChart.CheckedCodeList.Count;
        tableChart.IsHalfChecked = stockCodeList.Count != tableChart.CheckedCodeList.Count;
      }

      TriggerCheckedEvent(stockCodeList.Count, filterStockCodeList.Count, indicatorCount);
      Statical(false, false);
      FillData(true, false);
    }
    /// <summary>
    /// 删除证券代码
    /// </summary>
    /// <param name="isSelected"></param>
    private void DeleteRows(bool isSelected)
    {
      // Forwards to DeleteRowsNew with the same flag.
      DeleteRowsNew(isSelected);
    }
    #endregion
  }
}
