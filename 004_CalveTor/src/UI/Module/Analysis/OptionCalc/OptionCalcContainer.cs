/*
 * Hosts the option calculator: a tab strip where each tab holds one OptionCalcStrategy, plus a
 * dropdown listing saved strategy templates. Templates are kept in a Hashtable under the keys
 * "dict" (template id to OptionTemplate) and "version". They are read through UserDataManager once
 * its download completes, and written back with a raised version whenever a template is saved or
 * deleted. Tabs and dropdown items are linked by id: a tab's Id equals the TemplateId stored in
 * Item.Name, while an unsaved tab carries a fresh GUID. Strategies reach quotes through events,
 * which the container turns into QuoteForDataCenterApi subscriptions, forwarding matching packets
 * back to the most recently created strategy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Controls;
using System.Windows.Forms;
using System.Drawing;
using CalveTor.UI.Base;
using CalveTor.Data.Define;
using CalveTor.Global;
using System.Collections;
using EmQDS.DataCenter;
using CalveTor.UI.Module.Analysis.OptionCalc;
using CalveTor.Data.DataCore.Analysis;
using TabPage = CalveTor.UI.Controls.TabPage;

namespace CalveTor.UI.Module.Analysis.OptionCalc
{
    public class OptionCalcContainer : ChartBase
    {
        /// <summary>
        /// Version counter of the saved template file; it starts at 1 and is only moved by the
        /// download and upload callbacks or by reading the local file.
        /// </summary>
        private int                                   version         = 1;
        /// <summary>
        /// Most recently created strategy, not necessarily the one on the current tab;
        /// CreateTabPage and the quote callbacks rely on it pointing at the newest instance.
        /// </summary>
        private OptionCalcStrategy                    optionCalc      = null;
        private TabPageChart                          tabPageChart    = null;
        private ComboxExChart                         comChart        = null;        
        /// <summary>
        /// Template id to template; it stays null until the first LoadTemplate, which runs only
        /// from the download callback.
        /// </summary>
        private Dictionary<string, OptionTemplate>    templateDict    = null;
        /// <summary>
        /// Reverse map from template name to template id, rebuilt on every LoadTemplate and used
        /// for duplicate-name checks and for giving sorted names their ids.
        /// </summary>
        private Dictionary<string, string>            nameIdDict      = null;
        /// <summary>
        /// Same list object is handed to comChart, so LoadTemplate must reassign comChart.ItemList
        /// after replacing it.
        /// </summary>
        private List<Item>                            itemList        = null;
        /// <summary>
        /// Whole content of the user file; SaveTemplate writes "dict" and "version" back into this
        /// same table before saving it.
        /// </summary>
        private Hashtable                             hashtable       = new Hashtable();
        private UserDataManager                       userDataManager = null;
        private QuoteForDataCenterApi                 quoteApi        = null;
        /// <summary>
        /// Message ids returned by the latest quote request; packets with other ids are ignored.
        /// </summary>
        private List<int>                             quoteMsgIdList  = new List<int>();
        /// <summary>
        /// Indicator and inner codes are added here the first time they are requested and are only
        /// dropped in Dispose, so a later request made only of known codes does not subscribe
        /// again.
        /// </summary>
        private Dictionary<string, string>            questedIndicatorDict = new Dictionary<string, string>(); //已经请求过的列表
        private Dictionary<int, int>                  questedInnerCodeDict = new Dictionary<int, int>();       //已经请求过的innerCode列表

        /// <summary>
        /// Wires the quote API first, then the tab strip with one blank tab, then the template
        /// dropdown inside the tab header, and finally the user-data callbacks that later load the
        /// templates.
        /// </summary>
        public OptionCalcContainer(Control con)
        {
            this.ParentControl = con;
            this.itemList = new List<Item>();
            this.quoteApi = new QuoteForDataCenterApi();
            this.quoteApi.OnCmReceiveData += new CmReceiveDataHandler(QuoteIndDataPacket_OnCmReceiveData);
            // Started before any strategy exists so that quote requests from the first strategy
            // can be served.
            this.quoteApi.Start();
            
            this.tabPageChart = new TabPageChart(ParentControl);
            this.tabPageChart.HeaderPadding = 1;
            this.tabPageChart.ItemSize = new Size(166, DPIHelper.Instance.GetDPIValue(24));
            this.tabPageChart.IsShowAddButton = true;
            this.tabPageChart.IsShowCloseButton = true;
            this.tabPageChart.IsAlwaysShowCloseButton = true;
            this.tabPageChart.IsFontBlodSelectedPage = false;
            this.tabPageChart.AddHeader = "我的策略";
            this.tabPageChart.BackgroundBrush = BrushManager.Brush_112_112_112;
            this.tabPageChart.Header_SelectedBrush = BrushManager.Brush_249_107_39;
            this.tabPageChart.Header_Selected_Font_Brush = BrushManager.Brush_255_255_255;
            this.tabPageChart.Header_Font_Brush = BrushManager.Brush_255_255_255;
            this.tabPageChart.Header_NormalBrush = BrushManager.Brush_112_112_112;
            this.tabPageChart.Header_HoverBrush = BrushManager.Brush_112_112_112;
            this.tabPageChart.Header_Border_Pen = PenManager.Pen_66_66_66;
            this.tabPageChart.Close_Image = ImageIconManager.Tab_Close_White_Image;
            this.tabPageChart.Close_Select_Image = ImageIconManager.Tab_Close_White_Image;
            this.tabPageChart.Add_Image = ImageIconManager.Tab_Add_White_Image;
            this.tabPageChart.Add_Hover_Image = ImageIconManager.Tab_Add_White_Image;
            this.tabPageChart.Add_Click_Image = ImageIconManager.Tab_Add_White_Image;
            this.tabPageChart.Down_Up_Image = ImageIconManager.Down_Up_Image;
            this.tabPageChart.Down_Up_Hover_Image = ImageIconManager.Down_Up_Hover_Image;
            this.tabPageChart.Down_Up_Click_Image = ImageIconManager.Down_Up_Hover_Image;
            this.tabPageChart.IsDrawBottomLineForCurrentTabPage = true;
            this.tabPageChart.IsUserDeleteBeforeEvent = true;
            this.tabPageChart.CloseTabPage += new TabPageChart.CloseTabpageHandler(TabPageChart_CloseTabPage);
            this.tabPageChart.AddNewTabPage += new TabPageChart.AddTabPageHander(TabPageChart_AddNewTabPage);
            this.tabPageChart.DeleteTabPageBefore += new TabPageChart.DeleteTabPageBeforeHandler(TabPageChart_DeleteTabPageBefore);
            this.tabPageChart.TabPageSelectedChanged += new TabPageChart.TabPageSelectedChangedHandler(TabPageChart_TabPageSelectedChanged);
            this.Charts.Add(tabPageChart);

            //创建初始tab
            this.CreateTabPage(Guid.NewGuid().ToString(), "我的策略", null);
            // With a single tab the close button is hidden; every path that adds or closes a tab
            // recomputes this from the tab count.
            this.tabPageChart.IsShowCloseButton = this.tabPageChart.TabPages.Count > 1;

            // DPI-scaled width used when slicing the dropdown background image.
            int curCon = DPIHelper.Instance.GetDPIValue(150);
            this.comChart = new ComboxExChart(ParentControl);
            this.comChart.MenuItemHeight = 135;
            this.comChart.IsShowEllipsis = true;
            this.comChart.Delete_Image = ImageIconManager.Del_Select_Image;
            this.comChart.Delete_Hover_Image = ImageIconManager.Del_Image;
            this.comChart.Delete_Click_Image = ImageIconManager.Del_Select_Image;
            this.comChart.SelectedItemChanged += new Controls.ComboxExChart.SelectedItemChangedHandler(ComChart_SelectedItemChanged);
            this.comChart.DeleteItem += new ComboxExChart.DeleteItemHandler(ComChart_DeleteItem);
            this.comChart.DeleteItemBefore += new ComboxExChart.DeleteItemBeforeHandler(comChart_DeleteItemBefore);
            this.comChart.ItemList = itemList;
            this.comChart.IsAutoSetSelectedItemAfterDeleteItem = false;
            this.comChart.IsShowDeleteButton = true;
            // Normal and hover images take the 210 by 20 slice at x 0 of big_combox.png, and the
            // click image takes the slice at x 210.
            this.comChart.BackImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", curCon, new Point(0, 0), 210, 20);
            this.comChart.MouseHoverImage = this.comChart.BackImage;
            this.comChart.MouseClickImage = ImageIconManager.GetImage(PathUtility.ImagePath + "big_combox.png", curCon, new Point(210, 0), 210, 20);
            this.comChart.IsShowDefaultValue = true;
            this.comChart.DefaultValue = "我的策略";
            this.Charts.Add(comChart);
            this.tabPageChart.AddChart(comChart, 150);

            // No template is loaded here; templateDict and the dropdown items are filled only when
            // DownLoadComplate fires.
            this.userDataManager = new UserDataManager();
            this.userDataManager.DownLoadComplate += new UserDataManager.DownLoadComplateHandler(UserDataManager_DownLoadComplate);
            this.userDataManager.GetLocalVersion += new UserDataManager.GetLocalVersionHandler(UserDataManager_GetLocalVersion);
            this.userDataManager.UpLoadComplate += new UserDataManager.UpLoadComplateHandler(UserDataManager_UpLoadComplate);

            ModuleStatical.Instance.OptionCalcBuringPoint(OptionCalcModuleType.OptionCalc, null);
        }

        /// <summary>
        /// A zero server version is treated as no answer and leaves the local version unchanged.
        /// </summary>
        void UserDataManager_UpLoadComplate(int serverVersion)
        {
            if (serverVersion != 0)
                this.version = serverVersion;
        }

        #region 本地文件交互
        /// <summary>
        /// Never reports 0 to the manager; a zero version is reported as 1.
        /// </summary>
        int UserDataManager_GetLocalVersion()
        {
            return (version == 0 ? 1 : version);
        }

        /// <summary>
        /// On a successful download (status 1) the server version is adopted, 0 being stored as 1.
        /// When the server reports 0, LoadTemplate is told to take the version from the local file
        /// instead.
        /// </summary>
        void UserDataManager_DownLoadComplate(int serverVersion, int loadStatus)
        {
            if (loadStatus == 1)
            {
                this.version = (serverVersion == 0 ? 1 : serverVersion);
            }            
            this.LoadTemplate(serverVersion == 0);            
        }
        /// <summary>
        /// 选中的tabpage变化
        /// </summary>
        /// <param name="newTab"></param>
        /// <param name="oldTab"></param>
        void TabPageChart_TabPageSelectedChanged(TabPage newTab, TabPage oldTab)
        {
            // Finds the item whose Name matches the new tab's Id; if newTab is null the condition
            // never skips, so the first item is taken.
            Item newItem = null;
            foreach (Item item in this.itemList)
            {
                if (newTab != null && newTab.Id != item.Name) continue;
                newItem = item;
                break;
            }
            // A tab with no matching item, such as an unsaved GUID tab, sets the dropdown
            // selection to null.
            if (this.comChart != null)
                this.comChart.SelectedItem = newItem;
            if (newItem != null && this.itemList != null && this.itemList.Count > 0)
            {
                // FixItem needs the index of the matched item, so the list is scanned again by
                // reference.
                for (int i = 0; i < this.itemList.Count; ++i)
                {
                    if (this.itemList[i] != newItem) continue;
                    this.comChart.FixItem(i);
                    break;
                }
            }
        }

        #endregion

        #region tabPage相关

        /// <summary>
        /// Only strategy tabs are asked through CloseBeforeJudgeIsSave; any other chart gives
        /// false.
        /// </summary>
        bool TabPageChart_DeleteTabPageBefore(ChartBase chartBase)
        {
            if (chartBase is OptionCalcStrategy)
            {
                OptionCalcStrategy temp = chartBase as OptionCalcStrategy;
                return temp.CloseBeforeJudgeIsSave();
            }
            return false;
        }
        /// <summary>
        /// Creates a strategy without a template and returns it for the tab strip to host; the page
        /// itself is not built here. The close button is shown because there are now at least two
        /// tabs.
        /// </summary>
        ChartBase TabPageChart_AddNewTabPage()
        {
            this.tabPageChart.IsShowCloseButton = true;
            this.CreateOptionCalc(null);
            return this.optionCalc;
        }
        void TabPageChart_CloseTabPage(List<string> idList)
        {
            this.tabPageChart.IsShowCloseButton = tabPageChart.TabPages.Count > 1;
        }
        #endregion

        #region comchart相关
        /// <summary>
        /// Asks for confirmation with the item's display text and allows the delete only when the
        /// user presses OK.
        /// </summary>
        bool comChart_DeleteItemBefore(Item item)
        {
            DialogResult dr = MessageHelper.MessageShow("提示", "确认删除策略\"" + item.ItemText + "\"？", ButtonControlExChart.ButtonType.OKANDCANCEL);
            return dr == DialogResult.OK;
        }
        /// <summary>
        /// Removes the template by id, writes the file, then closes every tab showing that
        /// template. If no tab is left, a new blank one is created so the strip is never empty.
        /// </summary>
        void ComChart_DeleteItem(Item item)
        {            
            try
            {
                // An item without a saved template is left alone: nothing is removed, saved or
                // closed.
                if (!this.templateDict.ContainsKey(item.Name)) return;
                this.templateDict.Remove(item.Name);
                // nameIdDict is keyed by name, so the display text is used here rather than the
                // id.
                this.nameIdDict.Remove(item.ItemText);
                this.SaveTemplate();
                for (int i = 0; i < this.tabPageChart.TabPages.Count; ++i)
                {
                    TabPage tp = this.tabPageChart.TabPages[i];
                    if (tp.Id != item.Name) continue;
                    this.tabPageChart.BatchDelTabPage(new List<uint>() { tp.ChartID });
                    // Steps the index back because the deleted page is taken out of TabPages, so
                    // the page that moved into slot i must be checked too.
                    --i;
                }
                if (this.tabPageChart.TabPages.Count == 0)
                    this.CreateTabPage(Guid.NewGuid().ToString(), "我的策略", null);
                this.comChart.ItemList = itemList;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Switching to a different template activates its open tab, or builds a new tab from the
        /// stored template if none is open. Selecting the current tab's template, or nothing,
        /// refreshes that tab's risk and profit data instead.
        /// </summary>
        void ComChart_SelectedItemChanged(Item item)
        {
            try
            {
                if (this.tabPageChart.TabPages.Count == 0) return;
                if (item != null && this.tabPageChart.CurrentTabPage != null && this.tabPageChart.CurrentTabPage.Id != item.Name)
                {
                    bool isHave = false;
                    foreach (TabPage tabPage in this.tabPageChart.TabPages)
                    {
                        if (tabPage.Id != item.Name) continue;
                        isHave = true;
                        this.tabPageChart.CurrentTabPage = tabPage;
                        break;
                    }
                    if (isHave) return;
                    // The new strategy becomes this.optionCalc, so the request on the next line
                    // goes to it; an id missing from templateDict throws and is logged.
                    this.CreateTabPage(item.Name, item.ItemText, this.templateDict[item.Name]);
                    this.optionCalc.ReqeustInterestAndWaveRate();
                }
                else if (this.tabPageChart.CurrentTabPage != null)
                {
                    // Only the first chart of the current page is considered, and only when it is
                    // a strategy.
                    ChartBase chartBase = this.tabPageChart.CurrentTabPage.Charts.Count > 0 ? this.tabPageChart.CurrentTabPage.TabPageControl.Charts[0] : null;
                    if (chartBase is OptionCalcStrategy)
                    {
                        OptionCalcStrategy temp = chartBase as OptionCalcStrategy;
                        temp.RefreshRiskProfitData();
                    }
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }
        #endregion

        #region Method
        /// <summary>
        /// Hides the previous strategy before the field is replaced; the old instance stays on its
        /// own tab. The five event hooks are what let the strategy query names, save templates and
        /// obtain quotes through the container.
        /// </summary>
        private void CreateOptionCalc(OptionTemplate template)
        {
            try
            {
                if (this.optionCalc != null)
                    this.optionCalc.HideControl(new Point(-1, -1));
                this.optionCalc = new OptionCalcStrategy(ParentControl, template);
                this.optionCalc.IsRepeatName += new OptionCalcStrategy.IsRepeatNameHandler(OptionCalc_IsRepeatName);
                this.optionCalc.TemplateChanged += new OptionCalcStrategy.TemplateChangedHandler(OptionCalc_TemplateChanged);
                this.optionCalc.CurrentTabName += new OptionCalcStrategy.CurrentTabNameHandler(OptionCalc_CurrentTabName);
                this.optionCalc.QuoteQuestData += new OptionCalcStrategy.QuoteQuestDataHandler(OptionCalc_QuoteQuestData);
                this.optionCalc.GetQuoteData += new OptionCalcStrategy.GetQuoteDataHandler(OptionCalc_GetQuoteData);
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds a filled tab page for the given id and text and puts a new strategy in it;
        /// CreateOptionCalc has to run before AddChart because AddChart reads this.optionCalc.
        /// </summary>
        private void CreateTabPage(string id, string text, OptionTemplate template)
        {
            TabPage tabPage = new TabPage(ParentControl);
            tabPage.Id = id;
            tabPage.Text = text;
            //根据模板信息展示OptionCalc
            tabPage.TabPageControl.IsFill = true;
            //显示OptionCalc
            this.CreateOptionCalc(template);
            tabPage.TabPageControl.AddChart(this.optionCalc, tabPage.TabPageControl.ClientRectangle);
            this.tabPageChart.AddTabPage(tabPage);
            this.tabPageChart.IsShowCloseButton = this.tabPageChart.TabPages.Count > 1;
        }
        /// <summary>
        /// Rebuilds the dropdown from the user file. Names are sorted, and each item shows the name
        /// and stores the template id as Name. The file's version is read only when isLocalVersion
        /// is true, and a version at or below 0 becomes 1.
        /// </summary>
        private void LoadTemplate(bool isLocalVersion = false)
        {
            this.itemList = new List<Item>();            
            this.nameIdDict = new Dictionary<string, string>();

            hashtable = this.userDataManager.GetFile();
            if (hashtable == null) hashtable = new Hashtable();
            if (hashtable.ContainsKey("dict"))
            {
                // templateDict is replaced only when the file holds a "dict" entry; otherwise the
                // previous dictionary is kept and a null one becomes empty below.
                templateDict = hashtable["dict"] as Dictionary<string, OptionTemplate>;
            }
            if (hashtable.ContainsKey("version") && isLocalVersion)
                int.TryParse(hashtable["version"].ToString(), out version);
            if (version <= 0) version = 1;

            if (templateDict == null)
            {
                LogUtility.LogTableMessage("期权计算器：LoadTemplate  内容为空");
                this.templateDict = new Dictionary<string, OptionTemplate>();
            }
            List<string> list = new List<string>();
            foreach (string id in this.templateDict.Keys)
            {
                OptionTemplate template = this.templateDict[id];
                // Assigned by name, so if two templates share a name the id written last wins.
                this.nameIdDict[template.Name] = template.TemplateId;
                list.Add(template.Name);
            }
            list.Sort();
            for (int i = 0; i < list.Count; ++i)
            {
                string strName = list[i];
                Item item = new Item();
                item.ItemText = strName;
                item.Item_Type = Item.ItemType.Text;
                item.Name = this.nameIdDict[strName];
                this.itemList.Add(item);
            }
            this.comChart.ItemList = itemList;            
        }
        #endregion
        /// <summary>
        /// Writes the next version, e.g. version 3 saves and uploads 4. The field itself stays at 3
        /// until UpLoadComplate reports a non-zero server version. Upload happens only when the
        /// local save succeeds.
        /// </summary>
        private void SaveTemplate()
        {
            try
            {
                int tempVersion = version == 0 ? 1 : version + 1;
                hashtable["dict"] = templateDict;
                hashtable["version"] = tempVersion;
                bool isSuccess = userDataManager.SaveFile(hashtable);
                if (isSuccess)
                    userDataManager.Upload(tempVersion);                
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        }
        #region optionCalc事件
        /// <summary>
        /// 当前的tab名
        /// </summary>
        /// <returns></returns>
        string OptionCalc_CurrentTabName()
        {
            return this.tabPageChart.CurrentTabPage.Text;
        }
        /// <summary>
        /// 模板发生了变化，需要切换
        /// </summary>
        /// <param name="template"></param>
        /// <param name="isOpen">是打开历史纪录还是保存模板</param>
        /// <returns></returns>
        bool OptionCalc_TemplateChanged(OptionTemplate template, bool isOpen)
        {            
            if (this.templateDict == null)
                this.templateDict = new Dictionary<string, OptionTemplate>();
            this.templateDict[template.TemplateId] = template;
            this.SaveTemplate();
            this.LoadTemplate();
            if (isOpen)
            {
                //定位到刚才的模板
                foreach (Item item in this.itemList)
                {
                    if (item.Name != template.TemplateId) continue;
                    this.comChart.SelectedItem = item;
                    break;
                }
            }
            else
            {
                string curText = this.tabPageChart.CurrentTabPage.Text;
                this.tabPageChart.CurrentTabPage.Id = template.TemplateId;
                this.tabPageChart.CurrentTabPage.Text = template.Name;
                if (this.comChart.Caption == curText)
                    this.comChart.Caption = template.Name;
            }
            return true;
        }
        /// <summary>
        /// True only when the name already belongs to another template. With {"A":"t1"}: ("A","t1")
        /// gives false, ("A","t2") gives true, ("A","") gives true, and ("B","t2") gives false.
        /// </summary>
        bool OptionCalc_IsRepeatName(string name, string templateId)
        {
            bool isRepeat = false;
            if (nameIdDict == null || nameIdDict.Count == 0) return isRepeat;
            if (!nameIdDict.ContainsKey(name)) return false;
            // An empty templateId means a template that is not yet saved, so any existing holder
            // of the name counts as a repeat.
            if (string.IsNullOrEmpty(templateId)) return nameIdDict.ContainsKey(name);
            if (nameIdDict[name] == templateId) return false;
            return true;
        }
        /// <summary>
        /// 获取实时数据
        /// </summary>
        /// <param name="innerCodeList">证券编码</param>
        /// <param name="indicatorCodeList">指标代码</param>
        /// <returns></returns>
        Dictionary<int, List<System.Collections.Generic.KeyValuePair<string, double>>> OptionCalc_GetQuoteData(List<int> innerCodeList, List<string> indicatorCodeList)
        {
            // Reads the current values held by the quote API, grouped by inner code as indicator
            // and value pairs.
            return this.quoteApi.GetData(innerCodeList, indicatorCodeList);
        }
        /// <summary>
        /// 请求实时数据
        /// </summary>
        /// <param name="innerCodeList">证券编码</param>
        /// <param name="indicatorCodeList">指标代码</param>
        void OptionCalc_QuoteQuestData(List<int> innerCodeList, List<string> indicatorCodeList)
        {
            string indicators = "";
            string innerCodes = "";
            bool isNewRequest = false;
            foreach (string indicatorCode in indicatorCodeList)
            {
                if (!string.IsNullOrEmpty(indicators))
                    indicators += ",";
                indicators += indicatorCode;
                if (this.questedIndicatorDict.ContainsKey(indicatorCode))
                    continue;
                this.questedIndicatorDict[indicatorCode] = indicatorCode;

                isNewRequest = true;
            }
            foreach (int innerCode in innerCodeList)
            {
                if (!string.IsNullOrEmpty(innerCodes))
                    innerCodes += ",";
                innerCodes += innerCode.ToString();
                if (this.questedInnerCodeDict.ContainsKey(innerCode))
                    continue;
                this.questedInnerCodeDict[innerCode] = innerCode;

                isNewRequest = true;
            }
            if (isNewRequest)
            {
                this.quoteApi.CancleRequest(this.quoteMsgIdList);
                this.quoteMsgIdList = this.quoteApi.Request(innerCodeList, indicatorCodeList);
            }
            else
            {
                this.optionCalc.UpdateQuoteData();
            }
        }
        /// <summary>
        /// 更新实时数据
        /// </summary>
        /// <param name="msgId">消息id</param>
        /// <param name="packetStatus">数据刷新状态</param>
        void QuoteIndDataPacket_OnCmReceiveData(int msgId, int packetStatus)
        {
            // Packets from cancelled or foreign requests are dropped, and accepted ones make the
            // newest strategy pull fresh values.
            if (this.quoteMsgIdList == null || !this.quoteMsgIdList.Contains(msgId)) return;
            this.optionCalc.UpdateQuoteData();
        }
        #endregion

        #region Control相关方法
        public override void DrawBackground(System.Drawing.Graphics graphics)
        {
            base.DrawBackground(graphics);
            // The black fill covers the whole client area after the base background is drawn.
            graphics.FillRectangle(BrushManager.Brush_0_0_0, ClientRectangle);
        }
        /// <summary>
        /// Every resize lays the tab strip out again and repaints.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            this.LayOut();
            this.InvalidateAll();
        }
        void LayOut()
        {
            // The tab strip fills the container, and a negative height is clamped to 0.
            this.tabPageChart.ClientRectangle = new Rectangle(this.Left, this.Top, this.Width, this.Height > 0 ? this.Height : 0);
        }
        #endregion

        #region IDispose
        /// <summary>
        /// Base disposal runs first, then cached option info is released. Event handlers are
        /// detached and outstanding quote requests cancelled before the quote API is quit and
        /// disposed. An exception at any step is logged and leaves the remaining fields as they
        /// were.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                base.Dispose();
                //因为我们缓存了总代码列表+所选行业的信息。所以当期权计算器关闭的时候要清空此信息
                IndicatorDataCore.OptionInfoDispose();
                templateDict = null;
                nameIdDict = null;
                if (itemList != null)
                {
                    this.itemList.Clear();
                    this.itemList.TrimExcess();
                    itemList = null;
                }
                if (this.userDataManager != null)
                {
                    this.userDataManager.GetLocalVersion -= new UserDataManager.GetLocalVersionHandler(UserDataManager_GetLocalVersion);
                    this.userDataManager.DownLoadComplate -= new UserDataManager.DownLoadComplateHandler(UserDataManager_DownLoadComplate);
                    this.userDataManager.UpLoadComplate -= new UserDataManager.UpLoadComplateHandler(UserDataManager_UpLoadComplate);
                    this.userDataManager = null;
                }
                if (this.quoteApi != null)
                {
                    this.quoteApi.OnCmReceiveData -= new CmReceiveDataHandler(QuoteIndDataPacket_OnCmReceiveData);
                    this.quoteApi.CancleRequest(this.quoteMsgIdList);
                    this.quoteApi.Quit();
                    this.quoteApi.Dispose();
                    this.quoteApi = null;
                }
                this.questedIndicatorDict = null;
                this.questedInnerCodeDict = null;
                if (quoteMsgIdList != null)
                {
                    this.quoteMsgIdList.Clear();
                    this.quoteMsgIdList.TrimExcess();
                    this.quoteMsgIdList = null;
                }
                this.tabPageChart = null;
                optionCalc = null;
                comChart = null;

                hashtable = null;
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("期权计算器：" + ex.Message + ex.StackTrace);
            }
        } 
        #endregion
    }
    /// <summary>
    /// Property bag of position totals with no logic of its own; whoever fills it decides how each
    /// total is summed.
    /// </summary>
    [Serializable]
    public class OptionCalcInfoSum  
    {
        /// <summary>
        /// 单持仓期权价格总和(真实价格)
        /// </summary>
        public double Price_Single
        {
            get;
            set;
        }

        //--单持仓期权价格之和，对于认购期权double sum += (计算价格/合约乘数) * 持仓 对于认沽期权double sum -= (计算价格/合约乘数) * 持仓    这里用理论价格计算。
        public double Price_Theory_Sum
        {
            get;
            set;
        }

        //--单持仓期权价格总和(计算价格)
        public double Price_Theory_Single
        {
            get;
            set;
        }
        //--理论价格  double PriceTheory =（计算价格/合约乘数） * 持仓
        public double Price_Theory
        {
            get;
            set;
        }

        /// <summary>
        /// 方向性风险（期权仓位整体Delta）
        /// </summary>
        public double Delta
        {
            get;
            set;
        }

        /// <summary>
        /// Delta变化速度
        /// </summary>
        public double Gamma
        {
            get;
            set;
        }

        /// <summary>
        /// 波动性风险（期权仓位整体Vega）
        /// </summary>
        public double Vega
        {
            get;
            set;
        }

        /// <summary>
        /// 时间性风险（期权仓位整体Theta）
        /// </summary>
        public double Theta
        {
            get;
            set;
        }

        /// <summary>
        /// 利率风险
        /// </summary>
        public double Rho
        {
            get;
            set;
        }
    }
}
