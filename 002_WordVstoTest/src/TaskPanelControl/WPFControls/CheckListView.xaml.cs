/*
 * Code-behind for the check-list panel, a data grid of check items plus a tips text box, hosted in
 * the Word add-in. On load it hands its grid to the shared CheckViewModel. A left click on a row
 * jumps to that item's bookmark in the document and, when IsOpenChange is on, records the window's
 * scroll percentage for the item and refreshes highlighting. It also scrolls the tips box by a
 * fixed step per wheel notch and nudges a text box sideways as its selection moves. A loading
 * image spins with one reused storyboard while it is visible.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    /// <summary>
    /// 检查
    /// </summary>
    public partial class CheckListView : UserControl
    {
        private Thread thread; //异步处理线程
        /// <summary>
        /// Cleared only once the tips box's ScrollViewer is found, so later Loaded events retry
        /// until the wheel handler is attached, then skip.
        /// </summary>
        private bool isFirstLoadTipsTxt = true;
        public CheckListView()
        {
            InitializeComponent();
            this.Loaded += CheckView_Loaded;
        }

        private void CheckView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Set on every Loaded, so the view model always holds the grid of the most recently
            // loaded instance.
            Globals.ThisAddIn.CheckViewModel.DgCheckList = dgCheckList;
        }
        /// <summary>
        /// Selection start last seen by TextBox_SelectionChanged; 0 is read as "not recorded yet",
        /// so a caret at position 0 is simply re-recorded.
        /// </summary>
        public int lastSelectIndexFile;
        /// <summary>
        /// Selection length last seen; only updated when the selection start has not moved.
        /// </summary>
        public int lastSelectLen;
        /// <summary>
        /// Created the first time the image becomes visible, then reused for every later show and
        /// hide.
        /// </summary>
        private Storyboard storyboardC; //星星转动的动画

        public void ReSetDgStaticHeight()
        {
        }
        /// <summary>
        /// 第一次加载修改为 1：1：1：1
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgStatic_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Gives every column one star, so the grid width is split evenly; with four columns
            // each gets a quarter.
            foreach (var item in dgCheckList.Columns)
            {
                item.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            }
        }
        private void borderRefresh_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void dgStatic_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 选中跳转
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dgStatic_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Runs as a preview handler, before the grid handles the click; hit-test the point,
            // then walk visual parents up to the enclosing row.
            Point point = e.GetPosition(dgCheckList);

            IInputElement inputElement = dgCheckList.InputHitTest(point);
            for (DependencyObject o = inputElement as DependencyObject; o != null; o = VisualTreeHelper.GetParent(o))
            {
                DataGridRow row = o as DataGridRow;
                if (row != null)
                {

                    // Rows whose item is not an AssociateEntityItem, or has no bookmark range, do
                    // nothing but still end the walk.
                    AssociateEntityItem associate = row.Item as AssociateEntityItem;

                    if (associate != null && associate.BKRange != null)
                    {
                        try
                        {
                            // The jump happens first, so the scroll percentage read below reflects
                            // where Word scrolled to reach the bookmark.
                            WordHelper.GoToBookMark(associate.BookMKName);

                            var docVm = this.DataContext as CheckViewModel;
                            if (docVm != null && docVm.IsOpenChange)
                            {
                                // Stored against the item's ID, then the same value drives the
                                // highlight refresh; any exception in this block is caught and
                                // dropped.
                                var vmax = Globals.ThisAddIn.Application.ActiveWindow.VerticalPercentScrolled;
                                Globals.ThisAddIn.Current.WordBookMKLayout.SetLayoutItemPx(vmax, associate.ID);
                                Globals.ThisAddIn.RefreshCheckItemLight(vmax);
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    // Stops at the first row found, whether or not it was acted on.
                    break;

                }
            }
        }



        private void tipsTxt_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (!isFirstLoadTipsTxt)
            {
                return;
            }
            // PART_ContentHost is the ScrollViewer inside the TextBox template; it exists only
            // once the template has been applied.
            object template = tipsTxt.Template.FindName("PART_ContentHost", tipsTxt);
            if (template != null)
            {
                ScrollViewer scrollViewer = template as ScrollViewer;
                if (scrollViewer != null)
                {
                    isFirstLoadTipsTxt = false;
                    // Removing before adding keeps exactly one subscription even if this path runs
                    // again.
                    scrollViewer.MouseWheel -= TxtScroll_MouseWheel;
                    scrollViewer.MouseWheel += TxtScroll_MouseWheel;
                }
            }
        }

        /// <summary>
        /// 鼠标滚动针对tipsTxt添加触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtScroll_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            //滚轮上滚
            double offset = tipsTxt.VerticalOffset;
            // Positive Delta means the wheel rolled up; the step is 5 units per event whatever the
            // Delta size, e.g. offset 3 rolled up gives -2, clamped to 0; rolling down is not
            // clamped here.
            if (e.Delta > 0)
            {
                offset -= 5;
                if (offset < 0)
                {
                    offset = 0;
                }
            }
            //滚轮下滚
            else
            {
                offset += 5;
            }
            tipsTxt.ScrollToVerticalOffset(offset);
        }
        private void delAdvice_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Moves keyboard focus back to the grid after the mouse-up.
            dgCheckList.Focus();
        }

        private void TextBox_SelectionChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            //根据x坐标判断，只做x轴移动
            if (lastSelectIndexFile == 0)
            {
                // First change after start: record the position so the comparison below has a
                // baseline.
                lastSelectIndexFile = textBox.SelectionStart;
            }
            // Start moved: scroll one line left only when it moved left, e.g. from 10 to 7; a move
            // right only updates the record.
            if (lastSelectIndexFile != textBox.SelectionStart)
            {
                if (textBox.SelectionStart < lastSelectIndexFile)
                {
                    textBox.LineLeft();
                }

                lastSelectIndexFile = textBox.SelectionStart;
            }
            //大于操作
            else
            {
                // Start unchanged but selection grew, e.g. length 3 to 5, so scroll one line right
                // to follow the extending end.
                if (textBox.SelectionLength > lastSelectLen)
                {
                    textBox.LineRight();
                }

                lastSelectLen = textBox.SelectionLength;
            }

        }
        private void Image_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image image = sender as Image;

            if ((bool)e.NewValue == true)
            {
                if (storyboardC == null)
                {
                    storyboardC = new Storyboard();
                    // Rotation pivots on point (10,10) of the image; the animation below needs
                    // this RotateTransform to be in place.
                    image.RenderTransform = new RotateTransform { CenterX = 10, CenterY = 10, Angle = 0 };
                    DoubleAnimation animation = new DoubleAnimation();
                    animation.From = 0;
                    animation.To = 360;
                    animation.Duration = TimeSpan.FromSeconds(0.8);
                    // The path reaches the Angle of the RotateTransform set above; with any other
                    // RenderTransform the animation cannot resolve its target.
                    Storyboard.SetTargetProperty(animation, new PropertyPath("(UIElement.RenderTransform).(RotateTransform.Angle)"));
                    Storyboard.SetTarget(animation, image);
                    storyboardC.Children.Clear();
                    storyboardC.Children.Add(animation);
                    storyboardC.RepeatBehavior = RepeatBehavior.Forever;
                    // Begun as controllable (last argument true) so the later Remove and Stop on
                    // the same image take effect; SnapshotAndReplace replaces any running
                    // animation.
                    storyboardC.Begin(image, HandoffBehavior.SnapshotAndReplace, true);
                }
                else
                {
                    // The hide branch shortens RepeatBehavior, so it is restored to Forever before
                    // restarting.
                    storyboardC.RepeatBehavior = RepeatBehavior.Forever;
                    storyboardC.Begin(image, HandoffBehavior.SnapshotAndReplace, true);
                }

            }
            else
            {
                if (storyboardC != null)
                {
                    // Shorten the repeat, then remove and stop so the animated angle is cleared
                    // and the image returns to its base value.
                    storyboardC.RepeatBehavior = new RepeatBehavior(TimeSpan.FromSeconds(0.001));
                    storyboardC.Remove(image);
                    storyboardC.Stop(image);

                }
            }

        }
    }
}
