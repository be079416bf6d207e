/*
 * Code-behind for a view built around the DataGrid dgStatic, passing UI events to view models
 * reached through Globals.ThisAddIn. On load the grid is handed to StaticViewModel, and clicking
 * the refresh border or double-clicking a row runs that model's commands. A left press on a row
 * whose AssociateEntityItem has a BMark calls Unities.WordHelper.GoToBookMark with its BookMKName.
 * When CheckViewModel exists, the same press also selects that item there while its IsOpenChange
 * is held false. Two images spin while visible using lazily built storyboards, and the progress
 * bar is indeterminate only while visible.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using WordVstoTest.Common;
using WordVstoTest.Entity;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    /// <summary>
    /// StaticView.xaml 的交互逻辑
    /// </summary>
    public partial class StaticView : UserControl
    {
        /// <summary>
        /// Spin storyboards for the two images, created the first time each image becomes visible.
        /// </summary>
        private Storyboard storyboard = null;
        private Storyboard generateStoryboard = null;

        public StaticView()
        {
            // Any exception here is swallowed; if InitializeComponent throws, the Loaded handler
            // is never attached, so the view model never receives the grid.
            try
            {
                InitializeComponent();
                this.Loaded += StaticView_Loaded;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Runs through the dispatcher, so callers on other threads can use it; Invoke blocks them
        /// until it is done. The grid is kept 25 below the border's actual height, e.g. a 300
        /// border gives a 275 grid.
        /// </summary>
        public void ReSetDgStaticHeight()
        {
            Globals.Dispatcher.Invoke(() => {
                this.dgStatic.Height = this.dgBorder.ActualHeight - 25;
            });
        }

        private void StaticView_Loaded(object sender, RoutedEventArgs e)
        {
            // Gives the view model a direct reference to the grid control.
            Globals.ThisAddIn.StaticViewModel.DgStatic = dgStatic;
        }

        private void dgStatic_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (var c in dgStatic.Columns)
            {
                // Each column gets star weight 1, so all columns share the width equally; four
                // columns each get a quarter.
                c.Width = new DataGridLength(1,DataGridLengthUnitType.Star);
            }
        }

        private void borderRefresh_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            Globals.ThisAddIn.StaticViewModel.Datas.RefreshPageNo.Execute(null);
        }

        /// <summary>
        /// Hit-tests at the pointer and walks up the visual tree to the first DataGridRow; double
        /// clicks on headers or empty space reach no row and do nothing.
        /// </summary>
        private void dgStatic_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(dgStatic);
            IInputElement element = this.dgStatic.InputHitTest(p);
            DependencyObject d = element as DependencyObject;
            while (d != null)
            {
                if (d is DataGridRow)
                {
                    Globals.ThisAddIn.StaticViewModel.DgMouseDoubleClick.Execute(null);
                    break;
                }
                d = VisualTreeHelper.GetParent(d);
            }
        }

        /// <summary>
        /// Uses the same hit-test walk; the loop stops at the first row it finds, whether or not
        /// navigation happens.
        /// </summary>
        private void dgStatic_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.GetPosition(dgStatic);
            IInputElement element = this.dgStatic.InputHitTest(p);
            DependencyObject d = element as DependencyObject;
            while (d != null)
            {
                if (d is DataGridRow)
                {
                    DataGridRow R = d as DataGridRow;
                    AssociateEntityItem m = R.Item as AssociateEntityItem;
                    if (m != null)
                    {
                        if (m.BMark != null)
                        {
                            if (Globals.ThisAddIn.CheckViewModel != null)
                            {
                                // IsOpenChange is saved and held false only for the jump and the
                                // selection, and the finally block restores it even when either
                                // step throws; the exceptions themselves are swallowed.
                                var ctype = Globals.ThisAddIn.CheckViewModel.IsOpenChange;
                                try
                                {
                                    Globals.ThisAddIn.CheckViewModel.IsOpenChange = false;
                                    
                                    Unities.WordHelper.GoToBookMark(m.BookMKName);
                                    Globals.ThisAddIn.CheckViewModel.Datas.DgSelectItem = m;
                                }
                                catch (Exception ex)
                                {
                                }
                                finally
                                {
                                    Globals.ThisAddIn.CheckViewModel.IsOpenChange = ctype;
                                }
                                // Leaving here skips the plain navigation below, which runs only
                                // when there is no CheckViewModel.
                                break;
                            }

                            // Without a CheckViewModel, the press only navigates to the bookmark,
                            // and failures are swallowed.
                            try
                            {
                                Unities.WordHelper.GoToBookMark(m.BookMKName);
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                    break;
                }
                d = VisualTreeHelper.GetParent(d);
            }
        }

        /// <summary>
        /// On the first show, installs a RotateTransform pivoting at (10,10) in the image's
        /// coordinates and loops the angle from 0 to 360 every 0.8 s. Later shows restart the same
        /// storyboard, and hiding the image removes and stops it. Begin, Remove and Stop all pass
        /// the image, so they act on the same controllable clock.
        /// </summary>
        private void Image_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image sdpanel = sender as Image;
            if ((bool)e.NewValue)// 设置为  VisibilityProperty == Visibility.Visible时 的属性值
            {
                if (storyboard == null)
                {
                    storyboard = new Storyboard();
                    sdpanel.RenderTransform = new RotateTransform
                    {
                        CenterX = 10,
                        CenterY = 10,
                        Angle = 0
                    };
                    DoubleAnimation adouble = new DoubleAnimation();
                    adouble.From = 0;
                    adouble.To = 360;
                    adouble.Duration = new Duration(TimeSpan.FromSeconds(0.8));
                    Storyboard.SetTargetProperty(adouble,
                                               new PropertyPath("(UIElement.RenderTransform)." +
                                                                "(RotateTransform.Angle)"));
                    Storyboard.SetTarget(adouble, sdpanel);
                    storyboard.Children.Clear();
                    storyboard.Children.Add(adouble);
                    storyboard.RepeatBehavior = RepeatBehavior.Forever;
                    storyboard.Begin(sdpanel, HandoffBehavior.SnapshotAndReplace, true);
                }
                else
                {
                    storyboard.RepeatBehavior = RepeatBehavior.Forever;
                    storyboard.Begin(sdpanel, HandoffBehavior.SnapshotAndReplace, true);
                }
            }
            else// 设置为 VisibilityProperty 不等于 Visibility.Visible时 的属性值 
            {
                if (storyboard != null)
                {
                    storyboard.RepeatBehavior = new RepeatBehavior(TimeSpan.FromSeconds(0.001));
                    storyboard.Remove(sdpanel);
                    storyboard.Stop(sdpanel);
                }
            }
        }

        /// <summary>
        /// Same spinner logic for a second image, kept in generateStoryboard so each image's
        /// animation starts and stops on its own.
        /// </summary>
        private void Image_IsVisibleChanged_1(object sender, DependencyPropertyChangedEventArgs e)
        {
            Image sdpanel = sender as Image;
            if ((bool)e.NewValue)// 设置为  VisibilityProperty == Visibility.Visible时 的属性值
            {
                if (generateStoryboard == null)
                {
                    generateStoryboard = new Storyboard();
                    sdpanel.RenderTransform = new RotateTransform
                    {
                        CenterX = 10,
                        CenterY = 10,
                        Angle = 0
                    };
                    DoubleAnimation adouble = new DoubleAnimation();
                    adouble.From = 0;
                    adouble.To = 360;
                    adouble.Duration = new Duration(TimeSpan.FromSeconds(0.8));
                    Storyboard.SetTargetProperty(adouble,
                                               new PropertyPath("(UIElement.RenderTransform)." +
                                                                "(RotateTransform.Angle)"));
                    Storyboard.SetTarget(adouble, sdpanel);
                    generateStoryboard.Children.Clear();
                    generateStoryboard.Children.Add(adouble);
                    generateStoryboard.RepeatBehavior = RepeatBehavior.Forever;
                    generateStoryboard.Begin(sdpanel, HandoffBehavior.SnapshotAndReplace, true);
                }
                else
                {
                    generateStoryboard.RepeatBehavior = RepeatBehavior.Forever;
                    generateStoryboard.Begin(sdpanel, HandoffBehavior.SnapshotAndReplace, true);
                }
            }
            else// 设置为 VisibilityProperty 不等于 Visibility.Visible时 的属性值 
            {
                if (generateStoryboard != null)
                {
                    generateStoryboard.RepeatBehavior = new RepeatBehavior(TimeSpan.FromSeconds(0.001));
                    generateStoryboard.Remove(sdpanel);
                    generateStoryboard.Stop(sdpanel);
                }
            }
        }

        /// <summary>
        /// Ties the bar's indeterminate animation to its visibility, so it runs only while shown.
        /// </summary>
        private void ShowProgress_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                ShowProgress.IsIndeterminate = true;
            }
            else
            {
                ShowProgress.IsIndeterminate = false;
            }
        }
    }
}
