/*
 * Drives user login for the add-in through one shared instance. LoginOn starts the external
 * terminal executable if tasklist does not show it running, then asks UserManagerQTWrapper to
 * connect over the named pipe; the wrapper's events come back here. On login it queries
 * permissions over HTTP, stores the user ID, name and report-editor flag, and raises UserLoggedIn
 * through Globals.Dispatcher. Logout, cancel and timeout reset the in-progress flag, and cancel
 * and timeout re-enable the ribbon login buttons. The Record methods forward usage events through
 * the wrapper while logged in.
 */
using WordVstoTest.Common;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Ribbon;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Forms;

namespace WordVstoTest.Entity
{
    public class UserManager
    {
        private static readonly UserManager _instance = new UserManager();

        public static UserManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Raised through the dispatcher with a null sender and null args, right after
        /// GlobalVariable.IsLogin is set to true.
        /// </summary>
        public event EventHandler<EventArgs> UserLoggedIn;

        /// <summary>
        /// Raised through the dispatcher with a null sender and EventArgs.Empty when the wrapper
        /// reports a logout.
        /// </summary>
        public event EventHandler<EventArgs> UserLoggedOff;

        /// <summary>
        /// True from LoginOn until the wrapper reports login, logout, cancel or timeout, or until
        /// LoginOn catches an exception.
        /// </summary>
        private bool _isLoging = false;

        const string APPLICATIONNAME = "Choice.exe";

        public bool IsLoging
        {
            get
            {
                return _isLoging;
            }
        }

        public Document LogDoc;
        private bool _isReportEditorEnabled;
        public bool IsReportEditorEnabled { get => _isReportEditorEnabled; }

        private string _userID;

        public string UserID { get => _userID; }

        private string _userName;

        public string UserName { get => _userName; }

        private UserManagerQTWrapper _qTWrapper;

        #region Constructor && Others

        /// <summary>
        /// Subscribes to all four wrapper events. They are raised from pipe read callbacks or from
        /// the wrapper's watchdog task, so the ribbon and event work below is marshalled through
        /// Globals.Dispatcher.
        /// </summary>
        public UserManager()
        {
            _qTWrapper = new UserManagerQTWrapper();
            _qTWrapper.OnLogin += _qTWrapper_OnLogin;
            _qTWrapper.OnLogout += _qTWrapper_OnLogout;
            _qTWrapper.OnLoginCancel += _qTWrapper_OnLoginCancel;
            _qTWrapper.OnLogoutTimeOut += _qTWrapper_OnLogoutTimeOut;
        }

        private void _qTWrapper_OnLoginCancel(UserManagerQTWrapper manager)
        {
            _isLoging = false;
            
            Globals.Dispatcher.Invoke(() =>
            {
                Globals.Ribbons.RibbonDesigner.btnWLgoin.Enabled = true;
                Globals.Ribbons.RibbonDesigner.btnCLogin.Enabled = true;
                WordHelper.ShowHandleWordMessageBox("已取消登录！", "提示", MessageBoxButtons.OKCancel);
            });
        }

        private void _qTWrapper_OnLogout(UserManagerQTWrapper manager)
        {
            _isLoging = false;
            GlobalVariable.IsLogin = false;
            OnUserLoggedOff();
        }

        private void _qTWrapper_OnLogin(UserManagerQTWrapper manager)
        {
            _isLoging = false;
            var user = manager.UserInfo;

            if (user != null)
            {
                var paras = new CommonAuthQueryParas()
                {
                    UID = user.uniqueid,
                    CToken = user.ctoken,
                    UToken = user.utoken,
                    PType = "1"
                };
                var json = JsonConvert.SerializeObject(paras);
              
                // The request is sent synchronously on the calling thread, so the login
                // notification waits for the reply.
                var rsp = HttpClientDemo.CreatePrivateClient()
                    .SetInfo("https://authgw.example/ads/userauth/api/Data/AttachPermission", 360000)
                    .CreateRequest("POST")
                    .SetBody(json)
                    .Send();
                var res = System.Text.Encoding.UTF8.GetString(rsp.HttpStatus.ResponseBytes);
                AuthInfo auth = null;
                // A reply that is not valid JSON leaves auth null; the report-editor flag then
                // keeps its previous value and login still proceeds.
                try
                {
                    auth = JsonConvert.DeserializeObject<AuthInfo>(res);
                }
                catch (JsonException)
                {
                }

                if (auth != null && auth.Data != null)
                {
                    _isReportEditorEnabled = auth.Data.ReportEditorEnabled;
                }
                _userID = user.uniqueid;
                _userName = user.username;

                if (UserLoggedIn != null)
                {
                    // GlobalVariable.IsLogin becomes true only inside this dispatched call, so it
                    // stays false when no UserLoggedIn handler is attached.
                    Globals.Dispatcher.Invoke(() => {
                        _isLoging = false;
                        GlobalVariable.IsLogin = true;
                        UserLoggedIn(null, null);
                    });
                }
            }
        }

        private void _qTWrapper_OnLogoutTimeOut(UserManagerQTWrapper manager)
        {
            _isLoging = false;
            Globals.Dispatcher.Invoke(() =>
            {
                Globals.Ribbons.RibbonDesigner.btnWLgoin.Enabled = true;
                Globals.Ribbons.RibbonDesigner.btnCLogin.Enabled = true;
                WordHelper.ShowHandleWordMessageBox("登录超时，请稍后重试！", "提示", MessageBoxButtons.OKCancel);
            });
        } 

        /// <summary>
        /// 登录
        /// </summary>
        public void LoginOn()
        {
            try
            {
                // Set before the process check, so IsLoging is already true while the terminal
                // starts and the pipe connects.
                _isLoging = true;
                if (!CheckProcessRunning())
                {
                    StartSwapp();
                }

                _qTWrapper.ConnectStart();
            }
            catch (Exception)
            {
                _isLoging = false;
            }
            
        }

        /// <summary>
        /// 注销登录
        /// </summary>
        public void LoginOut()
        {
            // Closes the pipe if it is connected. If a user is logged in, the resulting disconnect
            // raises the wrapper's OnLogout, which clears GlobalVariable.IsLogin and raises
            // UserLoggedOff.
            _qTWrapper.ConnectStop();
        }

        private void OnUserLoggedOff()
        {
            try
            {
                LogHelper.Info("LoginOn:OnUserLoggedOff");
                if (UserLoggedOff != null)
                {
                    Globals.Dispatcher.Invoke(() =>
                    {
                        UserLoggedOff(null, EventArgs.Empty);
                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error("用户注销登录异常," + ex?.ToString());
            }
        }


        /// <summary>
        /// Sends a login event with login_type set to the role's ToString text. Nothing is sent
        /// unless GlobalVariable.IsLogin and the wrapper's IsLogined are both true.
        /// </summary>
        public void RecordUserLogin(Role role)
        {
            if (GlobalVariable.IsLogin)
            {
                if (this._qTWrapper != null)
                {
                    if (this._qTWrapper.IsLogined)
                    {
                        AddinMonitorRecordInfo info = new AddinMonitorRecordInfo();
                        info.EventKey = "wordaddin.login";
                        info.ParamKeys.Add("login_type");
                        info.ParamValues.Add(role.ToString());
                        _qTWrapper.SendToMonitorRecordConnect(info);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a draft-generation event with no parameters, under the same two login checks as
        /// RecordUserLogin.
        /// </summary>
        public void RecordGenerateDraft()
        {
            if (GlobalVariable.IsLogin)
            {
                if (this._qTWrapper != null)
                {
                    if (this._qTWrapper.IsLogined)
                    {
                        AddinMonitorRecordInfo info = new AddinMonitorRecordInfo();
                        info.EventKey = "wordaddin.generatedraft";
                        _qTWrapper.SendToMonitorRecordConnect(info);
                    }
                }
            }
        }
        #endregion

        #region PRIVATE

        private void StartSwapp()
        {
            string filePath = Path.Combine(CommonHelper.DirPath, APPLICATIONNAME);
            LogHelper.Info("运行插件的目录为 " + filePath);
            LogHelper.Info("登录初始化：终端开始启动");
            // The executable path is passed to explorer.exe, so the shell opens it; no handle to
            // the new process is kept.
            Process.Start($"{Environment.GetEnvironmentVariable("WINDIR")}\\explorer.exe", filePath);
        }

        /// <summary>
        /// Runs tasklist filtered by image name and waits for it to exit before reading its output.
        /// Returns true when that output contains the executable's name.
        /// </summary>
        public bool CheckProcessRunning()
        {
            var p = new Process();
            p.StartInfo.FileName = "tasklist";
            p.StartInfo.Arguments = "/FI \"IMAGENAME eq Choice.exe\"";
            p.StartInfo.UseShellExecute = false;
            p.StartInfo.RedirectStandardOutput = true;
            p.StartInfo.RedirectStandardError = true;
            p.StartInfo.CreateNoWindow = true;
            p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            p.Start();
            p.WaitForExit();
            var resultStr = p.StandardOutput.ReadToEnd();
            var isRunning = resultStr.Contains(APPLICATIONNAME);
            return isRunning;
        }

        #endregion
    }
}
