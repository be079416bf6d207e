/*
 * Fills the panel's selection controls and keeps them in step with setInfo: the season combo of
 * series, the date combo used by pie charts, the indicator list listChart and the time fields.
 * SetListBoxItemList rebuilds the indicator list and decides which items are checked, which are
 * blocked (IsForbit) and which one is selected. How it decides depends on whether the chart is
 * Season_ColumnAndLineChart, Season_ColumnRangeChart or any other type. MutiToSingle and
 * SwapIndicatorSelectedItem move the selection to an item whose OutId fits a seasonal type. The
 * flags isSeasonCom, isSet, isRessetPieDateCombox and listChart.IsSouceSetSelectedItem are set
 * around selection changes made by code. The pie date choice is copied into SetInfo.Pie_DateTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using EmChart.ChartControl;
using EmChart;
using ChartControl = EmChart.ChartControl;

namespace CalveTor.UI.ChartModel
{
    //time setting
    partial class MacroIndicatorSet
    {

        /// <summary>
        /// A null list leaves the combo untouched, while an empty list clears its items without
        /// changing the selection. Each series becomes an item whose Name is the series Id and
        /// whose text is the legend title.
        /// </summary>
        public void SetSeasonComBox(List<SeriesInfo> seriesInfoList)
        {
            if (seriesInfoList == null)
                return;

            List<Item> items = new List<Item>();
            foreach (SeriesInfo sinfo in seriesInfoList)
            {
                items.Add(new Item()
                {
                    ItemText = sinfo.LegendTitle,
                    Name = sinfo.Id
                });
            }


            if (items.Count > 0)
            {
                // This height counts every item. It is replaced below by the height capped at 10
                // rows.
                int height = items.Count * items[0].ItemHeight + 3;
                season_combox.MenuItemHeight = height;
                // Sorts titles in descending order, so "2024" comes before "2023" and the
                // newest-looking title becomes the default selection.
                items.Sort((Item left, Item right) =>
                    {
                        return right.ItemText.CompareTo(left.ItemText);
                    });
            }
            season_combox.ItemList = items;

            // Caps the visible rows at 10; for example, 14 items give 10 * ItemHeight + 3.
            // ItemList[0] below needs at least one item, so an empty series list keeps the
            // menu height as it was.
            int rowCount = items.Count > 10 ? 10 : items.Count;


            if (rowCount > 0)
                season_combox.MenuItemHeight = rowCount * season_combox.ItemList[0].ItemHeight + 3;

          

            // The first item after the sort is selected, with isSeasonCom raised only for the
            // duration of that assignment.
            if (items.Count > 0)
            {
                isSeasonCom = true;
                season_combox.SelectedItem = items[0];
                isSeasonCom = false;
            }
        }

        /// <summary>
        /// Does nothing for an empty list or for any chart that is not one of the two seasonal
        /// types. selectedItem.Name is read for every item, so selectedItem must be non-null
        /// whenever the list has items.
        /// </summary>
        public void UpateSeasonCombItem(List<Item> itemList, Item selectedItem)
        {
            if (itemList.Count == 0)
                return;
            if (setInfo.ChartType != ChartType.Season_ColumnRangeChart
                && setInfo.ChartType != ChartType.Season_ColumnAndLineChart)
                return;

            // Refreshes the year box and the start and end pickers without raising isSet, unlike
            // SetDateTime.
            UpdateDateTime();

            List<Item> items = new List<Item>();
            Item item_ = null;
            foreach (Item item in itemList)
            {
                // The combo gets fresh Item objects carrying only text and name, so the selection
                // is matched by Name against those copies.
                Item i_ =  new Item()
                {
                    ItemText = item.ItemText,
                    Name = item.Name
                };
                if(i_.Name== selectedItem.Name)
                    item_ = i_;
                items.Add(i_);
            }
           season_combox.ItemList = items;

            // Caps the menu at 10 rows; for example, 4 items give 4 * ItemHeight + 3.
            int rowCount = itemList.Count > 10 ? 10 : itemList.Count;
            season_combox.MenuItemHeight = rowCount * season_combox.ItemList[0].ItemHeight + 3;

           // If no copy matches selectedItem's name, the first item is selected instead.
           season_combox.SelectedItem = item_ == null ? items[0] : item_;



        }

        /// <summary>
        /// Selects and checks the list item whose Name equals SelectedIndicatorId. Only the first
        /// match is used, and no match changes nothing.
        /// </summary>
        public void ResetSetSeasonSelected()
        {
            if (string.IsNullOrEmpty(setInfo.SelectedIndicatorId))
                return;
            if (listChart.ItemList == null)
                return;

            foreach (var item in listChart.ItemList)
            {
                if (item.Name != setInfo.SelectedIndicatorId)
                {
                    continue;
                }

                listChart.SetSelectedItem(item);
                listChart.SetChecked(item, true);


                break;
            }

        }

        /// <summary>
        /// Setting the current type again is a no-op. Switching to CheckBox also makes sure one
        /// axis radio is checked, with x_radio as the default.
        /// </summary>
        public void SetListBoxType(ListControlChart.ListBoxType listBoxType)
        {
            if (listChart.ListBoxsType == listBoxType)
                return;
            listChart.ListBoxsType =  listBoxType;
            if (listBoxType == ListControlChart.ListBoxType.CheckBox)
            {
                SetListBoxImage();
                if (!x_radio.Checked && !y_radio.Checked)
                    x_radio.Checked=true;
            }
            else
                SetListRadioImage();
           
        }
        /// <summary>
        /// Items with a settings entry are checked and unblocked. Any other item is blocked once
        /// the number of entries reaches checkItemCountMax. For example, with a limit of 5 and 5
        /// entries, every item without an entry is blocked. Items without an entry are never
        /// unchecked here.
        /// </summary>
        public void UpdateCheckedStatus()
        {
            foreach (Item item in listChart.ItemList)
            {
                if (setInfo.IndiatorSetInfoDict.ContainsKey(item.Name))
                {
                    if (item.IsForbit)
                        item.IsForbit = false;
                    item.Checked = true;
                }
                else
                {
                    if (setInfo.IndiatorSetInfoDict.Count >= checkItemCountMax)
                        item.IsForbit = true;
                    else
                        item.IsForbit = false;
                }
            }

          

            listChart.Refresh();

           
        }




        /// <summary>
        /// isSet is raised while the year box, date pickers and time radio are loaded.
        /// Radio_CheckedChanged is called explicitly for the chosen mode, so its side effects run
        /// even if the radio was already checked.
        /// </summary>
        public void SetDateTime()
        {
            isSet = true;
            time_box.Text = setInfo.Years.ToString();
            startTime.Value = setInfo.StartDateTime;
            endTime.Value = setInfo.EndDateTime;

            if (setInfo.IsBetween)
            {
                time_between.Checked = true;
                Radio_CheckedChanged("between", true);
            }
            else
            {
                time_radio.Checked = true;
                Radio_CheckedChanged("time", true);
            }
            isSet = false;
        }

        public void UpdateDataStartEndTime()
        {
            // An unset (default) DateTime maps to DateTime.MinValue for the start and
            // DateTime.MaxValue for the end.
            startTimeDataC.Value = setInfo.DataStartDateTime == default(DateTime) ? DateTime.MinValue : setInfo.DataStartDateTime;
            endTimeDataC.Value = setInfo.DataEndDateTime == default(DateTime) ? DateTime.MaxValue : setInfo.DataEndDateTime;
        }
        void UpdateDateTime()
        {
            time_box.Text = setInfo.Years.ToString();
            startTime.Value = setInfo.StartDateTime;
            endTime.Value = setInfo.EndDateTime;
        }
        //date comboBox
        public void SetDateTimeComboxSelected()
        {
            // Only pie charts use this combo. The item whose text equals Pie_DateTime is selected,
            // and no match leaves the current selection.
            if (!setInfo.IsPie(setInfo.ChartType))
                return;

            foreach (Item item in year_date_combox.ItemList)
            {
              
                if (setInfo.Pie_DateTime != item.ItemText)
                {
                    continue;
                }


                if(year_date_combox.SelectedItem!=item)
                    year_date_combox.SelectedItem = item;

                break;
            }
        }

        public void SetDateTimeCombox(List<Item> itemList, bool isTempalte)
        {
            if (itemList.Count == 0)
                return;
            year_date_combox.ItemList = itemList;

            // The menu is always sized for 8 rows, even with fewer items; for example, 3 items
            // still give 8 * ItemHeight + 3.
            int  rowCount = 8 ;
            year_date_combox.MenuItemHeight = rowCount * year_date_combox.ItemList[0].ItemHeight + 3;



            // For a template, the item matching the saved Pie_DateTime is selected, falling back
            // to the first item.
            if (isTempalte)
            {
                bool found = false;
                foreach (Item item in itemList)
                {

                    if (setInfo.Pie_DateTime != item.ItemText)
                    {
                        continue;
                    }
                    found = true;
                    if (year_date_combox.SelectedItem != item)
                        year_date_combox.SelectedItem = item;
                    break;
                }

                if (!found)
                {
                    if (year_date_combox.SelectedItem != itemList[0])
                        year_date_combox.SelectedItem = itemList[0];
                }
            }
            else
            {
                // Otherwise the current choice is kept by matching its text in the new list. The
                // new item's Tag is copied onto the selected item, and that index is then
                // selected. A text that is no longer present falls back to the first item.
                if (year_date_combox.SelectedItem != null)
                {
                    bool found = false;
                    for (int i = 0; i < itemList.Count; i++)
                    {
                        Item item = itemList[i];
                        if (year_date_combox.SelectedItem.ItemText != item.ItemText)
                        {
                            continue;
                        }

                        found = true;
                        year_date_combox.SelectedItem.Tag = itemList[i].Tag;
                        year_date_combox.SetComboxSelectedItemIndex(i);
                        break;
                    }

                    if (!found)
                    {
                        if (year_date_combox.SelectedItem != itemList[0])
                            year_date_combox.SelectedItem = itemList[0];
                    }
                }
                else
                {
                    if (year_date_combox.SelectedItem != itemList[0])
                        year_date_combox.SelectedItem = itemList[0];
                }
            }
        }

        /// <summary>
        /// Makes sure there is a selection when the combo has items, then copies its text into
        /// SetInfo.Pie_DateTime.
        /// </summary>
        public void SetDateComboxSelected()
        {
            if (year_date_combox.SelectedItem == null)
            {
                if(year_date_combox.ItemList !=null && year_date_combox.ItemList.Count >0)
                   year_date_combox.SelectedItem = year_date_combox.ItemList[0];
            }
            if (year_date_combox.SelectedItem != null)
                SetInfo.Pie_DateTime = year_date_combox.SelectedItem.ItemText;
        }


        /// <summary>
        /// Reset select item
        /// </summary>
        public void ResetPieDateComboxSelect()
        {

            // With the SCObject source, the first date is always reselected and saved. With other
            // sources this happens only when it is not already selected, with
            // isRessetPieDateCombox raised, and the flag is not lowered here.
            if (year_date_combox.ItemList != null && year_date_combox.ItemList.Count > 0)
            {
                if (_source == ChartControl.Source.SCObject)
                {
                    year_date_combox.SelectedItem = year_date_combox.ItemList[0];
                    SetInfo.Pie_DateTime = year_date_combox.SelectedItem.ItemText;
                }
                else
                {
                    if (year_date_combox.SelectedItem != year_date_combox.ItemList[0])
                    {
                        isRessetPieDateCombox = true;
                        year_date_combox.SelectedItem = year_date_combox.ItemList[0];
                        SetInfo.Pie_DateTime = year_date_combox.SelectedItem.ItemText;
                    }
                }
            }

        }


        /// <summary>
        /// Selects the first item whose text matches and raises isRessetPieDateCombox, which is not
        /// lowered here. Pie_DateTime is not updated, and no match changes nothing.
        /// </summary>
        public void SetPieDateComBox(string itemText)
        {
            for (int i = 0; i < year_date_combox.ItemList.Count; i++)
            {
                if (year_date_combox.ItemList[i].ItemText == itemText)
                {
                    isRessetPieDateCombox = true;
                    year_date_combox.SelectedItem = year_date_combox.ItemList[i];
                    return;
                }
            }
        }

        public void SetDateIndicatorSelected(Item item)
        {
            listChart.SetSelectedItem(item);
        }

        /// <summary>
        /// Rebuilds listChart from itemList and returns the checked copies.
        /// Season_ColumnAndLineChart chooses among items with a SeasonYearType OutId,
        /// Season_ColumnRangeChart among SeasonMonthType items, and any other chart type keeps the
        /// check marks that existed before.
        /// </summary>
        public List<Item> SetListBoxItemList(List<Item> itemList, bool isTemplate,string selectedName)
        {

            List<Item> items = new List<Item>();
            Item selecteditem = null;


            Item firstSeasonMonthItem = null;
            Item firstSeasonYearItem = null;

            bool isCheckedByTemp = setInfo.ChartType == ChartType.Season_ColumnRangeChart;
            bool isCheckedMonthByTemp = setInfo.ChartType == ChartType.Season_ColumnAndLineChart;


            List<string> selectedChekedItemStringList = new List<string>();
            List<Item> checkedItemList = new List<Item>();

            // Non-seasonal charts first collect the names to keep checked. A template uses the
            // names that have settings entries, marking either the current list or the incoming
            // items. Otherwise the names currently checked in listChart are used.
            if (!isCheckedMonthByTemp && !isCheckedByTemp)
            {
                if (isTemplate)
                {
                    if (listChart.ItemList.Count > 0)
                    {
                        foreach (var item__ in listChart.ItemList)
                        {
                            if (setInfo.IndiatorSetInfoDict.ContainsKey(item__.Name))
                            {
                                item__.Checked = true;
                                selectedChekedItemStringList.Add(item__.Name);
                            }
                            else
                                item__.Checked = false;

                        }
                    }
                    else
                    {
                        foreach (var item__ in itemList)
                        {
                            if (setInfo.IndiatorSetInfoDict.ContainsKey(item__.Name))
                            {
                                item__.Checked = true;
                                selectedChekedItemStringList.Add(item__.Name);
                            }
                            else
                                item__.Checked = false;

                        }
                    }


                }
                else
                {
                    foreach (var item__ in listChart.ItemList)
                    {
                        if (item__.Checked)
                            selectedChekedItemStringList.Add(item__.Name);
                    }
                }
            }

            Item itemAll = null;
            // Each incoming item is copied through CreateItem. The copy named selectedName is
            // remembered as itemAll. Seasonal modes track the first fitting copy and the fitting
            // copy that matches the old selection, while non-seasonal mode re-checks the kept
            // names.
            foreach (Item item in itemList)
            {
                Item item_ = CreateItem(item);
                items.Add(item_);


                if (item_.Name == selectedName)
                    itemAll = item_;

                if (isCheckedMonthByTemp)
                {
                    if (SeasonYearType(item_.OutId))
                    {
                        if (firstSeasonYearItem == null)
                            firstSeasonYearItem = item_;

                        if (listChart.SelectedItem != null && listChart.SelectedItem.Name == item_.Name)
                            selecteditem = item_;
                    }
                }
                else if (isCheckedByTemp)
                {
                    if (SeasonMonthType(item_.OutId))
                    {
                        if (firstSeasonMonthItem == null)
                            firstSeasonMonthItem = item_;
                        if (listChart.SelectedItem != null && listChart.SelectedItem.Name == item_.Name)
                            selecteditem = item_;
                    }
                }
                else
                {

                    if (selectedChekedItemStringList.Contains(item_.Name))
                    {
                        item_.Checked = true;
                        checkedItemList.Add(item_);
                        if (listChart.SelectedItem != null && listChart.SelectedItem.Name == item_.Name)
                            selecteditem = item_;
                    }
                }
            }

            // IsSouceSetSelectedItem is false only while the new ItemList is assigned.
            listChart.IsSouceSetSelectedItem = false;
            listChart.ItemList = items;

            

            listChart.IsSouceSetSelectedItem = true;


            // noSeasonSelection stays true when no seasonal selection was possible, which triggers the
            // multi-select fallback below.
            bool noSeasonSelection = true;
            if (isCheckedMonthByTemp)
            {
                // In both seasonal modes the priority is: the copy named selectedName (even if its
                // OutId does not fit), then the previously selected fitting item, then the first
                // fitting item.
                if (itemAll != null)
                {
                    noSeasonSelection = false;
                    listChart.SetSelectedItem(itemAll);
                }
                else
                {
                    if (selecteditem == null)
                    { 
                        if (firstSeasonYearItem != null)
                        { 
                            noSeasonSelection =false;
                            listChart.SetSelectedItem(firstSeasonYearItem);
                        }

                    }
                    else
                    {
                        noSeasonSelection = false;
                        listChart.SetSelectedItem(selecteditem);
                    }
                }

            }
            else if (isCheckedByTemp)
            {
                if (itemAll != null)
                {
                    noSeasonSelection = false;
                    listChart.SetSelectedItem(itemAll);
                }
                else
                {
               
                    if (selecteditem == null)
                    {
                        if (firstSeasonMonthItem != null)
                        {
                            noSeasonSelection = false;
                            listChart.SetSelectedItem(firstSeasonMonthItem);
                        }
                    }
                    else
                    {
                        noSeasonSelection = false;
                        listChart.SetSelectedItem(selecteditem);
                    }
                }
            }

            if (noSeasonSelection)
            {
                // With nothing checked, the first InitChekItemCountMax items are checked and the
                // rest are blocked. For example, with a limit of 3 and 5 items, items 0 to 2 are
                // checked and items 3 and 4 are blocked.
                if (checkedItemList.Count == 0)
                {
                    int i = 0;
                    foreach (Item item in items)
                    {

                        if (i >= InitChekItemCountMax)
                        {
                            if(item.Checked)
                                continue;
                            item.IsForbit = true;
                        }
                        else
                        {
                            item.Checked = true;
                            checkedItemList.Add(item);
                            i++;
                        }
                    }
                }
                else
                {
                    // Once the number of checked items reaches checkItemCountMax, every unchecked
                    // item is blocked.
                    if (checkedItemList.Count >= checkItemCountMax)
                        foreach (Item item in items)
                        {
                            if (item.Checked)
                                continue;
                            item.IsForbit = true;
                        }
                }

                // A seasonal chart with no fitting item falls back to a multi-select list. If
                // ChangedToLineType has a subscriber, the chart is switched to Line, laid out and
                // reported. checkedItemList was empty before the fill above, so the selection ends
                // up on the first item it checked.
                if (isCheckedByTemp || isCheckedMonthByTemp)
                {
                    SetListBoxType(ListControlChart.ListBoxType.CheckBox);
                    if (ChangedToLineType != null)
                    {
                        TempChartType = ChartType.Line;
                        SetInfo.ChartType = ChartType.Line;
                        LayOut();
                        ChangedToLineType(SetInfo.ChartType);
                    }
                    if (selecteditem == null)
                    {
                        if (checkedItemList.Count > 0)
                            listChart.SetSelectedItem(checkedItemList[0]);
                    }
                    else
                    {
                        listChart.SetSelectedItem(selecteditem);
                    }
                }

                else
                {
                    // Non-seasonal charts assign SelectedItem directly rather than calling
                    // SetSelectedItem. They prefer the old selection and otherwise use the first
                    // checked item.
                    if (selecteditem == null)
                    {
                        if (checkedItemList.Count > 0)
                            listChart.SelectedItem = checkedItemList[0];
                    }
                    else
                    {
                        listChart.SelectedItem = selecteditem;
                    }
                }



            }



            // The legend box follows the final selection's text, and keeps its old text when
            // nothing is selected.
            if (listChart.SelectedItem != null)
                lengend_txtBox.Text = listChart.SelectedItem.ItemText;
            return checkedItemList;
        }

        /// <summary>
        /// On success, every item except the selected one is unchecked and unblocked, leaving a
        /// single choice. A false result, meaning no item fits the seasonal type, leaves the list
        /// untouched.
        /// </summary>
        public bool MutiToSingle(ChartType cType)
        {



            bool result = SwapIndicatorSelectedItem(cType);
            if (result)
            {
                foreach (var item in listChart.ItemList)
                {
                    if (item == listChart.SelectedItem)
                        continue;
                    if (item.Checked)
                        item.Checked = false;
                    if (item.IsForbit)
                        item.IsForbit = false;
                }
                listChart.Refresh();
            }

            return result;
        }

        /// <summary>
        /// Maps the selected item's OutId 1, 2, 5 and 6 to Day, Week, Month and Quarter. These are
        /// the same ids SeasonYearType accepts. Any other id, or no selection, gives Other.
        /// </summary>
        public MacroCycle GetMacroCycle()
        {
            if (listChart.SelectedItem == null)
                return MacroCycle.Other;
            else {

                int outId = listChart.SelectedItem.OutId;
                if (outId == 1)
                    return MacroCycle.Day;
                else if (outId == 2)
                    return MacroCycle.Week;
                else if (outId == 5)
                    return MacroCycle.Month;
                else if (outId == 6)
                    return MacroCycle.Quarter;
                else
                    return MacroCycle.Other;
            }
        }
        

      
        /// <summary>
        /// Non-seasonal types always succeed. Otherwise the current selection is kept if it fits.
        /// Failing that, the first checked fitting item is selected, or else the first unchecked
        /// fitting item. For example, if an unchecked fitting item comes before a checked fitting
        /// one, the checked one still wins.
        /// </summary>
        bool SwapIndicatorSelectedItem(ChartType cType)
        {

            if(cType != ChartType.Season_ColumnRangeChart
                && cType != ChartType.Season_ColumnAndLineChart)
                return true;

            

            if(listChart.SelectedItem != null)
            { 
                bool fits = cType == ChartType.Season_ColumnAndLineChart ?
                            SeasonYearType(listChart.SelectedItem.OutId) : SeasonMonthType(listChart.SelectedItem.OutId);

                if (fits)
                    return true;
            }



            Item firstItem = null;
            foreach (var item in listChart.ItemList)
            {
                if (item.Checked)
                {
                    bool fits = cType == ChartType.Season_ColumnAndLineChart ?
                          SeasonYearType(item.OutId) : SeasonMonthType(item.OutId);
                    if (fits)
                    {
                        listChart.SetSelectedItem(item);

                        return true;
                    }
                   
                }
                else
                {
                    bool fits = cType == ChartType.Season_ColumnAndLineChart ?
                   SeasonYearType(item.OutId) : SeasonMonthType(item.OutId);
                    if (fits)
                    {
                        if (firstItem == null)
                            firstItem = item;
                    }
                }
            }

            if (firstItem == null)
                return false;

            listChart.SetSelectedItem(firstItem);

            return true;

        }
        /// <summary>
        /// Accepts only OutId 1, 2, 5 and 6, the ids that GetMacroCycle maps to Day, Week, Month
        /// and Quarter.
        /// </summary>
        bool SeasonYearType(int outId)
        {
            return outId == 1 || outId == 2 || outId == 5 || outId == 6;
        }





    }
}
