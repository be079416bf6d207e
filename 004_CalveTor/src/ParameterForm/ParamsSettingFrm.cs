/*
 * Edits the parameters of one or more chart indicators in a dialog and writes the result back to
 * the chart's indicator set. Callers first queue rows with InsertParam or InsertParamForBlock,
 * then call StartLoad or StartLoadForBlock, which turn every queued row into a list entry plus a
 * FrmDataParamUC editor stacked in pnlParam; a Select method can then pick the entry shown first.
 * Confirm and Apply both run SaveParamList, which keeps the selected entry or, in batch mode,
 * copies the selected entry's values onto the other entries, and then UpdateIndicator, which
 * expands report-period parameters through Test and sends the entities for ChartId in one call.
 * paramsValid carries a failure from these steps to the buttons, and isApple makes later selection
 * changes raise ApplyAfterUpdateDataType.
 */
using EmAppBase;
using EmCore;
using CalveTor.Data.Define;
using CalveTor.Data.Define.CustomIndicator.Entity;
using CalveTor.Data.DataCore;
using CalveTor.Data.DataCore.Parameter.Util;
using CalveTor.Entity;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalveTor.ParameterForm
{
    public partial class ParamsSettingFrm : EMBaseForm
    {

        /// <summary>
        /// Parameterless delegate used to post ShowFirstUc through BeginInvoke at the end of both
        /// load methods.
        /// </summary>
        private delegate void StartLoadDelegate();

        private static ParameterTypeHelper paraTypeHelper = new ParameterTypeHelper();

        /// <summary>
        /// Set to true by Apply and back to false by StartLoad; while true, choosing another entry
        /// in paramList raises ApplyAfterUpdateDataType. StartLoadForBlock leaves it as it is.
        /// </summary>
        private bool isApple = false;
        /// <summary>
        /// Reset to true at the start of every SaveParamList, then cleared when SaveParameter fails
        /// or Test finds a report-period parameter with no quarter chosen; UpdateIndicator and the
        /// Confirm handler stop once it is false.
        /// </summary>
        private bool paramsValid = true;
        /// <summary>
        /// Editor built for the first queued row; ShowFirstUc makes it visible, and it stays null
        /// when nothing was queued.
        /// </summary>
        private FrmDataParamUC firstUc = null;
        /// <summary>
        /// Raised from paramList_SelectedIndexChanged only after Apply has been pressed, carrying
        /// the editor of the entry just selected.
        /// </summary>
        public delegate void ApplyAfterUpdateDataTypeHandler(FrmDataParamUC paramUc);
        public event ApplyAfterUpdateDataTypeHandler ApplyAfterUpdateDataType;
        private uint _chartId;
        public ParamsSettingFrm(uint chartId)
        {
            InitializeComponent();
            this.Load += ParamsSettingFrm_Load;
            _chartId = chartId;
        }



        /// <summary>
        /// Chart id from the constructor; UpdateIndicator passes it to
        /// SetManyCustomerIndicatorEntity, so it must be right before Confirm or Apply is pressed.
        /// </summary>
        public uint ChartId
        {
            get { return _chartId; }
            set { _chartId = value; }
        }


        /// <summary>
        /// Registers the form with AppRender once it loads; the constructor hooks this handler.
        /// </summary>
        private void ParamsSettingFrm_Load(object sender, EventArgs e)
        {
            AppRender.AddToRender(this, true);
        }
        /// <summary>
        /// Queued rows, each object[] laid out as {column or indicator number, parameter list, unit
        /// code item, caption, indicator index, customer indicator id}; both load methods read them
        /// by these positions.
        /// </summary>
        List<object[]> pList = new List<object[]>();

        /// <summary>
        /// Entries chosen by the last SaveParamList and walked by UpdateIndicator. SaveParamList
        /// clears it first, so a list set through the property lasts only until the next Confirm or
        /// Apply.
        /// </summary>
        List<ParamSettingItem> items = new List<ParamSettingItem>();
        public List<ParamSettingItem> Items
        {
            get { return items; }
            set { items = value; }
        }

        /// <summary>
        /// Selects the entry at the given position and brings its editor to the front. All editors
        /// fill pnlParam, so the one in front is the one seen; editors shown earlier stay Visible
        /// beneath it. Visibility is handled here by hand because paramList_SelectedIndexChanged is
        /// only hooked once ShowFirstUc has run. A negative index or one past the end selects
        /// nothing.
        /// </summary>
        public void SelectDefault(int selectedColumnIndex)
        {
            if (selectedColumnIndex > -1)
            {
                // The loop only stops where i equals the index; with index 2 and three entries it
                // picks the third entry.
                for (int i = 0; i < paramList.Items.Count; i++)
                {
                    if (selectedColumnIndex == i)
                    {
                        ParamSettingItem item = paramList.Items[i] as ParamSettingItem;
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
        /// 选择默认项
        /// </summary>
        /// <param name="indicatorIndex"></param>
        public void SelectDefaultFrm(int indicatorIndex)
        {
            // -1 is the index given to block rows queued through the short InsertParamForBlock
            // overload, so the guard never matches those.
            if (indicatorIndex > -1)
            {
                // The first entry whose IndicatorIndex matches wins; later duplicates are ignored.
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

        /// <summary>   选中指标       </summary>
        /// <param name="indicatorNo"></param>
        public void SelectedDefaultForBlock(string indicatorNo)
        {
            // Only entries built by StartLoadForBlock carry an indicatorNo, so this finds nothing
            // among entries built by StartLoad.
            if (string.IsNullOrEmpty(indicatorNo)) return;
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
        /// Builds one list entry and one editor for every queued row, in queue order, for rows
        /// whose first slot is a column object. isBatchEdit goes to each editor's
        /// InitParamFrmSetting. Each editor is added hidden; the first one is shown later by
        /// ShowFirstUc.
        /// </summary>
        public void StartLoad(bool isBatchEdit)
        {
            isApple = false;
            for (int i = 0; i < pList.Count; i++)
            {
                var param = pList[i];
                object column = param[0];
                List<ParamterObject> paras = param[1] as List<ParamterObject>;
                UnitCodeItem unitCodeItem = param[2] as UnitCodeItem;
                string caption = param[3].ToString();

                ParamSettingItem item = new ParamSettingItem();
                item.Column = column;
                // The index and id slots hold boxed ints from InsertParam; ToString and int.Parse
                // turn them back into ints.
                item.IndicatorIndex = int.Parse(param[4].ToString());
                item.CustomerIndicatorId = int.Parse(param[5].ToString());

                FrmDataParamUC frmUc = new FrmDataParamUC();


                if (i == 0)
                {
                    firstUc = frmUc;
                }
                // Editors start hidden so only the first, or one a Select method brings forward,
                // shows once loading ends.
                frmUc.Visible = false;
                frmUc.InitParamFrmSetting(paras, unitCodeItem, isBatchEdit);


                item.FrmDataParamUC = frmUc;
                List<UnitDropDownItem> UnitList = new List<UnitDropDownItem>();
                item.Text = caption;
                pnlParam.Controls.Add(frmUc);
                // The form grows to 248 pixels wider and 80 taller than the largest editor and
                // never shrinks. Example: a 400 by 300 editor makes a narrower form 648 wide and a
                // shorter one 380 high.
                if (248 + frmUc.Width > this.Width)
                {
                    this.Width = 248 + frmUc.Width;
                }

                if (80 + frmUc.Height > this.Height)
                {
                    this.Height = 80 + frmUc.Height;
                }

                // Dock is set only after measuring, because once docked the editor takes the
                // panel's size and its own width and height no longer tell how much room it needs.
                frmUc.Dock = DockStyle.Fill;
                paramList.Items.Add(item);
            }
            lblCount.Text = "[共计 " + paramList.Items.Count + " 个指标]";
            // ShowFirstUc is posted through BeginInvoke, so it runs after this call returns, when
            // the UI thread handles the queued message.
            this.BeginInvoke(new StartLoadDelegate(ShowFirstUc));
            
        }

        /// <summary>
        /// Same build as StartLoad for block rows: the first slot is an indicator number, kept in
        /// indicatorNo for SelectedDefaultForBlock, and the entry's Column stays unset. Unlike
        /// StartLoad it does not reset isApple.
        /// </summary>
        public void StartLoadForBlock(bool isBatchEdit)
        {
            for (int i = 0; i < pList.Count; i++)
            {
                var param = pList[i];
                string indicatorNo = param[0].ToString();
                List<ParamterObject> paras = param[1] as List<ParamterObject>;
                UnitCodeItem unitCodeItem = param[2] as UnitCodeItem;
                string caption = param[3].ToString();

                ParamSettingItem item = new ParamSettingItem();
                item.IndicatorIndex = int.Parse(param[4].ToString());
                item.CustomerIndicatorId = int.Parse(param[5].ToString());
                item.indicatorNo = indicatorNo;

                FrmDataParamUC frmUc = new FrmDataParamUC();


                if (i == 0)
                {
                    firstUc = frmUc;
                }
                frmUc.Visible = false;
                frmUc.InitParamFrmSetting(paras, unitCodeItem, isBatchEdit);
                item.FrmDataParamUC = frmUc;
                List<UnitDropDownItem> UnitList = new List<UnitDropDownItem>();
                item.Text = caption;
                pnlParam.Controls.Add(frmUc);
                if (248 + frmUc.Width > this.Width)
                {
                    this.Width = 248 + frmUc.Width;
                }

                if (80 + frmUc.Height > this.Height)
                {
                    this.Height = 80 + frmUc.Height;
                }

                frmUc.Dock = DockStyle.Fill;
                paramList.Items.Add(item);
            }
            lblCount.Text = "[共计 " + paramList.Items.Count + " 个指标]";
            this.BeginInvoke(new StartLoadDelegate(ShowFirstUc));

        }
        /// <summary>
        /// Shows the first editor and only now hooks the selection handler, so selections made
        /// while loading or by the Select methods before this point raise no
        /// ApplyAfterUpdateDataType. It does not itself select an entry in paramList.
        /// </summary>
        private void ShowFirstUc()
        {
            if (firstUc != null)
            {
                firstUc.Visible = true;
            }
            paramList.SelectedIndexChanged += paramList_SelectedIndexChanged;
            this.Focus();
        }

        /// <summary>
        /// The parameters are saved and the indicators are pushed to the chart before the dialog
        /// closes. The dialog stays open when the parameters are not valid.
        /// </summary>
        private void btnConfirm_Click(object sender, EventArgs e)
        {
            SaveParamList();
            UpdateIndicator();
            // The flag is checked only after both calls because Test, run inside UpdateIndicator,
            // can clear it as well as SaveParamList; a failed save makes UpdateIndicator return at
            // once.
            if (!paramsValid) return;
            DialogResult = DialogResult.OK;
            Close();
        }
        /// <summary>
        /// 更新指标属性
        /// </summary>
        private void UpdateIndicator()
        {
            // Builds one IndicatorEntityEx per kept entry, or one per expanded report value when
            // Test produced a MultiReportList. Each entity is a fresh lookup by
            // CustomerIndicatorId whose Parameters is the editor's CurrentList serialized to JSON.
            // Nothing is sent if any entry fails Test, even entries checked before it.
            if (!paramsValid) return;
            List<IndicatorEntityEx> list = new List<IndicatorEntityEx>();
            foreach (ParamSettingItem item in items)
            {
                // Test must run first: it checks the report-period parameters and fills
                // MultiReportList from the editor's current values.
                Test(item.FrmDataParamUC.CurrentList, item);
                if (!paramsValid) return;

                if (item.MultiReportList != null && item.MultiReportList.Count > 0)
                {
                    //替换item.FrmDataParamUC.CurrentList 里面对应的数据类型


                    foreach (ParamterObject para in item.MultiReportList)
                    {
                        // Every entry of CurrentList with the same Type is replaced in place by
                        // the expanded value, so the list serialized below carries that one
                        // period. The last replacement stays in CurrentList after the loop, so the
                        // editor's list ends holding the last expanded value.
                        for (int i = 0; i < item.FrmDataParamUC.CurrentList.Count; i++)
                        {
                            if (item.FrmDataParamUC.CurrentList[i].Type != para.Type) continue;
                            item.FrmDataParamUC.CurrentList.RemoveAt(i);
                            item.FrmDataParamUC.CurrentList.Insert(i, para);
                        }
                        IndicatorEntityEx indicatorEntityEx = new IndicatorEntityEx();
                        indicatorEntityEx.IndicatorIndex = para == item.MultiReportList[0] ? item.IndicatorIndex : -1;
                        // Only each item's first expanded entry keeps its indicator index, and
                        // every later expanded entry of that item gets -1. So one period expansion becomes
                        // one existing indicator plus new ones appended after it.
                        indicatorEntityEx.CustomerIndicatorEntity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(item.CustomerIndicatorId, true);
                        // Serializing inside the loop gives each entity its own snapshot. Example:
                        // three expanded values give three entities, each carrying CurrentList as
                        // it stood for its value.
                        indicatorEntityEx.CustomerIndicatorEntity.Parameters = JSONHelper.SerializeObject(item.FrmDataParamUC.CurrentList);
                        list.Add(indicatorEntityEx);


                    }
                }
                else
                {
                    // No expansion: one entity with the entry's own index and its CurrentList as
                    // edited.
                    IndicatorEntityEx indicatorEntityEx = new IndicatorEntityEx();
                    indicatorEntityEx.IndicatorIndex = item.IndicatorIndex;
                    indicatorEntityEx.CustomerIndicatorEntity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(item.CustomerIndicatorId, true);
                    indicatorEntityEx.CustomerIndicatorEntity.Parameters = JSONHelper.SerializeObject(item.FrmDataParamUC.CurrentList);
                    list.Add(indicatorEntityEx);
                }

            }
            // All entities for the chart go in one call, after every entry passed Test.
            DataCore.CreateInstance().SetManyCustomerIndicatorEntity(list, ChartId);
        }

        /// <summary>
        /// Checks an editor's parameter list and expands report-period parameters into lists of
        /// single-period copies stored on the entry: ReportDateItem and type 312 values into
        /// MultiReportList, FirstDaayReportDataItem values into FirstDayMultiReportList. On a
        /// missing quarter it shows a message, sets DialogResult to None so the dialog stays open,
        /// clears paramsValid and returns with the rest of the list unchecked.
        /// </summary>
        private void Test(List<ParamterObject> list, ParamSettingItem item)
        {
            List<ParamterObject> res = null;
            List<ParamterObject> res2 = null;
            for (int i = 0; i < list.Count; i++)
            {
                ParamterObject paramterObject = list[i];
                // Copies keep Description, Name, ParaType, Sign and Type but get a single period
                // as DefaultValue. res is shared by all ReportDateItem parameters in the list, so
                // a second one appends to the first one's expansion.
                if (paramterObject.DefaultValue != null && paramterObject.DefaultValue is ReportDateItem)
                {
                    ReportDateItem reportDateItem = paramterObject.DefaultValue as ReportDateItem;
                    if (reportDateItem.ReportQuarterDate == null || reportDateItem.ReportQuarterDate.Length == 0)
                    {
                        IApp app = ServiceHelper.GetService<IApp>();
                        app.ShowMessageBox("提示", "至少选择一个报告期");
                        DialogResult = System.Windows.Forms.DialogResult.None;
                        paramsValid = false;
                        return;
                    }
                    if (res == null)
                    {
                        res = new List<ParamterObject>();
                    }
                    int startYear = DateTime.Now.Year;
                    int endYear = DateTime.Now.Year;
                    // When TryParse fails for the begin year, the start falls back to the
                    // current year.
                    if (!int.TryParse(reportDateItem.BeginYear, out startYear)) startYear = DateTime.Now.Year;
                    // A failed parse of EndYear leaves endYear at 0, so the loop below runs no
                    // times and MultiReportList becomes an empty list, which UpdateIndicator
                    // treats like no expansion.
                    int.TryParse(reportDateItem.EndYear, out endYear);
                    // Years outer, quarters inner, in the order the quarters were chosen. Example:
                    // years Y to Y+1 with quarters one and four give GetYearFirstQuarter(Y),
                    // GetYear(Y), GetYearFirstQuarter(Y+1), GetYear(Y+1).
                    for (int j = startYear; j <= endYear; j++)
                    {
                        for (int k = 0; k < reportDateItem.ReportQuarterDate.Length; k++)
                        {
                            ParamterObject paramterObject2 = new ParamterObject();
                            paramterObject2.Description = paramterObject.Description;
                            paramterObject2.Name = paramterObject.Name;
                            paramterObject2.ParaType = paramterObject.ParaType;
                            paramterObject2.Sign = paramterObject.Sign;
                            paramterObject2.Type = paramterObject.Type;
                            ReportDateByQuarter reportDateByQuarter = reportDateItem.ReportQuarterDate[k];
                            switch (reportDateByQuarter)
                            {
                                case ReportDateByQuarter.QuarterOne:
                                    paramterObject2.DefaultValue = TimeParameter.GetYearFirstQuarter(j);
                                    break;
                                case ReportDateByQuarter.QuarterTwo:
                                    paramterObject2.DefaultValue = TimeParameter.GetYearSecondQuarter(j);
                                    break;
                                case ReportDateByQuarter.QuarterThree:
                                    paramterObject2.DefaultValue = TimeParameter.GetYearThirdQuarter(j);
                                    break;
                                case ReportDateByQuarter.QuarterFour:
                                    paramterObject2.DefaultValue = TimeParameter.GetYear(j);
                                    break;
                                // Any other quarter value still adds a copy, with DefaultValue
                                // left unset.
                                default:
                                    break;
                            }
                            res.Add(paramterObject2);
                        }
                    }
                    item.MultiReportList = res;
                }
                else if (paramterObject.DefaultValue != null && paramterObject.DefaultValue is FirstDaayReportDataItem)
                {
                    FirstDaayReportDataItem reportDateItem = paramterObject.DefaultValue as FirstDaayReportDataItem;
                    // Here CurrentYear must also be non-empty, because each value is built by
                    // appending a quarter digit to it.
                    if (string.IsNullOrEmpty(reportDateItem.CurrentYear) || reportDateItem.ReportQuarterDate == null || reportDateItem.ReportQuarterDate.Count == 0)
                    {
                        IApp app = ServiceHelper.GetService<IApp>();
                        app.ShowMessageBox("提示", "至少选择一个报告期");
                        DialogResult = System.Windows.Forms.DialogResult.None;
                        paramsValid = false;
                        return;
                    }
                    if (res2 == null) res2 = new List<ParamterObject>();
                    for (int j = 0; j < reportDateItem.ReportQuarterDate.Count; j++)
                    {
                        ReportDateByQuarter reportDateByQuarter = reportDateItem.ReportQuarterDate[j];
                        ParamterObject paramterObject2 = new ParamterObject();
                        paramterObject2.Description = paramterObject.Description;
                        paramterObject2.Name = paramterObject.Name;
                        paramterObject2.ParaType = paramterObject.ParaType;
                        paramterObject2.Sign = paramterObject.Sign;
                        paramterObject2.Type = paramterObject.Type;
                        switch (reportDateByQuarter)
                        {
                            case ReportDateByQuarter.QuarterOne:
                                // Example: CurrentYear "Y" with quarters two and four gives the
                                // strings "Y2" and "Y4".
                                paramterObject2.DefaultValue = reportDateItem.CurrentYear + "1";
                                break;
                            case ReportDateByQuarter.QuarterTwo:
                                paramterObject2.DefaultValue = reportDateItem.CurrentYear + "2";
                                break;
                            case ReportDateByQuarter.QuarterThree:
                                paramterObject2.DefaultValue = reportDateItem.CurrentYear + "3";
                                break;
                            case ReportDateByQuarter.QuarterFour:
                                paramterObject2.DefaultValue = reportDateItem.CurrentYear + "4";
                                break;
                            default:
                                break;
                        }
                        res2.Add(paramterObject2);
                    }

                    item.FirstDayMultiReportList = res2;
                }
                else if (paramterObject.DefaultValue != null && paramterObject.Type == "312")
                {
                    // Type 312 takes a range written as two integers joined by '-'. Example: "3-5"
                    // expands to "3", "4" and "5", with IsHide copied as well. A part that fails
                    // to parse counts as 0; a value with no '-', or a start after its end, gives
                    // an empty list, and the assignment below replaces any MultiReportList an
                    // earlier parameter set.
                    List<ParamterObject> mulList = new List<ParamterObject>();
                    string temp = paramterObject.DefaultValue.ToString().Trim();
                    if (temp.Contains("-"))
                    {
                        string[] year = temp.Split('-');
                        if (year.Length > 1)
                        {
                            int tempBeginYear;
                            int.TryParse(year[0], out tempBeginYear);

                            int tempEndYear;
                            int.TryParse(year[1], out tempEndYear);
                            for (int j = tempBeginYear; j <= tempEndYear; j++)
                            {
                                ParamterObject paramterObject2 = new ParamterObject();
                                paramterObject2.DefaultValue = j.ToString();
                                paramterObject2.Description = paramterObject.Description;
                                paramterObject2.IsHide = paramterObject.IsHide;
                                paramterObject2.Name = paramterObject.Name;
                                paramterObject2.ParaType = paramterObject.ParaType;
                                paramterObject2.Sign = paramterObject.Sign;
                                paramterObject2.Type = paramterObject.Type;
                                mulList.Add(paramterObject2);
                            }
                        }

                    }
                    item.MultiReportList = mulList;
                }
            }
        }

        /// <summary>
        /// 保存参数值
        /// </summary>
        private void SaveParamList()
        {
            // Decides which entries UpdateIndicator will write. items is cleared and paramsValid
            // reset first, so each Confirm or Apply starts fresh. Single mode keeps only the
            // selected entry, after its SaveParameter succeeds; batch mode keeps every entry and
            // gives each the selected entry's values. With nothing selected, items stays empty in
            // either mode.
            items.Clear();
            paramsValid = true;

            ParamSettingItem Activeitem = paramList.SelectedItem as ParamSettingItem;//获取当前选中指标
            foreach (object i in paramList.Items)
            {
                ParamSettingItem item = i as ParamSettingItem;
                if (item != null)
                {
                    if (IsSingleModify)
                    {
                        //单个修改
                        if (paramList.SelectedItem == i)
                        {
                            // A failed save returns with items empty, so nothing is written.
                            bool success = item.SaveParameter();
                            if (!success)
                            {
                                paramsValid = false;
                                return;
                            }
                            items.Add(item);
                        }
                    }
                    else
                    {
                        // Batch mode copies each visible parameter of the selected entry onto
                        // every visible parameter of the same Type in this entry, the selected
                        // entry included. SaveParameter is not called on this path.
                        if (Activeitem != null)
                        {
                            for (int i1 = 0; i1 < Activeitem.FrmDataParamUC.CurrentList.Count; i1++)
                            {
                                if (Activeitem.FrmDataParamUC.CurrentList[i1].IsHide) continue;
                                for (int j = 0; j < item.FrmDataParamUC.CurrentList.Count; j++)
                                {

                                    if (item.FrmDataParamUC.CurrentList[j].Type.Equals(Activeitem.FrmDataParamUC.CurrentList[i1].Type) && !item.FrmDataParamUC.CurrentList[j].IsHide)
                                    {
                                        // Type 261 values are compared by the part before the
                                        // first ':' and copied only when both are set and that
                                        // part matches. Example: "A:1" becomes "A:2" from a source
                                        // of "A:2", but stays when the source is "B:2".
                                        if (item.FrmDataParamUC.CurrentList[j].Type == "261")
                                        {
                                            object oldDefaultValue = item.FrmDataParamUC.CurrentList[j].DefaultValue;
                                            object newDefaultValue = Activeitem.FrmDataParamUC.CurrentList[i1].DefaultValue;

                                            if (null != oldDefaultValue && null != newDefaultValue)
                                            {
                                                string[] old = oldDefaultValue.ToString().Split(':');
                                                string[] newValue = newDefaultValue.ToString().Split(':');

                                                if (old[0] == newValue[0]) item.FrmDataParamUC.CurrentList[j].DefaultValue = Activeitem.FrmDataParamUC.CurrentList[i1].DefaultValue;
                                            }
                                        }
                                        else item.FrmDataParamUC.CurrentList[j].DefaultValue = Activeitem.FrmDataParamUC.CurrentList[i1].DefaultValue;
                                    }
                                }
                            }

                            items.Add(item);
                        }
                    }
                }
            }
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Cancel closes without saving; anything already sent by Apply stays sent.
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }


        private void paramList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Shows the chosen entry's editor by bringing it to the front of the stacked editors.
            if (paramList.SelectedItem == null) return;

            ParamSettingItem item = paramList.SelectedItem as ParamSettingItem;

            if (item == null || item.FrmDataParamUC == null) return;

            item.FrmDataParamUC.Visible = true;
            item.FrmDataParamUC.BringToFront();

            //参数修改方式为批量修改时 点击应用下一个参数需更改
            if (ApplyAfterUpdateDataType != null && isApple)
            {
                ApplyAfterUpdateDataType(item.FrmDataParamUC);
            }
        }

        /// <summary>
        /// 添加参数项
        /// </summary>
        /// <param name="column"></param>
        /// <param name="objParaList"></param>
        /// <param name="caption"></param>
        public void InsertParam(object column, List<ParamterObject> objParaList,
            UnitCodeItem unitCodeItem, string caption, int indicatorIndex, int customerIndicatorId)
        {
            // Queues a chart row in the slot order both load methods read; it takes effect only
            // when StartLoad runs.
            pList.Add(new object[] { column, objParaList, unitCodeItem, caption, indicatorIndex, customerIndicatorId });
        }

        /// <summary>
        /// 板块使用
        /// </summary>
        /// <param name="indicatorNo"></param>
        /// <param name="objParaList"></param>
        /// <param name="unitCodeItem"></param>
        /// <param name="caption"></param>
        public void InsertParamForBlock(string indicatorNo, List<ParamterObject> objParaList, UnitCodeItem unitCodeItem, string caption)
        {
            // Passes -1 for both the indicator index and the customer indicator id.
            InsertParamForBlock(indicatorNo, objParaList, unitCodeItem, caption, -1, -1);
        }




        public void InsertParamForBlock(string indicatorNo, List<ParamterObject> objParaList, UnitCodeItem unitCodeItem, string caption, int indicatorIndex, int customerIndicatorId)
        {
            // Same row layout as InsertParam, with the indicator number in the first slot; read by
            // StartLoadForBlock.
            pList.Add(new object[] { indicatorNo, objParaList, unitCodeItem, caption, indicatorIndex, customerIndicatorId });
        }


        /// <summary>
        /// 是否单个修改
        /// </summary>
        public bool IsSingleModify
        {
            get
            {
                // The designer checks rdSingleModify by default, so single mode applies unless the
                // user picks batch.
                if (rdSingleModify.Checked) return true;
                else return false;
            }
        }


        /// <summary>
        /// 应用按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApply_Click(object sender, EventArgs e)
        {
            // Same save and update as Confirm, but the dialog stays open. isApple is set even when
            // the save failed.
            SaveParamList();
            UpdateIndicator();
            isApple = true;
        }
    }
}
