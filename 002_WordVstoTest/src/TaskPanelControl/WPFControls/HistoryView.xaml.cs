/*
 * Code-behind for a panel with a numeric text box and an expander whose border height is animated
 * between 0 and 163. Typed text is checked against the value the box would hold afterwards and
 * blocked unless it forms a number up to 99.99 with at most two decimals. Expanding plays a cached
 * grow storyboard. Collapsing is intercepted: the expander is forced back open so the shrink
 * animation can be seen, and a background thread collapses it for real 500 ms later through
 * Globals.Dispatcher.
 */
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using WordVstoTest.Entity;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    /// <summary>
    /// HistoryView.xaml 的交互逻辑
    /// </summary>
    public partial class HistoryView : UserControl
    {
        #region ======变量======

        /// <summary>
        /// Grow and shrink storyboards, each built on first use and then reused.
        /// </summary>
        private Storyboard myStoryboard = null;
        private Storyboard myStoryboardCol = null;

        #endregion

        public HistoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the candidate text (the selection removed, e.Text inserted at the caret) and sets
        /// Handled to block input that does not parse, exceeds 99.99, has more than two digits
        /// after the first dot or fails the regex. Example: with "12.3" and the caret at the end,
        /// typing "4" gives "12.34", which is accepted, but then "5" gives "12.345", which is
        /// rejected.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox TB = sender as TextBox;
            if (TB == null)
            {
                return;
            }
            string text = TB.Text;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (!Char.IsDigit(c) && c != '.')
                {
                    // One bad character already in the box wipes the whole text, not just that
                    // character.
                    TB.Text = "";
                    break;
                }
            }
            string tempStr = TB.Text;
            if (TB.SelectionLength > 0)
            {
                // Cuts out the selected span, e.g. "45.6" with SelectionStart 1 and length 2
                // becomes "4" + "6" = "46".
                tempStr = (TB.SelectionStart == 0 ? "" : tempStr.Substring(0, TB.SelectionStart))
                          + (TB.SelectionStart + TB.SelectionLength >= tempStr.Length
                              ? ""
                              : tempStr.Substring(TB.SelectionStart + TB.SelectionLength));
            }
            if (TB.SelectionStart > tempStr.Length)
            {
                tempStr = tempStr + ".";
            }
            tempStr = tempStr.Insert(TB.SelectionStart, e.Text);
            double tempDouble = 0;
            bool handle = false;
            if (double.TryParse(tempStr, out tempDouble))
            {
                if (tempDouble > 99.99)
                {
                    handle = true;
                }
            }
            else
            {
                handle = true;
            }
            // Split('.')[1] is the part between the first dot and any second dot.
            if (tempStr.Contains(".") && tempStr.Split('.')[1].Length > 2)
            {
                handle = true;
            }
            // Accepts only digits with at most one dot, such as "5", "5.", ".5" or "5.5".
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("^[.][0-9]+$|^[0-9]*[.]{0,1}[0-9]*$");
            if (!r.IsMatch(tempStr))
            {
                handle = true;
            }
            e.Handled = handle;
        }

        /// <summary>
        /// Toggling IsExpanded raises Expanded or Collapsed, which run the handlers below.
        /// </summary>
        private void Expander_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            expander.IsExpanded = !expander.IsExpanded;
        }

        private void expander_Expanded(object sender, RoutedEventArgs e)
        {
            if (myStoryboard == null)
            {
                this.myStoryboard = new Storyboard();
                DoubleAnimation myDoubleAnimation = new DoubleAnimation()
                {
                    From = 0,
                    To = 163,
                    Duration = new Duration(TimeSpan.FromSeconds(0.15)),
                    AutoReverse = false
                };
                Storyboard.SetTarget(myDoubleAnimation, border);
                Storyboard.SetTargetProperty(myDoubleAnimation, new PropertyPath("Height"));
                this.myStoryboard.Children.Add(myDoubleAnimation);
            }
            // SnapshotAndReplace takes over from a running shrink animation, and the controllable
            // begin ties the storyboard to this control.
            this.myStoryboard.Begin(this, HandoffBehavior.SnapshotAndReplace, true);
        }

        private void expander_Collapsed(object sender, RoutedEventArgs e)
        {
            // Both handlers are detached so that forcing IsExpanded back to true neither reruns
            // the grow animation nor re-enters this handler; they are reattached at the end.
            expander.Expanded -= expander_Expanded;
            expander.Collapsed -= expander_Collapsed;

            if (!expander.IsExpanded)
            {
                expander.IsExpanded = true;
            }

            // Height is reset to full before shrinking so the animation always starts at 163, even
            // mid-grow.
            this.border.Height = 163;
            if (null == myStoryboardCol)
            {
                DoubleAnimation myDoubleAnimation = new DoubleAnimation()
                {
                    From = 163,
                    To = 0,
                    Duration = new Duration(TimeSpan.FromSeconds(0.15)),
                    AutoReverse = false
                };
                Storyboard.SetTarget(myDoubleAnimation, border);
                Storyboard.SetTargetProperty(myDoubleAnimation, new PropertyPath("Height"));
                this.myStoryboardCol = new Storyboard();
                this.myStoryboardCol.Children.Add(myDoubleAnimation);
            }
            this.myStoryboardCol.Begin(this, HandoffBehavior.SnapshotAndReplace, true);

            // The wait runs off the UI thread so the UI is not blocked; 500 ms outlasts the 0.15 s
            // shrink.
            new Thread(() => {
                doRset();
            }).Start();
            expander.Expanded += expander_Expanded;
            expander.Collapsed += expander_Collapsed;
        }

        /// <summary>
        /// Marshals the real collapse onto the UI thread with Collapsed detached, so this collapse
        /// is not intercepted again.
        /// </summary>
        private void doRset()
        {
            Thread.Sleep(500);
            Globals.Dispatcher.Invoke(() => {
                expander.Collapsed -= expander_Collapsed;
                expander.IsExpanded = false;
                expander.Collapsed += expander_Collapsed;
            });
        }

    }
}
