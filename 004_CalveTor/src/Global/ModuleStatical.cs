/*
 * Records usage-tracking events for the option calculator panels and the various data browsers,
 * through one shared instance that is created on first use. The public methods turn a calculator
 * panel type, or a browser type plus an event type, into numeric codes and display labels. They
 * pass these to BuringPoint, which fills an EmAppBase.BuriedPointEntity with the current user ID
 * and hands it to EmHost.PublicInterfaceForModel.RecordBuriedPointLog. Browser types are first
 * mapped to OptionCalcModuleType, and unmapped ones become None, which the browser overloads use
 * to decide whether to record. Any exception while recording is logged and swallowed, so callers
 * never receive it.
 */
using System;
using CalveTor.Data.Define;
using CalveTor.UI.Module.Analysis.Tree;
using EmHost;

namespace CalveTor.Global
{
    /// <summary>
    /// Holds no state besides the singleton reference, and every call builds a fresh entity, so the
    /// public methods may be called in any order and as often as needed.
    /// </summary>
    public class ModuleStatical
    {
        /// <summary>
        /// Set on the first read of Instance and kept for the rest of the process; nothing in this
        /// class clears it.
        /// </summary>
        private static ModuleStatical instance;

        /// <summary>
        /// Private so that Instance is the only way to obtain an object.
        /// </summary>
        private ModuleStatical()
        { }

        public static ModuleStatical Instance
        {
            get
            {
                // The ?? assignment creates the object on the first read and returns that same
                // object on every later read.
                return instance ?? (instance = new ModuleStatical());
            }
        }

        /// <summary>
        /// 购买界面埋点
        /// </summary>
        /// <param name="optionCalcModuleType"></param>
        public void OptionCalcBuringPoint(OptionCalcModuleType optionCalcModuleType, string objectId = null)
        {
            // The source label is empty for the calculator itself and its profit and risk views.
            // For every other type, such as Save or CalcButton, it is "计算面板", the same text
            // GetModuleName returns for ParamSet.
            string mSource = (optionCalcModuleType == OptionCalcModuleType.OptionCalc ||
            optionCalcModuleType == OptionCalcModuleType.Profit ||
            optionCalcModuleType == OptionCalcModuleType.Risk) ?
                string.Empty : "计算面板";

            // Unlike the browser overloads, the event code is the fixed "1" and the event time is
            // empty. mType is the enum's underlying integer in plain decimal, so a member whose
            // value is 12 is sent as "12". objectId is passed through unchanged and stays null
            // when omitted.
            BuringPoint("1", string.Empty, mSource, ((int)optionCalcModuleType).ToString("D"), GetModuleName(optionCalcModuleType), string.Empty, string.Empty, objectId);
        }

        /// <summary>
        /// 浏览器埋点 --无指标相关的
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="moduleEventType"></param>
        public void BrowserPoint(BrowserType browserType, ModuleEventType moduleEventType)
        {
            // Unmapped browser types come back as None; for example BrowserType.None gives
            // OptionCalcModuleType.None.
            OptionCalcModuleType optionCalcModuleType = BrowserTypeToOptionCalcModuleType(browserType);
            // Records nothing for None. The event's integer code goes in as the event name, its
            // text label as the module source, and the module ID, column and object fields stay
            // empty. The "/" and ":" in the time format are custom-format separators, so they are
            // replaced by the current culture's date and time separators.
            if (optionCalcModuleType != OptionCalcModuleType.None)
                BuringPoint(((int)moduleEventType).ToString("D"), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), GetModuleEventName(moduleEventType), ((int)optionCalcModuleType).ToString("D"), GetModuleName(optionCalcModuleType), "", "", "");
        }

        /// <summary>
        /// 浏览器埋点 --有指标相关的
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="moduleEventType"></param>
        /// <param name="indicatorEntity"></param>
        public void BrowserPoint(BrowserType browserType, ModuleEventType moduleEventType, IndicatorEntity indicatorEntity)
        {
            // Null indicators and those with CustomIndicator set are skipped, so only built-in
            // indicators are tracked. For the rest, CategoryName fills the column field and
            // IndicatorCode fills the object field.
            if (indicatorEntity == null || indicatorEntity.CustomIndicator != null)
                return;
            OptionCalcModuleType optionCalcModuleType = BrowserTypeToOptionCalcModuleType(browserType);
            if (browserType != BrowserType.None)
                BuringPoint(((int)moduleEventType).ToString("D"), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), GetModuleEventName(moduleEventType), ((int)optionCalcModuleType).ToString("D"), GetModuleName(optionCalcModuleType), "", indicatorEntity.CategoryName, indicatorEntity.IndicatorCode);
        }

        /// <summary>
        /// 浏览器埋点 --基金、券商资管、私募、银行理财、信托、保险产品
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="moduleEventType"></param>
        /// <param name="treeNode"></param>
        public void BrowserPoint(BrowserType browserType, ModuleEventType moduleEventType, TreeNode treeNode)
        {
            // A null node is skipped; otherwise the node's Text goes into the column field and its
            // Id into the object field.
            if (treeNode == null)
                return;
            OptionCalcModuleType optionCalcModuleType = BrowserTypeToOptionCalcModuleType(browserType);
            if (optionCalcModuleType != OptionCalcModuleType.None)
                BuringPoint(((int)moduleEventType).ToString("D"), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), GetModuleEventName(moduleEventType), ((int)optionCalcModuleType).ToString("D"), GetModuleName(optionCalcModuleType), "", treeNode.Text, treeNode.Id);
        }

        /// <summary>
        /// 浏览器埋点 --指数
        /// </summary>
        /// <param name="browserType"></param>
        /// <param name="moduleEventType"></param>
        /// <param name="bkDataCpy"></param>
        public void BrowserPoint(BrowserType browserType, ModuleEventType moduleEventType, BkDataCpy bkDataCpy)
        {
            // Nothing is recorded when code is null or empty. bkDataCpy itself is read without a
            // null check, so callers must pass an object.
            if (string.IsNullOrEmpty(bkDataCpy.code))
                return;
            OptionCalcModuleType optionCalcModuleType = OptionCalcModuleType.None;
            // This local switch replaces BrowserTypeToOptionCalcModuleType, so only INDEX is
            // recorded here. Other browser types stay None even if the general mapping would
            // accept them.
            switch(browserType)
            {
                    case  BrowserType.INDEX:
                    optionCalcModuleType  =OptionCalcModuleType.INDEX;
                    break;
                default:
                    optionCalcModuleType  =OptionCalcModuleType.None;
                    break;
            }
            // The item's name fills the column field and its code fills the object field.
            if (optionCalcModuleType != OptionCalcModuleType.None)
                BuringPoint(((int)moduleEventType).ToString("D"), DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss"), GetModuleEventName(moduleEventType), ((int)optionCalcModuleType).ToString("D"), GetModuleName(optionCalcModuleType), "", bkDataCpy.name, bkDataCpy.code);
        }

        #region private

        /// <summary>
        /// Maps each listed browser type to the OptionCalcModuleType member of the same name; note
        /// that REITS becomes REITs. BrowserType.None and any member without a case fall to the
        /// default and return None.
        /// </summary>
        private OptionCalcModuleType BrowserTypeToOptionCalcModuleType(BrowserType browserType)
        {
            OptionCalcModuleType optionCalcModuleType = OptionCalcModuleType.None;
            switch (browserType)
            {
                case BrowserType.FUND:
                    optionCalcModuleType = OptionCalcModuleType.FUND;
                    break;
                case BrowserType.REITS:
                    optionCalcModuleType = OptionCalcModuleType.REITs;
                    break;
                case BrowserType.INDEX:
                    optionCalcModuleType = OptionCalcModuleType.INDEX;
                    break;
                case BrowserType.BOND:
                    optionCalcModuleType = OptionCalcModuleType.BOND;
                    break;
                case BrowserType.BrokerageFinancial:
                    optionCalcModuleType = OptionCalcModuleType.BrokerageFinancial;
                    break;
                case BrowserType.SunshinePrivate:
                    optionCalcModuleType = OptionCalcModuleType.SunshinePrivate;
                    break;
                case BrowserType.BankFinancial:
                    optionCalcModuleType = OptionCalcModuleType.BankFinancial;
                    break;
                case BrowserType.TrustFinancial:
                    optionCalcModuleType = OptionCalcModuleType.TrustFinancial;
                    break;
                case BrowserType.InsuranceFinancial:
                    optionCalcModuleType = OptionCalcModuleType.InsuranceFinancial;
                    break;
                case BrowserType.STOCK:
                    optionCalcModuleType = OptionCalcModuleType.STOCK;
                    break;
                case BrowserType.New3Board:
                    optionCalcModuleType = OptionCalcModuleType.New3Board;
                    break;
                case BrowserType.Broker:
                    optionCalcModuleType = OptionCalcModuleType.Broker;
                    break;
                case BrowserType.BrokerFinancialCompare:
                    optionCalcModuleType = OptionCalcModuleType.BrokerFinancialCompare;
                    break;
                case BrowserType.FinancialCompare:
                    optionCalcModuleType = OptionCalcModuleType.FinancialCompare;
                    break;
                case BrowserType.Issuer:
                    optionCalcModuleType = OptionCalcModuleType.Issuer;
                    break;
                case BrowserType.FUTURE:
                    optionCalcModuleType = OptionCalcModuleType.FUTURE;
                    break;
                case BrowserType.Option:
                    optionCalcModuleType = OptionCalcModuleType.Option;
                    break;
                case BrowserType.Block:
                    optionCalcModuleType = OptionCalcModuleType.Block;
                    break;
                case BrowserType.Combination:
                    optionCalcModuleType = OptionCalcModuleType.Combination;
                    break;
                case BrowserType.FundManager:
                    optionCalcModuleType = OptionCalcModuleType.FundManager;
                    break;
                case BrowserType.LocalDebt:
                    optionCalcModuleType = OptionCalcModuleType.LocalDebt;
                    break;
                case BrowserType.Pensions:
                    optionCalcModuleType = OptionCalcModuleType.Pensions;
                    break;
                default:
                    optionCalcModuleType = OptionCalcModuleType.None;
                    break;
            }
            return optionCalcModuleType;
        }

        /// <summary>
        /// Returns an empty string for types without a case, such as None and Pensions. Pensions
        /// can come out of the browser mapping, so its events are sent with an empty module name.
        /// </summary>
        private string GetModuleName(OptionCalcModuleType optionCalcModuleType)
        {
            string moduleName = "";
            switch (optionCalcModuleType)
            {
                case OptionCalcModuleType.OptionCalc:
                    moduleName = "期权计算器";
                    break;
                case OptionCalcModuleType.ParamSet:
                    moduleName = "计算面板";
                    break;
                case OptionCalcModuleType.Save:
                    moduleName = "保存策略弹窗-确定按钮";
                    break;
                case OptionCalcModuleType.SaveAs:
                    moduleName = "另存为策略弹窗-确定按钮";
                    break;
                case OptionCalcModuleType.CalcButton:
                    moduleName = "计算按钮";
                    break;
                case OptionCalcModuleType.SelectOption:
                    moduleName = "选择交易所期权按钮";
                    break;
                case OptionCalcModuleType.AddOption:
                    moduleName = "添加期权按钮";
                    break;
                case OptionCalcModuleType.Profit:
                    moduleName = "损益分析";
                    break;
                case OptionCalcModuleType.Risk:
                    moduleName = "风险分析";
                    break;
                case OptionCalcModuleType.BOND:
                    moduleName = "债券数据浏览器";
                    break;
                case OptionCalcModuleType.Issuer:
                    moduleName = "发行人数据浏览器";
                    break;
                case OptionCalcModuleType.INDEX:
                    moduleName = "指数数据浏览器";
                    break;
                case OptionCalcModuleType.FUND:
                    moduleName = "基金数据浏览器";
                    break;
                case OptionCalcModuleType.BrokerageFinancial:
                    moduleName = "券商资管数据浏览器";
                    break;
                case OptionCalcModuleType.SunshinePrivate:
                    moduleName = "私募数据浏览器";
                    break;
                case OptionCalcModuleType.BankFinancial:
                    moduleName = "银行理财数据浏览器";
                    break;
                case OptionCalcModuleType.TrustFinancial:
                    moduleName = "信托数据浏览器";
                    break;
                case OptionCalcModuleType.InsuranceFinancial:
                    moduleName = "保险数据浏览器";
                    break;
                case OptionCalcModuleType.STOCK:
                    moduleName = "股票数据浏览器";
                    break;
                case OptionCalcModuleType.New3Board:
                    moduleName = "新三板数据浏览器";
                    break;
                case OptionCalcModuleType.Broker:
                    moduleName = "券商数据浏览器";
                    break;
                case OptionCalcModuleType.BrokerFinancialCompare:
                    moduleName = "券商财务纵比";
                    break;
                case OptionCalcModuleType.FinancialCompare:
                    moduleName = "新版财务纵比";
                    break;
                case OptionCalcModuleType.Block:
                    moduleName = "板块数据浏览器";
                    break;
                case OptionCalcModuleType.Option:
                    moduleName = "期权数据浏览器";
                    break;
                case OptionCalcModuleType.Combination:
                    moduleName = "组合数据浏览器";
                    break;
                case OptionCalcModuleType.FUTURE:
                    moduleName = "期货数据浏览器";
                    break;
                case OptionCalcModuleType.FundManager:
                    moduleName = "基金经理数据浏览器";
                    break;
                case OptionCalcModuleType.LocalDebt:
                    moduleName = "地方债务数据浏览器";
                    break;
            }
            return moduleName;
        }

        /// <summary>
        /// The eight arguments are copied one-to-one onto the entity in the order shown. Every
        /// caller in this class passes an empty module ID.
        /// </summary>
        private void BuringPoint(string eventName, string eventTime, string mSource, string mType, string mName,
            string mId, string columnId, string objectId)
        {
            try
            {
                var _model = new EmAppBase.BuriedPointEntity();
                // The user ID is read on each call rather than cached, so each event carries
                // whatever ID Authentication reports at that moment.
                _model.UserID = EmAppBase.Authentication.UserID;
                _model.EventName = eventName;
                _model.EventTime = eventTime;
                _model.ModuleSource = mSource;
                _model.ModuleType = mType;
                _model.ModuleName = mName;
                _model.ModuleId = mId;
                _model.ColumnId = columnId;
                _model.ObjectId = objectId;

                EmHost.PublicInterfaceForModel.RecordBuriedPointLog(_model);
            }
            catch (Exception exp)
            {
                // Any exception from building or sending the entity is caught and only logged with
                // its message and stack trace, so a tracking failure never reaches the UI action
                // that triggered it.
                LogUtility.LogTableMessage("数据中心：" + exp.Message + exp.StackTrace);
            }

        }

        /// <summary>
        /// Returns the text label for the event type, or an empty string for any event type without
        /// a case.
        /// </summary>
        private string GetModuleEventName(ModuleEventType moduleEventType)
        {
            string moduleEventName = "";
            switch (moduleEventType)
            {
                case ModuleEventType.Click:
                    moduleEventName = "打开(点击)";
                    break;
                case ModuleEventType.Down:
                    moduleEventName = "下载";
                    break;
                case ModuleEventType.Share:
                    moduleEventName = "分享";
                    break;
                case ModuleEventType.Comment:
                    moduleEventName = "评论";
                    break;
                case ModuleEventType.Export:
                    moduleEventName = "导出";
                    break;
                case ModuleEventType.Search:
                    moduleEventName = "搜索";
                    break;
                case ModuleEventType.Subscribe:
                    moduleEventName = "订阅";
                    break;
                case ModuleEventType.Collect:
                    moduleEventName = "收藏";
                    break;
                case ModuleEventType.Add:
                    moduleEventName = "添加";
                    break;
                case ModuleEventType.ExtraData:
                    moduleEventName = "提取数据";
                    break;
                case ModuleEventType.EditParamter:
                    moduleEventName = "修改参数";
                    break;
                case ModuleEventType.ConditionStock:
                    moduleEventName = "条件选股";
                    break;
                case ModuleEventType.ClearConditionStock:
                    moduleEventName = "清空条件";
                    break;
                case ModuleEventType.IndicatorCalculation:
                    moduleEventName = "指标计算";
                    break;
                case ModuleEventType.IndicatorManager:
                    moduleEventName = "指标管理";
                    break;
                case ModuleEventType.IndicatorSort:
                    moduleEventName = "指标调序";
                    break;
                case ModuleEventType.DataStatistics:
                    moduleEventName = "数据统计";
                    break;
                case ModuleEventType.DataGroupNumStatistics:
                    moduleEventName = "数值分组统计";
                    break;
                case ModuleEventType.DataGroupStringStatistics:
                    moduleEventName = "文本分组统计";
                    break;
                case ModuleEventType.DataGroupDateStatistics:
                    moduleEventName = "日期分组统计";
                    break;
                case ModuleEventType.ShowShape:
                    moduleEventName = "显示图形";
                    break;
                case ModuleEventType.DeleteIndicator:
                    moduleEventName = "删除指标";
                    break;
                case ModuleEventType.ArrowColumnWidth:
                    moduleEventName = "收缩指标列宽";
                    break;
                case ModuleEventType.SaveTemplate:
                    moduleEventName = "保存模板";
                    break;
                case ModuleEventType.SaveBlock:
                    moduleEventName = "存为板块";
                    break;
                case ModuleEventType.TemplateAycy:
                    moduleEventName = "用户数据同步";
                    break;
                case ModuleEventType.ExcelToMain:
                    moduleEventName = "导出Excel函数";
                    break;
                case ModuleEventType.ExcelALL:
                    moduleEventName = "导出全部";
                    break;
                case ModuleEventType.ExcelSelectedRow:
                    moduleEventName = "导出选中行";
                    break;
                case ModuleEventType.HideParameter:
                    moduleEventName = "隐藏参数";
                    break;
                case ModuleEventType.DefualtParameter:
                    moduleEventName = "使用默认参数";
                    break;
                case ModuleEventType.ShowPataeterName:
                    moduleEventName = "显示参数名称";
                    break;
                case ModuleEventType.CrossMarket:
                    moduleEventName = "剔除跨市场转债";
                    break;
                case ModuleEventType.CancelCollectClick:
                    moduleEventName = "取消收藏";
                    break;
                case ModuleEventType.DeleteBlock:
                    moduleEventName = "删除板块";
                    break;
                case ModuleEventType.Load:
                    moduleEventName = "加载页面(打开模块)";
                    break;
                case ModuleEventType.ExportInTempalte:
                    moduleEventName = "导入模板";
                    break;
                case ModuleEventType.ToMarcoShape:
                    moduleEventName = "图形标签页切换";
                    break;

            }
            return moduleEventName;
        }
        #endregion
    }
}
