/*
 * Lets the user pick an existing calculated indicator from a list, edit its name, description and
 * parameters, and save the result as a new custom indicator. SetData loads the list into the left
 * table and selects the first row. Selecting a row copies that indicator's name, expression and
 * description into the text boxes, and SetCalculate and RefreshTableData2 rebuild the parameter
 * grid. Save runs SaveValid, updates the parameter grid, and then SaveMyIndicator copies the
 * selected indicator, merges the grid's parameters and adds or overwrites it in the
 * CollectIndicator store under the entered name. Cancel and quit only raise OnBtnClick for the
 * host, and the layout is recomputed from the control's size on each resize.
 */
using EmCore;
using EmCore.Utils;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.DataCore;
using CalveTor.Global;
using CalveTor.ParameterForm;
using CalveTor.UI.Base;
using CalveTor.UI.Controls;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.UI.Module.Analysis.TableNew;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace CalveTor.UI.Module.IndexMgr.form
{
    /// <summary>
    /// State flows one way. SetData fills cIndicatorList and dataSource1, a selection sets
    /// _currentCIndicator and _currentIndicator, SetCalculate fills paramterList, and the save
    /// reads all of them.
    /// </summary>
    public class SaveCalculateIndicatorUserControl : UserControl
    {
        private BrowserType browser_type;
        /// <summary>
        /// The list last passed to SetData. GetCurrentIndicator searches it, and it stays null
        /// until SetData runs.
        /// </summary>
        private List<MyCalculateIndicator> cIndicatorList;
        /// <summary>
        /// Row objects handed over by the latest FillDataChanged; the mouse-down handler reads the
        /// clicked row's name from them.
        /// </summary>
        private List<GarmeRia> rowList1;
        private TableNewControl _table1;
        private TableControlEXP _table2;
        private List<MyCalculateIndicator> dataSource1;

        /// <summary>
        /// Grid rows built by SetCalculate for the selected indicator. They feed _table2 and
        /// MergeParamters, and are saved as Meger_ParamterList.
        /// </summary>
        private List<BindParamter> paramterList = null;
        /// <summary>
        /// Indicator of the selected row; SaveMyIndicator uses a copy of it as the template for the
        /// new entry.
        /// </summary>
        private IndicatorEntity _currentIndicator;
        private MyCalculateIndicator _currentCIndicator;

        private Label label1;
        private UCTextBoxChar txt_name;
        private Label label2;
        private TextBox txt_desc;
        private Label label3;
        private Label label4;
        private Label label5;
        private UCTextBoxChar txt_exp;
        private UCButton btn_Ok;
        private UCButton btn_Cancel;
        private UCButton btn_Quit;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The tables are created before the resize handler is attached because IniLocation
        /// dereferences both _table1 and _table2.
        /// </summary>
        public SaveCalculateIndicatorUserControl(BrowserType browserType)
        {
            InitializeComponent();

            InitTable();
            InitEvent();

            this.browser_type = browserType;

            this.SizeChanged += SaveCalculateIndicatorUserControl_SizeChanged;
        }

        private void SaveCalculateIndicatorUserControl_SizeChanged(object sender, EventArgs e)
        {
            IniLocation();
        }

        /// <summary>
        /// 初始化控件位置
        /// </summary>
        private void IniLocation()
        {
            // Two columns of width halfW share the width left after the outer margins, with one
            // margin between them. For Width 900 and a margin of 10, w = 880 and halfW = (880 −
            // 10) / 2 = 435, so the right column starts at 10 + 435 + 10 = 455.
            int xMargin = DPIHelper.Instance.GetDPIValue(10);
            int ctrlHeight = DPIHelper.Instance.GetDPIValue(24);

            label3.Location = new Point(xMargin, xMargin);
            int w = this.Width - 2 * xMargin;
            int halfW = (w - xMargin) / 2;

            _table1.Location = new Point(label3.Left, label3.Bottom + xMargin);

            label1.Location = new Point(xMargin + halfW + xMargin, xMargin);
            txt_name.Location = new Point(label1.Left, label1.Bottom + xMargin);
            txt_name.Size = new Size(halfW, ctrlHeight);

            label2.Location = new Point(label1.Left, txt_name.Bottom + xMargin);
            // txt_desc is inset by one pixel and made one pixel narrower because it has no border
            // of its own. DrawLines paints a one-pixel frame just outside it, so the frame lines
            // up with txt_name's column.
            txt_desc.Location = new Point(label1.Left + 1, label2.Bottom + xMargin + 1);
            txt_desc.Size = new Size(halfW - 1, DPIHelper.Instance.GetDPIValue(130));
            // _table1's height spans from txt_name's top to txt_desc's bottom, so the left table
            // matches the name-and-description block beside it.
            _table1.Size = new Size(halfW, txt_desc.Bottom - txt_name.Top + 1);

            label4.Location = new Point(label3.Left, txt_desc.Bottom + xMargin);
            txt_exp.Location = new Point(label3.Left, label4.Bottom + xMargin);
            txt_exp.Size = new Size(w, ctrlHeight);

            label5.Location = new Point(label3.Left, txt_exp.Bottom + xMargin);

            // Leaves room for the margin above _table2, the margin below it, a button row of
            // ctrlHeight and a bottom margin. A control too short for these gives a zero or
            // negative table height.
            int tableHeight = this.Height - label5.Bottom - 3 * xMargin - ctrlHeight;
            _table2.Location = new Point(label3.Left, label5.Bottom + xMargin);
            _table2.Size = new Size(txt_exp.Width, tableHeight);


            // Buttons are right-aligned to txt_name's right edge, 80 units wide with a margin
            // between each: quit ends at that edge, cancel sits one width plus margin to its left,
            // and save is to the left of cancel.
            int btnwitdh = DPIHelper.Instance.GetDPIValue(80);
            btn_Quit.Location = new Point(txt_name.Right - btnwitdh, _table2.Bottom + xMargin);
            btn_Cancel.Location = new Point(btn_Quit.Left - btnwitdh - xMargin, btn_Quit.Top);
            btn_Ok.Location = new Point(btn_Cancel.Left - btnwitdh - xMargin, btn_Quit.Top);
        }

        public List<MyCalculateIndicator> CIndicatorList
        {
            get
            {
                return cIndicatorList;
            }
        }

        #region 初始化相关
        private void InitEvent()
        {
            btn_Ok.Click += new EventHandler(btn_Ok_Click);
            btn_Cancel.Click += new EventHandler(btn_Cancel_Click);
            btn_Quit.Click += new EventHandler(btn_Quit_Click);
        }
        /// <summary>
        /// Only notifies the host through OnBtnClick and does nothing if no handler is attached;
        /// cancel below behaves the same with a different BtnType.
        /// </summary>
        private void btn_Quit_Click(object sender, EventArgs e)
        {
            if (OnBtnClick != null)
            {
                OnBtnClick(IndicatorCalculatorUserControl.BtnType.Quit);
            }
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            if (OnBtnClick != null)
            {
                OnBtnClick(IndicatorCalculatorUserControl.BtnType.Cancel);
            }
        }

        /// <summary>
        /// Validation comes first, so a rejected name or a declined overwrite stops before the grid
        /// is touched. UpdateParams then runs before SaveMyIndicator reads paramterList through
        /// MergeParamters.
        /// </summary>
        private void btn_Ok_Click(object sender, EventArgs e)
        {
            if (!SaveValid()) return;
            bool result = true;
            _table2.UpdateParams(out result);
            SaveMyIndicator();
        }
        /// <summary>
        /// 计算指标保存控制
        /// </summary>
        /// <returns></returns>
        private bool SaveValid()
        {
            // The checks run in a fixed order and stop at the first failure: empty, sensitive
            // word, special characters, length, then duplicate. Only the empty and
            // special-character cases select the text; the length case only focuses it.
            string name = txt_name.Text.Trim();
            if (string.IsNullOrEmpty(name))
            {
                MessageHelper.MessageShow("提示", "指标名称不能为空,请修改！");
                txt_name.SelectionLength = txt_name.TextLength;
                txt_name.Focus();
                return false;
            }
            else if (DataCore.CreateInstance().IsCheckSensitiveStr(name))
            {
                MessageHelper.MessageShow("提示", "暂不支持使用该名称，请修改！", ButtonControlExChart.ButtonType.OK);
                return false;
            }
            else if (PathUtility.IsContainsSpecChar(name))
            {
                MessageHelper.MessageShow("提示", "名称包含非法字符，请修改！");
                txt_name.SelectionLength = txt_name.TextLength;
                txt_name.Focus();
                return false;
            }
            else if (Encoding.Default.GetBytes(name).Length > 60)
            {
                MessageHelper.MessageShow("提示", "指标名称不能超过60个字符，请修改！", ButtonControlExChart.ButtonType.OK);
                txt_name.Focus();
                return false;
            }
            else if (CollectIndicator.Intance.IsCustomerIndicatorExist(browser_type, txt_name.Text.Trim()))
            {
                DialogResult dr = MessageHelper.MessageShow("提示", "指标名称重复，是否覆盖原指标？", ButtonControlExChart.ButtonType.OKANDCANCEL);
                return dr == DialogResult.OK;
            }
            return true;
        }

        /// <summary>
        /// 保存自定义计算指标
        /// </summary>
        private void SaveMyIndicator()
        {
            try
            {
                // Works on a copy, so the indicator shown in the list is left unchanged. Clearing
                // NO and assigning a fresh braced GUID code gives the copy its own identity.
                IndicatorEntity addIndicatorEntity = _currentIndicator.Copy();

                if (!string.IsNullOrEmpty(addIndicatorEntity.NO))
                    addIndicatorEntity.NO = ""; // 清空依赖指标的NO
                addIndicatorEntity.IndicatorCode = "{" + Guid.NewGuid().ToString() + "}";
                Dictionary<string, ParamterObject> paramObjectDic = new Dictionary<string, ParamterObject>();
                string msg = string.Empty;
                string exp = addIndicatorEntity.CustomIndicator != null && !string.IsNullOrEmpty(addIndicatorEntity.CustomIndicator.DefaultValue) ? addIndicatorEntity.CustomIndicator.DefaultValue : "";
                //是否依赖附图表达式
                bool existSubChartExp = !string.IsNullOrEmpty(exp) && (exp.Contains("/") || exp.Contains("*"));
                // A constant parameter left empty yields a message and an empty list, so the save
                // is abandoned before anything is written.
                List<ParamterObject> paramList = MergeParamters(out msg);
                if (!string.IsNullOrEmpty(msg))
                {
                    MessageHelper.MessageShow("提示", msg);
                    return;
                }

                if (paramList != null)
                {
                    // When the expression contains '/' or '*', parameters of type "261" are
                    // dropped, matching the first removal condition in SetCalculate. i is stepped
                    // back after RemoveAt so the element that moved into slot i is still checked.
                    for (int i = 0; i < paramList.Count; i++)
                    {
                        if (paramList[i].Type == "261" && existSubChartExp)
                        {
                            paramList.RemoveAt(i);
                            i--;
                        }
                    }
                }

                // Both the category name and the inner indicator name take the trimmed text. A
                // null CustomIndicator throws here, and the catch below only logs it, so no
                // success message appears.
                addIndicatorEntity.CategoryName = txt_name.Text.Trim();
                addIndicatorEntity.CustomIndicator.IndicatorName = txt_name.Text.Trim();
                // An empty merged list is stored as null rather than as an empty JSON array.
                addIndicatorEntity.Parameters = paramList == null || paramList.Count == 0 ? null : JSONHelper.SerializeObject(paramList);
                addIndicatorEntity.CustomIndicator.Meger_ParamterList = paramterList;
                addIndicatorEntity.CustomerIndicatorDesc = txt_desc.Text;
                CalculateIndicatorManager.Instance.GetParamterDataType(addIndicatorEntity.CustomIndicator);
                if (addIndicatorEntity.CustomIndicator.IsCalculateIndicator)
                    addIndicatorEntity.CustomIndicator.IsCalculateIndicator = false;

                ChangeCalIndicatorExpToCustomIndicatorExp(addIndicatorEntity);
                #region 添加入指标库
                string newName = addIndicatorEntity.CategoryName;

                // Existence is checked again by the final name. The edit path passes the same name
                // as both old and new, replacing the entry SaveValid asked the user about.
                if (CollectIndicator.Intance.IsCustomerIndicatorExist(browser_type, newName))
                {
                    CollectIndicator.Intance.EditCustomerIndicator(browser_type, newName, addIndicatorEntity.CategoryName, addIndicatorEntity);
                }
                else
                {
                    CollectIndicator.Intance.AddCustomerIndicator(browser_type, txt_name.Text.Trim(), addIndicatorEntity);
                }
                #endregion

                MessageHelper.MessageShow("提示", "保存成功！");
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("自定义指标：" + ex.ToString());
            }
        }

        /// <summary>
        /// 将指标的函数名转化为指标的指标代码
        /// </summary>
        /// <param name="indicatorEntity"></param>
        private void ChangeCalIndicatorExpToCustomIndicatorExp(IndicatorEntity indicatorEntity)
        {
            // Each dependent indicator's NO is replaced by its ExpressName, in IndicatorList
            // order, by plain substring replacement. For example, "X1/X2" with an item whose NO is
            // "X1" and ExpressName "MA" becomes "MA/X2". The result goes to SimpleExp, while
            // DefaultValue keeps the original text.
            string exp = indicatorEntity.CustomIndicator.DefaultValue;
            foreach (IndicatorEntity item in indicatorEntity.CustomIndicator.IndicatorList)
            {
                if (exp.Contains(item.NO))
                {
                    exp = exp.Replace(item.NO, item.ExpressName);
                }
            }
            indicatorEntity.CustomIndicator.SimpleExp = exp;
        }
        public delegate void SaveCustmoerIndicatorEventHandler(IndicatorEntity indicator);
        public event SaveCustmoerIndicatorEventHandler SaveCustmoerIndicatorEvent;
        /// <summary>
        /// Replaces the list and resizes the left table, then selects position 0 and fills the form
        /// from it.
        /// </summary>
        public void SetData(List<MyCalculateIndicator> customerIndicatorsSource)
        {
            cIndicatorList = customerIndicatorsSource;
            RefreshTableData1(cIndicatorList);
            FocusFirstRow();
        }

        /// <summary>
        /// Raised by cancel and quit with the matching BtnType; the host decides what each one
        /// means.
        /// </summary>
        public delegate void DbtnClick(IndicatorCalculatorUserControl.BtnType btnType);
        public event DbtnClick OnBtnClick;
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            DrawLines(e.Graphics);
        }
        /// <summary>
        /// Frames the borderless txt_desc with a gray rectangle one pixel outside its bounds on
        /// every side.
        /// </summary>
        private void DrawLines(Graphics g)
        {
            g.DrawRectangle(PenManager.Pen_169_169_169, txt_desc.Location.X - 1, txt_desc.Location.Y - 1, txt_desc.Width + 1, txt_desc.Height + 1);
        }

        #region 初始化表格
        /// <summary>
        /// Each table is created only once, so a repeated call adds no duplicates. _table1 rows are
        /// not bound to data: RowCount sizes the table, and FillDataChanged supplies cell values
        /// for a range of rows.
        /// </summary>
        private void InitTable()
        {
            try
            {
                if (_table1 == null)
                {
                    _table1 = new TableNewControl();
                    _table1.Table.Property.HeadHeight = DPIHelper.Instance.GetDPIValue(28);
                    _table1.Table.Property.HeadMinHeight = DPIHelper.Instance.GetDPIValue(21);
                    CyviRa col;

                    col = _table1.AddColumn("序号", null, true, ColumnMode.TextColumn);
                    col.DataType = DataType.Int;
                    col.Width = DPIHelper.Instance.GetDPIValue(43);

                    col = _table1.AddColumn("名称", null, true, ColumnMode.TextColumn);
                    col.DataType = DataType.Int;
                    col.Width = DPIHelper.Instance.GetDPIValue(118);

                    col = _table1.AddColumn("表达式", null, true, ColumnMode.TextColumn);
                    col.DataType = DataType.Int;
                    col.Width = DPIHelper.Instance.GetDPIValue(270);

                    this.Controls.Add(_table1);

                    _table1.TableMouseDown += _table1_TableMouseDown;
                    _table1.FillDataChanged += _table1_FillDataChanged;
                    _table1.Table.VscrollBarSizeChanged += Table_VscrollBarSizeChanged;
                }

                if (_table2 == null)
                {
                    _table2 = new TableControlEXP(2);
                    _table2.DataSource.IsForbiddenHScrollBar = true;
                    _table2.DataSource.IsHasNullDefaultValue = false;
                    ///修正表头的宽度
                    _table2.Chart.VscrollBarSizeChanged += Chart_VscrollBarSizeChanged;
                    this.Controls.Add(_table2);
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }


        /// <summary>
        /// When the vertical scrollbar appears (height &gt; 0), the last column is narrowed by the
        /// scrollbar width plus 4. It is then widened by any gap left between the columns plus
        /// scrollbar and the chart width. Unlike the _table1 handler, it starts from the column's
        /// current width, so each call with height &gt; 0 subtracts again.
        /// </summary>
        private void Chart_VscrollBarSizeChanged(int height)
        {
            int colCount = _table2.DataSource.Columns.Count;
            if (colCount == 0)
                return;
            int width = _table2.DataSource.Columns[colCount - 1].Width;
            _table2.DataSource.Columns[colCount - 1].Width = height > 0 ? width - DPIHelper.Instance.ScrollBarSize - 4 : width;
            int total = 0;
            for (int i = 0; i < _table2.DataSource.Columns.Count; i++)
            {
                total += _table2.DataSource.Columns[i].Width;
            }
            if (height > 0)
                total += DPIHelper.Instance.ScrollBarSize;
            if (_table2.Chart.Width > total)
                _table2.DataSource.Columns[colCount - 1].Width = _table2.DataSource.Columns[colCount - 1].Width + (_table2.Chart.Width - total);
        }
        // _table1
        private void Table_VscrollBarSizeChanged(int width)
        {
            int colCount = _table1.Table.ColumnList.Count;
            int standardW = DPIHelper.Instance.GetDPIValue(270);
            _table1.Table.ColumnList[colCount - 1].Width = width > 0 ? standardW - DPIHelper.Instance.ScrollBarSize - 4 : standardW;
            int total = 0;
            for (int i = 0; i < _table1.Table.ColumnList.Count; i++)
            {
                total += _table1.Table.ColumnList[i].Width;
            }
            if (width > 0)
                total += DPIHelper.Instance.ScrollBarSize;
            if (_table1.Table.Width > total)
                _table1.Table.ColumnList[colCount - 1].Width = _table1.Table.ColumnList[colCount - 1].Width + (_table1.Table.Width - total);
        }
        /// <summary>
        /// Keeps the latest row objects so a later mouse down can read the clicked row's name.
        /// Cells are filled only once SetData has supplied data.
        /// </summary>
        private void _table1_FillDataChanged(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex, int firstFrozenColumnIndex, int lastFrozenColumnIndex, int firstColumnIndex, int lastColumnIndex)
        {
            rowList1 = rowList;
            if (dataSource1 != null)
                FillData1(rowList, firstRowIndex, lastRowIndex);
        }
        private void FillData1(List<GarmeRia> rowList, int firstRowIndex, int lastRowIndex)
        {
            try
            {
                // lastRowIndex is exclusive: for firstRowIndex 5 and lastRowIndex 8, three rows
                // are filled from dataSource1[5..7] with serial numbers 6, 7 and 8, and rowList[i]
                // holds data row firstRowIndex + i.
                int num = lastRowIndex - firstRowIndex;
                int index = firstRowIndex;
                for (int i = 0; i < num; i++)
                {
                    MyCalculateIndicator c = dataSource1[index];
                    rowList[i].CellList[0].CellValue = (index + 1).ToString();
                    rowList[i].CellList[1].CellValue = c.Name;
                    rowList[i].CellList[2].CellValue = c.ParamValue;
                    index++;
                }
                _table1.Refresh();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }

        /// <summary>
        /// The row is resolved by the name in its second cell, not by position, so with duplicate
        /// names the first match in cIndicatorList is chosen. If nothing matches, the previous
        /// selection is shown again.
        /// </summary>
        private void _table1_TableMouseDown(MouseEventArgs e, int colIndex, int rowIndex, string code, bool isTriggerSequce)
        {
            GetCurrentIndicator(rowList1[rowIndex].CellList[1].CellValue);
            RefreshUiContent(_currentCIndicator);
        }

        private void RefreshTableData1(List<MyCalculateIndicator> dataSource)
        {
            try
            {
                if (_table1 != null)
                {
                    // dataSource1 is assigned before RowCount so that a fill raised by the
                    // row-count change already finds data.
                    dataSource1 = dataSource;
                    _table1.RowCount = dataSource.Count;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// The parameter hides the field of the same name; SetCalculate passes the field, so both
        /// refer to the same list. A null list leaves the grid as it was; otherwise columns and
        /// rows are cleared before the grid is rebuilt from the list.
        /// </summary>
        private void RefreshTableData2(List<BindParamter> paramterList)
        {
            if (paramterList == null)
                return;
            List<BindParamter> paramterTempList = new List<BindParamter>();
            foreach (BindParamter item in paramterList)
            {
                if (item.DataType != "261")
                {
                    paramterTempList.Add(item);
                }
            }

            _table2.DataSource.Columns.Clear();
            _table2.DataSource.Rows.Clear();

            _table2.ParamterList = paramterList;
            _table2.AutoMergeParamters(MergeType.Init);
            _table2.IniTable();
        }

        /// <summary>
        /// Selects position 0. With an empty list nothing is selected and _currentCIndicator keeps
        /// its earlier value.
        /// </summary>
        private void FocusFirstRow()
        {
            GetCurrentIndicator(0);
            RefreshUiContent(_currentCIndicator);
        }

        /// <summary>
        /// _currentIndicator is updated first because BindParamTable and any later save both read
        /// it.
        /// </summary>
        private void RefreshUiContent(MyCalculateIndicator cIndicator)
        {
            _currentIndicator = cIndicator.Indicator;

            txt_name.Text = cIndicator.Name;
            txt_exp.Text = cIndicator.ParamValue;
            txt_desc.Text = cIndicator.Indicator.CustomerIndicatorDesc;
            BindParamTable();
        }

        /// <summary>
        /// 绑定参数
        /// </summary>
        private void BindParamTable()
        {
            // Errors while building the parameter grid are logged and do not propagate.
            try
            {
                if (_currentIndicator == null)
                    return;
                SetCalculate(_currentIndicator);
            }
            catch (Exception e)
            {
                LogUtility.LogTableMessage("指标计算：" + e.ToString());
            }
        }
       
        #endregion
        /// <summary>
        /// Rebuilt by SetCalculate on each selection, so a value set here lasts only until the next
        /// row is chosen.
        /// </summary>
        public List<BindParamter> ParamterList
        {
            get
            {
                return paramterList;
            }
            set
            {
                paramterList = value;
            }
        }

        /// <summary>
        /// Returns without touching paramterList when the indicator has no CustomIndicator, so the
        /// grid keeps the previous indicator's parameters.
        /// </summary>
        public void SetCalculate(IndicatorEntity indicator)
        {
            if (indicator.CustomIndicator == null)
                return;

            // Dependent indicators are keyed by ExpressName, and the first one with a given name
            // wins. An exception, such as a null ExpressName key, ends the loop, but the entries
            // already added are still passed on.
            Dictionary<string, IndicatorEntity> deIndicatorDic = new Dictionary<string, IndicatorEntity>();
            try
            {
                foreach (IndicatorEntity de in indicator.CustomIndicator.IndicatorList)
                {
                    if (deIndicatorDic.ContainsKey(de.ExpressName))
                        continue;
                    deIndicatorDic.Add(de.ExpressName, de);
                }
            }
            catch (Exception ex)
            {
                string str = ex.Message;
            }
            this.paramterList = CalculateIndicatorManager.Instance.CreateGridParam(deIndicatorDic);
            string exp = indicator.CustomIndicator != null && !string.IsNullOrEmpty(indicator.CustomIndicator.DefaultValue) ? indicator.CustomIndicator.DefaultValue : "";
            //是否依赖附图表达式
            bool existSubChartExp = !string.IsNullOrEmpty(exp) && (exp.Contains("/") || exp.Contains("*"));
            // A type "261" parameter is removed when the expression contains '/' or '*', or when
            // it is hidden and not set as constant. Other parameters, and rows without a
            // Paramter_object, stay. For example, "A/B" drops every type-261 row, while "A+B"
            // drops only the hidden non-constant ones; i is stepped back after each RemoveAt.
            for (int i = 0; i < paramterList.Count; i++)
            {
                ParamterObject p_obj = paramterList[i].Paramter_object;
                if (p_obj == null) { }
                else if (p_obj.Type != "261")
                { }
                else if (existSubChartExp || (p_obj.IsHide && !p_obj.IsSetConst))
                {
                    paramterList.RemoveAt(i);
                    i--;
                }
            }
            //刷新参数设置表格
            RefreshTableData2(paramterList);
        }

        /// <summary>
        /// 通过名称获取单个选中指标
        /// </summary>
        /// <param name="name"></param>
        private void GetCurrentIndicator(string name)
        {
            // Stops at the first entry with an equal name. With no match, or no list,
            // _currentCIndicator keeps its previous value.
            if (cIndicatorList != null)
            {
                foreach (MyCalculateIndicator item in cIndicatorList)
                {
                    if (item.Name == name)
                    {
                        _currentCIndicator = item;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 通过行索引，获取单个选中指标
        /// </summary>
        /// <param name="rowIndex"></param>
        private void GetCurrentIndicator(int rowIndex)
        {
            // Walks to position rowIndex. An index past the end, or a null list, leaves
            // _currentCIndicator as it was.
            if (cIndicatorList != null)
            {
                int i = 0;
                foreach (MyCalculateIndicator item in cIndicatorList)
                {
                    if (i == rowIndex)
                    {
                        _currentCIndicator = item;
                        break;
                    }
                    i++;
                }
            }
        }

        /// <summary>
        /// 合并计算的指标参数
        /// </summary>
        /// <param name="msg">合并参数时的提示信息，如果为空提示表示正确执行</param>
        /// <returns></returns>
        public List<ParamterObject> MergeParamters(out string msg)
        {
            // The first row marked as constant but with an empty constant value sets msg and
            // returns an empty list without merging, so callers must check msg rather than the
            // list. When every row passes, the whole list is merged by CalculateIndicatorManager.
            msg = string.Empty;

            //用户将参数设置为常量，但输入的常量值为空，将在合并之前提示错误信息
            foreach (var item in paramterList)
            {
                if (item.ConstParmValue != "设置为常量" || !string.IsNullOrEmpty(item.ConstValue))
                {
                    continue;
                }

                msg = item.BaseIndicatorName + "的参数【" + item.BaseIndicatorName + "】的常量值不能为空，请输入！";
                return new List<ParamterObject>();
            }
            return CalculateIndicatorManager.Instance.CombineParameter(paramterList);

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions and sizes set here are only starting values; IniLocation overwrites them for
        /// the labels, text boxes, tables and buttons on every resize.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            txt_name = new UCTextBoxChar();
            label2 = new Label();
            txt_desc = new TextBox();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            txt_exp = new UCTextBoxChar();
            btn_Ok = new UCButton();
            btn_Cancel = new UCButton();
            btn_Quit = new UCButton();
            this.SuspendLayout();

            txt_name.BackColor = Color.White;
            txt_name.Location = new Point(DPIHelper.Instance.GetDPIValue(478), DPIHelper.Instance.GetDPIValue(30));
            txt_name.Margin = new Padding(0);
            txt_name.Name = "txt_name";
            txt_name.Size = new Size(DPIHelper.Instance.GetDPIValue(400), DPIHelper.Instance.GetDPIValue(24));
            txt_name.TabIndex = 0;

            txt_desc.BackColor = Color.White;
            txt_desc.BorderStyle = BorderStyle.None;
            txt_desc.Location = new Point(DPIHelper.Instance.GetDPIValue(478), DPIHelper.Instance.GetDPIValue(85));
            txt_desc.Font = new Font("微软雅黑", 9.57f, FontStyle.Regular, GraphicsUnit.Point, (byte)134);
            txt_desc.Multiline = true;
            txt_desc.Name = "txt_regex";
            txt_desc.Size = new Size(DPIHelper.Instance.GetDPIValue(398), DPIHelper.Instance.GetDPIValue(131));
            txt_desc.TabIndex = 1;

            label1.AutoSize = true;
            label1.Font = new Font("微软雅黑", 9.57f, FontStyle.Bold, GraphicsUnit.Point, (byte)134);
            label1.Location = new Point(DPIHelper.Instance.GetDPIValue(478), DPIHelper.Instance.GetDPIValue(9));
            label1.Name = "label1";
            label1.Size = new Size(DPIHelper.Instance.GetDPIValue(83), DPIHelper.Instance.GetDPIValue(12));
            label1.TabIndex = 0;
            label1.Text = "指标名称";

            label2.AutoSize = true;
            label2.Font = new Font("微软雅黑", 9.57f, FontStyle.Bold, GraphicsUnit.Point, (byte)134);
            label2.Location = new Point(DPIHelper.Instance.GetDPIValue(478), DPIHelper.Instance.GetDPIValue(63));
            label2.Name = "label2";
            label2.Size = new Size(DPIHelper.Instance.GetDPIValue(83), DPIHelper.Instance.GetDPIValue(20));
            label2.TabIndex = 0;
            label2.Text = "指标说明";

            label3.AutoSize = true;
            label3.Font = new Font("微软雅黑", 9.57f, FontStyle.Bold, GraphicsUnit.Point, (byte)134);
            label3.Location = new Point(DPIHelper.Instance.GetDPIValue(24), DPIHelper.Instance.GetDPIValue(9));
            label3.Name = "label3";
            label3.Size = new Size(DPIHelper.Instance.GetDPIValue(83), DPIHelper.Instance.GetDPIValue(20));
            label3.TabIndex = 0;
            label3.Text = "指标计算";

            label4.AutoSize = true;
            label4.Font = new Font("微软雅黑", 9.57f, FontStyle.Bold, GraphicsUnit.Point, (byte)134);
            label4.Location = new Point(DPIHelper.Instance.GetDPIValue(24), DPIHelper.Instance.GetDPIValue(226));
            label4.Name = "label4";
            label4.Size = new Size(DPIHelper.Instance.GetDPIValue(83), DPIHelper.Instance.GetDPIValue(20));
            label4.TabIndex = 0;
            label4.Text = "自定义表达式";

            label5.AutoSize = true;
            label5.Font = new Font("微软雅黑", 9.57f, FontStyle.Bold, GraphicsUnit.Point, (byte)134);
            label5.Location = new Point(DPIHelper.Instance.GetDPIValue(24), DPIHelper.Instance.GetDPIValue(280));
            label5.Name = "label5";
            label5.Size = new Size(DPIHelper.Instance.GetDPIValue(83), DPIHelper.Instance.GetDPIValue(20));
            label5.TabIndex = 0;
            label5.Text = "新指标参数设置";

            txt_exp.BackColor = Color.White;
            txt_exp.Location = new Point(DPIHelper.Instance.GetDPIValue(24), DPIHelper.Instance.GetDPIValue(247));
            txt_exp.Margin = new Padding(0);
            txt_exp.Name = "txt_Regex";
            txt_exp.Size = new Size(DPIHelper.Instance.GetDPIValue(852), DPIHelper.Instance.GetDPIValue(24));
            txt_exp.TabIndex = 0;

            btn_Ok.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btn_Ok.Location = new Point(DPIHelper.Instance.GetDPIValue(604), DPIHelper.Instance.GetDPIValue(124));
            btn_Ok.Name = "btn_Ok";
            btn_Ok.Size = new Size(DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(24));
            btn_Ok.TabIndex = 12;
            btn_Ok.Text = "保存";
            btn_Ok.TextAlign = ContentAlignment.MiddleCenter;

            btn_Cancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btn_Cancel.Location = new Point(DPIHelper.Instance.GetDPIValue(696), DPIHelper.Instance.GetDPIValue(124));
            btn_Cancel.Name = "btn_Cancel";
            btn_Cancel.Size = new Size(DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(24));
            btn_Cancel.TabIndex = 12;
            btn_Cancel.Text = "取消";
            btn_Cancel.TextAlign = ContentAlignment.MiddleCenter;

            btn_Quit.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btn_Quit.Location = new Point(DPIHelper.Instance.GetDPIValue(788), DPIHelper.Instance.GetDPIValue(124));
            btn_Quit.Name = "btn_Quit";
            btn_Quit.Size = new Size(DPIHelper.Instance.GetDPIValue(80), DPIHelper.Instance.GetDPIValue(24));
            btn_Quit.TabIndex = 12;
            btn_Quit.Text = "退出";
            btn_Quit.TextAlign = ContentAlignment.MiddleCenter;

            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Margin = new Padding(0);
            this.Name = "SaveCalculateIndicatorUserControl";
            this.BackColor = ColorThemeManager.CurrentColorTheme.Color_237_237_237;
            this.ResumeLayout(false);
            this.Controls.Add(label1);
            this.Controls.Add(txt_name);
            this.Controls.Add(label2);
            this.Controls.Add(txt_desc);
            this.Controls.Add(label3);
            this.Controls.Add(label4);
            this.Controls.Add(label5);
            this.Controls.Add(txt_exp);
            this.Controls.Add(btn_Ok);
            this.Controls.Add(btn_Cancel);
            this.Controls.Add(btn_Quit);
        }
    }

    /// <summary>
    /// Plain holder of three public string fields with a parameterless constructor.
    /// </summary>
    public class RowRecordValue
    {
        public string ParamNewName;		//参数新名称
        public string ParamMergeName; 	//参数合并名称
        public string ConstValue;		//指标常量值

        public RowRecordValue()
        {
        }
    }

}
