/*
 * Builds a one-column checkbox tree of classification rows and exposes its check state. IniTable
 * sets up the table and chart. DefaultTableData adds six top-level rows, five of them with hidden
 * child rows, and every row, parent or child, also sits in the flat table.Rows list. NameIdDict
 * reads the checked rows as tag-to-text pairs, and SetIdNameDict writes check state from tag keys.
 * Any mouse down on the table raises CellCheck so the owner can read the state again.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis;
namespace CalveTor.UI.Module.Analysis.FinancialCompare {
    public class TableComCheckChart : ChartBase {
        /// <summary>
        /// Data model whose rows carry the check state; tableChart renders it.
        /// </summary>
        private EMTable table;
        private EMTableChart tableChart;
        public TableComCheckChart(Control pControl) {
            this.ParentControl = pControl;
            IniTable();
        }
        /// <summary>
        /// Reused buffer returned by NameIdDict; each read clears and refills it, so a reference
        /// returned earlier changes too.
        /// </summary>
        private Dictionary<string, string> dict;
        /// <summary>
        /// Scans every row, hidden children included, and maps the first cell's Tag text to its
        /// CellValue for each checked row. With only the rows tagged "SW" and "REGION" checked, the
        /// result has exactly those two keys, each with its row's text. A repeated tag would keep
        /// the later row's text.
        /// </summary>
        public Dictionary<string, string> NameIdDict {
            get {
                if (dict == null) dict = new Dictionary<string, string>();
                dict.Clear();

                table.Rows.ForEach(t=> {
                    if (t.CellList[0].IsChecked)
                        dict[t.CellList[0].Tag.ToString()] = t.CellList[0].CellValue;
                });
                return dict ;
            }
        }

        /// <summary>
        /// Hides the parameter header by flagging it and giving it zero height, draws a border, and
        /// adds one tree column with checkboxes, 130 DPI-scaled pixels wide. Rows are filled before
        /// the table is assigned as DataSource.
        /// </summary>
        private void IniTable() {
            table = new EMTable();
            table.IsHideParamter = true;
            table.HideParamterColHeight = 0;
            table.IsDrawBoder = true;
            table.EmTableStyle.TableBorderPen = PenManager.Pen_171_171_171;
            CyviRa column = table.AddColumn(0, "", null, true, ColumnMode.TreeColumn,false);
            column.ShowCheckedBox = true;
            column.Width = DPIHelper.Instance.GetDPIValue(130);
            tableChart = new EMTableChart(ParentControl, BrowserType.STOCK);
            tableChart.MouseDown += TableChart_MouseDown;
            this.Charts.Add(tableChart);
            this.DefaultTableData();
            tableChart.DataSource = table;
        }

        /// <summary>
        /// Fires on any mouse down on the table chart, not only on checkbox hits, and carries no
        /// data; subscribers read NameIdDict themselves.
        /// </summary>
        private void TableChart_MouseDown(MouseEventArgs e) {
            if (CellCheck != null) CellCheck();
        }

        /// <summary>
        /// Each group follows one pattern. AddItem creates a level 1 parent with an empty pid. Each
        /// child gets level 1 + 1 = 2 and the parent's Id as pid, starts hidden, and goes into the
        /// parent's ChildRowList, and the parent is marked IsHasChild. The tags are the keys used
        /// by NameIdDict and SetIdNameDict.
        /// </summary>
        private void DefaultTableData() {
            //行业类型
            GarmeRia row1 = AddItem("东财行业类", 1, "");
            row1.CellList[0].Tag = "EM";
            int level = row1.CellList[0].Level+1;
            string pId = row1.CellList[0].Id;
            //东财一级行业
            GarmeRia row = AddItem("东财一级行业", level, pId);
            row.CellList[0].Tag = "EM1";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            //东财二级行业
            row = AddItem("东财二级行业", level, pId);
            row.CellList[0].Tag = "EM2";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            //东财三级行业
             row = AddItem("东财三级行业", level, pId);
            row.CellList[0].Tag = "EM3";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            row1.CellList[0].IsHasChild = true;
            row1.CellList[0].ChildRowList.Add(row);
            //申万行业类
            row1 = AddItem("申万行业类", 1, "");
            row1.CellList[0].Tag = "SW";
            level =row1.CellList[0].Level+1;
            pId = row1.CellList[0].Id;
            //申万一级行业
            row = AddItem("申万一级行业", level, pId);
            row.CellList[0].Tag = "SW1";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            //申万二级行业
            row = AddItem("申万二级行业", level, pId);
            row.CellList[0].Tag = "SW2";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            //申万三级行业
             row = AddItem("申万三级行业", level, pId);
            row.CellList[0].Tag = "SW3";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            row1.CellList[0].IsHasChild = true;
            row1.CellList[0].ChildRowList.Add(row);
            //GICS行业类
            row1 = AddItem("GICS行业类", 1, "");
            row1.CellList[0].Tag = "GICS";
            level = row1.CellList[0].Level + 1;
            pId = row1.CellList[0].Id;
            //GICS一级行业
            row = AddItem("GICS一级行业", level, pId);
            row.CellList[0].Tag = "GICS1";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            //GICS二级行业
            row = AddItem("GICS二级行业", level, pId);
            row.CellList[0].Tag = "GICS2";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            //GICS三级行业
             row = AddItem("GICS三级行业", level, pId);
            row.CellList[0].Tag = "GICS3";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            //GICS四级行业
            row = AddItem("GICS四级行业", level, pId);
            row.CellList[0].Tag = "GICS4";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            row1.CellList[0].IsHasChild = true;
            row1.CellList[0].ChildRowList.Add(row);
            //证监会行业类
            row1 = AddItem("证监会行业类", 1, "");
            row1.CellList[0].Tag = "CSRC";
            level = row1.CellList[0].Level + 1;
            pId = row1.CellList[0].Id;
            //证监会门类行业
            row = AddItem("证监会门类", level, pId);
            row.CellList[0].Tag = "CSRC1";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            //证监会大类行业
            row = AddItem("证监会大类", level, pId);
            row.CellList[0].Tag = "CSRC2";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            row1.CellList[0].IsHasChild = true;
            row1.CellList[0].ChildRowList.Add(row);
            //概念
            row1 = AddItem("概念类", 1, "");
            // This top-level row gets no child rows and is not marked IsHasChild; row1 moves on to
            // the next group right after.
            row1.CellList[0].Tag = "CONCEPT";
            row1 = AddItem("地域类", 1, "");
            row1.CellList[0].Tag = "REGION";
            level = row1.CellList[0].Level + 1;
            pId = row1.CellList[0].Id;
            row = AddItem("地区", level, pId);
            row.CellList[0].Tag = "REGION1";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            row = AddItem("省份", level, pId);
            row.CellList[0].Tag = "REGION2";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            row = AddItem("城市", level, pId);
            row.CellList[0].Tag = "REGION3";
            row.Visible = false;
            row1.CellList[0].ChildRowList.Add(row);
            row1.CellList[0].IsHasChild = true;
            row1.CellList[0].ChildRowList.Add(row);

        }
        /// <summary>
        /// Gives the row a fresh GUID Id, the caller's level and parent id, and an empty child
        /// list, then appends it to table.Rows. Children therefore follow their parent in creation
        /// order, and the caller sets the Tag.
        /// </summary>
        private GarmeRia AddItem(string text,int level,string pid) {
            GarmeRia row = table.NewRow();
            row.CellList[0].CellValue = text;
            row.CellList[0].Id = Guid.NewGuid().ToString();
            row.CellList[0].Pid = pid;
            row.CellList[0].Level = level;
            row.CellList[0].ChildRowList = new List<GarmeRia>();
            table.Rows.Add(row);
            return row;
        }
        /// <summary>
        /// Null is ignored. Each row is checked exactly when its tag is a key of idDict, so
        /// unlisted rows are unchecked, dictionary values are never read, and an empty dictionary
        /// unchecks every row.
        /// </summary>
        public void SetIdNameDict(Dictionary<string, string> idDict) {
            if (idDict == null) return;
            table.Rows.ForEach(t=> {
                t.CellList[0].IsChecked = idDict.ContainsKey(t.CellList[0].Tag.ToString());
            });
        }
        #region 绘制
        /// <summary>
        /// Fills the client area with light gray and outlines it.
        /// </summary>
        public override void DrawBackground(Graphics graphics) {
            base.DrawBackground(graphics);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, this.ClientRectangle);
            graphics.DrawRectangle(PenManager.Pen_153_153_153, this.ClientRectangle);
        }
        #endregion
        #region 控件事件重载
        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);
            // The table chart is sized to this chart's full client area.
            tableChart.ClientRectangle = new System.Drawing.Rectangle(0, 0, this.Width, this.Height);
            this.InvalidateRegion(this);
        }
        public override void Dispose() {
            // Handlers are dropped and the table released before the base disposes.
            this.CellCheck = null;
            if (table != null) {
                table.Dispose();
                table = null;
            }
            base.Dispose();
        }
        #endregion
        public event CellCheckedHandler CellCheck;
        public delegate void CellCheckedHandler();
    }
}
