/*
 * Draws a two-row picker: a top row of catalog tabs and, beneath it, a row of company tabs whose
 * contents depend on the catalog selection. Setting CatalogTabTextList fills the top row, picks a
 * selected tab and then fills the bottom row. The bottom row comes from the fixed lists in
 * GetCatalogList when CatalogCode is one of three literal codes, and otherwise from
 * ValueTabTextList keyed by the selected tab's text. Clicking a catalog tab repeats that choice,
 * and clicking a company tab with text sets IsAutoClose and raises ItemSelected. CatalogCode and
 * ValueTabTextList are read by the CatalogTabTextList setter, so they need to be set before it.
 */
using CalveTor.Data.Define;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    public class CompanyTemplateChart : ChartBase
    {
        #region 绘制部分
        /// <summary>
        /// Top row; its clicks decide which list the company row shows, and it is drawn with
        /// IsDrawFShape.
        /// </summary>
        private TabTextControlChart catalogTabText;
        /// <summary>
        /// Bottom row; its ContextList is replaced whole by GetValueList or GetCatalogList, and its
        /// clicks are the picks reported through ItemSelected.
        /// </summary>
        private TabTextControlChart companyTabText;

        /// <summary>
        /// The TabText passed carries the label in Text and, for entries built in this class, the
        /// code in Tag.
        /// </summary>
        public delegate void ItemSelectedHandler(TabText selectedTabText);

        public event ItemSelectedHandler ItemSelected;

        /// <summary>
        /// Both rows share the parent control, a content height of 25 and no header, and are added
        /// to Charts; their positions are set later by LayOut on resize.
        /// </summary>
        public CompanyTemplateChart(Control pControl)
        {
            ParentControl = pControl;
            catalogTabText = new TabTextControlChart(ParentControl);
            catalogTabText.ContextHeight = 25;
            catalogTabText.HeaderWidth = 0;
            catalogTabText.IsDrawFShape = true;
            catalogTabText.MouseDownClick += new TabTextControlChart.MouseDownClickHandler(CatalogTabTextMouseDownClick);
            Charts.Add(catalogTabText);

            companyTabText = new TabTextControlChart(ParentControl);
            companyTabText.ContextHeight = 25;
            companyTabText.HeaderWidth=0;
            companyTabText.IsFillTextRect = true;
            companyTabText.MouseDownClick += new TabTextControlChart.MouseDownClickHandler(CompanyTabTextMouseDownClick);
            Charts.Add(companyTabText);
        }

        void CompanyTabTextMouseDownClick(TabTextControlChart textControlChart, System.Drawing.Point location, TabText selectedTabText)
        {
            // Clicks that land on no tab or on a tab with empty text are ignored, so nothing is
            // raised and IsAutoClose is left unchanged.
            if (selectedTabText == null || string.IsNullOrEmpty(selectedTabText.Text)) return;
            // Set before the event is raised, so a listener that reads IsAutoClose already sees
            // true.
            IsAutoClose = true;
            if (ItemSelected != null)
            {
                ItemSelected(selectedTabText);
            }
        }

        void CatalogTabTextMouseDownClick(TabTextControlChart textControlChart, System.Drawing.Point location, TabText selectedTabText)
        {
            // The fixed list needs both the clicked tab's ID to be "main" and one of the three
            // codes. Any other click looks up the dictionary by the clicked text: with code
            // "2000046520", clicking "main" shows ten fixed entries, while clicking a tab whose
            // text is "X" shows ValueTabTextList["X"].
            if (selectedTabText.ID == "main" && (catalogCode == "2000044207" || catalogCode == "2000046520" || catalogCode == "2001070879"))// 点击首选项
                companyTabText.ContextList = GetCatalogList();
            else
                GetValueList(selectedTabText.Text);
        }

        /// <summary>
        /// Builds one TabText per BrokerEntity in dictionary order, with Name as the label and Code
        /// as Tag, and assigns the finished list to the company row in a single step.
        /// </summary>
        private void GetValueList(string key)
        {
            // A missing dictionary or key empties the company row. A new empty list is assigned
            // only when the row currently has entries, so a null or already empty list is left as
            // it is.
            if (ValueTabTextList == null || !ValueTabTextList.ContainsKey(key))
            {
                if (companyTabText.ContextList != null && companyTabText.ContextList.Count > 0)
                    companyTabText.ContextList = new List<TabText>();
                return;
            }
            List<BrokerEntity> list = ValueTabTextList[key];
            List<TabText> tabList = new List<TabText>();
            foreach (BrokerEntity entity in list)
            {
                TabText tabText = new TabText();
                tabText.Text = entity.Name;
                tabText.Tag = entity.Code;
                tabList.Add(tabText);
            }
            companyTabText.ContextList = tabList;
        }

        /// <summary>
        /// Reading returns the catalog row's own list; writing replaces it and then reselects a tab
        /// and refills the company row.
        /// </summary>
        public List<TabText> CatalogTabTextList
        {
            get
            {
                return catalogTabText.ContextList;
            }
            set
            {
                catalogTabText.ContextList = value;

                // A null or empty list still replaces the catalog row, but selection and the
                // company row are skipped, so the company row keeps its previous entries.
                if (value == null || value.Count <= 0) return;
                // The first entry is selected when nothing was selected or the old selection had
                // ID "main"; any other earlier selection is kept.
                if (catalogTabText.SelectedTabText == null || catalogTabText.SelectedTabText.ID == "main")
                {
                    catalogTabText.SelectedTabText = value[0];
                }
                // Redraws the catalog row with its new list and selection.
                catalogTabText.Refresh();

                // Unlike the click handler, this branch depends only on the code and not on which
                // tab is selected.
                if (catalogCode == "2000044207"|| catalogCode == "2000046520" || catalogCode == "2001070879")// 首选项
                    companyTabText.ContextList = GetCatalogList();
                else
                    GetValueList(catalogTabText.SelectedTabText.Text);
            }
        }

        /// <summary>
        /// Compared against three literal codes here, in the click handler and in GetCatalogList;
        /// it has no other use in this class.
        /// </summary>
        private string catalogCode;

        public string CatalogCode
        {
            get { return catalogCode; }
            set { catalogCode = value; }
        }

        /// <summary>
        /// Maps a catalog tab's text to its companies; read only by GetValueList.
        /// </summary>
        public Dictionary<string, List<BrokerEntity>> ValueTabTextList { get; set; }

        /// <summary>
        /// Set to true by every valid company click and never reset in this class.
        /// </summary>
        public bool IsAutoClose { get; set; }

        /// <summary>
        /// Horizontal span of the top edge that DrawBackground leaves without a line, so the frame
        /// has a gap there.
        /// </summary>
        private Rectangle breadRect;
        public Rectangle BreadRect
        {
            get { return breadRect; }
            set
            {
                breadRect = value;
                // Repaints so the gap moves to the new span.
                InvalidateRegion(this);
            }
        }

        #endregion 绘制部分

        #region 数据处理部分
        /// <summary>
        /// 获取目录选项
        /// </summary>
        /// <returns></returns>
        private List<TabText> GetCatalogList()
        {
            List<TabText> tabTextList = new List<TabText>();
            // Two codes share the first list of ten entries and the third code has its own ten;
            // any other code falls through and returns an empty list.
            switch (catalogCode)
            {
                case "2001070879":
                case "2000044207":
                    tabTextList.Add(createTabText("014016002","安信证券"));
                    tabTextList.Add(createTabText("014016008","长江证券"));
                    tabTextList.Add(createTabText("014016013","东北证券"));
                    tabTextList.Add(createTabText("014016016","东吴证券"));
                    tabTextList.Add(createTabText("014016021","广发证券"));
                    tabTextList.Add(createTabText("014016030","国信证券"));
                    tabTextList.Add(createTabText("014016050","齐鲁证券"));
                    tabTextList.Add(createTabText("014016054","申万宏源"));
                    tabTextList.Add(createTabText("014016070","招商证券"));
                    tabTextList.Add(createTabText("014016076","中信建投"));
                    break;
                case "2000046520":
                    tabTextList.Add(createTabText("014013001", "中信证券"));
                    tabTextList.Add(createTabText("014013005", "申万宏源"));
                    tabTextList.Add(createTabText("014013011", "广州证券"));
                    tabTextList.Add(createTabText("014013012", "国信证券"));
                    tabTextList.Add(createTabText("014013027", "光大证券"));
                    tabTextList.Add(createTabText("014013035", "国泰君安"));
                    tabTextList.Add(createTabText("014013036", "天风证券"));
                    tabTextList.Add(createTabText("014013040", "上海证券"));
                    tabTextList.Add(createTabText("014013042", "齐鲁证券"));
                    tabTextList.Add(createTabText("014013044", "世纪证券"));
                    break;
            }
            return tabTextList;
        }

        /// <summary>
        /// The code goes into Tag and the label into Text; ID is not set here.
        /// </summary>
        private TabText createTabText(string code,string text)
        {
            return new TabText { Text = text, Tag = code };
        }
        #endregion 数据处理部分

        #region 绘制内容

        /// <summary>
        /// Draws a one-pixel grey frame whose top edge runs in two pieces, Left to BreadRect.Left
        /// and BreadRect.Right to Right. With Left 0, Right 300 and BreadRect spanning 40..120, the
        /// top lines cover 0–40 and 120–300. The right and bottom lines sit at Right-1 and Bottom-1
        /// so they fall inside the area.
        /// </summary>
        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);
            graphics.DrawLine(PenManager.Pen_210_210_210, Left, Top, BreadRect.Left, Top);
            graphics.DrawLine(PenManager.Pen_210_210_210, BreadRect.Right, Top, Right, Top);

            graphics.DrawLine(PenManager.Pen_210_210_210, Left, Top, Left, Bottom);
            graphics.DrawLine(PenManager.Pen_210_210_210, Right - 1, Top, Right - 1, Bottom);
            graphics.DrawLine(PenManager.Pen_210_210_210, Left, Bottom - 1, Right, Bottom - 1);
        }

        #endregion 绘制内容

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Positions are recomputed on every size change.
            LayOut();
        }

        private void LayOut()
        {
            // The catalog row starts 10 px below Top and the company row starts 5 px below the
            // catalog row, both 25 px high. With Top 0, the rows occupy 10..35 and 40..65.
            catalogTabText.ClientRectangle = new Rectangle(Left, Top+10, Width - 1, 25);
            companyTabText.ClientRectangle = new Rectangle(Left, catalogTabText.Bottom+5, Width - 1, 25);
            InvalidateRegion(this);
        }

        public override void Dispose()
        {
            // Handlers are removed before base disposal, so the child charts no longer call back
            // into this object.
            companyTabText.MouseDownClick -= CompanyTabTextMouseDownClick;
            catalogTabText.MouseDownClick -= CatalogTabTextMouseDownClick;
            base.Dispose();
        }
    }
}
