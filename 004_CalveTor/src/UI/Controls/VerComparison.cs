/*
 * Builds a fixed-layout comparison options panel with ten check boxes for growth, aggregate, share
 * and ranking options. It also has two combo boxes that choose a base year and a report point, and
 * a third that chooses a base block whose entries depend on the browser type. The constructor lays
 * out every child in Ini and then fills the combo boxes in IniComboxData; each step reads fields
 * set by the step before, so the order matters. Callers read or set the choices through the
 * boolean and BC.Item properties, and the OK/cancel strip reaches them only through the forwarded
 * ButtonClick event. Dispose1 releases the child controls after the designer's Dispose has run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;

namespace CalveTor.UI.Controls
{
    public partial class VerComparison : UserControl
    {
        #region 组合件变量
        //同比增长
        private CheckBoxControl sameCheckBox;
        //同比增长率
        private CheckBoxControl sameRateCheckBox;
        //环比增长
        private CheckBoxControl huanCheckBox;
        //环比增长率
        private CheckBoxControl huanRateCheckBox;
        //定基比增长
        private CheckBoxControl baseCheckBox;
        //定基比增长率
        private CheckBoxControl baseRateCheckBox;
        
        //求和
        private CheckBoxControl sumCheckBox;
        //平均
        private CheckBoxControl avgCheckBox;
        //占比
        private CheckBoxControl rateCheckBox;
        //排名
        private CheckBoxControl rankingCheckBox;

        //年份下拉框
        private ComboxControlEx comYear;
        //时点下拉框
        private ComboxControlEx comMonth;
        //基准板块下拉框
        private ComboxControlEx comBaseBlock;

        #endregion

        /// <summary>
        /// Browser type given to the constructor; IniComboxData switches on it to decide which
        /// entries the base block combo box receives.
        /// </summary>
        private BrowserType browserType;
        //构造函数
        public VerComparison(BrowserType bType)
        {
            // Must run first: it sets the panel size (230 by 238 in the designer), and Ini reads
            // Width and Bottom from it to size the separator lines and to put the button strip on
            // the bottom edge.
            InitializeComponent();

            // The panel's own background comes from the current colour theme, while the children
            // built in Ini paint with BrushManager.Brush_235_235_235.
            BackColor = ColorThemeManager.CurrentColorTheme.Color_235_235_235;
            BorderStyle = BorderStyle.FixedSingle;
            // Stored before IniComboxData runs, because that method switches on this field.
            browserType = bType;
            // Ini creates every combo box, so it must come before IniComboxData, which assigns
            // their item lists and selections; swapping the two calls would leave the combo fields
            // null.
            Ini();

            IniComboxData();                  
        }

        //初始化控件
        private void Ini()
        {
            // Vertical gap used as the top margin of the first row and between rows. Each later
            // row is placed off the Bottom of a control above it, so resizing or moving one row
            // shifts every row below it.
            int space=DPIHelper.Instance.GetDPIValue(10);
            //同比增长
            sameCheckBox = new CheckBoxControl();
            sameCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            sameCheckBox.Caption = "同比增长";
            // Each check box gets a short string ID next to its caption; the IDs here are same,
            // samerate, huan, huanrate, base, baserate, sum, age, rate and ranking.
            sameCheckBox.ID = "same";
            // Width and height go through GetDPIValue, but the left margin of 10 does not, so only
            // sizes and gaps follow the DPI factor.
            sameCheckBox.Size = new Size(DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(16));
            sameCheckBox.Location = new Point(10, space);
            Controls.Add(sameCheckBox);
                      
            //同比增长率
            sameRateCheckBox = new CheckBoxControl();
            sameRateCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            sameRateCheckBox.Caption = "同比增长率";
            sameRateCheckBox.ID = "samerate";
            sameRateCheckBox.Size = new Size(DPIHelper.Instance.GetDPIValue(90), sameCheckBox.Height);
            // The right column starts 30 scaled units past the first check box's right edge; if
            // GetDPIValue returned its argument unchanged, that is 10 + 80 + 30 = 120. Later
            // right-column controls copy sameRateCheckBox's left edge, so this line sets the whole
            // column.
            sameRateCheckBox.Location = new Point(sameCheckBox.Right+DPIHelper.Instance.GetDPIValue(30),space);
            Controls.Add(sameRateCheckBox);

            //环比增长
            huanCheckBox = new CheckBoxControl();
            huanCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            huanCheckBox.Caption = "环比增长";
            huanCheckBox.ID = "huan";
            huanCheckBox.Size = sameCheckBox.Size;
            // Second row: the left cell reuses sameCheckBox's left edge and size and sits one gap
            // below it.
            huanCheckBox.Location = new Point(sameCheckBox.Left, sameCheckBox.Bottom + space);
            Controls.Add(huanCheckBox);
            //环比增长率
            huanRateCheckBox = new CheckBoxControl();
            huanRateCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            huanRateCheckBox.Caption = "环比增长率";
            huanRateCheckBox.ID = "huanrate";
            huanRateCheckBox.Size = sameRateCheckBox.Size;
            // Takes its top from sameCheckBox.Bottom, not from sameRateCheckBox, so both cells of
            // the second row share one top even though the two columns differ in width.
            huanRateCheckBox.Location = new Point(sameRateCheckBox.Left, sameCheckBox.Bottom + space);
            Controls.Add(huanRateCheckBox);

            //定基比增长
            baseCheckBox = new CheckBoxControl();
            baseCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            baseCheckBox.Caption = "定基比增长";
            baseCheckBox.ID = "base";
            baseCheckBox.Size = sameRateCheckBox.Size;
            // Third row, placed one gap under the second row's left cell; it borrows the right
            // column's size (90 scaled) rather than the left column's 80.
            baseCheckBox.Location = new Point(sameCheckBox.Left, huanCheckBox.Bottom+space);
            Controls.Add(baseCheckBox);
            //定基比增长率
            baseRateCheckBox = new CheckBoxControl();
            baseRateCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            baseRateCheckBox.Caption = "定基比增长率";
            baseRateCheckBox.ID = "baserate";
            // The widest check box, at 110 scaled units, for the longest caption; it still starts
            // on the right column's left edge.
            baseRateCheckBox.Size = new Size(DPIHelper.Instance.GetDPIValue(110), sameCheckBox.Height);
            baseRateCheckBox.Location = new Point(sameRateCheckBox.Left, huanCheckBox.Bottom + space);
            Controls.Add(baseRateCheckBox);

            //基期
            LableControl lableJQ=new LableControl();
            lableJQ.Background = BrushManager.Brush_235_235_235;
            lableJQ.IsDrawBorder = false;
            lableJQ.LableText = "基期";
            lableJQ.Size = new Size(DPIHelper.Instance.GetDPIValue(32), DPIHelper.Instance.GetDPIValue(20));
            // The base period label sits 6 scaled units under the third row at x 8. Both period
            // combo boxes take its Top, so the label and the two combos form one row.
            lableJQ.Location = new Point(8, baseCheckBox.Bottom+ DPIHelper.Instance.GetDPIValue(6));
            Controls.Add(lableJQ);

            // Normal and hover image for both period combos, cut from the area at (0,0) of
            // big_combox.png, 210 by 20, and requested at the first check box's width. The click
            // image below uses the area starting at x 210 of the same file.
            Image imageCombox=
                ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", sameCheckBox.Width,
                    new Point(0, 0), 210, 20);
            Image clickImageCombox =
               ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", sameCheckBox.Width,
                   new Point(210, 0), 210, 20);
            //年份下拉框
            comYear=new ComboxControlEx();
            comYear.BackImage = imageCombox;
            comYear.MouseHoverImage = imageCombox;
            comYear.MouseClickImage = clickImageCombox;
            // Flush against the label's right edge and as wide as sameCheckBox, the same width its
            // images were requested at.
            comYear.Location = new Point(lableJQ.Right, lableJQ.Top);
            comYear.Size = new Size(sameCheckBox.Width, DPIHelper.Instance.GetDPIValue(22));
            comYear.MenuItemHeight = 100;
            comYear.VscrollBarMinHeight = 15;
            Controls.Add(comYear);
            //时点下拉框
            comMonth=new ComboxControlEx();
            comMonth.BackImage = imageCombox;
            comMonth.MouseHoverImage = imageCombox;
            comMonth.MouseClickImage = clickImageCombox;
            // One gap to the right of the year combo, with the same size and the same two images.
            comMonth.Location = new Point(comYear.Right + space, lableJQ.Top);
            comMonth.Size = comYear.Size;
            comMonth.MenuItemHeight = 100;
            comMonth.VscrollBarMinHeight = 15;
            Controls.Add(comMonth);

            //分割线
            LineControl lineControl=new LineControl();
            // At this point Width is still the designer width, so with 230 the line is 210 wide
            // starting at x 10, leaving 10 on each side; neither figure is DPI scaled.
            lineControl.Size = new Size(this.Width - 20, DPIHelper.Instance.GetDPIValue(2));
            lineControl.Location=new Point(10, comMonth.Bottom + DPIHelper.Instance.GetDPIValue(6));
            Controls.Add(lineControl);

            //求和
            sumCheckBox = new CheckBoxControl();
            sumCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            sumCheckBox.Caption = "求和";
            sumCheckBox.ID = "sum";
            sumCheckBox.Size = sameCheckBox.Size;
            // Sum and average share the first row under the separator, using the same two column
            // positions as the rows above.
            sumCheckBox.Location = new Point(10, lineControl.Bottom + DPIHelper.Instance.GetDPIValue(6));
            Controls.Add(sumCheckBox);

            //平均
            avgCheckBox = new CheckBoxControl();
            avgCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            avgCheckBox.Caption = "平均";
            avgCheckBox.ID = "age";
            avgCheckBox.Size = sameCheckBox.Size;
            avgCheckBox.Location = new Point(sameRateCheckBox.Left, lineControl.Bottom + DPIHelper.Instance.GetDPIValue(6));
            Controls.Add(avgCheckBox);

            //分割线
            LineControl lineContro2=new LineControl();
            lineContro2.Size = new Size(this.Width - 20, DPIHelper.Instance.GetDPIValue(2));
            // Second separator, built like the first but placed 6 scaled units under the sum row.
            lineContro2.Location=new Point(10, sumCheckBox.Bottom + DPIHelper.Instance.GetDPIValue(6));
            Controls.Add(lineContro2);

            //占比
            rateCheckBox = new CheckBoxControl();
            rateCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            rateCheckBox.Caption = "占比";
            rateCheckBox.ID = "rate";
            rateCheckBox.Size = sameCheckBox.Size;
            // Share and ranking form the row under the second separator, again in the two columns.
            rateCheckBox.Location = new Point(10, lineContro2.Bottom + DPIHelper.Instance.GetDPIValue(6));
            Controls.Add(rateCheckBox);

            //排名
            rankingCheckBox = new CheckBoxControl();
            rankingCheckBox.BackColorBrush = BrushManager.Brush_235_235_235;
            rankingCheckBox.Caption = "排名";
            rankingCheckBox.ID = "ranking";
            rankingCheckBox.Size = sameCheckBox.Size;
            // Location.X is the same value as Left, so this lines up with the right column like
            // the other right-hand check boxes.
            rankingCheckBox.Location = new Point(sameRateCheckBox.Location.X, lineContro2.Bottom + DPIHelper.Instance.GetDPIValue(6));
            Controls.Add(rankingCheckBox);

            //基准板块
            lableJQ = new LableControl();
            lableJQ.Background = BrushManager.Brush_235_235_235;
            lableJQ.IsDrawBorder = false;
            lableJQ.LableText = "基准板块";
            lableJQ.Size = new Size(DPIHelper.Instance.GetDPIValue(60), DPIHelper.Instance.GetDPIValue(20));
            lableJQ.Location = new Point(8, rateCheckBox.Bottom+ DPIHelper.Instance.GetDPIValue(6));
            Controls.Add(lableJQ);

            // The base block combo is 140 scaled units wide, so its normal and click images are
            // requested at that width from the same two areas of big_combox.png.
            Image imageCombox2 =
                ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", DPIHelper.Instance.GetDPIValue(140),
                    new Point(0, 0), 210, 20);
            Image clickImageCombox2 =
              ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", DPIHelper.Instance.GetDPIValue(140),
                  new Point(210, 0), 210, 20);
            //板块下拉框
            comBaseBlock=new ComboxControlEx();
            comBaseBlock.BackImage = imageCombox2;
            comBaseBlock.MouseHoverImage = imageCombox2;
            comBaseBlock.MouseClickImage = clickImageCombox2;
            comBaseBlock.Location = new Point(lableJQ.Right, lableJQ.Top);
            comBaseBlock.Size = new Size(DPIHelper.Instance.GetDPIValue(140), DPIHelper.Instance.GetDPIValue(22));
            comBaseBlock.MenuItemHeight = 100;
            comBaseBlock.VscrollBarMinHeight = 15;
            Controls.Add(comBaseBlock);

            //关闭刷新按钮
            ButtonControlEx closeAndRefresh = new ButtonControlEx(ButtonControlExChart.ButtonType.OKANDCANCEL);
            closeAndRefresh.Size = new Size(this.Width - 2, DPIHelper.Instance.GetDPIValue(34));
            closeAndRefresh.Location = new Point(DPIHelper.Instance.GetDPIValue(1), this.Bottom - closeAndRefresh.Height);
            // Clicks on the strip pass through ButtonControlEx_ButtonClick to this control's own
            // ButtonClick event.
            closeAndRefresh.ButtonClick += new ButtonControlEx.ButtonCLickHandler(ButtonControlEx_ButtonClick);

            Controls.Add(closeAndRefresh);

        }

        //初始化下拉框数据
        private void IniComboxData()
        {
            //year
            List<Controls.BC.Item> years = new List<Controls.BC.Item>();
            // Years run downward from the current year to 1990 inclusive, so index 0 is the
            // current year and the list holds (current year − 1989) items. Each item's Id is the
            // year number and its text is the same number as a string.
            for (int i = DateTime.Now.Year; i >= 1990; i--)
            {
                Controls.BC.Item item = new Controls.BC.Item()
                {
                    Id = i,
                    Item_Type = BC.Item.ItemType.Text,
                    ItemText = i.ToString()
                };
                years.Add(item);
            }
            comYear.ItemList = years;
            // The default is index 1, the year before the current one; FirstBaseYear returns the
            // same index.
            comYear.SelectedItem = years[1];

            // Report points are listed as year-end, third quarter, half year and first quarter.
            // Each item keeps a month-day suffix string in Name and has no Id set.
            List<Controls.BC.Item> months = new List<Controls.BC.Item>();
            Controls.BC.Item item1 = new Controls.BC.Item()
            {
                Item_Type = BC.Item.ItemType.Text,
                ItemText = "年报",
                Name = "-12-31"
            };
            Controls.BC.Item item2 = new Controls.BC.Item()
            {
                Item_Type = BC.Item.ItemType.Text,
                ItemText = "三季",
                Name = "-09-30"
            };
            Controls.BC.Item item3 = new Controls.BC.Item()
            {
                Item_Type = BC.Item.ItemType.Text,
                ItemText = "中报",
                Name = "-06-30"
            };
            Controls.BC.Item item4 = new Controls.BC.Item()
            {
                Item_Type = BC.Item.ItemType.Text,
                ItemText = "一季",
                Name = "-03-31"
            };

            months.Add(item1);
            months.Add(item2);
            months.Add(item3);
            months.Add(item4);
            comMonth.ItemList = months;
            // The default report point is the first entry, year-end, which is also what
            // FirstBaseMonth returns.
            comMonth.SelectedItem = months[0];

            // Only FinancialCompare and BrokerFinancialCompare assign a list here. Each entry has
            // display text, a Name key, a Code and a Tag expression whose second argument numbers
            // the levels within one scheme.
            switch (browserType)
            {
                // Fifteen entries: industry levels from four classification schemes (three, three,
                // four and two levels), then three regional levels. All fifteen share one Code and
                // differ only in text, Name and Tag.
                case BrowserType.FinancialCompare:
                    comBaseBlock.ItemList=new List<BC.Item>()
                    {
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属东财一级行业",
                            Name = "EM1",
                            Code = "B_001001",
                            Tag = "IND('100000000022885',1)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属东财二级行业",
                            Name = "EM2",
                            Code = "B_001001",
                            Tag = "IND('100000000022885',2)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属东财三级行业",
                            Name = "EM3",
                            Code = "B_001001",
                            Tag = "IND('100000000022885',3)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属申万一级行业",
                            Name = "SW1",
                            Code = "B_001001",
                            Tag = "IND('100000000022894',1)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属申万二级行业",
                            Name = "SW2",
                            Code = "B_001001",
                            Tag = "IND('100000000022894',2)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属申万三级行业",
                            Name = "SW3",
                            Code = "B_001001",
                            Tag = "IND('100000000022894',3)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属GICS一级行业",
                            Name = "GICS1",
                            Code = "B_001001",
                            Tag = "IND('100000000023072',1)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属GICS二级行业",
                            Name = "GICS2",
                            Code = "B_001001",
                            Tag = "IND('100000000023072',2)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属GICS三级行业",
                            Name = "GICS3",
                            Code = "B_001001",
                            Tag = "IND('100000000023072',3)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属GICS四级行业",
                            Name = "GICS4",
                            Code = "B_001001",
                            Tag = "IND('100000000023072',4)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属证监会门类行业",
                            Name = "CSRC1",
                            Code = "B_001001",
                            Tag = "IND('100000000022897',1)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属证监会大类行业",
                            Name = "CSRC2",
                            Code = "B_001001",
                            Tag = "IND('100000000022897',2)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "地区",
                            Name = "REGION1",
                            Code = "B_001001",
                            Tag = "IND('100000000022928',1)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "省份",
                            Name = "REGION2",
                            Code = "B_001001",
                            Tag = "IND('100000000022928',2)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "城市",
                            Name = "REGION3",
                            Code = "B_001001",
                            Tag = "IND('100000000022928',3)"
                        }
                    }
                    ;
                    break;
                // Six entries covering a jurisdiction scope and a nationwide scope, each split
                // into all, listed and unlisted. The Code follows that split, so entries with the
                // same split share a Code, while the Tag's second argument runs 1 to 6.
                case BrowserType.BrokerFinancialCompare:
                    comBaseBlock.ItemList = new List<BC.Item>()
                    {
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属辖区(全部券商)",
                            Name = "QS",
                            Code = "B_161001001",
                            Tag = "IND('100000000023424',1)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属辖区(上市券商)",
                            Name = "QSLISTED",
                            Code = "B_161002001",
                            Tag = "IND('100000000023424',2)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "所属辖区(非上市券商)",
                            Name = "QSUNLISTED",
                            Code = "B_161003001",
                            Tag = "IND('100000000023424',3)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "全国(全部券商)",
                            Name = "ALLQS",
                            Code = "B_161001001",
                            Tag = "IND('100000000023424',4)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "全国(上市券商)",
                            Name = "ALLQSLISTED",
                            Code = "B_161002001",
                            Tag = "IND('100000000023424',5)"
                        },
                        new BC.Item()
                        {
                            Item_Type = BC.Item.ItemType.Text,
                            ItemText = "全国(非上市券商)",
                            Name = "ALLQSUNLISTED",
                            Code = "B_161003001",
                            Tag = "IND('100000000023424',6)"
                        }
                    };
                    break;
            }

            // The first entry of whichever list was set becomes the initial selection, matching
            // FirstBaseBlock.
            comBaseBlock.SelectedItem = comBaseBlock.ItemList[0];
        }

        #region 属性
        //同比增长
        public bool SameChecked
        {
            // Each boolean property in this region reads or writes one check box's IsChecked
            // directly, keeping no copy of its own, so getter and setter always reflect the check
            // box itself.
            get { return sameCheckBox.IsChecked; }
            set { sameCheckBox.IsChecked = value; }
        }
        //同比增长率
        public bool SameRateChecked
        {
            get { return sameRateCheckBox.IsChecked; }
            set { sameRateCheckBox.IsChecked = value; }
        }
        //环比增长
        public bool HuanChecked
        {
            get { return huanCheckBox.IsChecked; }
            set { huanCheckBox.IsChecked = value; }
        }
        //环比增长率
        public bool HuanRateChecked
        {
            get { return  huanRateCheckBox.IsChecked; }
            set { huanRateCheckBox.IsChecked = value; }
        }
        //定基比增长
        public bool BaseChecked
        {
            get { return baseCheckBox.IsChecked; }
            set { baseCheckBox.IsChecked = value; }
        }
        //定基比增长率
        public bool BaseRateChecked
        {
            get { return baseRateCheckBox.IsChecked; }
            set { baseRateCheckBox.IsChecked = value; }
        }

        //求和是否选中
        public bool SumChecked
        {
            get { return sumCheckBox.IsChecked; }
            set { sumCheckBox.IsChecked = value; }
        }
        //平均是否选中
        public bool AvgChecked
        {
            get { return  avgCheckBox.IsChecked; }
            set { avgCheckBox.IsChecked = value; }
        }
        //占比是否选中
        public bool RateChecked
        {
            get { return rateCheckBox.IsChecked; }
            set { rateCheckBox.IsChecked = value; }
        }
        //排名是否选中
        public bool RankingChecked
        {
            get { return rankingCheckBox.IsChecked; }
            set { rankingCheckBox.IsChecked = value; }
        }
        //选中年份
        public Controls.BC.Item BaseYear
        {
            // Reads or sets the year combo's current item, a BC.Item whose Id is the year as a
            // number.
            get { return comYear.SelectedItem; }
            set { comYear.SelectedItem = value; }
        }

        public Controls.BC.Item FirstBaseYear
        {
            get
            {
                // Returns null when the combo or its list is missing or empty. Otherwise it
                // returns index 1, the default chosen in IniComboxData, whatever is selected now.
                if (comYear == null || comYear.ItemList == null || comYear.ItemList.Count == 0)
                    return null;
                return comYear.ItemList[1];
            }
        }

        //选中时点
        public Controls.BC.Item BaseYearMonth
        {
            // Reads or sets the selected report point; its Name carries the month-day suffix.
            get { return comMonth.SelectedItem; }
            set { comMonth.SelectedItem = value; }
        }

        public Controls.BC.Item FirstBaseMonth
        {
            get
            {
                // Same guard as FirstBaseYear, but returns index 0, the year-end entry that
                // IniComboxData selects by default.
                if (comMonth == null || comMonth.ItemList == null || comMonth.ItemList.Count == 0)
                    return null;
                return comMonth.ItemList[0];
            }
        }

        //选中板块
        public Controls.BC.Item BaseBlock
        {
            // Reads or sets the selected base block entry, taken from the list chosen by browser
            // type.
            get { return comBaseBlock.SelectedItem; }
            set { comBaseBlock.SelectedItem = value; }
        }

        public Controls.BC.Item FirstBaseBlock
        {
            get
            {
                // Guarded the same way; returns the first entry of the browser-type list, which is
                // also the initial selection.
                if (comBaseBlock == null || comBaseBlock.ItemList == null || comBaseBlock.ItemList.Count == 0)
                    return null;
                return comBaseBlock.ItemList[0];
            }
        }


        #endregion

        /// <summary>
        /// Passes the strip's id unchanged to ButtonClick subscribers; when nothing is subscribed,
        /// the click is dropped.
        /// </summary>
        private void ButtonControlEx_ButtonClick(string id)
        {
            if (ButtonClick != null)
                ButtonClick(id);
        }


        #region 释放
        /// <summary>
        /// Called from the designer Dispose after base.Dispose has run. It disposes the children in
        /// field order; the first exception stops the remaining calls, is logged with its stack
        /// trace, and is not rethrown.
        /// </summary>
        private void Dispose1()
        {
            try
            {
                ButtonClick = null;
                DisCheckControl(sameCheckBox);
                DisCheckControl(sameRateCheckBox);
                DisCheckControl(huanCheckBox);
                DisCheckControl(huanRateCheckBox);
                DisCheckControl(baseCheckBox);
                DisCheckControl(baseRateCheckBox);
                DisCheckControl(sumCheckBox);
                DisCheckControl(avgCheckBox);
                DisCheckControl(rateCheckBox);
                DisCheckControl(rankingCheckBox);
                DisComControl(comYear);
                DisComControl(comMonth);
                DisComControl(comBaseBlock);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        private void DisCheckControl(CheckBoxControl con)
        {
            // The null check lets Dispose1 pass over any field that was never assigned.
            if (con == null) return;
            con.Dispose();
            con = null;
        }
        private void DisComControl(ComboxControlEx con)
        {
            // Same as DisCheckControl, used for the three combo boxes.
            if (con == null) return;
            con.Dispose();
            con = null;
        }

        #endregion
    }
}
