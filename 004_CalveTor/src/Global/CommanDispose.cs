/*
 * Keeps one shared object whose Dispose tears down the program's global state. It calls Dispose on
 * the connection manager, data cores, file transfer, template, calculation, collection, event,
 * parameter, font and colour-theme objects. It also clears and nulls the three container lists and
 * several static caches, then resets the shared instance so a later Instance call builds a fresh
 * object. All steps run in one fixed order inside a single try, so an exception stops every step
 * after it and is only logged.
 */
using System;
using System.Collections.Generic;
using CalveTor.Data.ConnectManager;
using CalveTor.Data.DataCore.Analysis;
using CalveTor.Data.DataCore;
using System.Diagnostics;

using CalveTor.Data.DataCore.Parameter.DataService;
using CalveTor.DataInterface;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.Module.Analysis.FinancialCompare;
using CalveTor.UI.Module.Analysis.OptionCalc;
using CalveTor.Data.DataCore.IndexMgr;
using CalveTor.UI.Module.BackAnalysis;
using CalveTor.Data.DataCore.Parameter.Util;
using CalveTor.UI.Module.IndexMgr;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Parameter;

namespace CalveTor.Global
{
    /// <summary>
    /// 公用资源释放类
    /// </summary>
    public class CommanDispose
    {
        #region 单例模式
        private CommanDispose() { }

        private static readonly object objIni = new object();

        private static CommanDispose instance;

        /// <summary>
        /// 静态单例模式
        /// </summary>
        /// <returns></returns>
        public static CommanDispose Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once an instance exists,
                // and the inner test stops two threads that both saw null from each creating one.
                if (instance == null)
                {
                    lock (objIni)
                    {
                        if (instance == null)
                            instance = new CommanDispose();
                    }
                }
                return instance;
            }
        }
        #endregion

        /// <summary>
        /// Public and possibly null; other code fills these lists, and Dispose only drops the
        /// references without disposing the containers they hold.
        /// </summary>
        public List<StockBrowserContainer> BrowserContainer;
        public List<FinacialCompareContainer> FinacialCoMContainer;
        public List<OptionCalcContainer> OptionCalcContainer;

        #region 释放公共资源
        /// <summary>
        /// 释放公共资源
        /// </summary>
        public void Dispose()
        {
            try
            {
                //ClientService
                ConnectManager.CreateInstance().Dispose(); //连接管理类

                //Analysis
                BondsInDataCore.CreateInstance().Dispose();
                IndicatorDataCore.Dispose();
                DataServiceHelper.Instance.Dispose();
                IndicatorTableDataCore.Dispose();

                //DataCore
                DataCore.CreateInstance().Dispose();

                //DataInterface
                DataInterface.UpDownFile.Intance.Dispose();

                if (BrowserContainer != null)
                {

                    // Clear empties the list, TrimExcess releases its backing array, and the field
                    // is then set to null, so whoever uses it next must create a new list.
                    BrowserContainer.Clear();
                    BrowserContainer.TrimExcess();
                    BrowserContainer = null;
                }

                if (FinacialCoMContainer != null)
                {
                    FinacialCoMContainer.Clear();
                    FinacialCoMContainer.TrimExcess();
                    FinacialCoMContainer = null;
                }

                if (OptionCalcContainer != null)
                {
                    OptionCalcContainer.Clear();
                    OptionCalcContainer.TrimExcess();
                    OptionCalcContainer = null;
                }

                //回测
                if (BackTestAnalysis.TableContainerDict != null)
                {
                    BackTestAnalysis.TableContainerDict.Clear();
                    BackTestAnalysis.TableContainerDict = null;
                }

                //参数化指标
                if (ParameterTypeHelper.ParamTypeList != null)
                {
                    ParameterTypeHelper.ParamTypeList.Clear();
                    ParameterTypeHelper.ParamTypeList.TrimExcess();
                    ParameterTypeHelper.ParamTypeList = null;
                }
                // Only the static references are dropped here; no Dispose is called on these two
                // objects.
                IndexDataManager.Instance = null;
                CustomerIndicatorDataHelper.Intance = null;

                //模板
                if (UserTemplate.Instance != null) UserTemplate.Instance.Dispose();

                //指标计算
                if (CalculateIndicatorManager.Instance != null) CalculateIndicatorManager.Instance.Dispose();

                //收藏
                if (CollectIndicator.Intance != null) CollectIndicator.Intance.Dispose();
                //指标参数缓存
                CreateParameter.ParamType = null;
                DPIHelper.Instance = null;
                //释放字体
                FontManager.CurrentFont.dicSizeF = new Dictionary<string, System.Drawing.SizeF>();

                //释放事件
                EventBus.GetInstance().Dipsoe();
                ParameterManagerNew.Intance.Dispose();
                FontManager.CurrentFont.Dispose();
                ColorThemeManager.CurrentColorTheme.Dispose();
                // Clearing the static field means the next Instance call returns a new object with
                // all three lists null; the object running this method is no longer reachable
                // through Instance.
                instance = null;

                //重置全局对象
                CtrlCommon.ResetOuterMouseDown();

            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心--释放公共资源：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion
    }
}
