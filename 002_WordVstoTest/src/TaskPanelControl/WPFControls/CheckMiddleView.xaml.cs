/*
 * Code-behind for the middle check view; most handlers are empty. The refresh border runs the
 * shared view model's RefreshPageNo command. readThread is built to run off the UI thread: it
 * takes the item as object, waits three seconds, and marks the item read on the UI thread only if
 * it is still the selected one.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Interop;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using System.Threading;
using WordVstoTest.ViewModels;
using WordVstoTest.Properties;
using Microsoft.Office.Interop.Word;

namespace WordVstoTest.TaskPanelControl.WPFControls
{
    /// <summary>
    /// CheckMiddleView.xaml 的交互逻辑
    /// </summary>
    public partial class CheckMiddleView : UserControl
    {
        private Thread thread; //异步处理线程
        public CheckMiddleView()
        {
            InitializeComponent();
            this.Loaded += CheckView_Loaded;
        }

        private void CheckView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 已读
        /// </summary>
        /// <param name="associateEntityItem"></param>
        private void readThread(object associateEntityItem)
        {
            try
            {
                // A null or non-AssociateEntityItem argument does nothing.
                if (associateEntityItem != null)
                {
                    AssociateEntityItem associate = associateEntityItem as AssociateEntityItem;
                    if (associate != null)
                    {
                        //sleep 3000
                        Thread.Sleep(3000);
                        // Reference check after the wait: if the user selected another item
                        // meanwhile, this item stays as it is.
                        if (associate == Globals.ThisAddIn.CheckViewModel.Datas.DgSelectItem)
                        {
                            // Invoke runs the change on the UI thread and blocks this worker until
                            // it is done.
                            Globals.Dispatcher.Invoke(() =>
                            {
                                // Only UnRead moves to Read; any other state is left unchanged.
                                if (associate.Auditing == AuditingState.UnRead)
                                {
                                    associate.Auditing = AuditingState.Read;
                                }

                            });
                        }

                    }
                }
            }
            catch (Exception ex)
            {
            }

        }

        private bool isFirstLoadInputTxt = true;
        private bool isFirstLoadTipsTxt = true;

        private void dgStatic_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

        }
        private void borderRefresh_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Runs the page-number refresh command with a null parameter.
            Globals.ThisAddIn.CheckViewModel.Datas.RefreshPageNo.Execute(null);
        }

        private void dgStatic_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        private void dgStatic_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }


        private void tipsTxt_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void TxtScroll_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
        }

        private void inputTxt_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        private void TxtScroll_MouseWheel1(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
        }

    }
}
