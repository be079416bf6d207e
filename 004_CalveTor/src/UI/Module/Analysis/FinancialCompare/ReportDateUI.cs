/*
 * Builds a settings panel for choosing financial report dates and a report type, drawn as child
 * charts inside one ChartBase. A time-range choice rebuilds a tree table of year rows: last three
 * years, last five years, or a custom span taken from two year combo boxes. Each year row has four
 * hidden child rows tagged with the year plus a month-day suffix. Four quarter checkboxes tick or
 * untick the matching child row in every year, and ticks made in the tree flow back to those
 * checkboxes. Each rebuild or tick collects the ticked tags into reportDateList for
 * ReportDateChanged, while the four report-type radios form one exclusive group that raises
 * ParemterChanged. SetUI restores a saved state with isSetUi set, and OnSizeChanged lays out every
 * control against reportRect, which must exist before GetWidth can clamp widths.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Module.Analysis.FinancialCompare
{
    /// <summary>
    /// Every child control is created against ParentControl in Ini and registered in Charts; the
    /// fields below are only usable between construction and Dispose, which sets them all to null.
    /// </summary>
    public class ReportDateUI : ChartBase
    {
        /// <summary>
        /// Flat row store for the tree: AddItem puts both year rows and their child rows into
        /// table.Rows, and each year row also lists its children in ChildRowList, so any loop over
        /// table.Rows meets child rows too.
        /// </summary>
        private Table.EMTable table; //表格
        /// <summary>
        /// Draws table and reports tree checkbox clicks through CellCheckedChanged, which SetReport
        /// turns back into quarter checkbox state.
        /// </summary>
        private Table.EMTableChart tableChart; //表格的绘制

        /// <summary>
        /// White bordered area behind the time-range and quarter controls; it stays empty until the
        /// first OnSizeChanged, and GetWidth clamps every control width to its right edge.
        /// </summary>
        private Rectangle reportRect = new Rectangle(); //报告期的界面范围
        /// <summary>
        /// Bordered area behind the report-type radios; it copies reportRect's left and width, so
        /// both areas share one right edge.
        /// </summary>
        private Rectangle typeRect = new Rectangle(); //报告类型的界面范围
        /// <summary>
        /// Horizontal inset in unscaled pixels, added once on the left and subtracted twice from
        /// Width, e.g. Width 400 gives areas 388 wide.
        /// </summary>
        private const int pad = 6;//左右边距

        LableChart lblSelctedReport = null; //选择报告期的文字
        LableChart lblTime = null; //选择时间范围的文字
        /// <summary>
        /// The three time-range radios share RbThreeYear_CheckedChanged, which keeps them
        /// exclusive; their IDs three, five and cus are the switch keys there and in SetTimeSpan.
        /// </summary>
        RadioButtonChart rbThreeYear = null; //近三年
        RadioButtonChart rbFiveYear = null; //近五年
        RadioButtonChart rbCusYear = null; //自定义
        /// <summary>
        /// Item Id values are years; in custom mode the start combo holds the earlier year and
        /// becomes the lower bound passed to AddReport.
        /// </summary>
        ComboxExChart comStartYear = null; //选择开始年份
        LableChart lbl = null;// 到
        ComboxExChart comEndYear = null;//选择结束年份
        LableChart lblReport = null; //报告期
        /// <summary>
        /// Each quarter checkbox's ID is the suffix that child row tags end with;
        /// CheckOne_CheckBoxCheckedChanged matches rows by that suffix, and AddReportRow reads the
        /// boxes to decide which new child rows start ticked.
        /// </summary>
        CheckBoxExChart checkOne = null; //第一季度
        CheckBoxExChart checkTwo = null; //中报
        CheckBoxExChart checkThree = null; //第三季度
        CheckBoxExChart checkFour = null; //年报
        LableChart lblReportDetail = null; //报告期明细
        LableChart lblType = null; //报告类型
        /// <summary>
        /// The four report-type radios share RbOne_CheckedChanged; their IDs 1 to 4 are the values
        /// ReportParamter returns and accepts.
        /// </summary>
        RadioButtonChart rbOne = null; //合并报表
        RadioButtonChart rbTwo = null; //母公司报表
        RadioButtonChart rbThree = null; //合并报表（调整）
        RadioButtonChart rbFour = null; //母公司报表（调整）

        /// <summary>
        /// 获取时间范围
        /// </summary>
        public string TimeSpan
        {
            // Custom is the fallback: when neither three nor five is ticked the result is cus,
            // even if rbCusYear is not ticked either. The strings are the ones SetTimeSpan
            // accepts, so the value can be fed back through SetUI.
            get
            {
                //近三年
                if (rbThreeYear.Checked)
                {
                    return "three";
                }
                //近五年
                else if (rbFiveYear.Checked)
                {
                    return "five";

                }
                //自定义
                else
                {
                    return "cus";
                }
            }
        }

        /// <summary>
        /// 开始年份
        /// </summary>
        public int StartYear { get; set; }

        /// <summary>
        /// 结束年份
        /// </summary>
        public int EndYear { get; set; }

        /// <summary>
        /// 报告期
        /// </summary>
        public string QuarterSelected
        {
            // Appends one digit per ticked box in fixed order 1 to 4, e.g. first quarter plus
            // annual gives 14; with nothing ticked the result is an empty string.
            get
            {
                string quater = "";
                if (checkOne.IsChecked)
                    quater += "1";
                if (checkTwo.IsChecked)
                    quater += "2";
                if (checkThree.IsChecked)
                    quater += "3";
                if (checkFour.IsChecked)
                    quater += "4";
                return quater;
            }
            // Accepts the same digit form: each digit found in value ticks its box, so 24 ticks
            // the half-year and annual boxes, and null or empty clears all four.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (checkOne.IsChecked)
                        checkOne.IsChecked = false;
                    if (checkTwo.IsChecked)
                        checkTwo.IsChecked = false;
                    if (checkThree.IsChecked)
                        checkThree.IsChecked = false;
                    if (checkFour.IsChecked)
                        checkFour.IsChecked = false;
                }
                else
                {
                    // Every box is cleared first, so a box whose digit is missing from value ends
                    // up unticked instead of keeping its old state.
                    checkOne.IsChecked = false;
                    checkTwo.IsChecked = false;
                    checkThree.IsChecked = false;
                    checkFour.IsChecked = false;

                    if (value.Contains("1"))
                    {
                        if (!checkOne.IsChecked)
                            checkOne.IsChecked = true;
                    }

                    if (value.Contains("2"))
                    {
                        if (!checkTwo.IsChecked)
                            checkTwo.IsChecked = true;
                    }

                    if (value.Contains("3"))
                    {
                        if (!checkThree.IsChecked)
                            checkThree.IsChecked = true;
                    }

                    if (value.Contains("4"))
                    {
                        if (!checkFour.IsChecked)
                            checkFour.IsChecked = true;
                    }
                }
            }
        }
        /// <summary>
        /// 报告类型
        /// </summary>
        public int ReportParamter
        {
            // Returns the first ticked radio in order 1 to 4; with none ticked it returns the same
            // default SetDefualtParater applies: 1 for FinancialCompare and 4 for any other
            // browser type.
            get
            {
                if (rbOne.Checked)
                {
                    return 1;
                }
                else if (rbTwo.Checked)
                {
                    return 2;
                }
                else if (rbThree.Checked)
                {
                    return 3;
                }
                else if (rbFour.Checked)
                {
                    return 4;
                }
                else
                    return browserType == BrowserType.FinancialCompare ? 1 : 4;
            }
            // Values outside 1 to 4 are not rejected; SetParamter restores the browser-type
            // default for them.
            set
            {
                SetParamter(value);
            }
        }

        /// <summary>
        /// 报告类型选择改变触发的委托
        /// </summary>
        /// <param name="paremterId"></param>
        public delegate void ParemterChangedHandler(int paremterId);
        /// <summary>
        /// 参数改变触发的委托
        /// </summary>
        public event ParemterChangedHandler ParemterChanged;

        /// <summary>
        /// 选择年份改变触发的委托
        /// </summary>
        /// <param name="reportDateList"></param>
        public delegate void ReportDateChangedHandler(List<string> reportDateList);

        /// <summary>
        /// 选择的年份改变触发的事件
        /// </summary>
        public event ReportDateChangedHandler ReportDateChanged;

        /// <summary>
        /// 选中的报告期
        /// </summary>
        List<string> reportDateList { get; set; }

        /// <summary>
        /// 浏览器类型
        /// </summary>
        private Global.BrowserType browserType { get; set; }

        /// <summary>
        /// 设置数据时防止重绘
        /// </summary>
        private bool isSetUi = false;
        /// <summary>
        /// 对应表指标实例（第一个参数：浏览器控件，第二个参数浏览器类型）
        /// </summary>
        /// <param name="pcon"></param>

        public ReportDateUI(Control pcon, BrowserType bType)
        {
            //父类控件
            this.ParentControl = pcon;
            // Must be set before Ini, because SetDefualtParater at the end of Ini reads it to pick
            // the default report type.
            browserType = bType;
            // Builds all controls and the initial five-year tree; no one can have subscribed to
            // ReportDateChanged yet, so that first list is not delivered.
            Ini();
        }

        /// <summary>
        /// 初始化内容
        /// </summary>
        private void Ini()
        {
            //实例化Table类
            table = new EMTable();

            //表头隐藏
            table.IsHideParamter = true;
            //表头隐藏的高度
            table.HideParamterColHeight = 0;
            //表格画边框
            table.IsDrawBoder = true;
            //禁用水平滚动条
            table.IsForbiddenHScrollBar = true;
            //设置表格样式的边框颜色
            table.EmTableStyle.TableBorderPen = PenManager.Pen_171_171_171;
            //添加一列
            CyviRa col0 = table.AddColumn(0, "", null, true, ColumnMode.TreeColumn, false);
            // This single tree column carries the checkboxes of both year rows and child rows, and
            // those are the boxes TableChart_CellCheckedChanged reacts to.
            col0.ShowCheckedBox = true;//显示多选框
            col0.Width = DPIHelper.Instance.GetDPIValue(120);
            //实例化EMTableChart类
            tableChart = new EMTableChart(this.ParentControl, Global.BrowserType.STOCK);

            this.Charts.Add(tableChart);
            // DataSource is set here on the empty table and again in AddReport after each rebuild.
            tableChart.DataSource = table;

            // Tree clicks go through SetReport(null), which reads the ticks and updates the
            // quarter checkboxes to match before the event is raised.
            tableChart.CellCheckedChanged += TableChart_CellCheckedChanged;
            //选择报告期
            lblSelctedReport = new LableChart(this.ParentControl)
            {
                Text = "选择报告期",
                IsBoldFont = true,
                Background = BrushManager.Brush_235_235_235,
            };
            this.Charts.Add(lblSelctedReport);

            //时间范围
            lblTime = new LableChart(this.ParentControl)
            {
                Text = "时间范围",
                Background = BrushManager.Brush_255_255_255,
            };
            this.Charts.Add(lblTime);

            //近三年
            rbThreeYear = new RadioButtonChart(this.ParentControl)
            {
                Text = "近三年",
                BackgroundBrush = BrushManager.Brush_255_255_255,
                ID = "three"
            };
            rbThreeYear.CheckedChanged += RbThreeYear_CheckedChanged;
            this.Charts.Add(rbThreeYear);

            //近五年
            rbFiveYear = new RadioButtonChart(this.ParentControl)
            {
                Text = "近五年",
                BackgroundBrush = BrushManager.Brush_255_255_255,
                ID = "five"
            };
            rbFiveYear.CheckedChanged += RbThreeYear_CheckedChanged;
            rbFiveYear.Checked = true;
            this.Charts.Add(rbFiveYear);

            //自定义
            rbCusYear = new RadioButtonChart(this.ParentControl)
            {
                BackgroundBrush = BrushManager.Brush_255_255_255,
                ID = "cus"
            };
            // Given no Text; OnSizeChanged makes it only 20 units wide and starts the start-year
            // combo at its right edge.
            rbCusYear.CheckedChanged += RbThreeYear_CheckedChanged;
            this.Charts.Add(rbCusYear);

            //开始年份
            comStartYear = new ComboxExChart(this.ParentControl);
            comStartYear.DropMenuWidth = 100;
            // Both combos start disabled; the time-range handler and SetTimeSpan enable them only
            // while rbCusYear is ticked.
            comStartYear.Enable = false;
            comStartYear.SelectedItemChanged += ComStartYear_SelectedItemChanged;

            comStartYear.BackImage = ImageIconManager.GetImage(Global.PathUtility.ImagePath + "big_combox.png",
                  80, new System.Drawing.Point(0, 0), 210, 20);

            // Hover shows the same image as the normal state; only the click image differs, cut
            // from another region of the same file.
            comStartYear.MouseHoverImage = comStartYear.BackImage;

            comStartYear.MouseClickImage = ImageIconManager.GetImage(Global.PathUtility.ImagePath + "big_combox.png",
                80, new System.Drawing.Point(210, 0), 210, 20);

            this.Charts.Add(comStartYear);

            //到
            lbl = new LableChart(this.ParentControl)
            {
                Text = "至",
                Background = BrushManager.Brush_255_255_255
            };
            this.Charts.Add(lbl);

            //结束年份
            comEndYear = new ComboxExChart(this.ParentControl);
            comEndYear.DropMenuWidth = 100;
            comEndYear.Enable = false;
            // Both combo handlers rebuild the tree only in custom mode and only when the other
            // combo has a selection.
            comEndYear.SelectedItemChanged += ComEndYear_SelectedItemChanged;

            // Reuses the start combo's images, so the start combo must be set up first.
            comEndYear.BackImage = comStartYear.BackImage;

            comEndYear.MouseHoverImage = comStartYear.BackImage;

            comEndYear.MouseClickImage = comStartYear.MouseClickImage;

            this.Charts.Add(comEndYear);

            //报告期
            lblReport = new LableChart(this.ParentControl)
            {
                Text = "报告期",
                Background = BrushManager.Brush_255_255_255
            };
            this.Charts.Add(lblReport);

            //一季
            checkOne = new CheckBoxExChart(this.ParentControl)
            {
                Caption = "一季",
                ID = "-03-31",
                BackColorBrush = BrushManager.Brush_255_255_255
            };
            checkOne.CheckBoxCheckedChanged += CheckOne_CheckBoxCheckedChanged;
            this.Charts.Add(checkOne);

            //中报
            checkTwo = new CheckBoxExChart(this.ParentControl)
            {
                Caption = "中报",
                ID = "-06-30",
                BackColorBrush = BrushManager.Brush_255_255_255
            };
            checkTwo.CheckBoxCheckedChanged += CheckOne_CheckBoxCheckedChanged;
            this.Charts.Add(checkTwo);

            //三季
            checkThree = new CheckBoxExChart(this.ParentControl)
            {
                Caption = "三季",
                ID = "-09-30",
                BackColorBrush = BrushManager.Brush_255_255_255
            };
            checkThree.CheckBoxCheckedChanged += CheckOne_CheckBoxCheckedChanged;
            this.Charts.Add(checkThree);

            //年报
            checkFour = new CheckBoxExChart(this.ParentControl)
            {
                Caption = "年报",
                ID = "-12-31",
                BackColorBrush = BrushManager.Brush_255_255_255
            };
            // Ticked before its handler is attached, so this tick causes no rebuild; it makes
            // AddReportRow tick every annual child row by default.
            checkFour.IsChecked = true;
            checkFour.CheckBoxCheckedChanged += CheckOne_CheckBoxCheckedChanged;
            this.Charts.Add(checkFour);

            //起止年份的下拉列表 开始年份为5年前，结束年份为1年前
            int pyear = DateTime.Now.Year;
            List<Item> items = new List<Item>();
            // Years run from the current year Y down to 1990, newest first, so index n holds Y -
            // n.
            for (int i = pyear; i >= 1990; i--)
            {
                Item item = new Item()
                {
                    ItemText = i + "年",
                    Item_Type = Item.ItemType.Text,
                    Id = i,
                };
                items.Add(item);
            }

            // Both combos share one list instance.
            comStartYear.ItemList = items;
            comEndYear.ItemList = items;
            // Default custom span: index 5 is Y - 5 for the start and index 1 is Y - 1 for the
            // end, which gives five year rows, Y - 1 down to Y - 5, once custom is chosen.
            comStartYear.SelectedItem = items[5];
            comEndYear.SelectedItem = items[1];

            //报告期明细
            lblReportDetail = new LableChart(this.ParentControl)
            {
                Text = "报告期明细",
                IsBoldFont = true,
                Background = BrushManager.Brush_235_235_235
            };
            this.Charts.Add(lblReportDetail);

            //报告类型
            lblType = new LableChart(this.ParentControl)
            {
                Text = "报告类型",
                IsBoldFont = true,
                Background = BrushManager.Brush_235_235_235
            };
            this.Charts.Add(lblType);
            //合并报表
            rbOne = new RadioButtonChart(this.ParentControl)
            {
                Text = "合并报表",
                ID = "1",
                BackgroundBrush = BrushManager.Brush_255_255_255
            };
            // The four report-type radios share this handler.
            rbOne.CheckedChanged += RbOne_CheckedChanged;
            this.Charts.Add(rbOne);

            //母公司报表
            rbTwo = new RadioButtonChart(this.ParentControl)
            {
                Text = "母公司报表",
                ID = "2",
                BackgroundBrush = BrushManager.Brush_255_255_255
            };
            rbTwo.CheckedChanged += RbOne_CheckedChanged;
            this.Charts.Add(rbTwo);

            //合并报表调整
            rbThree = new RadioButtonChart(this.ParentControl)
            {
                Text = "合并报表(调整)",
                ID = "3",
                BackgroundBrush = BrushManager.Brush_255_255_255
            };
            rbThree.CheckedChanged += RbOne_CheckedChanged;
            this.Charts.Add(rbThree);

            //母公司报表调整
            rbFour = new RadioButtonChart(this.ParentControl)
            {
                Text = "母公司报表(调整)",
                ID = "4",
                BackgroundBrush = BrushManager.Brush_255_255_255
            };
            rbFour.CheckedChanged += RbOne_CheckedChanged;
            this.Charts.Add(rbFour);

            //设置默认选项
            RbThreeYear_CheckedChanged("five", true);
            //设置报告类型
            SetDefualtParater();
        }

        /// <summary>
        /// 设置默认参数
        /// </summary>
        private void SetDefualtParater()
        {
            // All four are cleared first, so only the one default radio ends up ticked whatever
            // was ticked before.
            rbOne.Checked = false;
            rbTwo.Checked = false;
            rbThree.Checked = false;
            rbFour.Checked = false;
            if (browserType == BrowserType.FinancialCompare)
                rbOne.Checked = true;
            else
                rbFour.Checked = true;
        }

        /// <summary>
        /// 增加报告期年份
        /// </summary>
        /// <param name="startYear"></param>
        /// <param name="endYear"></param>
        /// <param name="isTrrigeEvent"></param>
        private void AddReport(int startYear, int endYear, bool isTrrigeEvent = true)
        {
            // Rebuilds the tree for startYear down to endYear inclusive, so startYear must be the
            // later year: AddReport(Y, Y - 2) gives three year rows, while a startYear below
            // endYear builds no rows and an empty list.
            try
            {
                // A new list replaces the old one, so a list already handed to subscribers is not
                // altered by the rebuild.
                reportDateList = new List<string>();

                table.Rows.Clear();
                for (int i = startYear; i >= endYear; i--)
                {
                    AddReportRow(i);
                }

                tableChart.DataSource = table;

                // isTrrigeEvent is false when SetUI or SetTimeSpan restores state, so restoring
                // does not report dates back to listeners.
                if (ReportDateChanged != null && isTrrigeEvent)
                    ReportDateChanged(reportDateList);
            }
            catch (Exception ex)
            {

                // Any exception, including one thrown by a subscriber, is logged and swallowed, so
                // the table can be left partly built.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// 添加每年的报告期
        /// </summary>
        /// <param name="year"></param>
        private void AddReportRow(int year)
        {

            // isNew records that at least one child is ticked and isOld that at least one is not;
            // together they give the year row's tri-state at the end.
            bool isNew = false;
            bool isOld = false;
            // Year row at level 1 with an empty parent id; its generated Id becomes the Pid of its
            // four children.
            GarmeRia row = AddItem(year + "年", 1, "");

            int level = row.CellList[0].Level + 1;
            string id = row.CellList[0].Id;
            //年报
            GarmeRia row1 = AddItem(year + "年年报", level, id);
            // The tag is the string collected into reportDateList and matched by suffix against
            // the quarter checkbox IDs.
            row1.CellList[0].Tag = year + "-12-31";
            // Child rows start hidden under their year row.
            row1.Visible = false;
            if (checkFour.IsChecked)
                row1.CellList[0].IsChecked = true;
            if (row1.CellList[0].IsChecked)
            {
                isNew = true;
                reportDateList.Add(row1.CellList[0].Tag);
            }
            else
                isOld = true;

            // Children are added latest period first: annual, third quarter, half-year, first
            // quarter, which is also the order their tags enter reportDateList.
            row.CellList[0].ChildRowList.Add(row1);

            //三季
            row1 = AddItem(year + "年三季", level, id);
            row1.CellList[0].Tag = year + "-09-30";
            row1.Visible = false;
            if (checkThree.IsChecked)
                row1.CellList[0].IsChecked = true;
            if (row1.CellList[0].IsChecked)
            {
                isNew = true;
                reportDateList.Add(row1.CellList[0].Tag);
            }
            else
                isOld = true;
            row.CellList[0].ChildRowList.Add(row1);

            //中报
            row1 = AddItem(year + "年中报", level, id);
            row1.CellList[0].Tag = year + "-06-30";
            row1.Visible = false;
            if (checkTwo.IsChecked)
                row1.CellList[0].IsChecked = true;
            if (row1.CellList[0].IsChecked)
            {
                isNew = true;
                reportDateList.Add(row1.CellList[0].Tag);
            }
            else
                isOld = true;
            row.CellList[0].ChildRowList.Add(row1);

            //一季
            row1 = AddItem(year + "年一季", level, id);
            row1.CellList[0].Tag = year + "-03-31";
            row1.Visible = false;
            if (checkOne.IsChecked)
                row1.CellList[0].IsChecked = true;
            if (row1.CellList[0].IsChecked)
            {
                isNew = true;
                reportDateList.Add(row1.CellList[0].Tag);
            }
            else
                isOld = true;

            // Marks the year row as a parent; SetReport, SetUI and the quarter checkbox handler
            // use this flag to tell year rows from child rows in table.Rows.
            row.CellList[0].IsHasChild = true;
            row.CellList[0].ChildRowList.Add(row1);

            // Example: annual and half-year ticked and the other two not sets both flags, so the
            // year row is half-checked rather than checked; all four ticked gives checked, none
            // gives neither.
            row.CellList[0].IsChecked = isNew && !isOld;
            row.CellList[0].IsHalfCheck = isNew && isOld;
        }

        /// <summary>
        /// 行
        /// </summary>
        /// <param name="text"></param>
        /// <param name="level"></param>
        /// <param name="pid"></param>
        private GarmeRia AddItem(string text, int level, string pid)
        {
            // Each row gets a fresh GUID as its Id, so ids never repeat across rebuilds, and is
            // appended to table.Rows even when it is a child.
            GarmeRia row = table.NewRow();
            row.CellList[0].CellValue = text;
            row.CellList[0].Id = Guid.NewGuid().ToString();
            row.CellList[0].Pid = pid;
            row.CellList[0].Level = level;
            // Every row, children included, gets an empty child list, so code walking ChildRowList
            // never meets null on rows built here.
            row.CellList[0].ChildRowList = new List<GarmeRia>();
            table.Rows.Add(row);
            return row;
        }

        /// <summary>
        /// 设置报告期数据
        /// </summary>
        private void SetReport(List<string> reportList)
        {
            // With reportList null the child ticks already in the tree are the source; otherwise
            // each child is set to whether its tag is in reportList. Either way reportDateList is
            // refilled with the ticked tags.
            if (reportDateList == null)
                reportDateList = new List<string>();
            // Cleared in place, so whatever object the field refers to, including a list stored by
            // SetUI, is emptied and refilled.
            reportDateList.Clear();
            // Each pair tracks, for one quarter, whether any year has that child ticked and
            // whether any year has it unticked.
            bool isOne = false;
            bool isOldOne = false;
            bool isTwo = false;
            bool isOldTwo = false;
            bool isThree = false;
            bool isOldThree = false;
            bool isFour = false;
            bool isOldFour = false;
            foreach (GarmeRia year in table.Rows)
            {
                // Child rows also sit in table.Rows but have no children, so they are skipped here
                // and each child is visited once, through its parent.
                if (!year.CellList[0].IsHasChild)
                    continue;
                foreach (GarmeRia date in year.CellList[0].ChildRowList)
                {
                    string val = date.CellList[0].Tag;
                    if (string.IsNullOrEmpty(val))
                        continue;

                    bool isChecked = false;
                    if (reportList == null)
                    {
                        isChecked = date.CellList[0].IsChecked;
                    }
                    else
                    {
                        isChecked = reportList.Contains(val);
                        date.CellList[0].IsChecked = isChecked;
                    }

                    if (val.EndsWith("-03-31"))
                    {
                        if (isChecked)
                            isOne = true;
                        else
                            isOldOne = true;
                    }
                    else if (val.EndsWith("-06-30"))
                    {

                        if (isChecked)
                            isTwo = true;
                        else
                            isOldTwo = true;
                    }
                    else if (val.EndsWith("-09-30"))
                    {
                        if (isChecked)
                            isThree = true;
                        else
                            isOldThree = true;
                    }
                    else if (val.EndsWith("-12-31"))
                    {
                        if (isChecked)
                            isFour = true;
                        else
                            isOldFour = true;
                    }

                    if (isChecked)
                        reportDateList.Add(val);
                }
            }

            // A quarter box is ticked only when that quarter is ticked in every year shown. With
            // three years and the annual child ticked in two, isFour and isOldFour are both set
            // and the annual box is cleared; an empty tree clears all four boxes.
            if (isOne && !isOldOne)
                checkOne.IsChecked = true;
            else
                checkOne.IsChecked = false;

            if (isTwo && !isOldTwo)
                checkTwo.IsChecked = true;
            else
                checkTwo.IsChecked = false;

            if (isThree && !isOldThree)
                checkThree.IsChecked = true;
            else
                checkThree.IsChecked = false;

            if (isFour && !isOldFour)
                checkFour.IsChecked = true;
            else
                checkFour.IsChecked = false;
        }

        /// <summary>
        /// 绘制背景
        /// </summary>
        /// <param name="graphics"></param>
        public override void DrawBackground(Graphics graphics)
        {
            // Grey fills the whole area first, then the two white panels are painted over it and
            // outlined, so the fill order matters.
            base.DrawBackground(graphics);

            graphics.FillRectangle(BrushManager.Brush_235_235_235, ClientRectangle);

            graphics.FillRectangle(BrushManager.Brush_255_255_255, reportRect);

            graphics.FillRectangle(BrushManager.Brush_255_255_255, typeRect);

            graphics.DrawRectangle(PenManager.Pen_171_171_171, reportRect);
            graphics.DrawRectangle(PenManager.Pen_171_171_171, typeRect);
        }

        /// <summary>
        /// 设置报告期界面
        /// </summary>
        /// <param name="reportList"></param>
        /// <param name="paremterId"></param>
        /// <param name="timeSpan"></param>
        /// <param name="startYear"></param>
        /// <param name="endYear"></param>
        public void SetUI(List<string> reportList, int paremterId, string timeSpan, int startYear, int endYear)
        {
            // Stored first because SetTimeSpan's custom case reads StartYear and EndYear to pick
            // combo items and the year range.
            StartYear = startYear;
            EndYear = endYear;
            // A null list means no saved state: the panel returns to annual only and the last five
            // years.
            if (reportList == null)
            {
                if (checkOne.IsChecked)
                    checkOne.IsChecked = false;
                if (checkTwo.IsChecked)
                    checkTwo.IsChecked = false;
                if (checkThree.IsChecked)
                    checkThree.IsChecked = false;
                if (!checkFour.IsChecked)
                    checkFour.IsChecked = true;
                if (!rbFiveYear.Checked)
                    rbFiveYear.Checked = true;
                // Unlike the non-null path, this rebuild uses the default isTrrigeEvent, so
                // ReportDateChanged is raised with the rebuilt list.
                RbThreeYear_CheckedChanged("five", true);
                // table.Rows holds child rows as well as year rows, so every row of the rebuilt
                // tree ends up unticked and not half-checked.
                foreach (GarmeRia item in table.Rows)
                {
                    item.CellList[0].IsChecked = false;
                    item.CellList[0].IsHalfCheck = false;

                }
            }
            else
            {
                // isSetUi is true only around SetTimeSpan, so combo selections made in the custom
                // case rebuild the tree without raising ReportDateChanged.
                isSetUi = true;
                SetTimeSpan(timeSpan);
                isSetUi = false;
                // An empty list keeps the ticks AddReportRow took from the current quarter boxes;
                // a non-empty one replaces every child tick with membership in reportList.
                if (reportList.Count > 0)
                {
                    foreach (GarmeRia item in table.Rows)
                    {
                        if (!item.CellList[0].IsHasChild)
                            continue;
                        bool isOneChecked = false;
                        bool isOnedNotChecked = false;
                        foreach (GarmeRia item1 in item.CellList[0].ChildRowList)
                        {
                            string val = item1.CellList[0].Tag;
                            if (string.IsNullOrEmpty(val))
                                continue;
                            bool isChecked = reportList.Contains(val);
                            item1.CellList[0].IsChecked = isChecked;
                            if (isChecked)
                                isOneChecked = true;
                            else
                                isOnedNotChecked = true;
                        }

                        // Same tri-state rule as AddReportRow: checked only when all children are
                        // ticked, half-checked when some are.
                        item.CellList[0].IsChecked = isOneChecked && !isOnedNotChecked;
                        item.CellList[0].IsHalfCheck = isOneChecked && isOnedNotChecked;
                    }
                }
            }
            tableChart.Refresh();
            // Goes through SetParamter, which ticks the radio for 1 to 4 and restores the default
            // for other values.
            ReportParamter = paremterId;
            // The caller's list object itself is kept, not a copy; with a null reportList the
            // field becomes null until the next rebuild or tick.
            this.reportDateList = reportList;

        }

        /// <summary>
        /// 设置时间范围
        /// </summary>
        /// <param name="timeSpan"></param>
        private void SetTimeSpan(string timeSpan)
        {
            // Mirrors RbThreeYear_CheckedChanged but ticks the radio itself and rebuilds with
            // isTrrigeEvent false. three covers Y down to Y - 2; five and any unknown string cover
            // Y down to Y - 4.
            DateTime today = DateTime.Now;
            int startYear = 0;
            int endYear = today.Year;
            switch (timeSpan)
            {
                case "three":
                    rbThreeYear.Checked = true;

                    if (rbFiveYear.Checked)
                        rbFiveYear.Checked = false;
                    if (rbCusYear.Checked)
                        rbCusYear.Checked = false;
                    startYear = today.Year;
                    endYear = today.AddYears(-2).Year;
                    break;
                case "five":
                    rbFiveYear.Checked = true;

                    if (rbThreeYear.Checked)
                        rbThreeYear.Checked = false;
                    if (rbCusYear.Checked)
                        rbCusYear.Checked = false;
                    startYear = today.Year;
                    endYear = today.AddYears(-4).Year;
                    break;
                case "cus":
                    rbCusYear.Checked = true;

                    if (rbThreeYear.Checked)
                        rbThreeYear.Checked = false;
                    if (rbFiveYear.Checked)
                        rbFiveYear.Checked = false;
                    // Selects the items whose Id equals the stored years; a year with no item,
                    // such as 0 or one before 1990, leaves that combo's selection unchanged.
                    foreach (Item item in this.comStartYear.ItemList)
                    {
                        if (item.Id == this.StartYear)
                        {
                            comStartYear.SelectedItem = item;
                            break;
                        }
                    }

                    foreach (Item item in this.comEndYear.ItemList)
                    {
                        if (item.Id == this.EndYear)
                        {
                            comEndYear.SelectedItem = item;
                            break;
                        }
                    }


                    // Swapped because AddReport counts down from its first argument: StartYear Y -
                    // 5 and EndYear Y - 1 give AddReport(Y - 1, Y - 5), five rows. If EndYear is
                    // 0, startYear stays 0 and the guard below skips the rebuild.
                    startYear = this.EndYear;
                    endYear = this.StartYear;
                    break;
                default:
                    rbFiveYear.Checked = true;

                    if (rbThreeYear.Checked)
                        rbThreeYear.Checked = false;
                    if (rbCusYear.Checked)
                        rbCusYear.Checked = false;
                    startYear = today.Year;
                    endYear = today.AddYears(-4).Year;
                    break;
            }
            // The combos are usable only in custom mode.
            this.comStartYear.Enable = rbCusYear.Checked;
            this.comEndYear.Enable = rbCusYear.Checked;
            // Only the custom case can leave startYear at 0 or below, and then the current tree is
            // kept.
            if (startYear > 0)
                AddReport(startYear, endYear, false);
        }


        /// <summary>
        /// 设置报告类型
        /// </summary>
        /// <param name="reportDateType"></param>
        private void SetParamter(int reportDateType)
        {
            // The chosen radio is ticked first and the others cleared; each clear is guarded, so
            // only radios that are actually ticked are touched.
            switch (reportDateType)
            {
                case 1:
                    rbOne.Checked = true;

                    if (rbTwo.Checked)
                        rbTwo.Checked = false;
                    if (rbThree.Checked)
                        rbThree.Checked = false;
                    if (rbFour.Checked)
                        rbFour.Checked = false;
                    break;
                case 2:
                    rbTwo.Checked = true;
                    if (rbOne.Checked)
                        rbOne.Checked = false;
                    if (rbThree.Checked)
                        rbThree.Checked = false;
                    if (rbFour.Checked)
                        rbFour.Checked = false;
                    break;
                case 3:
                    rbThree.Checked = true;
                    if (rbOne.Checked)
                        rbOne.Checked = false;
                    if (rbTwo.Checked)
                        rbTwo.Checked = false;
                    if (rbFour.Checked)
                        rbFour.Checked = false;
                    break;
                case 4:
                    rbFour.Checked = true;
                    if (rbOne.Checked)
                        rbOne.Checked = false;
                    if (rbTwo.Checked)
                        rbTwo.Checked = false;
                    if (rbThree.Checked)
                        rbThree.Checked = false;
                    break;
                default:
                    // Any value outside 1 to 4 falls back to the browser-type default.
                    SetDefualtParater();
                    break;
            }
        }

        /// <summary>
        /// 选择改变时触发的事件
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        private void TableChart_CellCheckedChanged(int rowIndex, int colIndex)
        {
            // rowIndex and colIndex are not used: SetReport(null) rereads every child tick, so the
            // result is the same whichever cell changed.
            SetReport(null);
            //触发事件
            if (ReportDateChanged != null)
                ReportDateChanged(this.reportDateList);
        }


        /// <summary>
        /// 年份发生改变
        /// </summary>
        /// <param name="item"></param>
        private void ComStartYear_SelectedItemChanged(Item item)
        {
            // StartYear follows the combo even outside custom mode; the tree is rebuilt only in
            // custom mode, with the end combo's year as the first AddReport argument.
            StartYear = item.Id;
            if (rbCusYear.Checked && comEndYear.SelectedItem != null)
                AddReport(comEndYear.SelectedItem.Id, item.Id, !isSetUi);
        }

        /// <summary>
        /// 年份发生改变
        /// </summary>
        /// <param name="item"></param>
        private void ComEndYear_SelectedItemChanged(Item item)
        {
            // Same as the start combo with the roles swapped: this combo's year is the first
            // AddReport argument, the start combo's year the lower bound.
            EndYear = item.Id;
            if (rbCusYear.Checked && comStartYear.SelectedItem != null)
                AddReport(item.Id, comStartYear.SelectedItem.Id, !isSetUi);
        }

        /// <summary>
        /// 报告期选择
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isChecked"></param>
        private void CheckOne_CheckBoxCheckedChanged(string id, bool isChecked)
        {
            // id is the box's suffix, e.g. -06-30 for the half-year box; every child row whose tag
            // ends with it is set to isChecked, and the list is rebuilt from all ticked child
            // rows.
            reportDateList = new List<string>();
            bool hasChange = false;
            // Year rows are collected here so their tri-state can be recomputed after every child
            // has been updated.
            List<GarmeRia> hasManyRows = new List<GarmeRia>();
            foreach (GarmeRia item in this.table.Rows)
            {
                if (item.CellList[0].IsHasChild)
                    hasManyRows.Add(item);
                // AddReportRow gives year rows no tag, so they are skipped here after being
                // collected; only child rows are matched and listed.
                string val = item.CellList[0].Tag == null ? "" : item.CellList[0].Tag.ToString();
                if (string.IsNullOrEmpty(val))
                    continue;
                if (val.EndsWith(id))
                {
                    hasChange = true;
                    item.CellList[0].IsChecked = isChecked;
                }

                // The list follows table.Rows order, which for each year is annual, third quarter,
                // half-year, first quarter.
                if (item.CellList[0].IsChecked)
                    reportDateList.Add(item.CellList[0].Tag);
            }

            foreach (GarmeRia item in hasManyRows)
            {
                bool isOne = false;
                bool isNoOne = false;
                foreach (GarmeRia item1 in item.CellList[0].ChildRowList)
                {
                    bool mychk = item1.CellList[0].IsChecked;
                    if (mychk) isOne = true;
                    else isNoOne = true;
                }
                // Example: half-year unticked while annual stays ticked sets isOne and isNoOne, so
                // the year row is half-checked and not checked.
                item.CellList[0].IsChecked = false;
                if (isOne && isNoOne) item.CellList[0].IsHalfCheck = true;
                else
                {
                    item.CellList[0].IsHalfCheck = false; item.CellList[0].IsChecked = isOne;
                }
            }
            // Redrawn only if some row matched the suffix, e.g. not when the tree is empty.
            if (hasChange)
                tableChart.Refresh();
            //触发事件
            if (ReportDateChanged != null)
                ReportDateChanged(this.reportDateList);
        }

        /// <summary>
        /// 报告类型选择
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isChecked"></param>
        private void RbOne_CheckedChanged(string id, bool isChecked)
        {
            // reportDateType stays 0 for an untick or an unknown id, so ParemterChanged fires only
            // when a radio becomes ticked, carrying its ID as 1 to 4.
            int reportDateType = 0;
            switch (id)
            {
                case "1":
                    if (isChecked)
                    {
                        reportDateType = 1;

                        // Clearing the other three keeps the group exclusive; each is cleared only
                        // if it is ticked.
                        if (rbTwo.Checked)
                            rbTwo.Checked = false;
                        if (rbThree.Checked)
                            rbThree.Checked = false;
                        if (rbFour.Checked)
                            rbFour.Checked = false;
                    }


                    break;
                case "2":
                    if (isChecked)
                    {
                        reportDateType = 2;

                        if (rbOne.Checked)
                            rbOne.Checked = false;
                        if (rbThree.Checked)
                            rbThree.Checked = false;
                        if (rbFour.Checked)
                            rbFour.Checked = false;
                    }

                    break;
                case "3":
                    if (isChecked)
                    {
                        reportDateType = 3;

                        if (rbOne.Checked)
                            rbOne.Checked = false;
                        if (rbTwo.Checked)
                            rbTwo.Checked = false;
                        if (rbFour.Checked)
                            rbFour.Checked = false;
                    }

                    break;
                case "4":
                    if (isChecked)
                    {
                        reportDateType = 4;

                        if (rbOne.Checked)
                            rbOne.Checked = false;
                        if (rbTwo.Checked)
                            rbTwo.Checked = false;
                        if (rbThree.Checked)
                            rbThree.Checked = false;
                    }
                    break;
            }
            if (reportDateType > 0)
            {
                if (ParemterChanged != null)
                    ParemterChanged(reportDateType);
            }
        }

        /// <summary>
        /// 时间范围选择
        /// </summary>
        /// <param name="id"></param>
        /// <param name="isChecked"></param>
        private void RbThreeYear_CheckedChanged(string id, bool isChecked)
        {
            // A tick clears the other two radios, picks the year span and rebuilds the tree,
            // raising ReportDateChanged; an untick leaves startYear 0, so nothing is rebuilt and
            // only the combos' enabled state is updated.
            DateTime today = DateTime.Now;

            int startYear = 0;
            int endYear = today.Year;
            switch (id)
            {
                case "three":
                    if (isChecked)
                    {
                        if (rbFiveYear.Checked)
                            rbFiveYear.Checked = false;
                        if (rbCusYear.Checked)
                            rbCusYear.Checked = false;
                        startYear = today.Year;
                        // AddYears(-2) on today gives Y - 2, so the tree holds Y, Y - 1 and Y - 2.
                        endYear = today.AddYears(-2).Year;
                    }
                    break;
                case "five":
                    if (isChecked)
                    {
                        if (rbThreeYear.Checked)
                            rbThreeYear.Checked = false;
                        if (rbCusYear.Checked)
                            rbCusYear.Checked = false;
                        startYear = today.Year;
                        endYear = today.AddYears(-4).Year;
                    }
                    break;
                case "cus":
                    if (isChecked)
                    {
                        if (rbThreeYear.Checked)
                            rbThreeYear.Checked = false;
                        if (rbFiveYear.Checked)
                            rbFiveYear.Checked = false;
                        // The end combo's year comes first because AddReport counts down. Both
                        // combos need a selection here, which Ini gives them before this case is
                        // reached.
                        startYear = comEndYear.SelectedItem.Id;
                        endYear = comStartYear.SelectedItem.Id;
                        this.StartYear = comStartYear.SelectedItem.Id;
                        this.EndYear = comEndYear.SelectedItem.Id;
                    }
                    break;

            }
            // The combos are enabled only while custom is ticked.
            this.comStartYear.Enable = rbCusYear.Checked;
            this.comEndYear.Enable = rbCusYear.Checked;

            if (startYear > 0)
                AddReport(startYear, endYear);
        }

        #region 重写函数

        /// <summary>
        /// 大小改变的函数
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Lays out top to bottom: the time-range block inside reportRect, the detail table,
            // then the report-type block inside typeRect. Each control is placed relative to the
            // one before it, so moving one shifts all that follow.
            base.OnSizeChanged(e);

            #region 报告期

            //选择报告期文字
            lblSelctedReport.ClientRectangle = new Rectangle(Left + pad, Top, DPIHelper.Instance.GetDPIValue(120), DPIHelper.Instance.GetDPIValue(22));

            // reportRect depends on the label's position and GetWidth depends on reportRect, so
            // the label is placed first with a plain DPI width and resized below.
            reportRect = new Rectangle(lblSelctedReport.Left, lblSelctedReport.Bottom + 1,
                                        Width - pad * 2, DPIHelper.Instance.GetDPIValue(114));

            // Now that reportRect exists, the label width is clamped to it; a panel too narrow for
            // 120 scaled units shrinks the label to fit.
            int beginW = GetWidth(120, Left + pad);
            if (lblSelctedReport.Width != beginW)
                lblSelctedReport.ClientRectangle = new Rectangle(lblSelctedReport.Left, lblSelctedReport.Top, beginW, lblSelctedReport.Height);

            //时间范围
            beginW = GetWidth(76, lblSelctedReport.Left + 4);
            lblTime.ClientRectangle = new Rectangle(lblSelctedReport.Left + 4, lblSelctedReport.Bottom + 2, beginW, lblSelctedReport.Height);

            //近三年
            beginW = GetWidth(60, lblTime.Left);
            rbThreeYear.ClientRectangle = new Rectangle(lblTime.Left, lblTime.Bottom, beginW, lblSelctedReport.Height);

            //近五年
            beginW = GetWidth(60, rbThreeYear.Right + 62);
            rbFiveYear.ClientRectangle = new Rectangle(rbThreeYear.Right + 62, rbThreeYear.Top, beginW, rbThreeYear.Height);

            //自定义
            beginW = GetWidth(20, rbThreeYear.Left);
            // Custom sits on its own line under the three-year radio, with the two combos and the
            // label between them to its right.
            rbCusYear.ClientRectangle = new Rectangle(rbThreeYear.Left, rbThreeYear.Bottom + 2, beginW, rbThreeYear.Height);

            //下拉框开始年份
            beginW = GetWidth(80, rbCusYear.Right);
            comStartYear.ClientRectangle = new Rectangle(rbCusYear.Right, rbCusYear.Top - 1, beginW, lblSelctedReport.Height);

            //到
            beginW = GetWidth(20, comStartYear.Right + 4);
            lbl.ClientRectangle = new Rectangle(comStartYear.Right + 4, comStartYear.Top, beginW, lblSelctedReport.Height);

            //下拉框结束年份
            beginW = GetWidth(80, lbl.Right);
            comEndYear.ClientRectangle = new Rectangle(lbl.Right, comStartYear.Top, beginW, comStartYear.Height);

            //报告期
            beginW = GetWidth(56, lblTime.Left);
            lblReport.ClientRectangle = new Rectangle(lblTime.Left, rbCusYear.Bottom, beginW, lblSelctedReport.Height);


            //一季
            beginW = GetWidth(52, lblReport.Left + 2);
            checkOne.ClientRectangle = new Rectangle(lblReport.Left + 2, lblReport.Bottom, beginW, lblSelctedReport.Height);

            //中报
            beginW = GetWidth(52, checkOne.Right);
            checkTwo.ClientRectangle = new Rectangle(checkOne.Right, checkOne.Top, beginW, checkOne.Height);

            //三季
            beginW = GetWidth(52, checkTwo.Right);
            checkThree.ClientRectangle = new Rectangle(checkTwo.Right, checkOne.Top, beginW, checkOne.Height);

            //年报
            beginW = GetWidth(52, checkThree.Right);
            checkFour.ClientRectangle = new Rectangle(checkThree.Right, checkOne.Top, beginW, checkOne.Height);
            #endregion

            #region 年报明细

            //报告期明细
            beginW = GetWidth(80, lblSelctedReport.Left);
            // Sits just below reportRect, outside it. The table below gets the panel height minus
            // a fixed DPI-scaled amount, so it is the part that grows and shrinks with the panel.
            lblReportDetail.ClientRectangle = new Rectangle(lblSelctedReport.Left, reportRect.Bottom + 1, beginW, checkOne.Height);

            //报告期明细列表  
            tableChart.ClientRectangle = new Rectangle(lblSelctedReport.Left, lblReportDetail.Bottom + 1,
                                                        Width - pad * 2, Height - DPIHelper.Instance.GetDPIValue(46 + 204 + 23));

            #endregion

            #region 报告类型
            //报告类型
            beginW = GetWidth(80, lblSelctedReport.Left);
            lblType.ClientRectangle = new Rectangle(lblSelctedReport.Left, tableChart.Bottom + 1, beginW, lblSelctedReport.Height);


            //合并报表
            beginW = GetWidth(80, checkOne.Left);
            // These radios are still clamped by GetWidth against reportRect.Right, which equals
            // typeRect's right edge.
            rbOne.ClientRectangle = new Rectangle(checkOne.Left, lblType.Bottom + 4, beginW, checkOne.Height);

            //母公司报表
            beginW = GetWidth(100, rbOne.Right + 42);
            rbTwo.ClientRectangle = new Rectangle(rbOne.Right + 42, rbOne.Top, beginW, checkOne.Height);

            //合并报表调整
            beginW = GetWidth(115, rbOne.Left);
            rbThree.ClientRectangle = new Rectangle(rbOne.Left, rbOne.Bottom, beginW, checkOne.Height);

            //母公司报表调整
            beginW = GetWidth(129, rbThree.Right + 6);
            rbFour.ClientRectangle = new Rectangle(rbThree.Right + 6, rbThree.Top, beginW, checkOne.Height);

            // Built after the radios; it is only used for drawing, so the controls placed before
            // it do not depend on it.
            typeRect = new Rectangle(lblType.Left, lblType.Bottom + 2, reportRect.Width, DPIHelper.Instance.GetDPIValue(46));
            #endregion

            // Repaints the panel so the new rectangles and positions show.
            InvalidateRegion(this);
        }


        /// <summary>
        /// 获取实际的宽度
        /// </summary>
        /// <param name="width"></param>
        /// <returns></returns>
        private int GetWidth(int width, int left)
        {
            // Scales width for DPI, then shrinks it so left plus width stays inside reportRect. At
            // scale 1, width 80, left 300 and reportRect.Right 350 give 50; left 400 gives -50,
            // raised to 0.
            int mywidth = DPIHelper.Instance.GetDPIValue(width);

            if (reportRect.Right < left + mywidth)
                mywidth = reportRect.Right - left;

            if (mywidth < 0) mywidth = 0;
            return mywidth;

        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            // base.Dispose runs first, then the list is emptied, both events lose their
            // subscribers and every control reference is dropped; an exception is logged and
            // swallowed, and the steps after it are skipped.
            try
            {
                base.Dispose();
                if (reportDateList != null)
                {
                    // Clear acts on the list object itself, which after SetUI can be the list a
                    // caller passed in.
                    reportDateList.Clear();
                    reportDateList.TrimExcess();
                    reportDateList = null;
                }
                // Setting an event to null inside its class removes every subscriber at once.
                ReportDateChanged = null;
                ParemterChanged = null;
                table = null;
                tableChart = null;
                lblSelctedReport = null;
                lblTime = null;
                rbThreeYear = null;
                rbFiveYear = null;
                rbCusYear = null;
                comStartYear = null;
                lbl = null;
                comEndYear = null;
                lblReport = null;
                checkOne = null;
                checkTwo = null;
                checkThree = null;
                checkFour = null;
                lblReportDetail = null;
                lblType = null;
                rbOne = null;
                rbTwo = null;
                rbThree = null;
                rbFour = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        #endregion


    }
}
