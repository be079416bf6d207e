/*
 * Wraps one drawn BC.MenuItem list in a WinForms control. The constructor creates the control
 * early, builds the menu element with this control as its parent and adds it to ControlBases. It
 * then relays the element's four events (item selection, image selection, the pre-delete check and
 * delete) as this control's own events. Nearly every property and method hands straight through to
 * that element. On each resize, MenuUpdate stretches the element over the full client area and
 * updates it before the control repaints. DoDispose clears the subscribers and disposes the
 * element, logging any exception instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.Global;
using CalveTor.UI.Base;
using CalveTor.UI.Controls.BC;
using CalveTor.UI.Module.Analysis.Table;

namespace CalveTor.UI.Controls
{
    public class MenuControl : CtrlCommon
    {
        #region 事件

        /// <summary>
        /// These delegates mirror the element's events one to one; DeleteItemBefore returns bool so
        /// a handler's answer reaches the element before it deletes.
        /// </summary>
        public delegate void SelectedItemChangedHandler(Item item);

        public delegate bool DeleteItemBeforeHandler(Item item);

        public delegate void DeleteItemHandler(Item item);

        public delegate void SelectedImageChangedHandler(Image image, int index);

        public event SelectedItemChangedHandler SelectedItemChanged;

        public event DeleteItemHandler DeleteItem;

        public event DeleteItemBeforeHandler DeleteItemBefore;

        public event SelectedImageChangedHandler SelectedImageChanged;

        #endregion

        /// <summary>
        /// The single inner menu element; everything the control exposes is read from or written to
        /// it, and DoDispose disposes it and sets it to null.
        /// </summary>
        private BC.MenuItem menu_item;

        private System.ComponentModel.IContainer components = null;

        public MenuControl()
        {
            InitializeComponent();

            IsInstanceCreated = true;

            // Creates the control right away through CreateControl; OnSizeChanged only repaints
            // once IsHandleCreated is true.
            this.CreateControl();

            this.BorderStyle = BorderStyle.None;

            menu_item = new BC.MenuItem();          
           
            // The element gets this control as its parent before any handler is attached or it
            // joins ControlBases.
            this.menu_item.ParentControl = this;
            menu_item.SelectedItemChanged += Menu_item_SelectedItemChanged;
            menu_item.DeleteItem += Menu_item_DeleteItem;
            menu_item.DeleteItemBefore += Menu_item_DeleteItemBefore;
            menu_item.SelectedImageChanged += Menu_item_SelectedImageChanged;

            ControlBases.Add(this.menu_item);
        }

        /// <summary>
        /// Relays the image and its index unchanged.
        /// </summary>
        private void Menu_item_SelectedImageChanged(Image image, int index)
        {
            if (SelectedImageChanged != null) SelectedImageChanged(image, index);
        }

        /// <summary>
        /// With no subscriber the answer is true, so deletes go ahead by default; with several
        /// subscribers a multicast delegate returns only the last handler's result.
        /// </summary>
        private bool Menu_item_DeleteItemBefore(Item item)
        {
            if (DeleteItemBefore != null) return DeleteItemBefore(item);
            return true;
        }

        private void Menu_item_DeleteItem(Item item)
        {
            if (DeleteItem != null) DeleteItem(item);
        }

        private void Menu_item_SelectedItemChanged(Item item)
        {
            if (SelectedItemChanged != null) SelectedItemChanged(item);
        }

        #region 方法
        /// <summary>
        /// Passes the item text on; how a matching item is found is left to the element.
        /// </summary>
        public void SetShowSelectedIndex(string selectedItemText)
        {
            menu_item.SetShowSelectedIndex(selectedItemText);
        }
        public List<Item> ItemList
        {
            get
            {
                return this.menu_item.ItemList;
            }
            set
            {
                this.menu_item.ItemList = value;
            }
        }

        /// <summary>
        /// Passed to the element, which decides what becomes selected after an item is deleted.
        /// </summary>
        public bool IsAutoSetSelectedItemAfterDeleteItem
        {
            get
            {
                return this.menu_item.IsAutoSetSelectedItemAfterDeleteItem;
            }
            set
            {
                this.menu_item.IsAutoSetSelectedItemAfterDeleteItem = value;
            }
        }

        public void AddItem(Item item)
        {
            this.menu_item.AddItem(item);
        }

        public void Remove(Item item)
        {
            this.menu_item.Remove(item);
        }

        /// <summary>
        /// Does nothing once DoDispose has cleared menu_item; otherwise sets the element's area to
        /// (0, 0, Width, Height), e.g. (0, 0, 200, 300) for a 200x300 control, then lets it update.
        /// </summary>
        public void MenuUpdate()
        {
            if (menu_item == null) return;
            this.menu_item.ClientRectangle = new Rectangle(0, 0, this.Width, this.Height);
            this.menu_item.Update();
        }

        /// <summary>
        /// Write-only; this control offers no getter.
        /// </summary>
        public int MovingSelctedItemIndex
        { set { this.menu_item.MovingSelctedItemIndex = value; } }

        /// <summary>
        /// No key event is wired here; the host must call this and pass its own key event args.
        /// </summary>
        public void MenuKeyDown(KeyEventArgs e)
        {
            this.menu_item.MenuKeyDown(e);
        }

        /// <summary>
        /// Passes the index straight to the element; no range check is made here.
        /// </summary>
        public void FixItem(int index)
        {
            this.menu_item.FixItem(index);
        }
        #endregion

        #region 属性

        public int MenuItemHeight
        {
            get
            {
                return menu_item.MenuItemHeight;
            }
            set
            {
                menu_item.MenuItemHeight = value;
            }
        }
        public bool IsShowNo
        {
            get
            {
                return menu_item.IsShowNo;
            }
            set
            {
                menu_item.IsShowNo = value;
            }
        }
        public bool IsShowIcon
        {
            get
            {
                return menu_item.IsShowIcon;
            }
            set
            {
                menu_item.IsShowIcon = value;
            }
        }
        public SolidBrush IconBackground
        {
            get
            {
                return menu_item.IconBackground;
            }
            set
            {
                menu_item.IconBackground = value;
            }
        }

        public SolidBrush IconSelectedBackground
        {
            get
            {
                return menu_item.IconSelectedBackground;
            }
            set
            {
                menu_item.IconSelectedBackground = value;
            }
        }


        public SolidBrush BackgroundBrush
        {
            get
            {
                return menu_item.BackgroundBrush;
            }
            set
            {
                menu_item.BackgroundBrush = value;
            }
        }

        public bool IsDrawTopLine
        {
            get
            {
                return menu_item.IsDrawTopLine;
            }
            set
            {
                menu_item.IsDrawTopLine = value;
            }
        }

        public bool IsDrawBottomLine
        {
            get
            {
                return menu_item.IsDrawBottomLine;
            }
            set
            {
                menu_item.IsDrawBottomLine = value;
            }
        }

        public SolidBrush EnabledFontBrush
        {
            get
            {
                return menu_item.EnabledFontBrush;
            }
            set
            {
                menu_item.EnabledFontBrush = value;
            }
        }

        public CalveTor.UI.CommonChart.ScrollBarStyle VscrollBarStyle
        {
            get
            {
                return menu_item.VscrollBarStyle;
            }
            set
            {
                menu_item.VscrollBarStyle = value;
            }
        }

        public int VscrollBarMinHeight
        {
            get
            {
                return menu_item.VscrollBarMinHeight;
            }
            set
            {
                menu_item.VscrollBarMinHeight = value;
            }
        }

        /// <summary>
        /// Selection is read from and written to the element; whether writing it raises
        /// SelectedItemChanged is up to the element.
        /// </summary>
        public Item SelectedItem
        {
            get { return menu_item.SelectedItem; }
            set
            {
                menu_item.SelectedItem = value;
            }
        }

        public bool IsFibbenShowSelectedItem
        {
            get { return menu_item.IsFibbenShowSelectedItem; }
            set
            {
                menu_item.IsFibbenShowSelectedItem = value;
            }
        }

        public bool IsShowEllipsis
        {
            get { return menu_item.IsShowEllipsis; }
            set
            {
                menu_item.IsShowEllipsis = value;
            }
        }

        public bool IsShowDeleteButton
        {
            get { return menu_item.IsShowDeleteButton; }
            set
            {
                menu_item.IsShowDeleteButton = value;
            }
        }
        /// <summary>
        /// Write-only, like MovingSelctedItemIndex.
        /// </summary>
        public int IconWidth
        {
            set
            {
                menu_item.IconWidth = value;
            }
        }

        public Image Delete_Image
        {
            get
            {
                return menu_item.Delete_Image;
            }
            set
            {
                menu_item.Delete_Image = value;
            }
        }

        public Image Delete_Hover_Image
        {
            get
            {
                return menu_item.Delete_Hover_Image;
            }
            set
            {
                menu_item.Delete_Hover_Image = value;
            }
        }

        public Image Delete_Click_Image
        {
            get
            {
                return menu_item.Delete_Click_Image;
            }
            set
            {
                menu_item.Delete_Click_Image = value;
            }
        }
        public Font TextFont
        {
            get
            {
                return menu_item.TextFont;
            }
            set
            {
                menu_item.TextFont = value;
            }
        }

        public SolidBrush FontBrush
        {
            get
            {
                return menu_item.FontBrush;
            }
            set
            {
                menu_item.FontBrush = value;
            }
        }
        public SolidBrush SelectedFontBrush
        {
            get
            {
                return menu_item.SelectedFontBrush;
            }
            set
            {
                menu_item.SelectedFontBrush = value;
            }
        }

        /// <summary>
        /// Named SelectedBackground here but maps to the element's SelectedBackgroundBrush.
        /// </summary>
        public SolidBrush SelectedBackground
        {
            get
            {
                return menu_item.SelectedBackgroundBrush;
            }
            set
            {
                menu_item.SelectedBackgroundBrush = value;
            }
        }
        /// <summary>
        /// Normal and selected item images are two separate lists handed to the element.
        /// </summary>
        public List<Image> ItemImageList
        {
            get 
            {
                return menu_item.ItemImageList;
            }
            set 
            {
                menu_item.ItemImageList = value;
            }
        }

        public List<Image> ItemImageSelectedList
        {
            get
            {
                return menu_item.ItemImageSelectedList;
            }
            set
            {
                menu_item.ItemImageSelectedList = value;
            }
        }

        public bool IsItemImage
        {
            get 
            {
                return menu_item.IsItemImage;
            }
            set
            {
                menu_item.IsItemImage = value;
            }
        }

        public bool IsZeroToDefaultImage
        {
            get
            {
                return menu_item.IsZeroToDefaultImage;
            }
            set
            {
                menu_item.IsZeroToDefaultImage = value;
            }
        }

        public Image DefaultImage
        {
            get
            {
                return menu_item.DefaultImage;
            }
            set
            {
                menu_item.DefaultImage = value;
            }
        }

        public bool IsAlwaysShow
        {
            get
            {
                return menu_item.IsAlwaysShow;
            }
            set
            {
                menu_item.IsAlwaysShow = value;
            }
        }

        public Image SelectedImage
        {
            get
            {
                return menu_item.SelectedImage;
            }
            set
            {
                menu_item.SelectedImage = value;
            }
        }

       
      
        #endregion

        /// <summary>
        /// Base handling runs first, outside the try, then the element is laid out. The repaint
        /// needs both IsInstanceCreated and a live handle. Exceptions from layout or repaint are
        /// logged with their stack trace and do not reach the caller.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);

            try
            {
                MenuUpdate();

                if (IsInstanceCreated && this.IsHandleCreated)
                    this.InvalidateAll();
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("MenuControl:OnSizeChanged--"+ex.Message + ex.StackTrace);
            }
        }

        #region 释放资源

        /// <summary>
        /// 释放资源
        /// </summary>
        protected override void DoDispose()
        {
            // Base cleanup runs first, then subscribers are cleared and the element is disposed;
            // any exception is logged and not rethrown.
            try
            {
                base.DoDispose();

                // Clearing the events drops the references to subscribers, so none is raised or
                // kept alive after disposal.
                SelectedItemChanged = null;
                DeleteItem = null;
                DeleteItemBefore = null;
                SelectedImageChanged = null;

                if (menu_item != null)
                {
                    menu_item.Dispose();
                    menu_item = null;
                }
            }
            catch (Exception ex)
            {
                LogUtility.LogTableMessage("数据中心：" + ex.Message + ex.StackTrace);
            }
        }

        /// <summary>
        /// Disposes the designer components, then runs base disposal with any exception ignored,
        /// then DoDispose, which runs whatever the value of disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            try
            {
                base.Dispose(disposing);
            }
            catch { }
           
            DoDispose();
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Designer setup: font-based auto-scaling with a 6x12 reference size, no border yet (the
        /// constructor sets that) and layout suspended while the values are set.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "MenuControl";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
