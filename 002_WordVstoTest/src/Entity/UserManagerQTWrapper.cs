/*
 * Runs the login exchange with a local service over a named pipe and reports the outcome through
 * four events. ConnectStart connects on a background task, which sends a connect message and then
 * a login request, while a watchdog task waits up to 30 seconds for the reply. Incoming bytes are
 * split into ReqPackage frames and dispatched by business code. A login reply stores the decoded
 * user and sets IsLogined, which raises OnLogin. A disconnect raises OnLogout when logged in, or
 * OnLoginCancel before the deadline.
 */
using WordVstoTest.Entity;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WordVstoTest.Entity
{
    public class UserManagerQTWrapper
    {


        public delegate void HandlerEvent(UserManagerQTWrapper manager);

        public event HandlerEvent OnLogin;

        public event HandlerEvent OnLogout;

        public event HandlerEvent OnLoginCancel;

        public event HandlerEvent OnLogoutTimeOut;

        #region 构造 析构
        private readonly int TIMEOUT = 10000;
        private readonly int BUSINESS_MONITER_RECORD = 4000;
        private AsyncNamedPipeClient _client;
        public UserManagerQTWrapper()
        {
            _client = new AsyncNamedPipeClient(".", "EMLocalService");
            _client.ConnectionEstablished += Client_ConnectionEstablished;
            _client.MessageReceived += OnAsyncMessageReceived;
            _client.Disconnect += Client_Disconnect;

        }
        #endregion

        #region member

        /// <summary>
        /// Deadline for the login reply. It stays MaxValue until ConnectStart sets it 30 seconds
        /// ahead, so before then any disconnect while logged out counts as a cancel.
        /// </summary>
        private DateTime _outTime = DateTime.MaxValue;

        public bool IsConnected
        {
            get
            {
                return _client != null && _client.IsOpen;
            }
        }

        private bool _IsLogined;

        /// <summary>
        /// Setting true updates the field and then raises OnLogin. Setting false raises OnLogout
        /// while the field is still true, so handlers can still read UserInfo, and then clears the
        /// stored user. Setting the current value only reassigns it.
        /// </summary>
        public bool IsLogined
        {
            get { return _IsLogined; }
            set
            {
                if (_IsLogined != value)
                {
                    LogInfo($"Login Change From{_IsLogined} to {value}");
                    if (value)
                    {
                        _IsLogined = value;
                        if (OnLogin != null)
                        {
                            OnLogin(this);
                        }
                    }
                    else
                    {
                        if (OnLogout != null)
                        {
                            OnLogout(this);
                        }
                        _userInfo = null;
                    }
                }
                _IsLogined = value;
            }
        }


        private EmloginInfo _userInfo;

        public EmloginInfo UserInfo
        {
            get
            {
                if (IsLogined)
                {
                    return _userInfo;
                }
                return null;
            }
        }
        #endregion

        #region method

        //超时回调
        private void LogoutTimeOut()
        {
            OnLogoutTimeOut?.Invoke(this);
        }

        private void StopTimeOutTask()
        {
            _cancellationTokenSource?.Cancel();
        }

        private void LogInfo(string message, [CallerMemberName] string func = "")
        {
            LogHelper.Info("[pipe]:[" + func + "]:" + message);
        }

        private void OnAsyncMessageReceived(object sender, NamedPipeMessageArgs args)
        {
            LogInfo("Get data", "OnAsyncMessageReceived");
            var iPCData = args.Data;
            // Only the first DataLength bytes of the shared read buffer belong to this read.
            var data = iPCData.Data.Take(iPCData.DataLength).ToArray();
            ReadPackage(ref data);
        }

        /// <summary>
        /// Peels complete packages off the front of the buffer, dispatches each one and recurses on
        /// the remainder. For 20 bytes holding a 12-byte head and a 5-byte body, one package is
        /// handled and the last 3 bytes start the next.
        /// </summary>
        private void ReadPackage(ref byte[] datas)
        {
            if (datas.Count() > 0)
            {
                var pkg = new ReqPackage();
                if (!pkg.ReadPackage(ref datas))
                {
                    return;
                }
                OnReadPackage(pkg);

                if (datas.Count() == 0)
                {
                    return;
                }
                ReadPackage(ref datas);
            }
        }

        private void OnReadPackage(ReqPackage pk)
        {
            if (pk == null)
            {
                return;
            }
            // Code 3 is a login reply and is decoded. Code 505 sends the login request again if
            // the client is still connected. Other codes are ignored.
            switch (pk.Header.Business)
            {
                case 3:
                    GetLoginInfo(pk);
                    break;
                case 505:                    
                    if (IsConnected)
                    {
                        SendToLogin(_client);
                    }
                    break;
                default:
                    break;
            }
        }

        private void GetLoginInfo(ReqPackage pk)
        {
            // The body is UTF-8 JSON whose EmloginInfo member is itself a JSON string, so it is
            // decoded twice; the watchdog is cancelled once the outer reply parses.
            var data = System.Text.Encoding.UTF8.GetString(pk.Body, 0, pk.Header.PackageLength);
            var root = Newtonsoft.Json.JsonConvert.DeserializeObject<EmLoginRoot>(data);
            StopTimeOutTask();
            _userInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<EmloginInfo>(root.EmloginInfo);
            if (_userInfo != null)
            {
                IsLogined = true;
            }
            else
            {
                IsLogined = false;
            }
        }

        /// <summary>
        /// After a timeout, the watchdog's ConnectStop runs past the deadline, so the disconnect it
        /// causes is not reported as a cancel. Stop runs in every case, so the next connect builds
        /// a fresh stream.
        /// </summary>
        private void Client_Disconnect(object sender, NamedPipeMessageArgs e)
        {
            Console.WriteLine("Disconnect!");
            if (IsLogined)
            {
                IsLogined = false;
            }
            else
            {
                if (DateTime.Now < _outTime)
                {
                    //退出登录
                    StopTimeOutTask();
                    OnLoginCancel?.Invoke(this);
                }
            }
            _client.Stop();
        }

        /// <summary>
        /// Runs inside Connect before the client is marked open, so the connect message is written
        /// before ConnectStart sends the login request.
        /// </summary>
        private void Client_ConnectionEstablished(object sender, NamedPipeMessageArgs e)
        {
            Console.WriteLine("ConnectionEstablished");
            SendToConnect(_client);
        }

        /// <summary>
        /// PackageLength must be set from the body before SetHead encodes it; otherwise the
        /// receiver reads the wrong body size.
        /// </summary>
        void SendToConnect(AsyncNamedPipeClient client)
        {
            var pk = new ReqPackage();
            pk.Header = new ReqHeader();
            pk.Header.Business = 3001;
            pk.Header.SerialId = 770;
            pk.Body = System.Text.Encoding.UTF8.GetBytes("ExcelConnect");
            pk.Header.PackageLength = pk.Body.Length;
            pk.SetHead();
            client.Write(pk);
        }


        /// <summary>
        /// Writes the event as JSON without checking the connection; UserManager calls this only
        /// while logged in.
        /// </summary>
        public void SendToMonitorRecordConnect(AddinMonitorRecordInfo info)
        {
            var pk = new ReqPackage();
            pk.Header = new ReqHeader();
            pk.Header.Business = BUSINESS_MONITER_RECORD;
            pk.Header.SerialId = 104;
            pk.Body = System.Text.Encoding.UTF8.GetBytes(Newtonsoft.Json.JsonConvert.SerializeObject(info));
            pk.Header.PackageLength = pk.Body.Length;
            pk.SetHead();
            this._client.Write(pk);
        }

        void SendToLogin(AsyncNamedPipeClient client)
        {
            var pk = new ReqPackage();
            pk.Header = new ReqHeader();
            pk.Header.Business = 3;
            pk.Header.SerialId = 100;
            pk.Body = System.Text.Encoding.UTF8.GetBytes("GetLoginInfo");
            pk.Header.PackageLength = pk.Body.Length;
            pk.SetHead();
            client.Write(pk);
        }

        private Task _WaitConnectTask;

        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Does nothing while connected or while an earlier watchdog is still running. The watchdog
        /// polls every 100 ms. Past the deadline it stops the pipe and raises OnLogoutTimeOut,
        /// unless GetLoginInfo or a cancel has already cancelled its token.
        /// </summary>
        public void ConnectStart()
        {
            if (!IsConnected)
            {
                if (_WaitConnectTask == null || _WaitConnectTask.IsCompleted)
                {
                    Task.Run(() =>
                    {
                        _client.Connect(TIMEOUT);
                        if (IsConnected)
                        {
                            SendToLogin(_client);
                        }
                    });

                    _cancellationTokenSource = new CancellationTokenSource();
                    var token = _cancellationTokenSource.Token;
                    _outTime = DateTime.Now.AddSeconds(30);
                    _WaitConnectTask = Task.Run(() =>
                    {
                        while (!token.IsCancellationRequested)
                        {
                            if (DateTime.Now > _outTime)
                            {
                                ConnectStop();
                                LogoutTimeOut();
                                LogInfo("超时未能取到登录信息！", "ConnectStart");
                                break;
                            }
                            Thread.Sleep(100);
                        }
                        LogInfo("超时检测Task 已经结束or 被取消", "ConnectStart");
                    }, token);
                }
            }
        }

        /// <summary>
        /// Only closes the pipe; the login state changes afterwards through Client_Disconnect.
        /// </summary>
        public void ConnectStop()
        {
            if (IsConnected)
            {
                _client.Stop();
            }
        }

        #endregion

    }
}
