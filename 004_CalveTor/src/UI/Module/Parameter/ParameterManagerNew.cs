/*
 * Opens the indicator parameter dialogs and writes the edited parameters back onto indicator
 * entities. A single lazily created instance shows either a single-indicator form or a batch form.
 * On OK it serializes the edited ParamterObject list into the entity's Parameters JSON and hands
 * the entity to DataCore for a chart id and column. When several report periods or intervals were
 * picked, it hands over one entity copy per pick (or per combination of picks) in a single batch
 * call instead. The remaining helpers scan ParameterList by type code to read or rewrite dates,
 * units, currency and trade-date kinds, and to recompute a customer id after a change. The current
 * indicator, the tech-indicator flag and an accumulated type-code list live on the instance
 * between calls; Dispose clears them and drops the static instance.
 */
namespace CalveTor.UI.Module.Parameter
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using EmCore;
    using CalveTor;
    using CalveTor.Data.DataCore;
    using CalveTor.Data.DataCore.IndexMgr;
    using CalveTor.Data.DataCore.Parameter.Util;
    using CalveTor.Data.Define;
    using CalveTor.Data.Define.CustomIndicator.Entity;
    using CalveTor.Entity;
    using CalveTor.Entity2;
    using CalveTor.Global;
    using CalveTor.ParameterForm;
    using CalveTor.ParameterFormNew;
    using CalveTor.UI.Module.Analysis.Tree;
    using CalveTor.UI.Module.IndexMgr.form;
    using CalveTor.Unit;
    using Newtonsoft.Json;
    using ParameterType = CalveTor.Entity2.ParameterType;

    /// <summary>
    /// Singleton coordinator for parameter editing. All callers reach it through Intance, and its
    /// public properties carry state from one dialog call to the next.
    /// </summary>
    public class ParameterManagerNew : IDisposable
    {
        /// <summary>
        /// Signature of ParamFrmClosed. It takes no arguments, so subscribers learn only that the
        /// single-indicator dialog has closed, not whether it was confirmed.
        /// </summary>
        public delegate void ParamFrmClosedHanlder();

        /// <summary>
        /// Shared access point. The instance is built on the first read and kept until Dispose sets
        /// the backing field to null; the next read after that builds a fresh instance with empty
        /// state.
        /// </summary>
        public static ParameterManagerNew Intance
        {
            get
            {
                // Lazy creation: the private constructor is reachable only from here.
                if (intance == null) intance = new ParameterManagerNew();
                return intance;
            }
        }

        #region 构造

        /// <summary>
        /// Private so that no other class can create a second instance next to the one behind
        /// Intance.
        /// </summary>
        private ParameterManagerNew() { }

        #endregion

        //参数界面关闭事件
        public event ParamFrmClosedHanlder ParamFrmClosed;
        /// <summary>
        /// Backing field for Intance. Dispose resets it to null, which is what lets a later Intance
        /// read start over.
        /// </summary>
        private static ParameterManagerNew intance;
        //当前指标的参数包含的财报类型代码列表
        private List<string> newTradeDateTypeCode = null;
        //当前打开参数界面参数面板类型
        public enum ParamIn { Tree, Table }
        /// <summary>
        /// 当前参数包含的财报类型代码列表
        /// </summary>
        public List<string> TypeCodeList { get; set; }

        //判断指标是否具有需要显示的参数
        public bool IsShowParamUi(IndicatorEntity indicator)
        {
            // Starts false, so a null indicator, an empty list, a calculated custom indicator, or
            // a list of only hidden or untyped parameters all answer false.
            bool flag = false;
            // A custom indicator marked IsCalculateIndicator never gets a parameter UI, even when
            // it carries visible parameters.
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return flag;
            else if (indicator.CustomIndicator != null && indicator.CustomIndicator.IsCalculateIndicator) return false;
            // Stops at the first parameter that is not hidden and has a non-null Type. For
            // example, a hidden typed parameter followed by a visible one with Type null still
            // yields false.
            foreach (ParamterObject paramOne in indicator.ParameterList)
            {
                if (paramOne.IsHide || paramOne.Type == null) continue;
                flag = true;
                break;
            }
            return flag;
        }

        /// <summary>
        /// 当前指标是否华尔街技术指标
        /// </summary>
        public bool IsTechIndicator { get; set; }

        /// <summary>
        /// 当前指标
        /// </summary>
        public IndicatorEntity CurIndicator { get; set; }

        #region /**参数设置**/



        #region 新参数重构

        /// <summary>
        /// 指标参数显示入口
        /// </summary>
        /// <param name="chartId"></param>
        /// <param name="indicator"></param>
        /// <param name="sw"></param>
        /// <param name="param"></param>
        public void ModifySingleParameter(uint chartId,
            IndicatorEntity indicator,
            Stopwatch sw,
            ParamIn param,
            int colNumber = -1,
            bool isBatchEdit = false,
            List<ReferenceParamInfo> referenceParamInfoList = null,
            bool isShowReleaseDate = false)
        {
            //如果是统计查询引用指标直接修改参数没有参数 行情没有参数
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0)
            {
                // Stops the caller's stopwatch even though no dialog is shown, so the caller's
                // timing ends at this early return as well.
                sw.Stop();
                return;
            }
            // The 444/217 rewrite below changes DefaultValue on the objects in this list in place,
            // before the dialog opens.
            List<ParamterObject> lstObj = indicator.ParameterList;
            // Unit settings are taken from the entity now and passed both to the form and, on OK,
            // to EditParameter, which copies them onto any per-period entity copies.
            UnitCodeItem unitCodeItem = InitDataParaUnit(indicator);
            DataParamFrmNew frmTreeUX = new DataParamFrmNew();
            frmTreeUX.Text = "参数面板-" + indicator.CategoryName;
            frmTreeUX.IndicatorEntity = indicator;
            // Stored on the shared instance and still set after this method returns, until another
            // call or Dispose replaces them.
            IsTechIndicator = CalveTor.Data.DataCore.DataCore.CreateInstance().IsTechIndicator(indicator);
            CurIndicator = indicator;
            if (param == ParamIn.Tree)
            {
                // Tree mode only. If a type 444 parameter has a non-blank trimmed default, the
                // type 217 parameter's default gets it as a prefix. For example, 444 " G " with
                // 217 "X" gives "G:X".
                ParamterObject paramObj = lstObj.Find(obj => obj.Type != null && obj.Type.Equals("444"));
                if (paramObj != null)
                {
                    string packGroupName = paramObj.DefaultValue.ToString().Trim();
                    if (!string.IsNullOrEmpty(packGroupName))
                    {
                        ParamterObject incCodeParaObj = lstObj.Find(obj => obj.Type != null && obj.Type.Equals("217"));
                        if (incCodeParaObj != null) incCodeParaObj.DefaultValue = string.Format("{0}:{1}", packGroupName, incCodeParaObj.DefaultValue);
                    }
                }
            }
            // The isBatchEdit argument is replaced here: Tree mode passes false and Table mode
            // passes true, whatever the caller supplied.
            isBatchEdit = param != ParamIn.Tree;
            frmTreeUX.InitParamFrmSetting(lstObj, unitCodeItem, isBatchEdit, indicator.LocationInfo, param, referenceParamInfoList, isShowReleaseDate);
            // Only OK commits. On cancel the indicator keeps its old Parameters, apart from the
            // in-place 217 prefix applied above.
            if (frmTreeUX.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Passes all three multi-selection lists plus the form's current list.
                // EditParameter decides from whichever multi list is non-empty whether one entity
                // or many are stored.
                EditParameter(indicator, frmTreeUX.MultiReportList, frmTreeUX.CurrentList, frmTreeUX.MultiTimeInterval, frmTreeUX.FirstDayMultiReportList, unitCodeItem, chartId, colNumber);
            }
            frmTreeUX = null;
            // Raised after the dialog closes whether it was confirmed or cancelled, but not on the
            // early return at the top.
            if (ParamFrmClosed != null) ParamFrmClosed();
        }

        /// <summary>
        /// Builds the parameter control for embedding instead of showing a modal dialog. It works
        /// on the objParaList passed in, not on the indicator's own list, and returns null when the
        /// indicator has no parameters.
        /// </summary>
        public FrmDataParamUCNew ModifySingleParameterForSpecial(uint chartId,
            IndicatorEntity indicator,
            List<ParamterObject> objParaList,
            ParamIn param,
            Size size,
            int colNumber = -1,
            bool isBatchEdit = true)
        {
            //如果是统计查询引用指标直接修改参数没有参数 行情没有参数
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0)
            {
                return null;
            }

            UnitCodeItem unitCodeItem = InitDataParaUnit(indicator);
            // Unlike ModifySingleParameter, the 444/217 prefix is applied here whatever the
            // ParamIn value is.
            ParamterObject paramObj = objParaList.Find(obj => obj.Type != null && obj.Type.Equals("444"));
            if (paramObj != null)
            {
                string packGroupName = paramObj.DefaultValue.ToString().Trim();
                if (!string.IsNullOrEmpty(packGroupName))
                {
                    ParamterObject incCodeParaObj = objParaList.Find(obj => obj.Type != null && obj.Type.Equals("217"));
                    if (incCodeParaObj != null) incCodeParaObj.DefaultValue = string.Format("{0}:{1}", packGroupName, incCodeParaObj.DefaultValue);
                }
            }
            // No reference-parameter list is passed and the release-date display is off for this
            // variant.
            FrmDataParamUCNew dpTreeUX = DataParamFrmNew.InitParamFrmSettingForSpecail(objParaList, unitCodeItem, isBatchEdit, indicator.LocationInfo, param, null, false);

            // The unit item is also set on the returned control, so the caller can read the same
            // UnitCodeItem back from it.
            dpTreeUX.UnitCodeItem = unitCodeItem;

            return dpTreeUX;
        }
        /// <summary>
        /// 弹出指标配置面板
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="chartId"></param>
        /// <param name="source"></param>
        /// <param name="currentIndicatorPression"></param>
        /// <param name="selecttext"></param>
        /// <returns></returns>
        public SpecialTuple<IndicatorPression, IndicatorEntityEx> GetIndicatorInfo(BrowserType browserType, uint chartId, List<string> source, IndicatorPression currentIndicatorPression = null, string selecttext = null)
        {
            // The using block disposes the indicator picker on every path, including the return
            // from inside it.
            using (FrmSystemIndicator f = new FrmSystemIndicator())
            {
                // The chart id is set on the inner control before Ini runs.
                f.ctrl.ChartId = chartId;
                f.Ini(currentIndicatorPression, source, browserType, selecttext);
                if (f.ShowDialog() == DialogResult.OK)
                {
                    // Pairs the picked system indicator with the control's entity. Cancel or any
                    // result other than OK falls through to null.
                    return new SpecialTuple<IndicatorPression, IndicatorEntityEx>(f.SystemIndicatorObj, f.ctrl.CustomIndicatorEntityEx);
                }
            }
            return null;
        }

        /// <summary>
        /// 参数编辑之前由参数缓存更新指标参数
        /// </summary>
        /// <param name="indicatorEntity"></param>
        /// <returns></returns>
        public IndicatorEntity UpdateIndicatorEntityFromCache(IndicatorEntity indicatorEntity)
        {
            // Null or parameterless input is returned as is, so callers can pass the result on
            // without their own check.
            if (indicatorEntity == null || indicatorEntity.ParameterList == null || indicatorEntity.ParameterList.Count == 0)
            {
                return indicatorEntity;
            }

            List<ParamterObject> lstObj = indicatorEntity.ParameterList;
            // After the list objects are updated, Parameters is re-serialized from them so the
            // JSON matches the list. The same entity instance is returned.
            CommonControlFun.UpdateSystemCustomDefaultParamterobject(lstObj);
            indicatorEntity.Parameters = JSONHelper.SerializeObject(lstObj);
            return indicatorEntity;

        }

        /// <summary>
        /// 参数编辑
        /// </summary>
        /// <param name="indicatorEntity">当前指标实体</param>
        /// <param name="MultiReportList">多选报告期参数列表</param>
        /// <param name="CurrentList">当前参数列表</param>
        /// <param name="MultiTimeInterval">区间多选参数列表</param>
        /// <param name="unitCodeItem">单位实体</param>
        /// <param name="chartId">当前视图ID</param>
        public void EditParameter(IndicatorEntity indicatorEntity, List<ParamterObject> MultiReportList, List<ParamterObject> CurrentList, List<ParamterObject> MultiTimeInterval, List<ParamterObject> FirstDayMultiReportList, UnitCodeItem unitCodeItem, uint chartId, int colNumber)
        {
            //多选报告期
            if (MultiReportList != null && MultiReportList.Count > 0)
            {
                // Collects the CurrentList positions whose value is a ReportDateItem. For example,
                // [A, R, B, R] gives [1, 3]; each of these slots is later overwritten with each
                // selected period.
                List<int> multiReportIndicex = new List<int>();
                for (int i = 0; i < CurrentList.Count; i++)
                {
                    if (CurrentList[i].DefaultValue is ReportDateItem)
                    {
                        multiReportIndicex.Add(i);
                    }
                }
                // Entities without a custom indicator take the flat path, with one copy per
                // selected value. Custom indicators take the path that groups values by
                // IndicatorNo and builds combinations.
                if (indicatorEntity.CustomIndicator == null) SetMutiReport(indicatorEntity, CurrentList, unitCodeItem, MultiReportList, multiReportIndicex, chartId);//算法指标
                else SetMultReportForCustomerIndicator(indicatorEntity, CurrentList, unitCodeItem, MultiReportList, multiReportIndicex, chartId);
            }
            else if (FirstDayMultiReportList != null && FirstDayMultiReportList.Count > 0)
            {
                // Same slot collection as above, but for FirstDaayReportDataItem values. This
                // branch is reached only when the report-period list is empty.
                List<int> multiReportIndicex = new List<int>();
                for (int i = 0; i < CurrentList.Count; i++)
                {
                    if (CurrentList[i].DefaultValue is FirstDaayReportDataItem)
                    {
                        multiReportIndicex.Add(i);
                    }
                }
                if (indicatorEntity.CustomIndicator == null) SetMutiReport(indicatorEntity, CurrentList, unitCodeItem, FirstDayMultiReportList, multiReportIndicex, chartId);
                else SetMultReportForCustomerIndicator(indicatorEntity, CurrentList, unitCodeItem, FirstDayMultiReportList, multiReportIndicex, chartId);
            }
            else if (MultiTimeInterval != null && MultiTimeInterval.Count > 0)//多选的区间
            {
                // Interval slots are found by type code 312 rather than by value class, and this
                // branch runs only when both report lists are empty.
                List<int> multiTimeIndicex = new List<int>();
                for (int i = 0; i < CurrentList.Count; i++)
                {
                    if (CurrentList[i].Type == "312")
                    {
                        multiTimeIndicex.Add(i);
                    }
                }
                if (indicatorEntity.CustomIndicator == null) SetMutiReport(indicatorEntity, CurrentList, unitCodeItem, MultiTimeInterval, multiTimeIndicex, chartId);
                else SetMultReportForCustomerIndicator(indicatorEntity, CurrentList, unitCodeItem, MultiTimeInterval, multiTimeIndicex, chartId);
            }
            else
            {
                // The reference flag is only ever raised from false to true here. An entity
                // already marked as a reference skips the scan and keeps its flag.
                if (!indicatorEntity.IsReferenceIndicator)
                {
                    bool isReference = false;
                    foreach (ParamterObject paramter in CurrentList)
                    {
                        // Stops at the first parameter that the helper reports as a reference.
                        isReference = CustomerIndicatorDataHelper.Intance.IsReferenceInd(paramter);
                        if (isReference)
                        {
                            break;
                        }
                    }

                    if (indicatorEntity.IsReferenceIndicator != isReference)
                        indicatorEntity.IsReferenceIndicator = isReference;
                }
                // Single-entity path: serialize first, then let the custom-indicator helper read
                // the new Parameters, then store at the given column.
                indicatorEntity.Parameters = JSONHelper.SerializeObject(CurrentList);
                if (indicatorEntity.CustomIndicator != null)
                    CustomerIndicatorDataHelper.Intance.SetIndicatorParam(indicatorEntity);
                DataCore.CreateInstance().SetCustomerIndicatorEntity(indicatorEntity, colNumber, chartId);
            }
        }

        /// <summary>
        /// 修改指标参数
        /// </summary>
        /// <param name="indicatorEntity"></param>
        /// <param name="chartId"></param>
        public void EditParameter(IndicatorEntity indicatorEntity,
            uint chartId, int colNumber)
        {
            // Stores the entity exactly as given. The caller must already have updated Parameters.
            DataCore.CreateInstance().SetCustomerIndicatorEntity(indicatorEntity, colNumber, chartId);
        }

        /// <summary>
        /// 批量编辑报告期
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="paramterList"></param>
        /// <param name="unitCode"></param>
        /// <param name="multiReposrtList"></param>
        /// <param name="mutiReportIndexList"></param>
        /// <param name="chartId"></param>
        private void SetMutiReport(IndicatorEntity indicator, List<ParamterObject> paramterList, UnitCodeItem unitCode, List<ParamterObject> multiReposrtList, List<int> mutiReportIndexList, uint chartId)
        {
            // The original list is used only to copy IndicatorNo back onto positions whose Type
            // and Description still match. The comparison is by position, not by name.
            List<ParamterObject> recordParamterList = indicator.ParameterList;
            List<IndicatorEntityEx> indicatorEntityList = new List<IndicatorEntityEx>();
            // paramterList is the caller's list and is overwritten in place on every pass. That is
            // why it is serialized inside the loop: after the loop it holds only the last selected
            // value.
            for (int j = 0; j < multiReposrtList.Count; j++)
            {
                for (int n = 0; n < mutiReportIndexList.Count; n++)
                {
                    // Every collected slot receives the same selected object, so a list with two
                    // report slots gets one period in both.
                    paramterList[mutiReportIndexList[n]] = multiReposrtList[j];
                }
                IndicatorEntity entityNew = indicator.Copy();
                for (int i = 0; i < paramterList.Count; i++)
                {
                    // Stops once positions run past the original list, so extra trailing
                    // parameters keep whatever IndicatorNo they had.
                    if (i > recordParamterList.Count - 1 || recordParamterList.Count == 0)
                    {
                        break;
                    }
                    ParamterObject paramterOne = paramterList[i];
                    ParamterObject recordParamterOne = recordParamterList[i];
                    // 如果两者的类型或名称不一致，则不设置
                    if (paramterOne.Type != recordParamterOne.Type || paramterOne.Description != recordParamterOne.Description)
                    {
                        continue;
                    }
                    // This assignment changes the selected ParamterObject itself, which is also
                    // the object held in the multi-selection list.
                    paramterOne.IndicatorNo = recordParamterOne.IndicatorNo;
                }

                entityNew.Parameters = EmCore.JSONHelper.SerializeObject(paramterList);
                // Unit fields come from the unit item, not from the copied entity, so every copy
                // carries the same unit. The coefficient is stored back as its string form.
                entityNew.OriginalUnitCode = unitCode.OriginalUnitCode;
                entityNew.ShowUnitCode = unitCode.ShowUnitCode;
                entityNew.UnitCOEfficient = unitCode.UnitCoefficient.ToString();
                entityNew.UnitName = unitCode.UnitName;
                entityNew.UnitRelationDesc = unitCode.UnitRelationDesc;
                entityNew.UnitRelationName = unitCode.UnitRelationName;
                entityNew.UnitType = unitCode.UnitType;
                if (entityNew.CustomIndicator != null)
                    CustomerIndicatorDataHelper.Intance.SetIndicatorParam(entityNew);
                IndicatorEntityEx indicatorEnityEx = new IndicatorEntityEx();
                // Index -1 is set on every copy here; SetManyCustomerIndicatorEntity receives the
                // whole batch in one call.
                indicatorEnityEx.IndicatorIndex = -1;
                indicatorEnityEx.CustomerIndicatorEntity = entityNew;
                indicatorEntityList.Add(indicatorEnityEx);
            }
            DataCore.CreateInstance().SetManyCustomerIndicatorEntity(indicatorEntityList, chartId);
        }

        /// <summary>
        /// 批量编辑自定义指标报告期
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="paramterList"></param>
        /// <param name="unitCode"></param>
        /// <param name="multiReposrtList"></param>
        /// <param name="mutiReportIndexList"></param>
        /// <param name="chartId"></param>
        private void SetMultReportForCustomerIndicator(IndicatorEntity indicator, List<ParamterObject> paramterList, UnitCodeItem unitCode, List<ParamterObject> multiReposrtList, List<int> mutiReportIndexList, uint chartId)
        {
            // Forwards unchanged to the combination-building implementation below.
            SetMultReportForCustomerIndicatorNew(indicator, paramterList, unitCode, multiReposrtList, mutiReportIndexList, chartId);

        }

        /// <summary>
        /// Copies the listed properties one by one. DefaultValue and ReferenceParamInfo are
        /// assigned, not cloned, so both objects then refer to the same values; properties not
        /// listed keep the target's defaults.
        /// </summary>
        private void CopyParamterObject(ParamterObject fromObj, ParamterObject toObj)
        {
            toObj.Name = fromObj.Name;
            toObj.ParaType = fromObj.ParaType;
            toObj.Type = fromObj.Type;
            toObj.Sign = fromObj.Sign;
            toObj.Description = fromObj.Description;
            toObj.ShowNewDescription = fromObj.ShowNewDescription;
            toObj.ShowMergeParmDescription = fromObj.ShowMergeParmDescription;
            toObj.DefaultValue = fromObj.DefaultValue;
            toObj.IsHide = fromObj.IsHide;
            toObj.IndicatorNo = fromObj.IndicatorNo;
            toObj.IsSetConst = fromObj.IsSetConst;
            toObj.IsMerge = fromObj.IsMerge;
            toObj.ReferenceParamInfo = fromObj.ReferenceParamInfo;
        }
        /// <summary>
        /// Expands the combinations by one indicator number per call. It takes the first key the
        /// dictionary yields, clones every incoming list once per value under that key, and removes
        /// the key at the end. Output size is (values for that key) × (incoming lists); an empty
        /// dictionary gives an empty list.
        /// </summary>
        private List<List<ParamterObject>> OperatorMultReportDate(List<List<ParamterObject>> paramterList, Dictionary<string, List<ParamterObject>> dictParam, List<int> mutiReportIndexList)
        {
            List<List<ParamterObject>> newParamList = new List<List<ParamterObject>>();
            string key = "";
            foreach (string var in dictParam.Keys)
            {
                key = var;
                List<ParamterObject> list = dictParam[var];
                for (int i = 0; i < list.Count; i++)
                {
                    foreach (List<ParamterObject> listParam in paramterList)
                    {
                        // Each combination gets fresh ParamterObject copies, so writing into one
                        // combination's slots does not affect another's.
                        List<ParamterObject> newlistParam = new List<ParamterObject>();
                        foreach (ParamterObject param in listParam)
                        {
                            ParamterObject paramobj = new ParamterObject();
                            CopyParamterObject(param, paramobj);
                            newlistParam.Add(paramobj);
                        }
                        for (int n = 0; n < mutiReportIndexList.Count; n++)
                        {
                            try
                            {
                                // A slot's own IndicatorNo picks the replacement, not the loop
                                // key. In one pass every slot whose number is still in the
                                // dictionary takes that number's i-th value, if it has one.
                                string no = newlistParam[mutiReportIndexList[n]].IndicatorNo;
                                if (dictParam.ContainsKey(no) && dictParam[no].Count > i)
                                    newlistParam[mutiReportIndexList[n]] = dictParam[no][i];
                            }
                            catch (Exception ex)
                            {
                                // An index outside the cloned list, or a null slot, is logged and
                                // that slot keeps its cloned value.
                                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
                            }
                        }
                        newParamList.Add(newlistParam);
                    }
                }
                // Only the first key is processed per call; the caller's loop handles the rest.
                break;
            }
            // With an empty dictionary this removes "", which has no effect. Otherwise it removes
            // the processed key so the caller's while loop shrinks each time.
            dictParam.Remove(key);
            return newParamList;
        }

        private void SetMultReportForCustomerIndicatorNew(IndicatorEntity indicator, List<ParamterObject> paramterList, UnitCodeItem unitCode, List<ParamterObject> multiReposrtList, List<int> mutiReportIndexList, uint chartId)
        {
            // Worked example: key A has [a0, a1] and key B has [b0, b1, b2], with one slot
            // numbered A and one numbered B. The first pass (A) gives (a0,b0) and (a1,b1). The
            // second pass rewrites only the B slot, giving six lists: (a0,b0), (a1,b0), (a0,b1),
            // (a1,b1), (a0,b2), (a1,b2).
            List<IndicatorEntityEx> indicatorEntityList = new List<IndicatorEntityEx>();
            Dictionary<string, List<ParamterObject>> dictParam = new Dictionary<string, List<ParamterObject>>();
            //记录列表参数
            foreach (ParamterObject param in multiReposrtList)
            {
                // Selections with an empty IndicatorNo are dropped. If every selection is dropped,
                // no combination is built and nothing is stored.
                if (string.IsNullOrEmpty(param.IndicatorNo)) continue;
                if (dictParam.ContainsKey(param.IndicatorNo))
                    dictParam[param.IndicatorNo].Add(param);
                else
                    dictParam[param.IndicatorNo] = new List<ParamterObject>() { param };
            }
            //指标的原始参数记录
            List<ParamterObject> recordParamterList = indicator.ParameterList;
            //循环递归生成多选周期的参数
            List<List<ParamterObject>> paramterListRecursive = OperatorMultReportDate(new List<List<ParamterObject>>() { paramterList }, dictParam, mutiReportIndexList);
            // Each call removes one key, so the loop runs once per remaining indicator number.
            while (dictParam.Count > 0)
            {
                paramterListRecursive = OperatorMultReportDate(paramterListRecursive, dictParam, mutiReportIndexList);
            }

            foreach (List<ParamterObject> listParam in paramterListRecursive)
            {
                // Each combination becomes its own entity copy. IndicatorNo is restored by
                // position from the original list in the same way as in SetMutiReport.
                IndicatorEntity entityNew = indicator.Copy();
                for (int i = 0; i < listParam.Count; i++)
                {
                    if (i > recordParamterList.Count - 1 || recordParamterList.Count == 0)
                    {
                        break;
                    }
                    ParamterObject paramterOne = listParam[i];
                    ParamterObject recordParamterOne = recordParamterList[i];
                    // 如果两者的类型或名称不一致，则不设置
                    if (paramterOne.Type != recordParamterOne.Type || paramterOne.Description != recordParamterOne.Description)
                    {
                        continue;
                    }
                    paramterOne.IndicatorNo = recordParamterOne.IndicatorNo;
                }
                // Serialized per combination, because the lists hold objects shared with other
                // combinations and later passes set IndicatorNo on them.
                entityNew.Parameters = EmCore.JSONHelper.SerializeObject(listParam);
                entityNew.OriginalUnitCode = unitCode.OriginalUnitCode;
                entityNew.ShowUnitCode = unitCode.ShowUnitCode;
                entityNew.UnitCOEfficient = unitCode.UnitCoefficient.ToString();
                entityNew.UnitName = unitCode.UnitName;
                entityNew.UnitRelationDesc = unitCode.UnitRelationDesc;
                entityNew.UnitRelationName = unitCode.UnitRelationName;
                entityNew.UnitType = unitCode.UnitType;
                if (entityNew.CustomIndicator != null)
                    CustomerIndicatorDataHelper.Intance.SetIndicatorParam(entityNew);
                IndicatorEntityEx indicatorEnityEx = new IndicatorEntityEx();
                indicatorEnityEx.IndicatorIndex = -1;
                indicatorEnityEx.CustomerIndicatorEntity = entityNew;
                indicatorEntityList.Add(indicatorEnityEx);
            }
            // Unlike SetMutiReport, DataCore is not called when no combination was produced.
            if (indicatorEntityList.Count > 0)
                DataCore.CreateInstance().SetManyCustomerIndicatorEntity(indicatorEntityList, chartId);
        }

        //修改多个参数
        /// <summary>
        /// 批量修改参数
        /// </summary>
        /// <param name="customerList">批量指标列表</param>
        /// <param name="selectedColumnNumber">当前选择指标</param>
        public void ModifyMutiParamete(uint chartId, Dictionary<int, int> customerList, int selectedColumnNumber, ParamIn param, List<ReferenceParamInfo> referenceParamInfoList, BrowserType browserType)
        {
            // Keys of customerList are column numbers and values are customer indicator ids. A
            // null or empty map returns before any form is built.
            if (customerList == null || customerList.Count == 0)
                return;
            try
            {
                ParamsSettingFrmNew msFrm = new ParamsSettingFrmNew(chartId, param);
                msFrm.IsShowReleaseDate = browserType == BrowserType.INDEX;
                int count = 0;
                int index = 0;
                // Times only the gathering and loading of parameters; it is stopped before the
                // dialog opens, and the logged count is the map size, not the number inserted.
                Stopwatch sw = Stopwatch.StartNew();

                foreach (int key in customerList.Keys)
                {

                    int indicatorID = customerList[key];
                    IndicatorEntity indicatorEntity = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorID, false);
                    // Indicators with no visible parameters are skipped and do not advance count,
                    // so index counts only inserted entries.
                    if (!IsShowParamUi(indicatorEntity)) continue;
                    UnitCodeItem unitCodeItem = InitDataParaUnit(indicatorEntity);
                    msFrm.InsertParamNew(key, indicatorEntity.Parameters, unitCodeItem, indicatorEntity.CategoryName, key, indicatorID, indicatorEntity.LocationInfo, indicatorEntity, referenceParamInfoList);
                    // Maps the selected column to its position among the inserted entries. For
                    // keys 2, 5, 7 with 5 skipped and 7 selected, index is 1.
                    if (key == selectedColumnNumber) index = count;
                    count++;
                }
                // StartLoad runs before SelectDefault, so the entry at index is selected after the
                // form has loaded its entries.
                msFrm.StartLoad(true);
                msFrm.SelectDefault(index);
                sw.Stop();
                LogUtility.LogTableMessage(string.Format("批量修改({0}个)参数初始化数据耗时(毫秒):{1} ", customerList.Keys.Count, sw.ElapsedMilliseconds));
                // The dialog opens only when at least one indicator was inserted. Its result is
                // not read here, and the form is disposed either way.
                if (count > 0)
                {
                    msFrm.ShowDialog();
                }
                msFrm.Dispose();
                msFrm = null;
            }
            catch (Exception ex)
            {
                // Any exception during setup or display is logged and swallowed, so callers see a
                // normal return.
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Table-mode batch editor over entities the caller already holds, keyed by column. It
        /// passes the parsed ParameterList rather than the JSON string, and always preselects the
        /// first entry.
        /// </summary>
        public void ModifyBlockParam(uint chartId, Dictionary<int, IndicatorEntity> indDict, BrowserType browserType)
        {
            try
            {
                ParamsSettingFrmNew msFrm = new ParamsSettingFrmNew(chartId, ParamIn.Table);
                msFrm.IsShowReleaseDate = browserType == BrowserType.INDEX;
                int count = 0;
                foreach (var key in indDict.Keys)
                {
                    IndicatorEntity indicatorEntity = indDict[key];
                    // Entities without visible parameters are left out of the form and are not
                    // stored here.
                    if (!IsShowParamUi(indicatorEntity)) continue;
                    List<ParamterObject> lstObj = indicatorEntity.ParameterList;
                    UnitCodeItem unitCodeItem = InitDataParaUnit(indicatorEntity);
                    msFrm.InsertParamNew("", lstObj, unitCodeItem, indicatorEntity.CategoryName, key, indicatorEntity.CustomerId, indicatorEntity.LocationInfo, indicatorEntity, null);
                    count++;
                }
                // StartLoad runs even when nothing was inserted; only SelectDefault and the dialog
                // depend on count.
                msFrm.StartLoad(true);
                if (count > 0)
                {
                    msFrm.SelectDefault(0);
                    msFrm.ShowDialog();
                    msFrm.Dispose();
                }
                else
                {
                    msFrm.Dispose();
                }
            }
            catch (Exception ex)
            {
                // A null indDict or a failing entity ends up here: the error is logged and nothing
                // is rethrown.
                CalveTor.Global.LogUtility.LogTableMessage("修改参数：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 批量修改参数
        /// </summary>
        /// <param name="indicatorIdList">批量指标列表</param>
        /// <param name="isBatchInsertIndicator">是否批量插入指标</param>
        public void ModifyMutiParamete(uint chartId, List<IndicatorEntity> indicatorIdList, bool isBatchInsertIndicator, BrowserType browserType)
        {
            // Tree-mode batch editor for a plain list of entities, all inserted at column -1.
            // Entities without visible parameters are set aside in removeList instead of being
            // shown.
            try
            {


                List<IndicatorEntity> removeList = new List<IndicatorEntity>();
                ParamsSettingFrmNew msFrm = new ParamsSettingFrmNew(chartId, ParamIn.Tree);
                msFrm.IsShowReleaseDate = browserType == BrowserType.INDEX;
                int count = 0;
                foreach (IndicatorEntity indicatorEntity in indicatorIdList)
                {
                    if (!IsShowParamUi(indicatorEntity))
                    {
                        removeList.Add(indicatorEntity);
                        continue;
                    }
                    UnitCodeItem unitCodeItem = InitDataParaUnit(indicatorEntity);
                    // Each entity is inserted with -1 for both the key and the column, and with
                    // its CustomerId.
                    msFrm.InsertParamNew(-1, indicatorEntity.Parameters, unitCodeItem, indicatorEntity.CategoryName, -1, indicatorEntity.CustomerId, indicatorEntity.LocationInfo, indicatorEntity, null);
                    count++;
                }

                // When none of the entities has visible parameters there is nothing to show.
                // During batch insertion each entity is still refreshed from the cache and stored
                // at column -1, so the insertion completes without a dialog.
                if (count <= 0)
                {
                    if (isBatchInsertIndicator)
                    {
                        foreach (IndicatorEntity item in indicatorIdList)
                        {
                            UpdateIndicatorEntityFromCache(item);
                            DataCore.CreateInstance().SetCustomerIndicatorEntity(item, -1, chartId);
                        }
                    }
                    return;
                }
                // The batch-edit flag is set before StartLoad.
                msFrm.IsMuitBatchEdit = true;
                msFrm.StartLoad(true);
                msFrm.SelectDefault(0);
                if (msFrm.ShowDialog() == DialogResult.OK)
                {

                    // On OK, the entities that had no visible parameters are refreshed and stored
                    // here. UpdateIndicatorEntityFromCache runs on every entity, but only those
                    // for which IsShowParamUi is false are stored by this loop.
                    if (removeList.Count > 0)
                    {
                        foreach (IndicatorEntity item in indicatorIdList)
                        {
                            UpdateIndicatorEntityFromCache(item);
                            if (!IsShowParamUi(item))
                                DataCore.CreateInstance().SetCustomerIndicatorEntity(item, -1, chartId);
                        }
                    }

                }
                msFrm.Dispose();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown; removeList and the form go out of scope
                // with the method.
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：修改参数：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 根据指标实体初始化单位
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public UnitCodeItem InitDataParaUnit(IndicatorEntity indicator)
        {
            // Copies the unit fields of a non-null entity into a new UnitCodeItem. The null guard
            // used by the other methods is absent here, so a null indicator throws on the next
            // line.
            UnitCodeItem unitCodeItem = new UnitCodeItem();
            unitCodeItem.OriginalUnitCode = indicator.OriginalUnitCode;
            unitCodeItem.ShowUnitCode = indicator.ShowUnitCode;
            try
            {
                // A non-numeric coefficient string throws inside the try; it is logged and
                // UnitCoefficient keeps the UnitCodeItem default.
                unitCodeItem.UnitCoefficient = Convert.ToInt32(indicator.UnitCOEfficient);
            }
            catch (Exception ex)
            {
                LogUtility.LogMessage(ex.Message);
            }
            unitCodeItem.UnitName = indicator.UnitName;
            unitCodeItem.UnitRelationDesc = indicator.UnitRelationDesc;
            unitCodeItem.UnitRelationName = indicator.UnitRelationName;
            unitCodeItem.UnitType = indicator.UnitType;
            return unitCodeItem;
        }

        #endregion

        /// <summary>
        /// 获取单位
        /// </summary>
        /// <param name="indicatorId"></param>
        /// <returns></returns>
        public List<UnitNameValue> GetUnitItemList(int indicatorId)
        {
            // Returns null when the indicator or its parameters are missing, an empty list when no
            // unit parameter matches a known unit code, and otherwise the units of the first
            // matching code.
            IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, false);
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return null;
            foreach (ParamterObject paramOj in indicator.ParameterList)
            {
                if (paramOj.Type == "261")
                {
                    // The code is the text before the first colon. For example, "ABC:x" gives
                    // "ABC".
                    int pos = paramOj.DefaultValue.ToString().IndexOf(':');
                    if (pos == -1)
                    {
                        // A unit value without a colon is replaced in place with the fallback
                        // "101:元", and pos 3 then takes "101" as the code.
                        paramOj.DefaultValue = "101:元";
                        pos = 3;
                    }
                    string code = paramOj.DefaultValue.ToString().Substring(0, pos);
                    // A 261 parameter whose code is not among UnitDataHandle.UnitItems does not
                    // end the scan; later 261 parameters are still tried.
                    foreach (UnitItem item in UnitDataHandle.UnitItems)
                    {
                        if (item.Code == code)
                        {
                            return item.Units;
                        }
                    }
                }
            }

            return new List<UnitNameValue>();
        }
        /// <summary>
        /// 获取财报类型的参数为"报告日期"
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public string GetReportDate(IndicatorEntity indicator)
        {
            // Returns null for a missing indicator or parameter list, "" when no parameter has one
            // of the listed types, and otherwise a date-type default as a string.
            string reportDate = "";
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return null;
            // 时点数据(报告期 取指标默认参数中的会计年度
            foreach (ParamterObject paramOj in indicator.ParameterList)
            {
                switch (paramOj.Type)
                {
                    case "121": //会计年度
                    case "119": //会计期间
                    case "101": //按报告期
                    case "100": //区间统计
                    case "285": //区间统计(字段)
                    case "102": //经营期间
                    case "606": //预测会计年度
                        // The break leaves only the switch, so the loop continues and the last
                        // matching parameter wins. With a 121 parameter followed by a 102
                        // parameter, the 102 value is returned.
                        reportDate = paramOj.DefaultValue == null ? "" : paramOj.DefaultValue.ToString();
                        break;
                    default:
                        continue;
                }
            }
            return reportDate;
        }

        ///  <summary>
        /// 获取区间统计或经营起始期对应的参数对象
        /// </summary>
        /// <param name="indicator"></param>
        /// <returns></returns>
        public ParamterObject GetStartDateForSelectedStock(IndicatorEntity indicator, bool isStartDate)
        {
            // Returns the first matching parameter object itself, so changes to it write through
            // to the indicator's list. Null means none was found.
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return null;
            foreach (ParamterObject paramOj in indicator.ParameterList)
            {
                if (isStartDate)
                {//经营起始期
                    if (paramOj.Type == "102") return paramOj;
                }
                else
                {//区间统计起始期
                    // The non-start case accepts 272 as well, which GetReportDate does not list.
                    if (paramOj.Type == "121" || paramOj.Type == "119" || paramOj.Type == "272" || paramOj.Type == "101" || paramOj.Type == "100" || paramOj.Type == "285")
                        return paramOj;
                }
            }
            return null;
        }
        /// <summary>
        /// Finds the first parameter whose Type is in the trade-date code list and reports that
        /// type. paramType is "" when none is found.
        /// </summary>
        public bool IndicatorHasTradeDate(IndicatorEntity indicator, out string paramType)
        {
            bool flag = false;
            paramType = "";
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return flag;
            foreach (ParamterObject paramOne in indicator.ParameterList)
            {
                // Uses the cached code list, so its membership decides the answer here and in
                // IndicatorHasTradeDateAndLastest.
                if (!GetNewTradeDateTypeCode().Contains(paramOne.Type)) continue;
                flag = true;
                paramType = paramOne.Type;
                break;
            }
            return flag;
        }
        /// <summary>
        /// True when any parameter has type 535, false for a null indicator or empty list.
        /// </summary>
        public bool IsHas535Ind(IndicatorEntity indicator)
        {
            bool flag = false;
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return flag;
            foreach (ParamterObject paramOne in indicator.ParameterList)
            {
                if (paramOne.Type != "535") continue;
                flag = true;
                break;
            }
            return flag;
        }
        /// <summary>
        /// Same check as IsHas535Ind, for type 544.
        /// </summary>
        public bool IsHas544Ind(IndicatorEntity indicator)
        {
            bool flag = false;
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return flag;
            foreach (ParamterObject paramOne in indicator.ParameterList)
            {
                if (paramOne.Type != "544") continue;
                flag = true;
                break;
            }
            return flag;
        }
        /// <summary>
        /// 判断参数是否包含财报类型、是否包含最近交易日
        /// </summary>
        /// <param name="indicator"></param>
        /// <param name="paramType"></param>
        /// <returns></returns>
        public bool IndicatorHasTradeDateAndLastest(IndicatorEntity indicator, out string paramType)
        {
            // Only the first trade-date parameter is examined. paramType is set to its type even
            // when the result is false.
            bool flag = false;
            paramType = "";
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return flag;
            foreach (ParamterObject paramOne in indicator.ParameterList)
            {
                if (!GetNewTradeDateTypeCode().Contains(paramOne.Type)) continue;
                // True only when that parameter's value is exactly the text GetLatestDay. For
                // example, a 260 parameter with a date value returns false with paramType "260".
                if (paramOne.DefaultValue != null && paramOne.DefaultValue.ToString() == "GetLatestDay") flag = true;
                paramType = paramOne.Type;
                break;
            }
            return flag;
        }
        /// <summary>
        /// 获取最近交易日参数包含的参数名称
        /// </summary>
        /// <param name="indicator"></param>
        public void HasLastestTypeCode(IndicatorEntity indicator)
        {
            // Adds to TypeCodeList without clearing it, so repeated calls collect the union over
            // all indicators seen until the list is reset or Dispose runs.
            if (TypeCodeList == null) TypeCodeList = new List<string>(0);
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return;
            try
            {
                // Each of the five codes is added at most once, no matter how many parameters
                // carry it.
                foreach (ParamterObject paramOne in indicator.ParameterList)
                {
                    if (!TypeCodeList.Contains("260") && paramOne.Type == "260")
                        TypeCodeList.Add("260");
                    if (!TypeCodeList.Contains("121") && paramOne.Type == "121")
                        TypeCodeList.Add("121");
                    if (!TypeCodeList.Contains("284") && paramOne.Type == "284")
                        TypeCodeList.Add("284");
                    if (!TypeCodeList.Contains("535") && paramOne.Type == "535")
                        TypeCodeList.Add("535");
                    if (!TypeCodeList.Contains("544") && paramOne.Type == "544")
                        TypeCodeList.Add("544");
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Built once and then shared: the same list instance is returned on every call, so a
        /// caller that modifies it changes later trade-date checks.
        /// </summary>
        public List<string> GetNewTradeDateTypeCode()
        {
            if (newTradeDateTypeCode == null) newTradeDateTypeCode = new List<string>() { "260", "121", "284", "535", "544" };
            return newTradeDateTypeCode;
        }
        /// <summary>
        /// Rewrites date and unit defaults in place on the indicator's parameters, re-serializes
        /// only if something changed, and then asks DataCore for the matching customer id. Returns
        /// 0 when there are no parameters.
        /// </summary>
        public int GetNewIndicatorId(IndicatorEntity indicator, string startReportDate, string endReportDate, string unitName = "")
        {
            int indicatorId = 0;
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return indicatorId;
            List<ParamterObject> lstObj = indicator.ParameterList;
            bool isChange = false;
            foreach (ParamterObject paramOj in lstObj)
            {
                switch (paramOj.Type)
                {
                    case "121": //会计年度
                    case "119": //会计期间
                    case "101": //按报告期
                    case "100": //区间统计
                    case "285": //区间统计(字段)
                    case "606": //预测会计年度
                        if (!string.IsNullOrEmpty(startReportDate))
                        {
                            // The DateTime.Now starting value is overwritten by TryParse; a string
                            // that does not parse leaves the parameter unchanged.
                            DateTime dt = DateTime.Now;
                            if (DateTime.TryParse(startReportDate, out dt))
                            {
                                // The parsed date is stored as yyyy-MM-dd, so "2020/3/5" would
                                // become "2020-03-05" if the current culture accepts that form.
                                paramOj.DefaultValue = dt.ToString("yyyy-MM-dd");
                                isChange = true;
                            }
                        }
                        break;
                    case "102": //经营期间
                        if (!string.IsNullOrEmpty(endReportDate))
                        {
                            DateTime dt = DateTime.Now;
                            if (DateTime.TryParse(endReportDate, out dt))
                            {
                                paramOj.DefaultValue = dt.ToString("yyyy-MM-dd");
                                isChange = true;
                            }
                        }
                        break;
                    case "261"://单位
                        if (!string.IsNullOrEmpty(unitName))
                        {
                            // A unit value with no colon, or with a colon at position 0, is left
                            // alone.
                            int pos = paramOj.DefaultValue.ToString().IndexOf(':');
                            if (pos <= 0)
                            {
                                break;
                            }
                            string[] arr = paramOj.DefaultValue.ToString().Split(':');
                            // Only values with exactly three colon-separated parts are changed.
                            // The third part becomes unitName, so "a:b:c" with "u" gives "a:b:u".
                            if (arr.Length != 3)
                            {
                                break;
                            }
                            arr[2] = unitName;
                            paramOj.DefaultValue = string.Join(":", arr);
                            isChange = true;
                        }
                        break;
                    default:
                        continue;
                }
            }
            if (isChange)
            {
                indicator.Parameters = EmCore.JSONHelper.SerializeObject(lstObj);
            }

            // The id is looked up even when nothing changed, so it can serve as a plain lookup of
            // the current parameters.
            indicatorId = DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);
            return indicatorId;
        }
        /// <summary>
        /// Loads the entity with false as the second argument, the same as the other read-only
        /// lookups here. A missing entity makes the next overload return 0.
        /// </summary>
        public int GetNewIndicatorId(int indicatorId, string unitName)
        {
            IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, false);
            return GetNewIndicatorId(indicator, unitName);


        }
        /// <summary>
        /// Unit-only form of GetNewIndicatorId: the continue statements skip non-unit parameters
        /// and unusable unit values, so the split below runs only for 261 values that contain a
        /// colon after the first character.
        /// </summary>
        public int GetNewIndicatorId(IndicatorEntity indicator, string unitName)
        {
            int indicatorId = 0;
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return indicatorId;
            List<ParamterObject> lstObj = indicator.ParameterList;
            bool isChange = false;
            foreach (ParamterObject paramOj in lstObj)
            {
                switch (paramOj.Type)
                {
                    case "261"://单位
                        if (string.IsNullOrEmpty(unitName))
                        {
                            continue;
                        }
                        int pos = paramOj.DefaultValue.ToString().IndexOf(':');
                        if (pos <= 0)
                        {
                            continue;
                        }
                        break;
                    default:
                        continue;
                }
                string[] arr = paramOj.DefaultValue.ToString().Split(':');
                // Same three-part rule as above: values such as "a:b" or "a:b:c:d" are not
                // changed.
                if (arr.Length != 3)
                {
                    continue;
                }
                arr[2] = unitName;
                paramOj.DefaultValue = string.Join(":", arr);
                isChange = true;
            }
            if (isChange)
            {
                indicator.Parameters = EmCore.JSONHelper.SerializeObject(lstObj);
            }

            // Returns DataCore's id for the possibly updated entity, or 0 from the guard above.
            indicatorId = DataCore.CreateInstance().GetIndicatorCusotmerId(indicator);
            return indicatorId;
        }
        /// <summary>
        /// 修改单位
        /// </summary>
        /// <param name="indicatorId"></param>
        /// <param name="unitName"></param>
        public void ModifyUnit(int indicatorId, string unitName, uint chartId, int colNumber)
        {
            // Unlike the lookups above, the entity is fetched with true as the second argument
            // before it is changed and stored.
            IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, true);
            if (indicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return;
            List<ParamterObject> lstObj = indicator.ParameterList;

            foreach (ParamterObject paramOj in lstObj)
            {
                // Every unit parameter that matches the three-part rule is rewritten, not only the
                // first.
                if (paramOj.Type != "261") continue;
                int pos = paramOj.DefaultValue.ToString().IndexOf(':');
                if (pos <= 0)
                {
                    continue;
                }
                string[] arr = paramOj.DefaultValue.ToString().Split(':');
                if (arr.Length != 3)
                {
                    continue;
                }
                arr[2] = unitName;
                paramOj.DefaultValue = string.Join(":", arr);
            }
            // Parameters is re-serialized and stored even when no unit value was changed.
            indicator.Parameters = EmCore.JSONHelper.SerializeObject(lstObj);
            // For a custom indicator the new values are pushed down into its child indicators
            // before the entity is stored.
            if (indicator.CustomIndicator != null) Intance.EditCustomerIndicatorParamter(indicator);
            DataCore.CreateInstance().SetCustomerIndicatorEntity(indicator, colNumber, chartId);
        }

        /// <summary>
        /// 根据类型获取相关参数一些属性信息
        /// </summary>
        /// <param name="paramterType"></param>
        /// <returns></returns>
        public ParameterType GetParamterDataType(string paramterType)
        {
            // A new helper is made per call; the result is whatever the helper returns for this
            // type string.
            ParameterTypeHelper pth = new ParameterTypeHelper();
            ParameterType pt = pth.GetParameterTypeXmlByTpye(paramterType);
            return pt;
        }
        /// <summary>
        /// 获取当前参数财报类型下拉实体
        /// </summary>
        /// <param name="paramterType"></param>
        /// <returns></returns>
        public List<DropDownItem> GetParamterDataTypeItems(string paramterType)
        {
            // Same lookup as GetParamterDataType, turned into drop-down entries.
            ParameterTypeHelper pth = new ParameterTypeHelper();
            ParameterType pt = pth.GetParameterTypeXmlByTpye(paramterType);
            List<DropDownItem> dropDown = GetXmlReportType(pt);
            return dropDown;
        }
        private List<DropDownItem> GetXmlReportType(ParameterType ptx)
        {
            // A null type gives null, while a type whose CUSTOMVALUE holds no entries gives an
            // empty list. Callers must handle both.
            if (ptx == null) return null;
            List<NameValue> lstOgj = EmCore.JSONHelper.DeserializeObject<List<NameValue>>(ptx.CUSTOMVALUE);
            List<DropDownItem> lstNew = new List<DropDownItem>();
            if (lstOgj != null && lstOgj.Count > 0)
            {
                for (int i = 0; i < lstOgj.Count; i++)
                {
                    DropDownItem ddItem = new DropDownItem();
                    ddItem.Name = lstOgj[i].Name;
                    ddItem.Value = lstOgj[i].Value;
                    // Every entry gets the type's DATATYE as its ValueType, so all items in one
                    // list share a value type.
                    ddItem.ValueType = ptx.DATATYE;
                    lstNew.Add(ddItem);
                }
            }
            return lstNew;
        }

        /// <summary>
        /// 指标维护
        /// </summary>
        /// <param name="indicatorCodeList"></param>
        /// <param name="indicatorCategory"></param>
        public void IndicatorManager(List<string> indicatorCodeList, EnumIndicatorCategory indicatorCategory)
        {
        }


        /// <summary>
        /// Shows the indicator management form modally; any exception is logged and the method
        /// returns normally.
        /// </summary>
        public void IndicatorM(BrowserType browserType, List<string> indicatorNoList, CalveTor.UI.Module.Analysis.Tree.TreeNode treeNode = null, Control pcontrol = null)
        {
            try
            {
                IndManageForm indFrm = new IndManageForm(browserType, indicatorNoList, treeNode);
                indFrm.ShowDialog();
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("指标管理：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Has the helper load the parameter type XML; a load failure is logged and not rethrown.
        /// </summary>
        public void IniParamter()
        {
            try
            {
                CalveTor.Data.DataCore.Parameter.Util.ParameterTypeHelper pth = new ParameterTypeHelper();
                pth.GetParameterTypeXml();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("初始化参数数据：" + ex.Message + Environment.NewLine + ex.StackTrace);
            }
        }

        /// <summary>
        /// 修改自定义指标参数
        /// </summary>
        /// <param name="indicator"></param>
        public void EditCustomerIndicatorParamter(IndicatorEntity indicator)
        {
            // Copies the parent's parameter values down to each child indicator. A child parameter
            // takes the value of the first parent parameter with the same Type whose IndicatorNo
            // contains the child's NO anywhere in the string. The indicator itself must be
            // non-null.
            if (indicator.CustomIndicator == null || indicator.ParameterList == null || indicator.ParameterList.Count == 0) return;
            List<ParamterObject> lstObj = indicator.ParameterList;
            foreach (IndicatorEntity indEntity in indicator.CustomIndicator.IndicatorList)
            {
                // Children without parameters are skipped and keep their CustomerId.
                if (indEntity.ParameterList == null || indEntity.ParameterList.Count == 0) continue;
                List<ParamterObject> lstObj1 = indEntity.ParameterList;

                foreach (ParamterObject paramOj in lstObj1)
                {
                    foreach (ParamterObject paramOj1 in lstObj)
                    {
                        // Child parameters with no matching parent parameter keep their own value.
                        if (paramOj.Type != paramOj1.Type || !paramOj1.IndicatorNo.Contains(indEntity.NO)) continue;
                        paramOj.DefaultValue = paramOj1.DefaultValue;
                        break;
                    }
                }
                // Each child is re-serialized and its CustomerId recomputed from the new values,
                // in that order, so the id reflects the copied defaults.
                indEntity.Parameters = EmCore.JSONHelper.SerializeObject(lstObj1);
                indEntity.CustomerId = DataCore.CreateInstance().GetIndicatorCusotmerId(indEntity);
            }
        }

        //修改指标对应的币种
        public bool SetIndicatorMoeny(IndicatorEntity indicator, string moneyType)
        {
            // Sets the value of the first type 453 parameter and reports whether one existed.
            // Parameters is not re-serialized here, so the caller must do that before storing the
            // entity.
            bool flag = false;
            if (indicator.ParameterList == null || indicator.ParameterList.Count == 0) return flag;
            foreach (ParamterObject paramOj in indicator.ParameterList)
            {
                if (paramOj.Type != "453") continue;//只能有一个币种参数的
                paramOj.DefaultValue = moneyType;
                flag = true;
                break;
            }
            return flag;
        }

        //获取显示的参数列表
        public string GetShowParam(int indicatorId)
        {
            // An unknown id gives "" rather than a header with empty brackets.
            IndicatorEntity indicator = DataCore.CreateInstance().GetIndicatorEntityByCustomerId(indicatorId, false);
            if (indicator == null) return "";
            List<string> paramList = indicator.GetParamList();
            return GetShowParam(indicator.CategoryName, paramList);

        }

        /// <summary>
        /// 返回指标固定显示为 中文名称（参数 中文描述：值；参数 中文描述：值）
        /// </summary>
        /// <param name="header"></param>
        /// <param name="pList"></param>
        /// <returns></returns>
        public string GetShowParam(string header, List<string> pList)
        {
            // Builds "header(part;part)" from items of the form "[x]text": the text between the
            // first and second "]" is kept. For example, "H" with ["H", "[a]x:1", "[b]y:2"] gives
            // "H(x:1;y:2)".
            string text = header + "(";
            foreach (string paramOne in pList)
            {
                // Items equal to the header, or without any "]", contribute nothing.
                if (paramOne == header || !paramOne.Contains("]")) continue;
                string[] lst = paramOne.Split(']');
                text += lst[1] + ";";

            }
            // The trailing separator is dropped. When no item contributed, the bare "(" is removed
            // as well and the result is just the header, without a closing bracket.
            if (text.EndsWith(";")) text = text.Substring(0, text.Length - 1);
            if (text.EndsWith("(")) text = text.Substring(0, text.Length - 1);
            else text += ")";
            return text;
        }

        #endregion

        /// <summary>
        /// 释放参数设置相关资源
        /// </summary>
        public void Dispose()
        {
            // Clears the event's subscribers, the current indicator and the collected type codes,
            // then nulls the static field so the next Intance read builds a new instance. A caller
            // that still holds this object keeps using the cleared one.
            try
            {
                ParamFrmClosed = null;
                CurIndicator = null;
                if (TypeCodeList != null)
                {
                    TypeCodeList.Clear();
                    TypeCodeList.TrimExcess();
                    TypeCodeList = null;
                }
                intance = null;
            }
            catch (Exception ex)
            {
                CalveTor.Global.LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }
    }

}
