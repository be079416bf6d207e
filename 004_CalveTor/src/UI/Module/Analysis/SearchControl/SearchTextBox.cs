/*
 * Hosts a borderless search text box inside a user control and turns a chosen search result into a
 * request to focus a tree node. The constructor only creates the inner box; on Load it is added as
 * a child, sized, and given a back buffer through OnSizeChanged, and IniSearchBox then configures
 * the search from BrowserType and subscribes to the DataCore search-result event. Picking a result
 * sends an asynchronous request tagged with this instance's request id, and the result handler
 * drops results carrying any other id. Matching results raise TreeNodeFocusEvent with the node
 * list and the last category code. BrowserType must be set before Load, because Load is the only
 * place it is read.
 */
using CalveTor.UI.Base;
using CalveTor.UI.Module.Analysis.Tree;
using System;
using System.Windows.Forms;

namespace CalveTor.UI.Module.Analysis.SearchControl
{
    public class SearchTextBox : UserControl
    {
        #region Instance Fields

        /// <summary>
        /// Control that takes the focus when this control becomes hidden; cleared on disposal.
        /// </summary>
        private Control pCon;

        /// <summary>
        /// Off-screen buffer allocated in OnSizeChanged for the current client size; OnPaint draws
        /// into it through _graphics and then renders it.
        /// </summary>
        private System.Drawing.BufferedGraphics _bufferedGraphics;

        private System.Drawing.Graphics _graphics;
        /// <summary>
        /// Created in the constructor but only added to Controls in the Load handler; set to null
        /// on disposal, which makes OnSizeChanged stop before allocating a buffer.
        /// </summary>
        private EmAppBase.SearchIndicatorTextBox search_indicator_text_box = null;
        /// <summary>
        /// One id per instance, sent with every request and compared with each result's RequestId,
        /// so results sent to other subscribers of the shared DataCore event are ignored here.
        /// </summary>
        private string _searchRequestId = Guid.NewGuid().ToString();
        /// <summary>
        /// STOCK is not one of IniSearchBox's cases, so a control left at this default takes the
        /// default branch.
        /// </summary>
        private Global.BrowserType browser_type = Global.BrowserType.STOCK;

        private System.ComponentModel.IContainer components = null;

        #endregion Instance Fields

        #region Constructors

        /// <summary>
        /// The inner box is anchored on all four sides so it stretches with this control; its width
        /// is also set explicitly in OnSizeChanged.
        /// </summary>
        public SearchTextBox(Control pControl)
        {
            this.InitializeComponent();
            pCon = pControl;
            search_indicator_text_box = new EmAppBase.SearchIndicatorTextBox();
            search_indicator_text_box.Location = new System.Drawing.Point(1, 2);
            search_indicator_text_box.BorderStyle = BorderStyle.None;
            search_indicator_text_box.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            search_indicator_text_box.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            search_indicator_text_box.Height = 15;
            this.Disposed += SearchTextBox_Disposed;
        }

        /// <summary>
        /// Unsubscribing from the singleton DataCore event matters because the singleton's handler
        /// list would otherwise keep this control reachable and keep calling into it.
        /// </summary>
        private void SearchTextBox_Disposed(object sender, EventArgs e)
        {
            if (_graphics != null)
            {
                _graphics.Dispose();
                _graphics = null;
            }
            TreeNodeFocusEvent = null;
            Data.DataCore.DataCore.CreateInstance().SearchIndicatorDataReceived -= this.StockBrowserContainer_SearchIndicatorDataReceived;
            search_indicator_text_box = null;
            pCon = null;
        }

        #endregion Constructors

        #region Protected Methods

        /// <summary>
        /// Fills the whole client area in the back buffer, white when enabled or the brush from
        /// BrushManager when disabled, then Render copies the buffer to the Graphics it was
        /// allocated against in OnSizeChanged rather than to e.Graphics.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                base.OnPaint(e);
                if (this.Width <= 0 || !(this.Height > 0))
                    return;

                _graphics.FillRectangle(this.Enabled ? System.Drawing.Brushes.White : BrushManager.Brush_240_240_240, this.ClientRectangle);
                _bufferedGraphics.Render();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Rebuilds the back buffer for the new size and keeps the inner box one DPI-scaled pixel
        /// narrower than this control. For example, a width of 414 gives a box width of 413 when
        /// GetDPIValue(1) returns 1. A zero width or height returns early and keeps the previous
        /// buffer.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            try
            {
                base.OnSizeChanged(e);
                if (this.Width <= 0 || !(this.Height > 0))
                    return;

                if (_graphics != null)
                {
                    _graphics.Dispose();
                    _bufferedGraphics.Dispose();
                    _graphics = null;
                }

                // Size changes raised while InitializeComponent runs arrive before the inner box
                // exists, so they stop here and no buffer exists until the Load handler calls this
                // method again.
                if(search_indicator_text_box == null)
                    return;
                search_indicator_text_box.Width = Width - DPIHelper.Instance.GetDPIValue(1);

                // The buffer is taken from the application's shared BufferedGraphicsContext and
                // sized to the current ClientRectangle, so it must be reallocated whenever the
                // size changes.
                System.Drawing.BufferedGraphicsContext context = System.Drawing.BufferedGraphicsManager.Current;
                _bufferedGraphics = context.Allocate(this.CreateGraphics(), this.ClientRectangle);
                _graphics = _bufferedGraphics.Graphics;
                _graphics.SetClip(new System.Drawing.Rectangle(this.ClientRectangle.X, this.ClientRectangle.Top, this.ClientRectangle.Width, this.ClientRectangle.Height));
                _graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            }
            catch (System.Exception ex)
            {
            }
        }

        #endregion Protected Methods

        #region Public Properties

        /// <summary>
        /// Read only by IniSearchBox during Load, so a change made after Load does not change the
        /// search type.
        /// </summary>
        public Global.BrowserType BrowserType
        {
            get { return browser_type; }
            set { browser_type = value; }
        }

        /// <summary>
        /// Read-only access to the inner box, which is null after disposal.
        /// </summary>
        public EmAppBase.SearchIndicatorTextBox Search_indicator_text_box
        {
            get { return search_indicator_text_box; }
        }

        #endregion Public Properties

        #region Event Handling

        /// <summary>
        /// Adding the box and then calling OnSizeChanged directly gives it its width and creates
        /// the first back buffer, because earlier size changes stopped while the box was still
        /// null.
        /// </summary>
        private void SearchTextBox_Load(object sender, EventArgs e)
        {

            this.Controls.Add(search_indicator_text_box);
            this.OnSizeChanged(EventArgs.Empty);
            IniSearchBox();
        }

        /// <summary>
        /// Chooses the search type code from browser_type, and for some types also sets ParentCode,
        /// IsVisible or FilterCategory, then applies the settings common to all types and starts
        /// listening for results. It runs from the Load handler, and every run adds one more
        /// DataCore subscription.
        /// </summary>
        private void IniSearchBox()
        {
            switch (browser_type)
            {
                case Global.BrowserType.BLOCKSEQUENCE:
                    search_indicator_text_box.SearchType = "001001007";
                    break;

                case Global.BrowserType.Option:
                    search_indicator_text_box.SearchType = "001001005";
                    break;

                case Global.BrowserType.New3Board:
                    search_indicator_text_box.SearchType = "001001006";
                    break;

                case Global.BrowserType.BOND:
                    search_indicator_text_box.SearchType = "002001001";
                    break;

                case Global.BrowserType.FUTURE:
                    search_indicator_text_box.SearchType = "003001001";
                    break;

                case Global.BrowserType.FUND:
                    search_indicator_text_box.SearchType = "005001001";
                    break;

                // REITS uses the same search type as FUND and narrows it with a parent code.
                case Global.BrowserType.REITS:
                    search_indicator_text_box.SearchType = "005001001";
                    search_indicator_text_box.ParentCode = "102009";
                    break;

                case Global.BrowserType.BrokerageFinancial:
                    search_indicator_text_box.SearchType = "010001003";
                    break;

                case Global.BrowserType.SunshinePrivate:
                    search_indicator_text_box.SearchType = "010001004";
                    break;

                case Global.BrowserType.BankFinancial:
                    search_indicator_text_box.SearchType = "010001005";
                    break;

                case Global.BrowserType.TrustFinancial:
                    search_indicator_text_box.SearchType = "010001006";
                    break;

                case Global.BrowserType.InsuranceFinancial:
                    search_indicator_text_box.SearchType = "010001007";
                    break;

                case Global.BrowserType.Pensions:
                    search_indicator_text_box.SearchType = "012001001";
                    break;

                case Global.BrowserType.INDEX:
                    search_indicator_text_box.SearchType = "006001001";
                    break;

                case Global.BrowserType.Combination:
                    search_indicator_text_box.SearchType = "009001001";
                    break;

                case Global.BrowserType.Block:
                    search_indicator_text_box.SearchType = "001001004";
                    break;

                case Global.BrowserType.Special:
                    search_indicator_text_box.SearchType = "001001001";
                    search_indicator_text_box.ParentCode = "101001,101002";
                    break;

                case Global.BrowserType.Broker:
                    search_indicator_text_box.SearchType = "011001001";
                    break;

                case Global.BrowserType.FinancialCompare:
                    search_indicator_text_box.SearchType = "012001007";
                    search_indicator_text_box.IsVisible = "1";
                    break;

                case Global.BrowserType.BrokerFinancialCompare:
                    search_indicator_text_box.SearchType = "013001004";
                    search_indicator_text_box.IsVisible = "1";
                    break;

                case Global.BrowserType.Issuer:
                    search_indicator_text_box.SearchType = "002001002";
                    break;

                case Global.BrowserType.FundManager:
                    search_indicator_text_box.SearchType = "005001003";
                    break;

                case Global.BrowserType.LocalDebt:
                    search_indicator_text_box.SearchType = "002001005";
                    break;

                // Covers every type without its own case, including the STOCK default, and is the
                // only branch that sets FilterCategory.
                default:
                    search_indicator_text_box.SearchType = "001001001";
                    search_indicator_text_box.FilterCategory = "106006006,106006002";
                    break;
            }
            // The limit of 50 and Classify are set for every browser type.
            search_indicator_text_box.Limit = 50;
            search_indicator_text_box.Classify = true;
            search_indicator_text_box.RegisterSearchCallBack(OnSearchCallBack);

            Data.DataCore.DataCore.CreateInstance().SearchIndicatorDataReceived += StockBrowserContainer_SearchIndicatorDataReceived;
        }

        /// <summary>
        /// Of the callback's arguments only pathCode is used; an empty one ends the call without a
        /// request. The box is cleared and refocused, and the result arrives later through
        /// SearchIndicatorDataReceived. Exceptions are logged, not rethrown.
        /// </summary>
        private void OnSearchCallBack(string label, string name,string path,string pathCode, string topicIndicator, string typeName, string url)
        {
            try
            {
                if (string.IsNullOrEmpty(pathCode)) return;
                search_indicator_text_box.Text = "";
                search_indicator_text_box.Focus();
                Data.DataCore.DataCore.CreateInstance().SearchIndicatorInfosAsync(browser_type, _searchRequestId, pathCode);
            }

            catch (Exception e)
            {
                Global.LogUtility.LogTableMessage("数据中心关键点|指标搜索请求数据:" + e.Message + Environment.NewLine + e.Message);
            }
        }



        /// <summary>
        /// Ignores results that are null, carry another instance's request id, or have no category
        /// codes or node list, and logs each ignored case. Otherwise it raises TreeNodeFocusEvent
        /// with the last '/'-separated code, for example "A/B/C" yields "C".
        /// </summary>
        private void StockBrowserContainer_SearchIndicatorDataReceived(Data.DataCore.Analysis.Entity.SearchIndicatorResultEntity obj)
        {
            try
            {
                if (obj == null || !obj.RequestId.Equals(this._searchRequestId)
                    || string.IsNullOrEmpty(obj.CategoryCodes) || obj.NodeList == null || obj.CategoryCodes.Length == 0)
                {
                    Global.LogUtility.LogTableMessage("数据中心关键点|指标搜索请求数据：没有获取到数据！");
                    return;
                }

                string[] codes = obj.CategoryCodes.Split('/');

                string lastCode = codes.Length > 0 ? codes[codes.Length - 1] : "";
                if (TreeNodeFocusEvent != null) TreeNodeFocusEvent(obj.NodeList, lastCode);
            }

            catch (Exception exception)
            {
                Global.LogUtility.LogTableMessage("指标搜索定位:" + exception.Message + Environment.NewLine + exception.StackTrace);
            }
        }

        /// <summary>
        /// Receives the node list from a search result and the id of the node to focus in it.
        /// </summary>
        public delegate void TreeNodeFocusHandler(System.Collections.Generic.List<NodeData> nodeSource, string nodeId);

        public event TreeNodeFocusHandler TreeNodeFocusEvent;

        /// <summary>
        /// Enables the inner box to match its own visibility and shows or hides its history details
        /// along with this control. Focus moves to pCon when this control hides and to the inner
        /// box when it shows.
        /// </summary>
        private void SearchTextBox_VisibleChanged(object sender, EventArgs e)
        {
            if (search_indicator_text_box != null)
            {
                search_indicator_text_box.Enabled = search_indicator_text_box.Visible;
                search_indicator_text_box.ShowHistoryDetails(this.Visible);
            }

            if (!Visible)
            {
                if (pCon != null)
                    pCon.Focus();
            }
            else
                search_indicator_text_box.Focus();
        }

        /// <summary>
        /// Repeats the cleanup done by the Disposed handler inside a try block, so an exception
        /// while unsubscribing cannot stop components and the base class from being disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                TreeNodeFocusEvent = null;
                Data.DataCore.DataCore.CreateInstance().SearchIndicatorDataReceived -= this.StockBrowserContainer_SearchIndicatorDataReceived;
            }
            catch
            {

            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Event Handling

        #region Component Designer generated code

        /// <summary>
        /// Sets the default size of 414 by 18 and connects the Load and VisibleChanged handlers
        /// that finish setting up the inner box.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Name = "SearchTextBox";
            this.Size = new System.Drawing.Size(414, 18);
            this.Load += new EventHandler(this.SearchTextBox_Load);
            this.VisibleChanged += new EventHandler(this.SearchTextBox_VisibleChanged);
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

    }
}
