/*
 * Builds the composite chart for the board center: a header across the top, a vertical navigation
 * bar on the left, and one content chart at a time to its right. Selecting a navigation item sets
 * CurrentId, which builds the chart for that id the first time, caches it in dicAllContainer and
 * calls LayOut. LayOut gives the current chart the remaining area and collapses every other cached
 * chart to an empty rectangle. The stock-picking container additionally receives this chart's
 * mouse-down locations and can send the view back to the template center.
 */
using System;
using System.Collections.Generic;
using CalveTor.UI.Base;
using CalveTor.UI.CommonChart;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Module.StockDevice.BroadForm;

namespace CalveTor.UI.Module.StockDevice.BroadBC
{   
    /// <summary>
    /// 新三板中心总图表
    /// </summary>
    public class NewBroadCenter : ChartBase
    {
        /// <summary>
        /// Keyed by navigation item id. An id with no matching case in OnIdChanged is stored with a
        /// null value.
        /// </summary>
        Dictionary<string, ChartBase> dicAllContainer;
        VBtnNavigation navigationContainer;
        NewBroadHeader newBroadHeader;
        NewBroadType newBroadType = NewBroadType.None;
        /// <summary>
        /// These three values are read only when the stock-picking container is first built.
        /// </summary>
        string categoryId="";
        string templateId="";
        bool isSystemplate;
        /// <summary>
        /// 新三板构造方法
        /// </summary>
        /// <param name="isSysTemp">是否是默认模板</param>
        public NewBroadCenter(Control pControl, NewBroadType broadType,string categoryId,string templateId,bool isSysTemp)
        {
            ParentControl = pControl;
            this.newBroadType = broadType;
            this.templateId = templateId;
            this.categoryId = categoryId;
            this.isSystemplate = isSysTemp;
            // Must exist before IniNavigation runs, because setting CurrentId there already builds
            // the first child.
            dicAllContainer = new Dictionary<string, ChartBase>();
            IniNavigation();
        }
        private void IniNavigation()
        {
 
            newBroadHeader = new NewBroadHeader(ParentControl);
            newBroadHeader.Title = "新三板中心";
            Charts.Add(newBroadHeader);
            // The navigation bar has to exist before CurrentId is set below, since OnIdChanged
            // calls SetIndexOnly on it.
            this.navigationContainer = new VBtnNavigation();

            // Each item Id must equal a case label in OnIdChanged; CloseControl looks up the
            // "selectedvevice" key directly.
            List<NavigationItem> items = new List<NavigationItem>();
            NavigationItem item = new NavigationItem();
            item.Caption = "市场概览";
            item.Id = "broadhome";
            items.Add(item);

            item = new NavigationItem();
            item.Caption = "模板中心";
            item.Id = "modelcenter";
            items.Add(item);

            item = new NavigationItem();
            item.Caption = "高级选股";
            item.Id = "selectedvevice";
            items.Add(item);

            item = new NavigationItem();
            item.Caption = "三板社区";
            item.Id = "community";
            items.Add(item);

            item = new NavigationItem();
            item.Caption = "test";
            item.Id = "test";
            items.Add(item);

            this.navigationContainer.SetCaption(items, true);

            this.navigationContainer.ParentControl = this.ParentControl;
            this.navigationContainer.SelectChanged += new VBtnNavigation.SelectChangedHanle(navigationContainer_SelectChanged);

            Charts.Add(this.navigationContainer);

            // Setting CurrentId here builds and lays out the initial child. NewBroadType.None
            // matches no case, so nothing is shown until the user picks an item.
            switch (this.newBroadType)
            {
                case NewBroadType.Home:
                    this.CurrentId = "broadhome";
                    break;
                case NewBroadType.SelectedVevice:
                    this.CurrentId = "selectedvevice";
                    break;
                case NewBroadType.Model:
                    this.CurrentId = "modelcenter";
                    break;
                case NewBroadType.Community:
                    this.CurrentId = "community";
                    break;
                case NewBroadType.Test:
                    this.CurrentId = "test";
                    break;
            }
        }

        private void navigationContainer_SelectChanged(string currentId)
        {
            CurrentId = currentId;
        }

        private string _currentId = string.Empty;
        /// <summary>
        /// 当前控件标识
        /// </summary>
        public string CurrentId
        {
            get { return _currentId; }

            set
            {
                // Only a real change runs OnIdChanged, so assigning the current id again causes no
                // re-layout.
                if (_currentId != value)
                {
                    string tempOldId = _currentId;
                    _currentId = value;
                    OnIdChanged(value, tempOldId);
                }
            }
        }

        void OnIdChanged(string newId, string oldId)
        {
            try
            {
                this.navigationContainer.SetIndexOnly(newId);

                ChartBase goalChart = null;
                if (dicAllContainer == null)
                    dicAllContainer = new Dictionary<string, ChartBase>(0);
                // Each child is built once, on the first visit to its id, and reused afterwards;
                // hidden children stay in Charts.
                if (!dicAllContainer.ContainsKey(newId))
                {
                    switch (newId)
                    {
                        case "broadhome":
                            string url = string.Format("{0}/Html_ThirdBoard/newBoardCenterIndex.html", CalveTor.Global.PathUtility.BroadUrlDomain);
                            goalChart = new WebBrowserChart(ParentControl, url);
                            this.Charts.Add(goalChart);
                            break;
                        case "modelcenter":
                            string url2 = string.Format("{0}/Html_ThirdBoard/newBoardCenter.html", CalveTor.Global.PathUtility.BroadUrlDomain);
                            WebBrowserChart mdel = new WebBrowserChart(ParentControl,url2 );
                            mdel.IsModel = true;
                            goalChart = mdel;
                            this.Charts.Add(goalChart);
                            break;
                        case "selectedvevice":
                            goalChart = new StockVeviceContainer(ParentControl,this.categoryId,this.templateId,this.isSystemplate);
                            StockVeviceContainer svContainer = (StockVeviceContainer)goalChart;
                            // The container's return action switches this chart back to the
                            // template center.
                            svContainer.ReturnTemlateClick += new StockVeviceContainer.ReturnTemlateClickHandler(svContainer_ReturnTemlateClick);
                            this.Charts.Add(goalChart);
                            break;
                        case "community":
                            string communityUrl = EmHost.PublicInterfaceForModel.GetUrlFromUrlServerList("CLUBJG");
                            goalChart = new WebBrowserChart(ParentControl, communityUrl + "/?/explore/category-25");
                            this.Charts.Add(goalChart);
                            break;
                        case "test":
                            goalChart = new Test(ParentControl);
                            this.Charts.Add(goalChart);
                            break;
                    }

                    // A null result is cached too, so an unknown id is not rebuilt later and
                    // LayOut skips it.
                    dicAllContainer[newId] = goalChart;
                }
                LayOut();
            }
            catch (Exception ex)
            {
                // Construction failures are logged; a child whose constructor threw is not cached,
                // so the next selection of that id retries.
                Global.LogUtility.LogMessage(ex.Message + ex.StackTrace);
            }
        }
        /// <summary>
        /// 点击控件外关闭选股
        /// </summary>
        /// <param name="location"></param>
        public void CloseControl(Point location)
        {
            // Does nothing until the stock-picking view has been opened at least once.
            if (!dicAllContainer.ContainsKey("selectedvevice"))
                return;

            StockVeviceContainer svContainer = dicAllContainer["selectedvevice"] as StockVeviceContainer;
            svContainer.CloseControl(location);
        }

        void svContainer_ReturnTemlateClick()
        {
            CurrentId = "modelcenter";
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            LayOut();
        }

        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            // Every mouse down is forwarded with its location so the stock-picking container can
            // close controls when the click falls outside them.
            CloseControl(e.Location);
        }

        private void LayOut()
        {
            // Content height is the full height minus the header and a 1-pixel gap. With Height
            // 600 and a 34-pixel header, that gives 565.
            int subHeight = Height;
            if (newBroadHeader != null)
            {
                newBroadHeader.ClientRectangle = new Rectangle(Left, Top, Width, 34);
                subHeight = Height - newBroadHeader.Height-1;
            }

            if (this.navigationContainer != null)
                this.navigationContainer.ClientRectangle = new Rectangle(this.Left, newBroadHeader.Bottom+1, 120, this.Height);

            if (dicAllContainer != null)
            {
                foreach (string key in dicAllContainer.Keys)
                {
                    if (_currentId == key || dicAllContainer[key] == null)
                        continue;
                    // Inactive children are collapsed to an empty rectangle rather than removed,
                    // so they keep their state.
                    dicAllContainer[key].ClientRectangle = new Rectangle(0, 0, 0, 0);
                }

                if (dicAllContainer.ContainsKey(_currentId) && dicAllContainer[_currentId] != null)
                {
                    // The active child starts at the navigation bar's right edge and one pixel
                    // below the header. With Width 1000 it gets width 880 and, for Height 600,
                    // height 565.
                    dicAllContainer[_currentId].ClientRectangle = new Rectangle(
                        navigationContainer == null ? 0 : this.navigationContainer.Right,
                        newBroadHeader.Bottom+1,
                        navigationContainer == null ? this.Width : this.Width - this.navigationContainer.Width,
                        this.Height > 0 ? subHeight : 0
                        );
                }
            }
            InvalidateAll();
        }
        public override void Dispose()
        {
            // A new delegate for the same target and method compares equal to the subscribed one,
            // so this removes the handler added in IniNavigation.
            navigationContainer.SelectChanged -= new VBtnNavigation.SelectChangedHanle(navigationContainer_SelectChanged);
            base.Dispose();
        }
    }
}
