/*
 * Draws a filter panel as a chart: an optional advanced-filter label strip, a search row with a
 * reset icon, a checkbox list, and OK and Cancel buttons. SetItemList copies the caller's items,
 * treats the first copy as the "all" entry, and filters the shown rows by the search text. A real
 * TextBox, added to the parent control, sits over the drawn search row and refilters on every
 * edit. Checking items keeps the "all" entry in step with the visible rows. OK collects every
 * checked copy into CheckedItemList before ButtonClick is raised, and pressing the reset icon
 * clears both the search and all checks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;
using CalveTor.Global;
namespace CalveTor.UI.Controls
{
    /// <summary>
    /// 包含ListBox的搜素列表控件
    /// </summary>
    public class SearchListBoxChart : ChartBase
    {
        /// <summary>
        /// 按钮控件
        /// </summary>
        public delegate void ButtonClickHandler(string id);
        /// <summary>
        /// 按钮控件
        /// </summary>
        public event ButtonClickHandler ButtonClick;
        /// <summary>
        /// 确认
        /// </summary>
        private ButtonExChart btnOk;
        /// <summary>
        /// 取消
        /// </summary>
        private ButtonExChart btnCancel;
        /// <summary>
        /// 原始数据
        /// </summary>
        private List<Item> itemList;
        /// <summary>
        /// 搜索文本输入控件
        /// </summary>
        private TextBox textBox;
        /// <summary>
        /// 搜索矩形
        /// </summary>
        private Rectangle searchRect;
        /// <summary>
        /// 搜索按钮矩形
        /// </summary>
        private Rectangle imageRect;
        /// <summary>
        /// 高级筛选矩形
        /// </summary>
        private Rectangle lableRect;
        /// <summary>
        /// 鼠标移动到上方
        /// </summary>
        private bool isMouseHover;
        /// <summary>
        /// 鼠标按下
        /// </summary>
        private bool isMouseMown;
        /// <summary>
        /// 全部对象
        /// </summary>
        private Item allItem;
        /// <summary>
        /// 搜索文本
        /// </summary>
        private string searchText;
        /// <summary>
        /// 选择所有的项
        /// </summary>
        private bool isSet;
        /// <summary>
        /// 列表控件
        /// </summary>
        private ListControlChart listControlChart;
        /// <summary>
        /// 列表控件
        /// </summary>
        public ListControlChart ListControl { get { return listControlChart; } }
        /// <summary>
        /// 选择项集合
        /// </summary>
        public List<Item> CheckedItemList { get; set; }
        /// <summary>
        /// 显示的项集合
        /// </summary>
        public List<Item> ItemList
        {
            // This is the full copied list. The rows actually shown can be a filtered subset held
            // by listControlChart.ItemList.
            get { return itemList; }
        }
        /// <summary>
        /// 搜索按钮普通状态图像信息
        /// </summary>
        public Image Normal_Image { get; set; }
        /// <summary>
        /// 搜索按钮鼠标悬停状态图像信息
        /// </summary>
        public Image Hover_Image { get; set; }
        /// <summary>
        /// 搜索按钮鼠标按下状态图像信息
        /// </summary>
        public Image Click_Image { get; set; }
        /// <summary>
        /// 搜索文本
        /// </summary>
        public string SearchText { get { return this.searchText; } }
        /// <summary>
        /// 是否显示高级筛选
        /// </summary>
        public bool IsShowSeniorFilter { get; set; }
        /// <summary>
        /// 是否正在加载数据
        /// </summary>
        public bool IsLoading { get { return isLoading; } set { isLoading = value; this.Layout(); } }
        /// <summary>
        /// 是否正在加载数据
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="pControl">父控件</param>
        public SearchListBoxChart(Control pControl)
        {
            // ParentControl must be set first, because CreateButton builds the buttons against it.
            this.ParentControl = pControl;
            searchText = "";
            this.IsShowSeniorFilter = false;
            this.Normal_Image = ImageIconManager.Filter_Reset_Image;
            this.Hover_Image = ImageIconManager.Filter_Reset_Click_Image;
            this.Click_Image = ImageIconManager.Filter_Reset_Click_Image;

            // Both button images are cut from the same picture file at different offsets. The
            // (0,0) cut becomes the buttons' normal image.
            Image bgNImage = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", DPIHelper.Instance.GetDPIValue(80), new Point(62, 0), 62, 22);
            Image bgDImage = ImageIconManager.GetImage(PathUtility.ImagePath + "returnOld.png", DPIHelper.Instance.GetDPIValue(80), new Point(0, 0), 62, 22);
            textBox = new TextBox();
            textBox.BorderStyle = BorderStyle.None;
            textBox.Font = new Font("微软雅黑", 9, FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox.AutoSize = false;
            textBox.Visible = false;
            textBox.TextChanged += new EventHandler(this.TextBox_TextChanged);
            // The TextBox is a real WinForms child of the parent control, laid over the drawn
            // search row by Layout. It starts hidden until a press lands in the search row or
            // SetItemList receives a search text.
            pControl.Controls.Add(textBox);
            textBox.Visible = false;

            itemList = new List<Item>();

            listControlChart = new ListControlChart(pControl);
            // Rows show checkboxes, and the selected-state brushes are set to the normal ones, so
            // a selected row looks like any other row.
            listControlChart.ListBoxsType = ListControlChart.ListBoxType.CheckBox;
            listControlChart.IsCheckedAllowSelected = true;
            listControlChart.IsCheckedRowSelectedStatus = true;
            listControlChart.IsSplitCheckedSelected = false;
            listControlChart.IsSelectedContainIcon = true;
            listControlChart.IsShowEllipsis = true;
            // Shown when ResetItemList finds no rows, for example when the search text matches
            // nothing.
            listControlChart.NoDataText = "无匹配项";
            listControlChart.SelectedBackgroundBrush = listControlChart.BackgroundBrush;
            listControlChart.SelectedFontBrush = listControlChart.FontBrush;
            listControlChart.CheckedChanged += new ListControlChart.CheckedChangedHandler(listControlChart_CheckedChanged);

            this.Charts.Add(listControlChart);

            btnOk = CreateButton("ok", "确定", bgDImage, bgNImage);
            btnCancel = CreateButton("exit", "取消", bgDImage, bgNImage);
            this.Charts.Add(btnOk);
            this.Charts.Add(btnCancel);
        }
        /// <summary>
        /// 生成按钮
        /// </summary>
        private ButtonExChart CreateButton(string id, string caption, Image backImage, Image downImage)
        {
            // Each button is built against ParentControl, added to Charts here, and reports clicks
            // through ButtonEx_ButtonClick, which tells the buttons apart by ID.
            ButtonExChart btn = new ButtonExChart(this.ParentControl);
            btn.ID = id;
            btn.Caption = caption;
            btn.BackImage = backImage;
            btn.MouseClickImage = downImage;
            btn.MouseHoverImage = downImage;
            btn.FontSolidBrush = BrushManager.Brush_255_255_255;
            btn.ButtonClick += new ButtonExChart.ButtonClickHandler(this.ButtonEx_ButtonClick);
            this.Charts.Add(btn);
            return btn;
        }
        /// <summary>
        /// 重置itemList
        /// </summary>
        private void ResetItemList()
        {
            // With no search text, every copied item is shown, including the first ("all") item.
            if (string.IsNullOrEmpty(searchText))
            {
                CheckedStatus(this.ItemList);
                listControlChart.ItemList = itemList;
            }
            else
            {
                // Matching uses String.Contains, which is case-sensitive. For example, with items
                // [All, "平安银行", "银行指数", "白酒"], the search "银行" keeps the two bank items.
                List<Item> nItemList = itemList.FindAll(delegate(Item t) { return t.ItemText.Contains(searchText) && !t.Name.Contains("All"); });
                // The all item is put back at the top only when something matched, so a search
                // with no matches leaves the list empty and the no-data text appears.
                if (allItem != null && nItemList.Count > 0) nItemList.Insert(0, allItem);
                CheckedStatus(nItemList);
                listControlChart.ItemList = nItemList;
            }
            // The no-data text is shown only for an empty list, not for a null one.
            listControlChart.IsShowNoData = listControlChart.ItemList != null && listControlChart.ItemList.Count == 0;
        }
        /// <summary>
        /// 判断是否选中
        /// </summary>
        /// <param name="bcItemList"></param>
        private void CheckedStatus(List<Item> bcItemList)
        {
            // isChecked and isNoChecked record whether any non-"All" row is checked or unchecked.
            bool isChecked = false;
            bool isNoChecked = false;
            for (int i = 0; i < bcItemList.Count; i++)
            {
                if (bcItemList[i].Name == "All")
                {
                    continue;
                }
                // The loop stops early once both states have been seen, since the result cannot
                // change after that.
                if (isChecked && isNoChecked) break;
                if (bcItemList[i].Checked)
                    isChecked = true;
                else
                    isNoChecked = true;
            }
            // The all item ends up checked only when no unchecked row was seen. For [All, A
            // checked, B unchecked] it is unchecked, and for a list that holds only "All" it is
            // checked.
            if (allItem != null)
            {
                if (isNoChecked)
                    allItem.Checked = false;
                else
                    allItem.Checked = true;
            }
        }
        /// <summary>
        /// 绘制背景
        /// </summary>
        public override void DrawBackground(Graphics graphics)
        {
            // The order of drawing matters: grey background, border, white search row with its
            // left and top edges, search text, then the icon.
            base.DrawBackground(graphics);
            graphics.FillRectangle(BrushManager.Brush_235_235_235, ClientRectangle);
            graphics.DrawRectangle(PenManager.Pen_153_153_153, this.Left, this.Top, this.Width - 1, this.Height);
            graphics.FillRectangle(BrushManager.Brush_255_255_255, searchRect);
            graphics.DrawLine(PenManager.Pen_153_153_153, searchRect.Left, searchRect.Top, searchRect.Left, searchRect.Bottom);
            graphics.DrawLine(PenManager.Pen_153_153_153, searchRect.Left, searchRect.Top, searchRect.Right, searchRect.Top);
            Rectangle strRect = new Rectangle(searchRect.Left, searchRect.Top + 2, searchRect.Width, searchRect.Height);
            graphics.DrawString(searchText, FontManager.CurrentFont.FontMicFont10, BrushManager.Brush_73_73_73, strRect, FontHelper.GetStringFormat(FontHelper.Anthor.Left));
            // Pressed takes priority over hover, and hover over normal, when choosing the reset
            // icon image.
            if (isMouseMown) graphics.DrawImage(Click_Image, imageRect);
            else if (isMouseHover) graphics.DrawImage(Hover_Image, imageRect);
            else graphics.DrawImage(Normal_Image, imageRect);
            StringFormat strStringFormat = FontHelper.GetStringFormat(FontHelper.Anthor.Center);
            if (isLoading)
            {
                // The loading text is centred in the list area. Layout gives the list zero width
                // while loading, so no rows are drawn underneath it.
                Rectangle listRect = new Rectangle(this.listControlChart.ClientRectangle.Left, this.listControlChart.Top, this.Width, this.listControlChart.Height);
                graphics.DrawString("加载中", FontManager.CurrentFont.FontMicFont10, BrushManager.Brush_73_73_73, listRect, strStringFormat);
            }
            // The label is drawn only when IsShowSeniorFilter is set. Layout gives lableRect its
            // height from the same flag.
            if (!IsShowSeniorFilter) return;
            graphics.DrawString("高级筛选", FontManager.CurrentFont.FontMicFont10UnderLine, BrushManager.Brush_73_73_73, lableRect, strStringFormat);
        }
        /// <summary>
        /// itList must not be null. Each item is rebuilt as a new Item, so checking rows here does
        /// not change the caller's Item objects; reference-typed values such as Data and Tag still
        /// point to the same objects.
        /// </summary>
        public void SetItemList(List<Item> itList, string text)
        {
            itemList = new List<Item>();
            for (int i = 0; i < itList.Count; i++)
            {
                Item nitem = itList[i];
                itemList.Add(
                                 new Item
                                     {
                                         IsHalfChecked = nitem.IsHalfChecked,
                                         Checked = nitem.Checked,
                                         CheckedRect = nitem.CheckedRect,
                                         CloseButtonRect = nitem.CloseButtonRect,
                                         Code = nitem.Code,
                                         Data = nitem.Data,
                                         DataType = nitem.DataType,
                                         DeleteButtonRect = nitem.DeleteButtonRect,
                                         Enabled = nitem.Enabled,
                                         Icon = nitem.Icon,
                                         Id = nitem.Id,
                                         Index = nitem.Index,
                                         IndID = nitem.IndID,
                                         IsForbit = nitem.IsForbit,
                                         IsShowCloseButton = nitem.IsShowCloseButton,
                                         IsShowEllipsis = nitem.IsShowEllipsis,
                                         ItemText = nitem.ItemText,
                                         Item_Type = nitem.Item_Type,
                                         MenuItemMode = nitem.MenuItemMode,
                                         Name = nitem.Name,
                                         OtherId = nitem.OtherId,
                                         OutId = nitem.OutId,
                                         SelectedIcon = nitem.SelectedIcon,
                                         Tag = nitem.Tag,
                                         TextRect = nitem.TextRect,
                                         TopMostButtonRect = nitem.TopMostButtonRect,
                                         UpButtonRect = nitem.UpButtonRect
                                     }
                                 );
            }
            // The all item is chosen by position: it is the first copied item, whatever its Name.
            allItem = itemList.Count > 0 ? itemList[0] : null;
            searchText = string.IsNullOrEmpty(text) ? "" : text;
            // isSet is raised before the TextBox text is assigned. The TextChanged that this
            // assignment can trigger clears the flag again.
            this.isSet = true;
            this.textBox.Text = searchText;
            // An empty search text keeps the TextBox hidden. A non-empty one shows the box with
            // the caret at the end, ready for more typing.
            if (string.IsNullOrEmpty(searchText))
            {
                textBox.Visible = false;
            }
            else
            {
                textBox.Visible = true;
                textBox.SelectionStart = searchText.Length;
                textBox.Focus();
            }
            // ResetItemList is called directly as well, because TextChanged does not fire when the
            // assigned text equals the current one.
            ResetItemList();
            InvalidateRegion(this);
        }
        /// <summary>
        /// 设置搜索文本控件是否显示
        /// </summary>
        /// <param name="p">鼠标按下位置</param>
        public void TextBoxVisible(Point p)
        {
            // While loading, presses neither show nor hide the TextBox.
            if (isLoading) return;
            // A press inside the search row shows the box and one anywhere else hides it, so
            // clicking the list or the buttons closes the search input.
            textBox.Visible = searchRect.Contains(p);
            if (textBox.Visible) textBox.Focus();
        }
        private void ButtonEx_ButtonClick(object sender, MouseEventArgs e)
        {
            ButtonExChart btn = sender as ButtonExChart;
            switch (btn.ID)
            {
                case "ok":
                    // The checked items are collected from the full itemList, not only the visible
                    // rows, so items checked under an earlier search are included.
                    CheckedItemList = itemList.FindAll(delegate(Item t) { return t.Checked; });
                    if (CheckedItemList == null) CheckedItemList = new List<Item>();
                    break;
                default:
                    // Any ID other than "ok", including the "exit" (Cancel) button, leaves an
                    // empty CheckedItemList.
                    CheckedItemList = new List<Item>();
                    break;
            }
            // CheckedItemList is set before subscribers are notified, so a ButtonClick handler can
            // read it.
            if (ButtonClick != null) ButtonClick(btn.ID);
        }
        /// <summary>
        /// 选中状态改变
        /// </summary>
        /// <param name="item">选项</param>
        private void listControlChart_CheckedChanged(Item item)
        {
            if (item.Name == "All")
            {
                // Toggling "All" copies its state to every visible row, including itself. Rows
                // hidden by the current search keep their own state.
                listControlChart.ItemList.ForEach(delegate(Item t) { t.Checked = item.Checked; });
            }
            else
            {
                int num = 0;
                foreach (Item t in listControlChart.ItemList)
                {
                    if (t.Name == "All") continue;
                    if (t.Checked) num++;
                }
                if (allItem != null)
                {
                    // This assumes exactly one "All" row among the visible rows. With [All, A, B]
                    // and both A and B checked, num is 2, which equals 3 - 1, so All becomes
                    // checked.
                    if (num == listControlChart.ItemList.Count - 1)
                        allItem.Checked = true;
                    else
                    {
                        if (allItem.Checked) allItem.Checked = false;
                    }
                }
            }
            listControlChart.Refresh();
        }
        /// <summary>
        /// 文本框输入改变触发事件
        /// </summary>
        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            // The text is trimmed before use, so surrounding spaces never affect matching and an
            // all-space entry shows the full list.
            searchText = textBox.Text.Trim();
            if (this.isSet)
            {
                this.isSet = false;
            }
            ResetItemList();
        }
        /// <summary>
        /// 尺寸大小改变触发事件
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            Layout();
        }
        /// <summary>
        /// 布局
        /// </summary>
        private void Layout()
        {
            int space = DPIHelper.Instance.GetDPIValue(6);//间隔
            int searchRectHeight = DPIHelper.Instance.GetDPIValue(22);//搜索矩形高度
            int searchRectHeight1 = DPIHelper.Instance.GetDPIValue(2);//边框偏移

            // The label strip is 24 DPI units high when advanced filtering is shown and 0
            // otherwise. Since IsShowSeniorFilter does not call Layout, a change to it takes
            // effect at the next resize or IsLoading change.
            lableRect = new Rectangle(this.Left, this.Top, this.Width, IsShowSeniorFilter ? DPIHelper.Instance.GetDPIValue(24) : 0);
            searchRect = new Rectangle(this.Left, lableRect.Bottom, this.Width - searchRectHeight1, searchRectHeight);
            // The icon sits half a gap from the search row's right edge and is centred vertically,
            // then moved down by the border offset.
            imageRect = new Rectangle(searchRect.Right - space / 2 - Normal_Image.Width, searchRect.Top + (searchRect.Height - Normal_Image.Height) / 2 + searchRectHeight1, Normal_Image.Width, Normal_Image.Height);
            int num = DPIHelper.Instance.GetDPIValue(22);
            // The list height is what remains after the search row, the buttons, two gaps and the
            // label strip. At scale 1 with Height 344 and no label, that is 344 - 22 - 22 - 12 =
            // 288.
            listControlChart.ClientRectangle = new Rectangle(searchRect.Left, searchRect.Bottom + 1, this.isLoading ? 0 : this.Width - searchRectHeight1, this.Height - num - searchRectHeight - 2 * space - this.lableRect.Height);
            int btnWidth = DPIHelper.Instance.GetDPIValue(80);
            // This splits the free width into three equal gaps around the two 80-unit buttons.
            // With Width 260, each gap is 33, so OK sits at 33 and Cancel at 146 from Left.
            int spageX = (this.Width - btnWidth * 2) / 3;
            btnOk.ClientRectangle = new Rectangle(this.Left + spageX, listControlChart.Bottom + space, btnWidth, num);
            btnCancel.ClientRectangle = new Rectangle(btnOk.Right + spageX, listControlChart.Bottom + space, btnWidth, num);
            textBox.Location = new Point(searchRect.Left + searchRectHeight1, searchRect.Top + DPIHelper.Instance.GetDPIValue(3));
            // The box is 21 units narrower than the search row, leaving room for the reset icon on
            // the right.
            textBox.Size = new Size(searchRect.Width - DPIHelper.Instance.GetDPIValue(21), searchRect.Height - DPIHelper.Instance.GetDPIValue(4));
            InvalidateAll();
        }
        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        public override void OnMouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(sender, e);
            // While loading, presses are ignored after the base handler runs, so neither the
            // search box nor the reset icon reacts.
            if (isLoading) return;
            TextBoxVisible(e.Location);
            int space = DPIHelper.Instance.GetDPIValue(6);//间隔
            // The press hit area is the strip at the right edge of the search row, as wide as the
            // icon plus one gap, not just imageRect.
            isMouseMown = new Rectangle(this.Right - space - Normal_Image.Width, searchRect.Top, space + Normal_Image.Width, searchRect.Height).Contains(e.Location);
            InvalidateRegion(this);
        }
        /// <summary>
        /// 鼠标抬起、图像按下事件
        /// </summary>
        public override void OnMouseUp(object sender, MouseEventArgs e)
        {
            base.OnMouseUp(sender, e);
            // This check also runs while loading. When the label is hidden, lableRect has zero
            // height and contains no point, so SeniorClick cannot fire.
            if (lableRect.Contains(e.Location))
            {
                if (SeniorClick != null) SeniorClick();
            }
            else
            {
                // The reset runs when the press started on the icon, wherever the button is
                // released. OnMouseLeave clears the press state, which cancels the reset.
                if (isMouseMown)
                {
                    searchText = "";
                    // Clearing the TextBox triggers TextChanged and a refilter. The full list is
                    // then assigned again, with every item unchecked, including the all item.
                    textBox.Text = "";
                    itemList.ForEach(delegate(Item t) { t.Checked = false; });
                    listControlChart.ItemList = itemList;
                    if (ClearSearchText != null) ClearSearchText();
                }
                isMouseMown = false;
                isMouseHover = false;
                InvalidateRegion(this);
            }
        }
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        public override void OnMouseMove(object sender, MouseEventArgs e)
        {
            base.OnMouseMove(sender, e);
            if (isLoading) return;
            int space = DPIHelper.Instance.GetDPIValue(6);//间隔
            // Unlike the press area, the hover strip covers the control's full height at its right
            // edge.
            isMouseHover = new Rectangle(this.Right - space - Normal_Image.Width, this.Top, space + Normal_Image.Width, this.Height).Contains(e.Location);
            InvalidateRegion(this);
        }
        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        public override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control drops both flags, so the icon returns to its normal image and a
            // pending reset press is cancelled.
            isMouseMown = false;
            isMouseHover = false;
            InvalidateRegion(this);
        }
        /// <summary>
        /// 高级筛选触发
        /// </summary>
        public delegate void SeniorClickHandler();
        /// <summary>
        /// 高级筛选触发
        /// </summary>
        public event SeniorClickHandler SeniorClick;
        /// <summary>
        /// 指标值重置触发
        /// </summary>
        public delegate void ClearSearchTextHandler();
        /// <summary>
        /// 指标值重置触发
        /// </summary>
        public event ClearSearchTextHandler ClearSearchText;
        /// <summary>
        /// 释放资源
        /// </summary>
        public override void Dispose()
        {
            try
            {
                // Subscribers are dropped before the base disposal. Any exception during disposal
                // is swallowed.
                ButtonClick = null;
                SeniorClick = null;
                ClearSearchText = null;
                allItem = null;
                base.Dispose();
                listControlChart = null;
                listControlChart = null;
            }
            catch
            {
            }
        }
    }
}
