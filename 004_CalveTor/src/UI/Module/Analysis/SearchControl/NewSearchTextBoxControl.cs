/*
 * Wraps a search text box placed on a parent control and turns its results into events. The
 * browser type, fixed at construction, and the content type, assigned later through ContentType,
 * decide the search parameters. ContentType clears the portfolio and search-type settings, fills
 * in the type-specific ones, then calls SetSearchInfo for the block search fields. Results come
 * back as JSON in SearchBlockCallBack: a single security raises AddBlockEvent with a StockEntity,
 * and a block node raises BlockTreeNodeFocus with ids taken from the node's path. This class sets
 * no search parameter until ContentType is assigned.
 */
using EmAppBase;
using EmCore;
using CalveTor.Data.Define;
using CalveTor.Global;
using EmSecuAsst.Data;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.SearchControl
{
    /// <summary>
    /// Not a control itself: it owns the text box and forwards position, size and visibility to it.
    /// </summary>
    public class NewSearchTextBoxControl
    {
        /// <summary>
        /// Raised for a single-security result; it is not raised for block results or when parsing
        /// fails.
        /// </summary>
        public delegate void AddBlockHandler(StockEntity stockEntity);
        public event AddBlockHandler AddBlockEvent;

        /// <summary>
        /// nodeId is the last path segment and pid the one before it, or empty for a top-level
        /// node.
        /// </summary>
        public delegate void BlockTreeNodeFocusHandler(string nodeId,string pid);
        public event BlockTreeNodeFocusHandler BlockTreeNodeFocus;

        /// <summary>
        /// The box is added to pControl's Controls at once and registered for search callbacks;
        /// browserType is the key for every setting applied later.
        /// </summary>
        public NewSearchTextBoxControl(Control pControl,BrowserType browserType)
        {
            this.pCon = pControl;
            this.browserType = browserType;
            this.blockTextBox = new SearchBlockTextBox();
            this.blockTextBox.BorderStyle = BorderStyle.None;
            this.blockTextBox.Height = 15;
            this.blockTextBox.Font = new System.Drawing.Font("微软雅黑", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.blockTextBox.VisibleChanged += this.BlockTextBox_VisibleChanged;
            this.blockTextBox.RegisterSearchCallBack(this.SearchBlockCallBack);
            pCon.Controls.Add(this.blockTextBox);
        }

        #region 属性

        /// <summary>
        /// Keeps Enabled equal to Visible, and when the box hides, hands focus back to the parent
        /// so keyboard input does not stay on a hidden box.
        /// </summary>
        private void BlockTextBox_VisibleChanged(object sender, EventArgs e)
        {
            this.blockTextBox.Enabled = this.blockTextBox.Visible;
            if (pCon != null && this.blockTextBox != null)
            {
                if (!this.blockTextBox.Visible)
                {
                    pCon.Focus();
                }
            }
        }

        /// <summary>
        /// 检索内容类型
        /// </summary>
        public SearchContentType ContentType
        {
            get { return this.searchContentType; }
            set {               
                this.searchContentType = value;
                // These three settings are emptied first so a new content type never inherits
                // them; SetSearchInfo below sets the portfolio pair again only for STOCK and FUND.
                // The Bk fields are not cleared here, so a browser type with no case in
                // SetSearchInfo keeps whatever values they already held.
                this.blockTextBox.SecuAsstSearchType = "";
                this.blockTextBox.PortfolioName = "";
                this.blockTextBox.PortfolioId = "";
                switch (searchContentType)
                {
                    // Content types other than Secu, Fund and TempFund change nothing here beyond
                    // the clearing above, and SetSearchInfo still runs for them.
                    case SearchContentType.Secu:
                        this.blockTextBox.Searchtype = "1";
                        this.blockTextBox.SecuAsstBlockType = GetSecuAsstBlockType();
                        break;
                    case SearchContentType.Fund:
                    case SearchContentType.TempFund:
                        // Fund and TempFund share this branch and differ only in Searchtype.
                        this.blockTextBox.Searchtype = this.searchContentType== SearchContentType.Fund ? "0" : "2";

                        // Financial product browser types get a search type string from
                        // SetFuneType instead of a block type. FundManager and Pensions each set
                        // one sort or order field, and every other browser type falls back to
                        // GetSecuAsstBlockType.
                        if (this.browserType == BrowserType.FUND
                            || this.browserType == BrowserType.REITS
                            || this.browserType == BrowserType.BankFinancial
                            || this.browserType == BrowserType.BrokerageFinancial
                            || this.browserType == BrowserType.InsuranceFinancial
                            || this.browserType == BrowserType.SunshinePrivate
                            || this.browserType == BrowserType.TrustFinancial
                            || this.browserType == BrowserType.Broker 
                            || this.browserType==BrowserType.BrokerFinancialCompare)
                        {
                            this.SetFuneType();
                        }
                        else if (this.browserType == BrowserType.FundManager)
                        {//基金经理
                            this.blockTextBox.TypeToSort =BaseConstCmn.TypeToSort.JJJL;
                        }
                        else if (this.browserType == BrowserType.Pensions) {
                            this.blockTextBox.Ordertypes = "352,351";
                        }
                        else
                        {
                            this.blockTextBox.SecuAsstBlockType = GetSecuAsstBlockType();
                        }
                        break;
                }               
                this.SetSearchInfo();
            }
        }

        #region 输入框
        /// <summary>
        /// 输入框
        /// </summary>
        public bool TextBoxVisible
        {
            get { return this.blockTextBox.Visible; }
            set {
                this.blockTextBox.Visible = value;
                // Showing the box also focuses it and puts the caret after the existing text, so
                // typing appends.
                if (value) {
                    this.blockTextBox.Focus();
                    this.blockTextBox.SelectionStart = blockTextBox.TextLength;
                }
            }
        }
        /// <summary>
        /// 搜索框位置
        /// </summary>
        public System.Drawing.Point Location
        {
            // Location and Size forward straight to the box, in the parent control's coordinates.
            get { return this.blockTextBox.Location; }
            set { this.blockTextBox.Location = value; }
        }
        /// <summary>
        /// 搜索框大小
        /// </summary>
        public System.Drawing.Size Size
        {
            get { return this.blockTextBox.Size; }
            set { this.blockTextBox.Size = value; }
        }
        #endregion

        #endregion

        #region 内部调用
        /// <summary>
        /// 功能
        /// </summary>
        /// <returns></returns>
        private EmSecuAsst.Data.SecuAsstBlockType GetSecuAsstBlockType()
        {
            // Returns flag combinations joined with |; STOCK and FinancialCompare share one set,
            // and any browser type without a case searches All.
            switch (this.browserType)
            {
                case BrowserType.STOCK:
                case BrowserType.FinancialCompare:
                    return (SecuAsstBlockType.BreakTreatyShare | SecuAsstBlockType.ST | SecuAsstBlockType.FinancialCompare | SecuAsstBlockType.Hsgt | SecuAsstBlockType.MainNew | SecuAsstBlockType.RecentNew | SecuAsstBlockType.A | SecuAsstBlockType.B);
                case BrowserType.INDEX: return SecuAsstBlockType.Index;
                case BrowserType.FUND: return SecuAsstBlockType.Close | SecuAsstBlockType.LOF | SecuAsstBlockType.Texistopics;
                case BrowserType.REITS: return SecuAsstBlockType.BABS;
                case BrowserType.BOND: return SecuAsstBlockType.Bond | SecuAsstBlockType.Convertible;
                case BrowserType.FUTURE: return SecuAsstBlockType.MainSymbol | SecuAsstBlockType.NextMainSymbol;
                case BrowserType.New3Board: return SecuAsstBlockType.B;
                case BrowserType.Option: return (SecuAsstBlockType.Option);
                case BrowserType.BankFinancial: return SecuAsstBlockType.BankFinancial;
                case BrowserType.BrokerageFinancial: return SecuAsstBlockType.BrokerageFinancial;
                case BrowserType.InsuranceFinancial: return SecuAsstBlockType.InsuranceFinancial;
                case BrowserType.SunshinePrivate: return SecuAsstBlockType.SunshinePrivate;
                case BrowserType.TrustFinancial: return SecuAsstBlockType.TrustFinancial;
                case BrowserType.FinancialCompareBlock: return (SecuAsstBlockType.A | SecuAsstBlockType.B);
                case BrowserType.Issuer: return SecuAsstBlockType.Issuer; //发行人
                default: return SecuAsstBlockType.All;
            }
        }

        /// <summary>
        /// 设置类型
        /// </summary>
        private void SetFuneType()
        {
            // Sets a comma-joined list for FUND and a single type for the others, with Broker and
            // BrokerFinancialCompare sharing QS. Types with no assignment leave SecuAsstSearchType
            // as the empty string ContentType has just set.
            switch (this.browserType)
            {
                case BrowserType.FUND: this.blockTextBox.SecuAsstSearchType = SecuAsstSearchType.JJ + "," + SecuAsstSearchType.LC + "," + SecuAsstSearchType.QQJJ; break;
                case BrowserType.BankFinancial: this.blockTextBox.SecuAsstSearchType = SecuAsstSearchType.YHLC; break;
                case BrowserType.BrokerageFinancial: this.blockTextBox.SecuAsstSearchType = SecuAsstSearchType.QSZG; break;
                case BrowserType.InsuranceFinancial: this.blockTextBox.SecuAsstSearchType = SecuAsstSearchType.BXLC; break;
                case BrowserType.SunshinePrivate: this.blockTextBox.SecuAsstSearchType = SecuAsstSearchType.YGSM; break;
                case BrowserType.TrustFinancial: this.blockTextBox.SecuAsstSearchType = SecuAsstSearchType.XTLC; break;
                case BrowserType.Broker:
                case BrowserType.BrokerFinancialCompare: this.blockTextBox.SecuAsstSearchType = SecuAsstSearchType.QS; break;
                case BrowserType.Block:
                    break;
                case BrowserType.Special:
                    break;
                case BrowserType.FinancialCompareBlock:
                    break;
            }
        }

        /// <summary>
        /// 设置搜索参数信息
        /// </summary>
        private void SetSearchInfo()
        {
            // Only STOCK and FUND also set the portfolio name and id and a BkOrdertypes list;
            // Combination sets only BkOrdertypes. Browser types without a case leave every Bk
            // field as it was.
            switch (this.browserType)
            {                
                case BrowserType.STOCK:
                    this.blockTextBox.BkSearchtypes = "1,2,4";
                    this.blockTextBox.BkSearchcodes = "";
                    this.blockTextBox.BkOrdertypes = "1000,150";
                    this.blockTextBox.PortfolioName = "组合";
                    this.blockTextBox.PortfolioId = "-1000E";
                    break;
                case BrowserType.New3Board:
                    this.blockTextBox.BkSearchtypes = "0,1,2,4";
                    this.blockTextBox.BkSearchcodes = "014,017,018,019,021";
                    break;
                case BrowserType.INDEX:
                    this.blockTextBox.BkSearchtypes = "9";
                    this.blockTextBox.BkSearchcodes = "";
                    break;
                case BrowserType.Option:
                    this.blockTextBox.BkSearchtypes = "12";
                    this.blockTextBox.BkSearchcodes = "";
                    break;
                case BrowserType.FUTURE:
                    this.blockTextBox.BkSearchtypes = "7";
                    this.blockTextBox.BkSearchcodes = "";
                    break;
                case BrowserType.BOND:
                    this.blockTextBox.BkSearchtypes = "6";
                    this.blockTextBox.BkSearchcodes = "";
                    break;
                case BrowserType.FUND:
                    this.blockTextBox.BkSearchtypes = "3,5,13,19";
                    this.blockTextBox.BkSearchcodes = "";
                    this.blockTextBox.BkOrdertypes = "1000,150";
                    this.blockTextBox.PortfolioName = "组合";
                    this.blockTextBox.PortfolioId = "-1000E";
                    break;
                case BrowserType.REITS:
                    this.blockTextBox.BkSearchtypes = "5";
                    this.blockTextBox.BkSearchcodes = "17";
                    break;
                case BrowserType.Block:
                    this.blockTextBox.BkSearchtypes = "1";
                    this.blockTextBox.BkSearchcodes = "";
                    break;
                case BrowserType.Broker:
                case BrowserType.BrokerFinancialCompare:
                    this.blockTextBox.BkSearchtypes = "14";
                    this.blockTextBox.BkSearchcodes = "161";
                    break;
                //券商理财二级分类目录---START---
                case BrowserType.InsuranceFinancial:
                    this.blockTextBox.BkSearchtypes = "3";
                    this.blockTextBox.BkSearchcodes = "304";
                    break;
                case BrowserType.SunshinePrivate:
                    this.blockTextBox.BkSearchtypes = "3";
                    this.blockTextBox.BkSearchcodes = "302";
                    break;
                case BrowserType.TrustFinancial:
                    this.blockTextBox.BkSearchtypes = "3";
                    this.blockTextBox.BkSearchcodes = "303";
                    break;
                case BrowserType.BrokerageFinancial:
                    this.blockTextBox.BkSearchtypes = "3";
                    this.blockTextBox.BkSearchcodes = "301";
                    break;
                case BrowserType.BankFinancial:
                    this.blockTextBox.BkSearchtypes = "3";
                    this.blockTextBox.BkSearchcodes = "305";
                    break;
                case BrowserType.Pensions:
                    this.blockTextBox.BkSearchtypes = "19";
                    this.blockTextBox.BkSearchcodes = "B02";
                    break;
                //券商理财二级分类目录---END---
                case BrowserType.Combination://组合
                    this.blockTextBox.BkOrdertypes = "150";
                    break;
                case BrowserType.Issuer:
                    this.blockTextBox.BkSearchtypes = "15";
                    this.blockTextBox.BkSearchcodes = "";
                    break;
                case BrowserType.FundManager://基金经理
                    this.blockTextBox.BkSearchtypes = "16";
                    this.blockTextBox.BkSearchcodes = "";
                    break;

                case BrowserType.LocalDebt://地方债
                    this.blockTextBox.BkSearchtypes = "345";
                    this.blockTextBox.BkSearchcodes = "";
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 搜索栏后台检索回调
        /// </summary>
        /// <param name="callbackStr"></param>
        private void SearchBlockCallBack(string callbackStr)
        {
            try
            {
                // Null or empty results are ignored without logging.
                if (string.IsNullOrEmpty(callbackStr))
                    return;

                BlockSearchResultInfo info = JSONHelper.DeserializeObject<BlockSearchResultInfo>(callbackStr);
                // A result with a node is treated as a block even if it also carries an element; a
                // result with neither raises nothing.
                if (info.BkNode == null)
                {//非板块数据
                    if (info.BkElement == null) return;

                    // Code and name pass through unchanged, Type becomes CategoryCode and
                    // InnerCode becomes PublishCode.
                    StockEntity stockEntity = new StockEntity();
                    stockEntity.StockCode = info.BkElement.Code;
                    stockEntity.StockName = info.BkElement.Name;
                    // Type and InnerCode arrive as strings; a value int.Parse cannot read throws,
                    // is logged in the catch below, and no event is raised.
                    stockEntity.CategoryCode = int.Parse(info.BkElement.Type);
                    stockEntity.PublishCode = int.Parse(info.BkElement.InnerCode);

                    if (this.AddBlockEvent != null)
                        this.AddBlockEvent(stockEntity);
                }
                else
                {//板块数据                   
                    string path = info.BkNode.Pathcode;//获取板块节点的路径  01/0101/010101
                    if (string.IsNullOrEmpty(path))
                        return;
                    // Empty segments are dropped, so "01//0101/" gives ["01", "0101"]. For the
                    // path in the comment above, nodeId is "010101" and pid is "0101"; a single
                    // segment "01" gives an empty pid.
                    string[] sNodeArr = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                    if (sNodeArr.Length == 0)
                        return;
                    string nodeId = sNodeArr[sNodeArr.Length - 1];
                    string pid = sNodeArr.Length > 1 ? sNodeArr[sNodeArr.Length - 2] : "";

                    if (this.BlockTreeNodeFocus != null)
                        this.BlockTreeNodeFocus(nodeId, pid);
                }
            }
            catch (Exception ex)
            {
                // JSON and number-parsing errors end up here; the message and stack trace are
                // logged and the result is dropped.
                LogUtility.LogTableMessage("数据中心-SearchBlock-CallBack：" + ex.Message + ex.StackTrace);
            }
        }


     
        /// <summary>
        /// Detaches the visibility handler before disposing the box, then clears both events and
        /// the parent reference, swallowing any exception. A second call skips the box because it
        /// is already null.
        /// </summary>
        public void Dispose() {

            try{
                if (this.blockTextBox != null)
                {
                    this.blockTextBox.VisibleChanged -= this.BlockTextBox_VisibleChanged;
                    this.blockTextBox.Dispose();
                    this.blockTextBox = null;
                }

                this.AddBlockEvent = null;
                this.BlockTreeNodeFocus = null;
                this.pCon = null;
            }catch{}
        
        }

        /// <summary>
        /// Created in the constructor and set to null by Dispose.
        /// </summary>
        private EmAppBase.SearchBlockTextBox blockTextBox;

        /// <summary>
        /// Set once in the constructor; it selects every search setting in the switches above.
        /// </summary>
        private CalveTor.Global.BrowserType browserType;
        private Control pCon;
        /// <summary>
        /// Holds the last value assigned to ContentType, and the enum's zero value until then.
        /// </summary>
        private SearchContentType searchContentType;
    }

    /// <summary>
    /// Shape of the JSON read in SearchBlockCallBack: BkNode marks a block result and wins over
    /// BkElement, which holds a single security.
    /// </summary>
    public class BlockSearchResultInfo
    {
        public BlockSearchResultInfo() { }
        public BlockNode BkNode { get; set; }
        public BlockElement BkElement { get; set; }
    }

    /// <summary>
    /// Pathcode is a slash-separated chain whose last two segments become the node id and the
    /// parent id.
    /// </summary>
    public class BlockNode
    {
        public BlockNode() { }
        public string Pathcode { get; set; }
    }

    /// <summary>
    /// All members are strings as received; Type and InnerCode must be integer text for the
    /// callback to build a StockEntity.
    /// </summary>
    public class BlockElement
    {
        public BlockElement() { }
        public string Name { get; set; }
        public string Code { get; set; }
        public string InnerCode { get; set; }
        public string Type { get; set; }
    }
}
