/*
 * Runs the ribbon's login, role and side-panel buttons for the Word add-in, and reacts to the user
 * manager's login and logoff events that the designer constructor subscribes to. A login button
 * click goes to Login. Login blocks re-entry with isBusy, then works on a background task: it logs
 * the active document out, or it joins a session that is already running, or it asks the user
 * manager to log on. The UserLoggedIn handler then marks the document as logged in, sets the
 * buttons for the role and opens the writing or review panel. State is shared through
 * GlobalVariable.IsLogin, Globals.ThisAddIn.Role, DocumentStartManager and the _init and isBusy
 * fields, and UI work started from tasks goes back through Globals.Dispatcher.Invoke.
 */
using Microsoft.Office.Tools.Ribbon;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;

namespace WordVstoTest
{
    public partial class RibbonDesigner
    {
        /// <summary>
        /// 是否已初始化
        /// </summary>
        private bool _init = false;

        /// <summary>
        /// 点击登录按钮
        /// </summary>
        private bool isBusy = false;

        /// <summary>
        /// Wired to the ribbon's Load event in InitializeComponent, so the first button layout is
        /// the logged-out one, whatever the designer resources say.
        /// </summary>
        private void RibbonDesigner_Load(object sender, RibbonUIEventArgs e)
        {
            // With no tracked documents this leaves only the two login buttons enabled.
            SetOhterButtonEnale();
        }

        /// <summary>
        /// 终端退出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserManager_UserLoggedOff(object sender, EventArgs e)
        {
            // Handles the user manager's logoff event and undoes what UserManager_UserLoggedIn set
            // up: button states, labels, the global login flag, clipboard listening and the login
            // state of each tracked document.
            LogHelper.Info("触发了终端退出返回");
            // Runs before the tracked documents are logged out, so if any are still counted here,
            // only the current role's login button is enabled, not both.
            SetOhterButtonEnale();
            SetLoginBtnInfo(false);
            GlobalVariable.IsLogin = false;
            // Stops the clipboard listening that the login handler starts with SetClipboardListen.
            Globals.ThisAddIn.StopClipboardList();
            // Only documents that GetLogined returns are passed to LoginOut, one at a time; with
            // zero tracked documents this step is skipped.
            if (Globals.ThisAddIn.DocumentDataManager.DocumentStartManager.Count > 0)
            {
                var infos = Globals.ThisAddIn.DocumentDataManager.DocumentStartManager.GetLogined();
                infos.ForEach(info => Globals.ThisAddIn.LoginOut(info));
            }
        }

        /// <summary>
        /// 终端登录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserManager_UserLoggedIn(object sender, EventArgs e)
        {
            // Handles the user manager's login event, which Login triggers through LoginOn for the
            // first document; the role it uses is the one Login stored in Globals.ThisAddIn.Role
            // before the call.
            LogHelper.Info("触发了终端登录返回");
            // Without the report-editor permission, the login is rolled back: the flag is cleared,
            // the labels are restored, all panels are closed, and both login buttons are enabled
            // again so the user can retry.
            if (!Entity.UserManager.Instance.IsReportEditorEnabled)
            {
                GlobalVariable.IsLogin = false;

                SetLoginBtnInfo(false);
                Globals.ThisAddIn.DocumentDataManager.CloseAllPanel();
                MessageBox.Show("没有研报编辑器权限！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                btnWLgoin.Enabled = true;
                btnCLogin.Enabled = true;
            }
            else
            {
                // The active document gets an entry (created if missing) that is marked as logged
                // in before any panel is started for it.
                var docinfo = Globals.ThisAddIn.DocumentDataManager.DocumentStartManager.GetOrCreate(Globals.ThisAddIn.Application.ActiveDocument);
                docinfo.IsLogin = true;
                Globals.ThisAddIn.StartByActivateWindow();

                // Runs once for the life of the ribbon. _init is set before the task starts, so
                // later logins skip both the full button reset and the background task.
                if (!_init)
                {

                    // Enables all buttons, then disables the other role's buttons, closes the
                    // panels for the role and refreshes the totals.
                    resetbtnState(Globals.ThisAddIn.Role);
                    _init = true;
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            LogHelper.Info("后台创建 excel Application");
                            // Only reads GenerateDraftToExcel.ExcelApp, so whatever work that
                            // getter does happens on a long-running background task instead of on
                            // the UI thread. Any exception is only logged.
                            var app = GenerateDraftToExcel.ExcelApp;
                            LogHelper.Info("后台创建 excel Application 结束");
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Info("后台创建 excel Application 异常" + ex.Message);
                        }
                    }, TaskCreationOptions.LongRunning);
                }
                // Turns the current role's login button into a logout button and disables the
                // other role's login button.
                SetLoginBtnInfo(true);
                docinfo.ResetBtn();
                Globals.ThisAddIn.SetClipboardListen();
                //网页端通知到终端显示研报,终端回复网页端通知外挂
                Globals.ThisAddIn.DocumentDataManager.InitCurAssociateAdive();
                UrlUpLoad(Globals.ThisAddIn.Role);
                // Both login buttons are disabled first, and the switch re-enables only the
                // current role's button. For a role other than Analysis or Check, both stay
                // disabled and no panel opens.
                btnWLgoin.Enabled = false;
                btnCLogin.Enabled = false;
                switch (Globals.ThisAddIn.Role)
                {
                    case Role.Analysis:
                        btnWLgoin.Enabled = true;

                        Globals.Dispatcher.Invoke(() =>
                        {
                            // Passing LogDoc as the sender makes btnWrite_Click open its panels on
                            // the document the login started from, which Login stored before
                            // LoginOn. If LogDoc is not a Word Document, the cast gives null and
                            // the handler uses the current document instead.
                            btnWrite_Click(Entity.UserManager.Instance.LogDoc, null);
                        });
                        break;
                    case Role.Check:
                        btnCLogin.Enabled = true;
                        //审阅先按照之前逻辑走
                        Globals.Dispatcher.Invoke(() =>
                        {
                            // Same as the writing case, but opens the review panel through
                            // btnCheck_Click on LogDoc.
                            btnCheck_Click(Entity.UserManager.Instance.LogDoc, null);
                        });
                        break;
                }
            }

        }

        /// <summary>
        /// 登录相关埋点
        /// </summary>
        void UrlUpLoad(Role role)
        {
            // Called on a full login and on a document that joins a running session, with the role
            // in effect at that moment.
            Entity.UserManager.Instance.RecordUserLogin(role);
            LogHelper.Info("埋点RecordUserLogin " + role.ToString());
        }

        /// <summary>
        /// 生成草稿相关埋点（写作模块）
        /// </summary>
        public void UrlUpGenerateDraft()
        {
            // Public, so writing-module code outside the ribbon can record a draft generation.
            Entity.UserManager.Instance.RecordGenerateDraft();
            LogHelper.Info("埋点RecordGenerateDraft");
        }


        /// <summary>
        /// 默认全局不可点击
        /// </summary>
        public void SetOhterButtonEnale()
        {
            // Resets the buttons to the logged-out layout. For example, with no tracked documents
            // both login buttons are enabled; with one tracked document and Role Check, only
            // btnCLogin is enabled.
            btnCheck.Enabled = false;
            btnDocRecord.Enabled = false;
            btnWLgoin.Enabled = false;
            btnCLogin.Enabled = false;
            int infocuont = 0;
            // A missing manager or start manager counts as zero tracked documents, which enables
            // both login buttons.
            if (Globals.ThisAddIn.DocumentDataManager != null&&Globals.ThisAddIn.DocumentDataManager.DocumentStartManager!=null)
            {
                infocuont = Globals.ThisAddIn.DocumentDataManager.DocumentStartManager.Count;
            }
            // Once any document is tracked, only the current role's login button is enabled. This
            // stops the user from logging in under both roles at once, matching the role check at
            // the top of Login.
            if (infocuont == 0)
            {
                btnWLgoin.Enabled = true;
                btnCLogin.Enabled = true;
            }
            else
            {
                switch (Globals.ThisAddIn.Role)
                {
                    case Role.Analysis:
                        btnWLgoin.Enabled = true;
                        break;
                    case Role.Check:
                        btnCLogin.Enabled = true;
                        break;
                }

            }
            // The writing-panel and help buttons, and btnCheck and btnDocRecord above, are only
            // re-enabled by resetbtnState or OnlySetBtnState. Calling the click handlers from code
            // still works while the buttons are disabled.
            btnWrite.Enabled = false;
            btnHelpWrite.Enabled = false;
            btnHelpCheck.Enabled = false;
        }

        /// <summary>
        /// 设置登录按钮状态
        /// </summary>
        public void SetLoginBtnInfo(bool isLogin)
        {
            // Logged out: both buttons get back their login labels and images. Logged in: only the
            // current role's button changes to logout, and the other button keeps its label but is
            // disabled.
            if (!isLogin)
            {
                btnWLgoin.Label = "开始写作\r\n";
                btnWLgoin.Image = Unities.ImageHelper.Login;
                btnCLogin.Label = "开始审阅\r\n";
                btnCLogin.Image = Unities.ImageHelper.Login;
            }
            else
            {
                switch (Globals.ThisAddIn.Role)
                {
                    case Role.Analysis:
                        btnWLgoin.Label = "退出登录\r\n";
                        btnWLgoin.Image = Unities.ImageHelper.Exit;
                        btnWLgoin.Enabled = true;
                        btnCLogin.Enabled = false;
                        break;
                    case Role.Check:
                        btnCLogin.Label = "退出登录\r\n";
                        btnCLogin.Image = Unities.ImageHelper.Exit;
                        btnCLogin.Enabled = true;
                        btnWLgoin.Enabled = false;
                        break;
                }


            }

        }

        /// <summary>
        /// 更新总计
        /// </summary>
        public void SetTotalNum()
        {
            // Counts the current document's associations and pushes the totals to the side panel
            // of the current role, but only if that panel is visible; otherwise the counts are
            // thrown away.
            int pass = 0;
            int noPass = 0;
            int countwords = 0;
            if (Globals.ThisAddIn.Role == Role.Analysis)
            {
                // Writing role: an item with state SUCCESS counts as passed, and any other state
                // counts as not passed. For example, three items, two of them SUCCESS, give pass 2
                // and noPass 1.
                if (Globals.ThisAddIn.DocumentDataManager.Current != null && Globals.ThisAddIn.DocumentDataManager.Current.AllAssociationViewModel != null && Globals.ThisAddIn.DocumentDataManager.Current.AllAssociationViewModel.AllAssociation != null)
                {
                    foreach (var item in Globals.ThisAddIn.DocumentDataManager.Current.AllAssociationViewModel.AllAssociation)
                    {
                        if (item.AssociateState == Entity.AssociateState.SUCCESS)
                        {
                            pass++;
                        }
                        else
                        {
                            noPass++;
                        }
                    }
                    if (Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.AssociationTaskPanelVisible)
                    {
                        Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.AssociationTaskPanelInfo.StaticViewModel.SetStaticStrInfo(pass, noPass);
                    }
                }
            }
            else
            {
                if (Globals.ThisAddIn.DocumentDataManager.Current != null && Globals.ThisAddIn.DocumentDataManager.Current.AllAssociationViewModel != null && Globals.ThisAddIn.DocumentDataManager.Current.AllAssociationViewModel.AllAssociation != null)
                {
                    foreach (var item in Globals.ThisAddIn.DocumentDataManager.Current.AllAssociationViewModel.AllAssociation)
                    {
                        // Review role: Read and Warn count as passed, None counts as not passed,
                        // and any other state is counted in neither. countwords counts items with
                        // a non-empty AuditingDesc, whatever their state. For example, Read, Warn,
                        // None and one other state, with descriptions on two items, give 2, 1 and
                        // 2.
                        if (item.Auditing == Entity.AuditingState.Read || item.Auditing == Entity.AuditingState.Warn)
                        {
                            pass++;
                        }
                        else if (item.Auditing == Entity.AuditingState.None)
                        {
                            noPass++;
                        }
                        if (!string.IsNullOrEmpty(item.AuditingDesc))
                        {
                            countwords++;
                        }
                    }
                    if (Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.CheckViewTaskPanelVisible)
                    {
                        Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.CheckViewTaskPanelInfo.CheckViewModel.SetStr(pass, noPass, countwords);
                    }
                }

            }
        }

        /// <summary>
        /// 重置按钮权限
        /// </summary>
        /// <param name="role"></param>
        private void resetbtnState(Role role)
        {
            // Stores the role, enables all seven buttons, then disables the other role's login and
            // panel buttons. Analysis and any unknown role fall into the same branch, so they
            // disable the review buttons.
            Globals.ThisAddIn.Role = role;
            btnCLogin.Enabled = true;
            btnCheck.Enabled = true;
            btnHelpCheck.Enabled = true;
            btnWLgoin.Enabled = true;
            btnWrite.Enabled = true;
            btnHelpWrite.Enabled = true;
            btnDocRecord.Enabled = true;
            switch (role)
            {
                case Role.Check:
                    btnWLgoin.Enabled = false;
                    btnWrite.Enabled = false;
                    break;
                case Role.Analysis:
                default:
                    btnCheck.Enabled = false;
                    btnCLogin.Enabled = false;
                    break;
            }
            // After the buttons, this closes the panels for the role and re-initialises the
            // current association data. The totals are then refreshed through the global ribbon
            // instance, which is this ribbon.
            Globals.ThisAddIn.DocumentDataManager.CloaseAllPanel(role);
            Globals.ThisAddIn.DocumentDataManager.InitCurAssociateAdive();
            Globals.Ribbons.RibbonDesigner.SetTotalNum();
        }

        /// <summary>
        /// Does the same enable and disable work as resetbtnState, but does not change the role,
        /// the panels or the totals.
        /// </summary>
        public void OnlySetBtnState(Role role)
        {
            btnCLogin.Enabled = true;
            btnCheck.Enabled = true;
            btnHelpCheck.Enabled = true;
            btnWLgoin.Enabled = true;
            btnWrite.Enabled = true;
            btnHelpWrite.Enabled = true;
            btnDocRecord.Enabled = true;
            switch (role)
            {
                case Role.Check:
                    btnWLgoin.Enabled = false;
                    btnWrite.Enabled = false;
                    break;
                case Role.Analysis:
                default:
                    btnCheck.Enabled = false;
                    btnCLogin.Enabled = false;
                    break;
            }
        }
    }

    public partial class RibbonDesigner
    {
        /// <summary>
        /// 登录写作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWLgoin_Click(object sender, RibbonControlEventArgs e)
        {
            // The buttons are toggle buttons, so each click handler clears Checked; this makes
            // them behave like push buttons instead of staying pressed.
            btnWLgoin.Checked = false;
            Login(Role.Analysis);
        }

        /// <summary>
        /// 登录审阅
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCLogin_Click(object sender, RibbonControlEventArgs e)
        {
            // Starts or ends a review login; Login decides which one from the document's state.
            btnCLogin.Checked = false;
            Login(Role.Check);
        }

        /// <summary>
        /// 写作模式侧边栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnWrite_Click(object sender, RibbonControlEventArgs e)
        {
            // The sender is either a Word Document, when the login code calls this to target a
            // given document, or a ribbon control or null. With a ribbon control or null, the cast
            // to Document gives null and the panels open on the current document instead.
            try
            {
                btnWrite.Checked = false;
                if (GlobalVariable.IsLogin)
                {
                    if (sender != null)
                    {
                        var doc = (sender as Microsoft.Office.Interop.Word.Document);
                        if (doc != null)
                        {
                            // The per-window entry is looked up by a key built from the document
                            // and its active window, so a document open in several windows gets
                            // its panel in the window that is active.
                            var winKey = Globals.ThisAddIn.DocumentDataManager.GetKey(doc, doc.ActiveWindow);
                            var doctemp = Globals.ThisAddIn.DocumentDataManager[winKey];
                            doctemp.CustomTaskPanelManager.CreateAssociationTaskPanelInfo(doc.ActiveWindow);
                            // The panel is switched to StaticView and its load command runs only
                            // when the panel goes from hidden to visible. Clicking while it is
                            // already shown does not reload it.
                            if (!doctemp.CustomTaskPanelManager.AssociationTaskPanelVisible)
                            {
                                doctemp.CustomTaskPanelManager.AssociationTaskPanelVisible = true;
                                doctemp.CustomTaskPanelManager.AssociationTaskPanelInfo.MainViewModel.ChangeToView("StaticView");
                                doctemp.CustomTaskPanelManager.AssociationTaskPanelInfo.StaticViewModel.LoadedCommand.Execute(null);
                            }
                            doctemp.CustomTaskPanelManager.CreateClipboradTaskPanelInfo(doc.ActiveWindow);
                            if (!doctemp.CustomTaskPanelManager.ClipboradTaskPanelVisible)
                            {
                                doctemp.CustomTaskPanelManager.ClipboradTaskPanelVisible = true;
                            }
                            // The config check runs after both panels exist. The return skips the
                            // fallback path below.
                            doctemp.CheckInitConfigInfoSuccess();
                            return;
                        }
                    }
                    // Fallback for ribbon clicks: the same steps as above, on the current document
                    // and the window of WordHelper.ActiveDoc.
                    Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.CreateAssociationTaskPanelInfo(Unities.WordHelper.ActiveDoc.ActiveWindow);
                    if (!Globals.ThisAddIn.Current.CustomTaskPanelManager.AssociationTaskPanelVisible)
                    {
                        Globals.ThisAddIn.Current.CustomTaskPanelManager.AssociationTaskPanelVisible = true;
                        Globals.ThisAddIn.Current.CustomTaskPanelManager.AssociationTaskPanelInfo.MainViewModel.ChangeToView("StaticView");
                        Globals.ThisAddIn.Current.CustomTaskPanelManager.AssociationTaskPanelInfo.StaticViewModel.LoadedCommand.Execute(null);
                    }
                    Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.CreateClipboradTaskPanelInfo(Unities.WordHelper.ActiveDoc.ActiveWindow);
                    if (!Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.ClipboradTaskPanelVisible)
                    {
                        Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.ClipboradTaskPanelVisible = true;
                    }
                    Globals.ThisAddIn.DocumentDataManager.Current.CheckInitConfigInfoSuccess();
                }
                else
                {
                    MessageBox.Show("当前未登录！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                // Any failure while opening the panels is only logged; the user sees no message.
                LogHelper.Info($"btnWrite_Click exception：{ex} \r\n {ex.StackTrace}");
            }

        }

        /// <summary>
        /// 审阅模式侧边栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCheck_Click(object sender, RibbonControlEventArgs e)
        {
            // Same targeting rules as btnWrite_Click, with a Document sender or a null one.
            btnCheck.Checked = false;
            try
            {
                if (GlobalVariable.IsLogin)
                {
                    if (sender != null)
                    {
                        var doc = (sender as Microsoft.Office.Interop.Word.Document);
                        if (doc != null)
                        {
                            var winKey = Globals.ThisAddIn.DocumentDataManager.GetKey(doc, doc.ActiveWindow);
                            var doctemp = Globals.ThisAddIn.DocumentDataManager[winKey];
                            // The books-layout refresh task is set up before the review panel is
                            // created, in both the targeted path and the fallback path.
                            doctemp.SetRefreshBooksLayoutTask();
                            doctemp.CustomTaskPanelManager.CreateCheckViewTaskPanelInfo(doc.ActiveWindow);
                            if (!doctemp.CustomTaskPanelManager.CheckViewTaskPanelVisible)
                            {
                                doctemp.CustomTaskPanelManager.CheckViewTaskPanelVisible = true;
                                // The review model's load command runs only when the panel is
                                // first made visible.
                                doctemp.CustomTaskPanelManager.CheckViewTaskPanelInfo.CheckViewModel.LoadCommand.Execute(null);
                            }
                            return;
                        }
                    }
                    Globals.ThisAddIn.Current.SetRefreshBooksLayoutTask();
                    Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.CreateCheckViewTaskPanelInfo(Unities.WordHelper.ActiveDoc.ActiveWindow);
                    if (!Globals.ThisAddIn.Current.CustomTaskPanelManager.CheckViewTaskPanelVisible)
                    {
                        Globals.ThisAddIn.Current.CustomTaskPanelManager.CheckViewTaskPanelVisible = true;
                        Globals.ThisAddIn.Current.CustomTaskPanelManager.CheckViewTaskPanelInfo.CheckViewModel.LoadCommand.Execute(null);
                    }
                }
                else
                {
                    MessageBox.Show("当前未登录！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                }
            }
            catch (Exception ex)
            {
                // As with the writing panel, exceptions are only logged.
                LogHelper.Info($"btnCheck_Click exception：{ex}");
            }

        }

        /// <summary>
        /// 使用帮助：写作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelpWrite_Click(object sender, RibbonControlEventArgs e)
        {
            // Needs no login: it shows the login or help panel of the current document with the
            // writing-role text, and does nothing if there is no current document or panel
            // manager.
            btnHelpWrite.Checked = false;
            if (Globals.ThisAddIn.DocumentDataManager.Current != null && Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager != null)
            {
                Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.LoginPanelVisible = true;
                Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.LoginTaskPanelInfo.LoginViewModel.SetCurOpenStr(Role.Analysis);
                // After the role text is set on the current panel, the login panels are reset
                // across the manager's documents.
                Globals.ThisAddIn.DocumentDataManager.ResetLoginAllPanelInfo();
            }
        }

        /// <summary>
        /// 使用帮助：审阅
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHelpCheck_Click(object sender, RibbonControlEventArgs e)
        {
            // Same as the writing help, but with the review-role text.
            btnHelpCheck.Checked = false;
            if (Globals.ThisAddIn.DocumentDataManager.Current != null && Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager != null)
            {
                Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.LoginPanelVisible = true;
                Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.LoginTaskPanelInfo.LoginViewModel.SetCurOpenStr(Role.Check);
                Globals.ThisAddIn.DocumentDataManager.ResetLoginAllPanelInfo();
            }
        }

        /// <summary>
        /// 文档流转记录
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnDocRecord_Click(object sender, RibbonControlEventArgs e)
        {
            // Unlike the help buttons, the flow record needs a login. The panel is created on the
            // active window and then shown.
            btnDocRecord.Checked = false;
            if (GlobalVariable.IsLogin)
            {
                Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.CreateDocRecordTaskPanelInfo(Unities.WordHelper.ActiveDoc.ActiveWindow);
                Globals.ThisAddIn.DocumentDataManager.Current.CustomTaskPanelManager.DocRecordTaskPanelVisible = true;
            }
            else
            {
                MessageBox.Show("当前未登录！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// 登录功能代码块
        /// </summary>
        /// <param name="role"></param>
        private void Login(Role role)
        {
            //权限判断写作分析师能登录写作模式，其余人员能登录审阅模式
            if (Globals.ThisAddIn.DocumentDataManager.DocumentStartManager.Count > 0 && Globals.ThisAddIn.Role != role)
            {
                // When documents are already tracked under the other role, the click is ignored
                // with no message. Only the role already in use can log in more documents or log
                // out.
                return;
            }

            //当前处于繁忙状态
            if (isBusy)
            {
                // isBusy is cleared in the task's finally block, so a second click while the
                // background work is still running gets this warning instead of starting a
                // parallel login or logout.
                MessageBox.Show("等待上一次操作，请稍后...", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                return;
            }
            // Set before the IsLoging check, so the branch below must clear it again before it
            // returns.
            isBusy = true;
            //请求登录返回在登录
            if (Entity.UserManager.Instance.IsLoging)
            {
                MessageBox.Show("正在登录中，请稍后...", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                isBusy = false;
                return;
            }
            // Both login buttons are disabled for the whole operation; each branch below, and the
            // catch block, re-enables only the chosen role's button.
            btnWLgoin.Enabled = false;
            btnCLogin.Enabled = false;
            // The role is stored before LoginOn so that UserManager_UserLoggedIn and
            // SetLoginBtnInfo read the role that was clicked.
            Globals.ThisAddIn.Role = role;
            Unities.WordHelper.SendAction(() =>
            {
                this.PerformLayout();

            },1);
            //防止出现锁屏后游戏面板没反应-同时也解决打开插件锁屏，打开面板报错
            Task.Factory.StartNew(() =>
            {
                // The document lookup and any LoginOut run on the task thread. Ribbon, panel and
                // LoginOn calls are sent to the UI thread through Globals.Dispatcher.Invoke.
                try
                {
                    //使用任务的方式进行
                    var docinfo =
                        Globals.ThisAddIn.DocumentDataManager.DocumentStartManager.GetOrCreate(Globals.ThisAddIn.Application.ActiveDocument);
                    
                    // If both the global flag and this document's flag are set, the button
                    // currently reads as logout, so the click logs out.
                    if (GlobalVariable.IsLogin && docinfo.IsLogin)
                    {
                        //离线针对自己登录，针对其余窗口直接跳到未登录界面，不用关闭自己窗口
                        if (Globals.ThisAddIn.DocumentDataManager.DocumentStartManager.Count == 1)
                        {
                            // For the only tracked document, the whole session ends at the user
                            // manager, the global flag is cleared and all panels close.
                            Entity.UserManager.Instance.LoginOut();
                            GlobalVariable.IsLogin = false;
                            Globals.ThisAddIn.DocumentDataManager.CloseAllPanel();
                        }
                        else
                        {
                            // If no documents are counted while this document reports a login, the
                            // tracked state is inconsistent; it is only logged.
                            if (Globals.ThisAddIn.DocumentDataManager.DocumentStartManager.Count == 0)
                            {
                                LogHelper.Info("未知错误 未登录窗口点击了退出");
                            }
                            if (docinfo != null && docinfo.IsLogin)
                            {
                                // With several tracked documents, only this document is logged out
                                // and the others keep their session.
                                Globals.ThisAddIn.LoginOut(docinfo);
                            }
                            else
                            {
                                LogHelper.Info("未知错误 未登录窗口点击了退出");
                            }


                        }
                        // After logout the role's login button is enabled again so the user can
                        // log back in.
                        Globals.Dispatcher.Invoke(() =>
                        {
                            switch (role)
                            {
                                case Role.Analysis:
                                    btnWLgoin.Enabled = true;
                                    break;
                                case Role.Check:
                                    btnCLogin.Enabled = true;
                                    break;
                            };
                        });
                    }
                    else
                    {
                        //登录成功且当前不为未登录态显示侧边栏UI
                        if (Globals.ThisAddIn.DocumentDataManager.DocumentStartManager.Count > 0)
                        {
                            // Tracked documents mean a session already exists, so this document
                            // joins it without another LoginOn. The steps mirror the login handler
                            // but skip the permission check and the one-time setup.
                            docinfo.IsLogin = true;
                            UrlUpLoad(Globals.ThisAddIn.Role);
                            Globals.Dispatcher.Invoke(() =>
                            {
                                Globals.ThisAddIn.StartByActivateWindow();
                                docinfo.ResetBtn();
                                Globals.ThisAddIn.DocumentDataManager.InitCurAssociateAdive();
                            });
                            switch (role)
                            {
                                case Role.Analysis:
                                    Globals.Dispatcher.Invoke(() =>
                                    {

                                        // A null sender makes btnWrite_Click open the panels on
                                        // the current document.
                                        btnWrite_Click(null, null);
                                        btnWLgoin.Enabled = true;

                                    });
                                    break;
                                case Role.Check:
                                    Globals.Dispatcher.Invoke(() =>
                                    {

                                        btnCheck_Click(null, null);
                                        btnCLogin.Enabled = true;
                                    });
                                    break;
                            }
                            // Refreshes the ribbon layout once the join has updated the labels and
                            // enabled states.
                            Unities.WordHelper.SendAction(() =>
                            {
                                this.PerformLayout();

                            },1);
                        }
                        else
                        {
                            Globals.Dispatcher.Invoke(() =>
                            {
                                // With no session yet, the active document is stored as LogDoc
                                // before LoginOn, so the login handler can later open panels on
                                // this document even if another one has become active.
                                Entity.UserManager.Instance.LogDoc = Unities.WordHelper.ActiveDoc;
                                Entity.UserManager.Instance.LoginOn();
                            });
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On failure, the role's login button is enabled again so the user is not
                    // locked out. The other role's button stays disabled.
                    Globals.Dispatcher.Invoke(() =>
                    {
                        switch (role)
                        {
                            case Role.Analysis:
                                btnWLgoin.Enabled = true;
                                break;
                            case Role.Check:
                                btnCLogin.Enabled = true;
                                break;
                        };
                    });
                    LogHelper.Error("BtnLogin_Click", ex);
                }
                finally
                {
                    // Runs whether the task ends normally or by exception. isBusy is cleared when
                    // the task ends, even though a LoginOn started in the last branch may still be
                    // in progress; the IsLoging check covers that case.
                    isBusy = false;
                }
            }, System.Threading.CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
        }
    }
}
