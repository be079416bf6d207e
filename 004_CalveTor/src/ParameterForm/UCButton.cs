/*
 * Draws a button itself from five background images, each cut from its own slice of btnBack.png
 * and drawn at the button's width. Init rebuilds the images on every size change, or on the first
 * paint if no size change came first. Mouse and focus events only record a MouseState and
 * invalidate. OnPaint then turns that state plus focus into a ButtonType through
 * UpdateButtonState, picks the matching image and draws the text centred over it. The button also
 * repaints when a form above it moves, and disposal releases the images and that form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CalveTor.UI.Base;

namespace CalveTor.ParameterForm
{
    public class UCButton : Button,FocusState
    {
        //正常状态按钮的图片
        private Image image_normol;
        //鼠标悬停按钮的图片
        private Image image_mouseEnter;
        //焦点在按钮上的正常状态的图片
        private Image image_normol_focus;
        //焦点在按钮上的鼠标悬停的状态的图片
        private Image image_mouseEnter_focus;
        //鼠标按下的图片
        private Image image_mouseDown;
        //控件所在父窗体
        private Form OwnerForm;
        public bool FocusState
        {
            // This always returns true; the value never depends on the button's state.
            get { return true; }
        }
        //以上按钮图片的样式
        private ButtonType buttonType = ButtonType.Normol;
        //按钮图片所处的状态
        private MouseState State = MouseState.Leave;
        //是否初始化背景图片
        private bool flag = true;
        //「btnBack.png」文件中，按钮图片的相关信息。
        private string fileinfo0 = "file='btnBack.png' source='0,0,60,24' corner='1,0,1,0'";
        /// <summary>
        /// Init uses fileinfo0 to fileinfo4 in order for the normal, mouse-over, focused,
        /// focused-with-mouse-over and pressed images. The strings differ only in their source
        /// slice and corner values.
        /// </summary>
        private string fileinfo1 = "file='btnBack.png' source='60,0,120,24' corner='1,0,1,0'";
        private string fileinfo2 = "file='btnBack.png' source='120,0,180,24' corner='4,0,3,0'";
        private string fileinfo3 = "file='btnBack.png' source='180,0,240,24' corner='4,0,3,0'";
        private string fileinfo4 = "file='btnBack.png' source='240,0,300,24' corner='1,0,1,0'";

        public UCButton()
        {
            InitializeComponent();
            //销毁时
            this.Disposed += new EventHandler(UCButton_Disposed);
            this.Font = new Font("微软雅黑", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
        } //构造函数

        //改变尺寸后执行的函数
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Each resize rebuilds all five images for the new width.
            Init();
        } //OnSizeChanged
        //初始化五种状态的图片
        private void Init()
        {
            // The flag is cleared first so that OnPaint does not call Init again.
            flag = false;
            string loadpath = CommonControlFun.GetImageRoot();
            //根据「btnBack.png」文件设置的分块绘制范围进行绘制，生成不同状态的按钮。
            image_normol = CommonControlFun.DrawImage(loadpath, fileinfo0, new Rectangle(0, 0, this.Width, 24));
            image_mouseEnter = CommonControlFun.DrawImage(loadpath, fileinfo1, new Rectangle(0, 0, this.Width, 24));
            image_normol_focus = CommonControlFun.DrawImage(loadpath, fileinfo2, new Rectangle(0, 0, this.Width, 24), 2);
            image_mouseEnter_focus = CommonControlFun.DrawImage(loadpath, fileinfo3, new Rectangle(0, 0, this.Width, 24), 2);
            image_mouseDown = CommonControlFun.DrawImage(loadpath, fileinfo4, new Rectangle(0, 0, this.Width, 24));
        } //Init
        //销毁按钮及相关对象
        private void UCButton_Disposed(object sender, EventArgs e)
        {
            // Each image is disposed and nulled, so the second pass that disposing OwnerForm
            // triggers finds nothing left to release.
            if (image_normol != null)
            {
                image_normol.Dispose();
                image_normol = null;
            }
            if (image_mouseEnter != null)
            {
                image_mouseEnter.Dispose();
                image_mouseEnter = null;
            }
            if (image_normol_focus != null)
            {
                image_normol_focus.Dispose();
                image_normol_focus = null;
            }
            if (image_mouseEnter_focus != null)
            {
                image_mouseEnter_focus.Dispose();
                image_mouseEnter_focus = null;
            }
            if (image_mouseDown != null)
            {
                image_mouseDown.Dispose();
                image_mouseDown = null;
            }
            // OwnerForm is disposed together with the button, not just unhooked. It is cleared
            // first: disposing the frame disposes this button again.
            if (OwnerForm != null)
            {
                Form owner = OwnerForm;
                OwnerForm = null;
                owner.LocationChanged -= OwnerForm_LocationChanged;
                owner.Dispose();
            }
        } //UCButton_Disposed
        //画出按钮
        protected override void OnPaint(PaintEventArgs pevent)
        {
            //基于背景图片的对应小块确定按钮尺寸，所以背景图片需要先被初始化。
            if (flag)
            {
                // A button that is painted before any size change still gets its images here.
                Init();
            }
            //对于非法化的按钮控件，什么也不绘制。
            if (this.Width <= 0 || !(this.Height > 0))
                return;
            // The owner is hooked only once, on the first paint after the button is on a form. The
            // form two parents above that form becomes OwnerForm, and each of its moves repaints
            // the button.
            if (OwnerForm == null && this.FindForm() != null)
            {
                OwnerForm = this.FindForm().Parent.Parent as Form;
                OwnerForm.LocationChanged += new EventHandler(OwnerForm_LocationChanged);
            }
            //根据鼠标和焦点的状态显示不同的按钮状态
            UpdateButtonState();
            //根据按键的不同状态设置按键的图片
            Image image = null;
            switch (buttonType)
            {
                case ButtonType.Normol:
                    image = image_normol;
                    break;
                case ButtonType.MouseEnter:
                    image = image_mouseEnter;
                    break;
                case ButtonType.FocusNormol:
                    image = image_normol_focus;
                    break;
                case ButtonType.MouseEnterFocus:
                    image = image_mouseEnter_focus;
                    break;
                case ButtonType.MouseDown:
                    image = image_mouseDown;
                    break;
                default:
                    image = image_normol;
                    break;
            }
            //开始绘制图片，按照不同的按钮状态放置按钮图片
            Graphics g = pevent.Graphics;
            // The image and the text are both laid into the whole client area; the clip keeps a
            // partial repaint to its own part.
            g.DrawImage(image, this.ClientRectangle);
            // The text is drawn in black and centred both ways, in the same rectangle as the
            // image.
            g.DrawString(Text, Font, BrushManager.Brush_0_0_0, this.ClientRectangle, StringFormatManager.StringFormat_VCenter_HCenter);
        } // OnPaint

        //如果窗体移动，就触发按键重新绘制的方法
        private void OwnerForm_LocationChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        #region 事件

        //鼠标滑过按钮的方法
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            State = MouseState.Enter;
            this.Invalidate();
        } //OnMouseEnter
        //鼠标离开按钮的方法
        protected override void OnMouseLeave(EventArgs e)
        {
            State = MouseState.Leave;
            this.Invalidate();
        } //OnMouseLeave
        //鼠标点击按钮的方法
        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            base.OnMouseDown(mevent);
            State = MouseState.Down;
            this.Invalidate();
        }  //OnMouseDown
        //鼠标弹起的方法
        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            base.OnMouseUp(mevent);
            State = MouseState.Up;
            // Releasing the mouse focuses the button. UpdateButtonState treats Up like Leave, so
            // the focused image without hover shows until the pointer enters again.
            this.Focus();
            this.Invalidate();
        } //OnMouseUp
        //获得焦点的方法
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Invalidate();
        } //OnGotFocus
        //丢失焦点的方法
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
        } //OnLostFocus
        #endregion 事件

        //根据鼠标和焦点的状态显示不同的按钮状态
        private void UpdateButtonState()
        {
            // Pressed wins over everything, focused or not. Otherwise, focused with the mouse over
            // gives MouseEnterFocus, and focused with Leave or Up gives FocusNormol. Unfocused
            // with the mouse over gives MouseEnter, and every other case gives Normol.
            if (State == MouseState.Down)
            {
                buttonType = ButtonType.MouseDown;
            }
            else if (this.Focused)
            {
                switch (State)
                {
                    case MouseState.Enter:
                        buttonType = ButtonType.MouseEnterFocus;
                        break;
                    default:
                        buttonType = ButtonType.FocusNormol;
                        break;
                }
            }
            else
            {
                switch (State)
                {
                    case MouseState.Enter:
                        buttonType = ButtonType.MouseEnter;
                        break;
                    default:
                        buttonType = ButtonType.Normol;
                        break;
                }
            }
        }//UpdateButtonState
        //决定按钮的鼠标状态
        private enum MouseState
        {
            Leave = 0,
            Enter = 1,
            Down = 2,
            Up = 3,
        } //MouseState
        //决定按钮的样式
        private enum ButtonType
        {
            Normol = 0,
            MouseEnter = 1,
            FocusNormol = 2,
            MouseEnterFocus = 3,
            MouseDown = 4,
        } //ButtonType
        //默认指定自动释放内存
        protected override void Dispose(bool disposing)
        {
            // Only the container from InitializeComponent is released here; the images and
            // OwnerForm are released in UCButton_Disposed.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }// Dispose
        //指定自动释放内存
        private System.ComponentModel.IContainer components = null;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        } //InitializeComponent
    } //UCButton

}
