/*
 * Hosts a left navigation strip and a set of child chart containers, each kept under a string id,
 * with only the current one shown and laid out. OnActive copies the module parameters into fields:
 * browser type, path, template, codes, and a query string rebuilt from URL keys. It then may set
 * CurrentId, which lazily builds the container for that id from those fields, caches it and swaps
 * it into ControlBases. The fields must therefore be filled before the id changes, because a
 * container captures their values only when it is created. A static counter tracks open instances.
 * AllDispose unregisters this instance's containers from the shared CommanDispose lists, and only
 * when no instance remains does it clear state, raise DisposeComplate and dispose CommanDispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EmAppBase;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis;
using CalveTor.UI.CommonChart;
using CalveTor.UI.Module.Analysis.FinancialCompare;
using CalveTor.UI.Module.Analysis.OptionCalc;
using EmHost;
using CalveTor.UI.Module.StockDevice;
using CalveTor.DataInterface;


namespace CalveTor.UI.Module
{


    /// <summary>
    /// 股票数据浏览器对象
    /// </summary>
    public class CtrlStockDataCenter : CtrlCommon
    {
        #region 字段
        /// <summary>
        /// 股票数据中心的子对象集
        /// </summary>
        private Dictionary<string, ChartBase> _dicAllContainer;

        /// <summary>
        /// 左侧导航条
        /// </summary>
        private VBtnNavigation _navigationContainer;

        /// <summary>
        /// 当前控件索引，可设置控件索引以修改当前内容
        /// </summary>
        private string _currentId = string.Empty;

        /// <summary>
        /// 导航条宽度
        /// </summary>
        private int _widthNavigation;
        /// <summary>
        /// Chosen from the "modType" parameter in OnActive, falling back to STOCK when the key is
        /// absent or unknown; passed to the browser container and used to pick its tab title.
        /// </summary>
        private BrowserType browserType = BrowserType.None;
        /// <summary>
        /// Read from the "pathCode" parameter; keeps the previous activation's value when the key
        /// is absent.
        /// </summary>
        private string pathCode = "";
        /// <summary>
        /// Filled only from a "categoryId" parameter that splits into exactly three '|' parts;
        /// drives the new3broad page type.
        /// </summary>
        private string categoryId = "";
        /// <summary>
        /// Set by the second part of "categoryId" and then overridden by a "templateId" parameter,
        /// because that key is read later in OnActive.
        /// </summary>
        private string templateId = "";
        /// <summary>
        /// Page title sent to the host; switch cases that assign nothing leave the previous value
        /// in place.
        /// </summary>
        private string tabName = "数据浏览器";
        /// <summary>
        /// 是否是系统模板
        /// </summary>
        private bool isSystemplate;
        /// <summary>
        /// 数据浏览器引用计数
        /// </summary>
        public static int index = 0;
        /// <summary>
        /// 判断是否加载了数据浏览器
        /// </summary>
        public static bool HasBrowser = false;
        /// <summary>
        /// 判断是否需要创建证券
        /// </summary>
        private bool isCreateStock = false;

        //判断是否是带URL创建数据浏览器
        private bool isOpenFilter = false;

        /// <summary>
        /// 获取 筛选0页面配置
        /// </summary>
        private string backAnalysisPatam = "";

        /// <summary>
        /// Trimmed "code" parameter, handed to the browser container when it is built.
        /// </summary>
        private string code = "";

        /// <summary>
        /// Trimmed "indId" parameter, handed to the browser container when it is built.
        /// </summary>
        private string indId = "";

        /// <summary>
        /// True only when the "isFundManager" parameter equals "true" ignoring case.
        /// </summary>
        private bool isFundManager;

        /// <summary>
        /// Trimmed "fundName" parameter, handed to the browser container.
        /// </summary>
        private string fundName = "";

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose(bool).
        /// </summary>
        private IContainer components = null;
        #endregion

        #region delegate
        /// <summary>
        /// Signature for the static DisposeComplate event.
        /// </summary>
        public delegate void DisposeComplateHandler();
        /// <summary>
        /// Raised by AllDispose only after the last instance, and any DataCenterService instance,
        /// has gone.
        /// </summary>
        public static event DisposeComplateHandler DisposeComplate;
        #endregion

        #region 构造函数
        /// <summary>
        /// Builds the navigation, counts this instance in the shared counter and triggers the
        /// one-time user data download.
        /// </summary>
        public CtrlStockDataCenter()
            : base()
        {
            InitializeComponent();
            // Created empty; entries are added lazily by OnIdChanged the first time each id is
            // selected.
            _dicAllContainer = new Dictionary<string, ChartBase>();
            // The navigation must exist before any id change, since OnIdChanged calls SetIndexOnly
            // on it.
            InitNavigate();

            //数据浏览器引用计数 
            if (index == int.MaxValue)
                index = 0;
            // The counter is reset to zero at int.MaxValue before the increment, so it restarts at
            // 1 instead of overflowing.
            index++;
            HasBrowser = true;

            
            // Downloads user data only for the first instance in the process. When the shared
            // dictionary exists, the flag is set before the download, so later instances skip it
            // even if the download fails.
            if(BaseGlobalVariable.OnceJudgeDic==null||!BaseGlobalVariable.OnceJudgeDic.ContainsKey("browserstockcenter"))
            {
                if (BaseGlobalVariable.OnceJudgeDic != null)
                    BaseGlobalVariable.OnceJudgeDic["browserstockcenter"] = "1";
                // When OnceJudgeDic is null no flag can be stored, so every instance runs the
                // download.
                DataInterface.UpDownFile.Intance.DownUserData();
            }


        }


        /// <summary>
        /// 菜单项
        /// </summary>
        private void InitNavigate()
        {
            // Any failure is logged and _navigationContainer may stay null; LayOut checks for
            // null, but OnIdChanged does not.
            try
            {
                _navigationContainer = new VBtnNavigation();
                List<NavigationItem> items = new List<NavigationItem>(0);

                NavigationItem navi = new NavigationItem();
                navi.Caption = "数据浏览";
                // These ids must match the switch cases in OnIdChanged, which build the container
                // for "browser" and "new3broad".
                navi.Id = "browser";

                NavigationItem navi1 = new NavigationItem();
                navi1.Caption = "新三板";
                navi1.Id = "new3broad";

                items.Add(navi);

                items.Add(navi1);

                // Hands the two items to the navigation strip.
                _navigationContainer.SetCaption(items, true);
                // A width of zero makes the strip take no space, so the content container starts
                // at the control's left edge.
                this._widthNavigation = 0;
                _navigationContainer.ParentControl = this;
                // A click on an item reaches _navigationContainer_SelectChanged, which sets
                // CurrentId.
                _navigationContainer.SelectChanged += new VBtnNavigation.SelectChangedHanle(_navigationContainer_SelectChanged);
                // Adding the strip to ControlBases makes the base class treat it as a child
                // control.
                ControlBases.Add(_navigationContainer);
            }
            catch (System.Exception ex)
            {
                LogUtility.LogMessage(ex.Message);
            }
        }


        /// <summary>
        /// Select改变事件
        /// </summary>
        /// <param name="currentId"></param>
        void _navigationContainer_SelectChanged(string currentId)
        {
            // The statial control is toggled only when the browser container exists and the switch
            // goes to or from "browser". Moving to "browser" shows it; moving from "browser" to
            // "new3broad" hides it.
            if (_dicAllContainer.ContainsKey("browser"))
            {
                if ((currentId == "browser" || CurrentId =="browser") )
                {
                    StockBrowserContainer browserContainer1 = _dicAllContainer["browser"] as StockBrowserContainer;
                    browserContainer1.SetStatialControlVisible(currentId=="browser");

                }
            }
            // Has no effect when the id is unchanged, because the CurrentId setter compares first.
            CurrentId = currentId;
        }

        /// <summary>
        /// Shows the browser's statial control again while "browser" is current; nothing happens
        /// for other ids.
        /// </summary>
        public void RefreshTemplate()
        {
            if (CurrentId == "browser")
            {
                StockBrowserContainer browserContainer = _dicAllContainer["browser"] as StockBrowserContainer;
                //除了筛选0之外，都隐藏
                browserContainer.SetStatialControlVisible(CurrentId == "browser");
            }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 控件大小改变事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Re-lays out the children on every resize.
            base.OnSizeChanged(e);
            LayOut();

            // IsInstanceCreated is false while CurrentId is switching, so a resize during the
            // switch skips the full invalidate.
            if (IsInstanceCreated)
                InvalidateAll();
        }


        /// <summary>
        /// 子控件客户区布局
        /// </summary>
        void LayOut()
        {
            if (_navigationContainer != null)
            {
                // The strip spans the full height less one pixel, at the control's Left/Top and
                // _widthNavigation wide.
                _navigationContainer.ClientRectangle = new Rectangle(this.Left, this.Top, _widthNavigation, this.Height - 1);
                if (_dicAllContainer != null && _dicAllContainer.ContainsKey(_currentId))
                {
                    // The current container fills the rest. For example, a Width of 800 and a
                    // strip width of 0 give a container 800 wide that starts at the strip's Right.
                    _dicAllContainer[_currentId].ClientRectangle = new Rectangle(_navigationContainer.Right, this.Top, this.Width - _navigationContainer.Width, this.Height);
                }
            }
        }

        /// <summary>
        /// 控件激活事件事件
        /// </summary>
        protected override void OnActive()
        {
            // Creates the window handle if it is missing, because the id switch at the end of this
            // method may read Parent.Handle.
            if (!this.IsHandleCreated)
            {
                this.CreateControl();
            }
            base.OnActive();
            // The query string is cleared on each activation, so SetUrlParamter rebuilds it
            // instead of appending to the last one.
            backAnalysisPatam = "";
            if (Parameters.ContainsKey("modType"))
            {
                // The value is lower-cased and trimmed before matching, so " Fund " selects FUND;
                // a value with no case selects STOCK.
                String str = Convert.ToString(Parameters["modType"]).ToLower().Trim();
                switch (str)
                {
                    case "stock":
                        this.browserType = BrowserType.STOCK;
                        break;

                    case "fund":
                        this.browserType = BrowserType.FUND;
                        break;


                    case "bond":
                        this.browserType = BrowserType.BOND;
                        break;

                    case "future":
                        this.browserType = BrowserType.FUTURE;
                        break;

                    case "blocksequence":
                        this.browserType = BrowserType.BLOCKSEQUENCE;
                        break;

                    case "index":
                        this.browserType = BrowserType.INDEX;
                        break;

                    case "option":
                        this.browserType = BrowserType.Option;
                        break;
                    case "new3board":
                        this.browserType = BrowserType.New3Board;
                        break;
                    case "bankfinancial":
                        this.browserType = BrowserType.BankFinancial;
                        break;
                    case "brokeragefinancial":
                        browserType = BrowserType.BrokerageFinancial;
                        break;
                    case "insurancefinancial":
                        browserType = BrowserType.InsuranceFinancial;
                        break;
                    case "sunshineprivate":
                        browserType = BrowserType.SunshinePrivate;
                        break;
                    case "trustfinancial":
                        browserType = BrowserType.TrustFinancial;
                        break;
                    case "combination":
                        browserType = BrowserType.Combination;
                        break;
                    case "block":
                        browserType = BrowserType.Block;
                        break;
                    case "broker":
                        browserType = BrowserType.Broker;
                        break;
                    case "finacialcompare":
                        browserType = BrowserType.FinancialCompare;
                        break;
                    case "brokerfinancialcompare":
                        browserType = BrowserType.BrokerFinancialCompare;
                        break;
                    case "issuer":
                        browserType = BrowserType.Issuer;
                        break;
                    case "fundmanager":
                        browserType = BrowserType.FundManager;
                        break;
                    case "localdebt":
                        browserType = BrowserType.LocalDebt;
                        break;
                    case "reits":
                        browserType = BrowserType.REITS;
                        break;
                    case "pensions":
                        browserType = BrowserType.Pensions;
                        break;
                    default:
                        this.browserType = BrowserType.STOCK;
                        break;
                }
            }
            else
            {
                // With no "modType" parameter the browser opens as a stock browser.
                this.browserType = BrowserType.STOCK;
            }

            // Fields other than the query string are not reset here, so a key missing on a later
            // activation keeps the earlier value.
            if (Parameters.ContainsKey("pathCode"))
                pathCode = Parameters["pathCode"].ToString();

            if (Parameters.ContainsKey("categoryId"))
            {
                // Expects "category|template|flag", for example "12|34|true", which gives
                // categoryId "12", templateId "34" and isSystemplate true. Any other part count
                // leaves all three fields unchanged.
                var urlparam = Parameters["categoryId"].ToString();
                var urlparams = urlparam.Split('|');
                if (urlparams.Length == 3)
                {
                    categoryId = urlparams[0];
                    templateId = urlparams[1];
                    // An unparsable flag sets isSystemplate to false.
                    bool.TryParse(urlparams[2], out isSystemplate);
                }
            }

            // An unparsable value sets isOpenFilter to false.
            if (Parameters.ContainsKey("isOpenFilter"))
                bool.TryParse(Parameters["isOpenFilter"].ToString(), out isOpenFilter);


            if (Parameters.ContainsKey("templateId"))
                templateId = Parameters["templateId"].ToString().Trim();

            // True only when the value is exactly "stock"; it later switches new3broad to the
            // SelectedVevice page.
            if (Parameters.Contains("createstock"))
                isCreateStock = Parameters["createstock"].ToString() == "stock";

            if (Parameters.Contains("code"))
                code = Parameters["code"].ToString().Trim();
            if (Parameters.Contains("indId"))
                indId = Parameters["indId"].ToString().Trim();
            if (Parameters.Contains("isFundManager"))
                isFundManager = Parameters["isFundManager"].ToString().ToLower() == "true";
            if (Parameters.Contains("fundName"))
                fundName = Parameters["fundName"].ToString().Trim();

            // Appends each present key in this fixed order. For example, sdt=A and edt=B give
            // "sdt=A&edt=B". Values are copied as they are, with no escaping.
            SetUrlParamter("isurlparam");//区分显示筛选0页面
            SetUrlParamter("sdt");//开始日期
            SetUrlParamter("edt");//结束日期
            SetUrlParamter("bscode");//需要显示的证券代码
            SetUrlParamter("tf");//需要添加的选股树条件
            SetUrlParamter("day");//动态区域
            SetUrlParamter("cnt");//动态区域
            SetUrlParamter("ptf");//动态区域
            SetUrlParamter("prp");//极值分析
            SetUrlParamter("psl");//极值分析
            SetUrlParamter("price");//资管界面数据浏览器跳转时传过来的询价关联价格

            // Read last so that every field above is set before CurrentId may build a container.
            // If the id is already current, or its container is cached, the new parameters do not
            // reach the existing container.
            if (Parameters.ContainsKey("type"))  //增加 type 为tab 时 每次点击数据浏览器切换到对应的tabchart
            {
                CurrentId = Convert.ToString(Parameters["type"]).Trim();
            }
        }

        /// <summary>
        /// 设置url参数
        /// </summary>
        /// <param name="urlPram"></param>
        private void SetUrlParamter(string urlPram)
        {
            // Adds "key=value" to backAnalysisPatam when the key is present, with '&' between
            // pairs; absent keys add nothing.
            if (Parameters.ContainsKey(urlPram))
            {
                if (!string.IsNullOrEmpty(backAnalysisPatam))
                    backAnalysisPatam += "&";
                backAnalysisPatam += urlPram + "=" + Parameters[urlPram].ToString();
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// 当模块关闭的时候资源进行dispose
        /// </summary>
        public void AllDispose()
        {
            // Releases this instance's containers and decrements the counter; the shared cleanup
            // runs only when this was the last open browser.
            try
            {
                // Clears the per-activation values so no template, code or query string carries
                // over.
                templateId = "";
                code = "";
                indId = "";
                Active = false;
                _currentId = string.Empty;
                backAnalysisPatam = "";
                //数据浏览器关联按钮 清除
                if (_dicAllContainer != null && _dicAllContainer.ContainsKey("browser"))
                {
                    // The browser container is dropped from the dictionary and from the shared
                    // CommanDispose list, which removes both references this class added.
                    StockBrowserContainer browserContaner = _dicAllContainer["browser"] as StockBrowserContainer;
                    _dicAllContainer.Remove("browser");
                    if (CommanDispose.Instance.BrowserContainer != null)
                    {
                        if(CommanDispose.Instance.BrowserContainer.Contains(browserContaner))
                        CommanDispose.Instance.BrowserContainer.Remove(browserContaner);
                    }
                    browserContaner = null;
                }
                // Same unregistration for the financial comparison container, which shares the
                // FinacialCoMContainer list with the broker variant.
                if (_dicAllContainer != null && _dicAllContainer.ContainsKey("FinacialCompare"))
                {
                    FinacialCompareContainer comparecontaner = _dicAllContainer["FinacialCompare"] as FinacialCompareContainer;
                    _dicAllContainer.Remove("FinacialCompare");
                    if (CommanDispose.Instance.FinacialCoMContainer != null)
                    {
                        if(CommanDispose.Instance.FinacialCoMContainer.Contains(comparecontaner))
                        CommanDispose.Instance.FinacialCoMContainer.Remove(comparecontaner);
                    }
                    comparecontaner = null;
                }

                if (_dicAllContainer != null && _dicAllContainer.ContainsKey("BrokerFinancialCompare"))
                {
                    FinacialCompareContainer comparecontaner = _dicAllContainer["BrokerFinancialCompare"] as FinacialCompareContainer;
                    _dicAllContainer.Remove("BrokerFinancialCompare");
                    if (CommanDispose.Instance.FinacialCoMContainer != null)
                    {
                        if (CommanDispose.Instance.FinacialCoMContainer.Contains(comparecontaner))
                        CommanDispose.Instance.FinacialCoMContainer.Remove(comparecontaner);
                    }
                    comparecontaner = null;
                }
                // Same unregistration for the option calculator container.
                if (_dicAllContainer != null && _dicAllContainer.ContainsKey("OptionCalc"))
                {
                    CalveTor.UI.Module.Analysis.OptionCalc.OptionCalcContainer optionCalcContainer = _dicAllContainer["OptionCalc"] as CalveTor.UI.Module.Analysis.OptionCalc.OptionCalcContainer;
                    _dicAllContainer.Remove("OptionCalc");
                    if (CommanDispose.Instance.OptionCalcContainer != null)
                    {
                        if (CommanDispose.Instance.OptionCalcContainer.Contains(optionCalcContainer))
                            CommanDispose.Instance.OptionCalcContainer.Remove(optionCalcContainer);
                    }
                    optionCalcContainer = null;
                }
                // Each call decrements the counter, so it stays accurate only when AllDispose runs
                // once per constructed instance.
                index--;
                Parameters = null;
                // While other browser instances or DataCenterService instances are still open, the
                // shared resources below must stay alive.
                if (index > 0) return;
                if (DataCenterService.index > 0) return;
                HasBrowser = false;

                if (ControlBases != null)
                {
                    // Emptied and set to null; later code that reads ControlBases on this instance
                    // would find it null.
                    ControlBases.Clear();
                    ControlBases.TrimExcess();
                    ControlBases = null;
                }
                if (_dicAllContainer != null)
                {
                    _dicAllContainer.Clear();
                    _dicAllContainer = null;
                }
                _navigationContainer = null;

                // Notifies subscribers once the last instance has released its state.
                if (DisposeComplate != null)
                {
                    DisposeComplate();
                }
                // Disposes the shared CommanDispose state, then forces a collection.
                CommanDispose.Instance.Dispose();
                GC.Collect();
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so Dispose(bool) continues even if
                // cleanup fails.
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }

        }
        #endregion

        #region Id
        /// <summary>
        /// 选择新的Id
        /// </summary>
        public string CurrentId
        {
            // The id of the container that is shown and laid out now; empty until the first
            // selection.
            get
            {
                return _currentId;
            }
            set
            {
                // Setting the same id does nothing, so a repeated navigation click does not
                // rebuild or re-lay out.
                if (_currentId != value)
                {
                    // Kept false while the containers are swapped, so OnSizeChanged does not
                    // invalidate a half-switched state; the invalidate happens once at the end.
                    IsInstanceCreated = false;
                    string oldId = _currentId;
                    _currentId = value;
                    OnIdChanged(value, oldId);
                    IsInstanceCreated = true;
                    InvalidateAll();
                }
            }
        }
        #endregion

        /// <summary>
        /// Shows the container for newId, creating and caching it on first use, and hides the
        /// container for oldId.
        /// </summary>
        private void OnIdChanged(string newId, string oldId)
        {
            try
            {
                //导航的按钮根据页面变化而变化。
                _navigationContainer.SetIndexOnly(newId);
                // Remains null when newId has no switch case, so the show step below is skipped.
                ChartBase control = null;
                // Recreated here in case AllDispose has already set it to null.
                if (_dicAllContainer == null)
                    _dicAllContainer = new Dictionary<string, ChartBase>();

                //浏览器模块
                if (_dicAllContainer.ContainsKey(newId))
                {
                    // A cached container is reused as it is; it is not rebuilt with the current
                    // parameters.
                    control = _dicAllContainer[newId];
                }
                else
                {
                    switch (newId)
                    {
                        case "browser":
                            // The browser container captures the current type, path, template,
                            // filter flag, query string, code, indId and fund values.
                            control = new StockBrowserContainer(this, browserType, pathCode, templateId, isOpenFilter,backAnalysisPatam, code,indId,isFundManager,fundName);

                            // The tab is retitled only when a template was given, and the title
                            // follows the browser type. BLOCKSEQUENCE, None and the other empty
                            // cases keep whatever tabName already holds.
                            if (!string.IsNullOrEmpty(templateId))
                            {
                                switch (browserType)
                                {
                                    case BrowserType.FUND:
                                        tabName = "基金数据浏览器";
                                        break;
                                    case BrowserType.BOND:
                                        tabName = "债券数据浏览器";
                                        break;
                                    case BrowserType.FUTURE:
                                        tabName = "期货数据浏览器";
                                        break;
                                    case BrowserType.BLOCKSEQUENCE:
                                        break;
                                    case BrowserType.INDEX:
                                        tabName = "指数数据浏览器";
                                        break;
                                    case BrowserType.Option:
                                        tabName = "期权数据浏览器";
                                        break;
                                    case BrowserType.New3Board:
                                        tabName = "新三板数据浏览器";
                                        break;
                                    case BrowserType.Combination:
                                        tabName = "组合数据浏览器";
                                        break;
                                    case BrowserType.Block:
                                        tabName = "板块数据浏览器";
                                        break;
                                    case BrowserType.Special:
                                        break;
                                    case BrowserType.Broker:
                                        tabName = "券商数据浏览器";
                                        break;
                                    case BrowserType.FinancialCompareBlock:
                                        break;
                                    case BrowserType.BrokerFinancialCompare:
                                        break;
                                    case BrowserType.Issuer:
                                        tabName = "发行人数据浏览器";
                                        break;
                                    case BrowserType.FundManager:
                                        tabName = "基金经理浏览器";
                                        break;
                                    case BrowserType.None:
                                        break;
                                    case BrowserType.LocalDebt:
                                        break;
                                    case BrowserType.REITS:
                                        tabName = "REITs数据浏览器";
                                        break;
                                    case BrowserType.Pensions:
                                        tabName = "年金养老金数据浏览器";
                                        break;
                                    default:
                                        break;
                                }
                                // The host receives the parent window handle as an int so it can
                                // find the tab to retitle.
                                System.IntPtr intptr = this.Parent.Handle;
                                EmHost.ClientCallBack.GetInstance().UIService.SetPageTitle2(intptr.ToInt32(), tabName);
                            }


                            // Registered in the shared list so AllDispose can find and remove it
                            // later.
                            if (CommanDispose.Instance.BrowserContainer == null)
                                CommanDispose.Instance.BrowserContainer = new List<StockBrowserContainer>();
                            CommanDispose.Instance.BrowserContainer.Add(control as StockBrowserContainer);
                            // Reports a Load event for this browser type.
                            ModuleStatical.Instance.BrowserPoint(browserType, ModuleEventType.Load);
                            break;
                        case "new3broad":
                            // The new3broad page opens at Home unless a category was given or
                            // stock creation was requested; either one selects SelectedVevice.
                            NewBroadType type = NewBroadType.Home;
                            if (!string.IsNullOrEmpty(categoryId) || isCreateStock)
                                type = NewBroadType.SelectedVevice;
                            control = new StockDevice.BroadBC.NewBroadCenter(this, type, categoryId, templateId, isSystemplate);
                            if (!string.IsNullOrEmpty(templateId))
                            {
                                tabName = "新三板中心";
                                System.IntPtr intptr = this.Parent.Handle;
                                EmHost.ClientCallBack.GetInstance().UIService.SetPageTitle2(intptr.ToInt32(), tabName);
                            }
                            break;
                        case "FinacialCompare":
                            // The title is always set here, whether or not a template was given.
                            tabName = "财务纵比";
                            control = new FinacialCompareContainer(BrowserType.FinancialCompare, this, templateId);
                            EmHost.ClientCallBack.GetInstance().UIService.SetPageTitle2(this.Parent.Handle.ToInt32(), tabName);

                            if (CommanDispose.Instance.FinacialCoMContainer == null)
                                CommanDispose.Instance.FinacialCoMContainer = new List<FinacialCompareContainer>();
                            CommanDispose.Instance.FinacialCoMContainer.Add(control as FinacialCompareContainer);
                            ModuleStatical.Instance.BrowserPoint(BrowserType.FinancialCompare, ModuleEventType.Load);
                            break;
                        case "BrokerFinancialCompare":
                            tabName = "券商财务纵比";
                            // The broker variant uses the same container class with a different
                            // browser type and title.
                            control = new FinacialCompareContainer(BrowserType.BrokerFinancialCompare, this, templateId);
                            EmHost.ClientCallBack.GetInstance().UIService.SetPageTitle2(this.Parent.Handle.ToInt32(), tabName);

                            if (CommanDispose.Instance.FinacialCoMContainer == null)
                                CommanDispose.Instance.FinacialCoMContainer = new List<FinacialCompareContainer>();
                            CommanDispose.Instance.FinacialCoMContainer.Add(control as FinacialCompareContainer);
                            ModuleStatical.Instance.BrowserPoint(BrowserType.BrokerageFinancial, ModuleEventType.Load);
                            break;
                        case "OptionCalc":
                            tabName = "期权计算器";
                            // The option calculator is registered for cleanup, but no Load event
                            // is reported for it.
                            control = new OptionCalcContainer(this);
                            EmHost.ClientCallBack.GetInstance().UIService.SetPageTitle2(this.Parent.Handle.ToInt32(), tabName);
                            if (CommanDispose.Instance.OptionCalcContainer == null)
                                CommanDispose.Instance.OptionCalcContainer = new List<OptionCalcContainer>();
                            CommanDispose.Instance.OptionCalcContainer.Add(control as OptionCalcContainer);
                            break;
                    }
                    // Cached under newId so later switches back to this id reuse the same instance
                    // and its state.
                    _dicAllContainer[newId] = control;
                }

                if (control != null)
                {
                    // The new container is parented, added to ControlBases and placed by LayOut,
                    // which sizes it from _currentId, already set to newId.
                    control.ParentControl = this;
                    ControlBases.Add(control);
                    LayOut();
                    if (!control.Visible)
                        control.Visible = true;
                }

                // The old container is taken out of ControlBases and hidden but kept in the
                // dictionary, so it keeps its state for a later return.
                if (_dicAllContainer.ContainsKey(oldId))
                {
                    if (ControlBases.Contains(_dicAllContainer[oldId]))
                        ControlBases.Remove(_dicAllContainer[oldId]);
                    _dicAllContainer[oldId].Visible = false;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Setting true asks the current container to open its filter for another caller. The
        /// current id must be one whose container is a StockBrowserContainer, otherwise the cast
        /// throws.
        /// </summary>
        public bool OpenFilterUi
        {
            set
            {
                if (value)
                {
                    StockBrowserContainer brower = (StockBrowserContainer)_dicAllContainer[_currentId];
                    brower.OpenFilterForOther();
                }
            }
        }


        /// <summary>
        /// Passes the click location to every created container, hidden ones included, so each can
        /// close or hide its own popups.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            foreach (string Id in _dicAllContainer.Keys)
            {
                switch (Id)
                {
                    case "browser":
                        StockBrowserContainer sbc = _dicAllContainer["browser"] as StockBrowserContainer;
                        sbc.CloseControl(e.Location);
                        break;
                    case "FinacialCompare":
                        FinacialCompareContainer fc = _dicAllContainer["FinacialCompare"] as FinacialCompareContainer;
                        fc.HideControl(e.Location);
                        break;
                    case "BrokerFinancialCompare":
                        FinacialCompareContainer bfc = _dicAllContainer["BrokerFinancialCompare"] as FinacialCompareContainer;
                        bfc.HideControl(e.Location);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Disposes the components first, then the base control, then runs AllDispose, which
        /// decrements the shared instance counter.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            AllDispose();
        }

        /// <summary>
        /// Creates the components container and sets font-based scaling.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
