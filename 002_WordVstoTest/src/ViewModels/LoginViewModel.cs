/*
 * View model for a task-pane page whose layout depends on a role. For Analysis or Check,
 * SetCurOpenStr shows one section, collapses the other and sets the matching button label. One
 * overload reads the role from Globals.ThisAddIn.Role; the other takes it as an argument. Both set
 * the same three properties in the same way. The page also exposes a load command that does
 * nothing and an open command that launches a guide file.
 */
using System;
using System.Windows;
using WordVstoTest.Commands;
namespace WordVstoTest.ViewModels
{
    public class LoginViewModel : ViewContentBase
    {
        public string OpenStr
        {
            get
            {
                return _openStr;
            }
            set
            {
                _openStr = value;
                OnpropertyChanged("OpenStr");
            }
        }
        /// <summary>
        /// Starts with the Analysis label. Both visibility fields start at Visibility's default,
        /// Visible, until SetCurOpenStr runs. So before that call both sections show.
        /// </summary>
        private string _openStr = OPEN_CUT;

        private const string OPEN_CUT = "打开剪切板箱";

        private const string OPEN_CHCK = "进入审阅模式"; 

        private Visibility _analyVisible;
        public Visibility AnalyVisible
        {
            get { return _analyVisible; }
            set { _analyVisible = value; 
                OnpropertyChanged(nameof(AnalyVisible)); }
        }

        private Visibility _checkVisible;
        public Visibility CheckVisible
        {
            get { return _checkVisible; }
            set { _checkVisible = value; 
                OnpropertyChanged(nameof(CheckVisible)); }
        }

        private Visibility _UserControlVisibiltiy;

        public Visibility UserControlVisibiltiy
        {
            get { return _UserControlVisibiltiy; }
            set { _UserControlVisibiltiy = value; OnpropertyChanged(nameof(UserControlVisibiltiy)); }
        }

        public LoginViewModel(IPageChange parent) : base(parent) 
        { 
            
        }

        RelayCommand _loadCommand;
        public RelayCommand LoadCommand
        {
            get
            {
                // Created lazily once and then reused, so every binding gets the same command
                // instance. Its action is empty.
                if (_loadCommand == null)
                    _loadCommand = new RelayCommand(
                        new Action(() => { }), "LoadCommand");
                return _loadCommand;
            }
        }

        RelayCommand _openCommand;
        public RelayCommand OpenCommand
        {
            get
            {
                if (_openCommand == null)
                    _openCommand = new RelayCommand(
                        new Action(() => {
                            try
                            {
                                // If the guide path does not exist, no process is started and a
                                // warning box is shown instead. Any exception raised while
                                // checking or starting is caught and discarded, so the command
                                // always returns normally.
                                if (System.IO.File.Exists(Unities.ImageHelper.GuidePath))
                                {
                                    System.Diagnostics.Process myProcess = new System.Diagnostics.Process();
                                    myProcess.StartInfo.FileName = Unities.ImageHelper.GuidePath;
                                    myProcess.Start();
                                }
                                else
                                {
                                    System.Windows.MessageBox.Show("指引文件缺失，请联系Lumen客服！", "提示", System.Windows.MessageBoxButton.OK, MessageBoxImage.Warning);
                                }
                            }
                            catch (System.Exception)
                            {
                            }
                        })
                        , "OpenCommand");
                return _openCommand;
            }
        }



        public void SetCurOpenStr()
        {
            // Any role other than Analysis or Check falls to default. It changes nothing and
            // leaves the previous visibility and label in place.
            switch (Globals.ThisAddIn.Role)
            {
                case Role.Analysis:
                    AnalyVisible = Visibility.Visible;
                    CheckVisible = Visibility.Collapsed;
                    OpenStr = OPEN_CUT;
                    break;
                case Role.Check:
                    AnalyVisible = Visibility.Collapsed;
                    CheckVisible = Visibility.Visible;
                    OpenStr = OPEN_CHCK;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same mapping as the parameterless overload, for callers that already hold the role. For
        /// example, Role.Check collapses AnalyVisible, shows CheckVisible and sets the review-mode
        /// label.
        /// </summary>
        public void SetCurOpenStr(Role role)
        {
            switch (role)
            {
                case Role.Analysis:
                    AnalyVisible = Visibility.Visible;
                    CheckVisible = Visibility.Collapsed;
                    OpenStr = OPEN_CUT;
                    break;
                case Role.Check:
                    AnalyVisible = Visibility.Collapsed;
                    CheckVisible = Visibility.Visible;
                    OpenStr = OPEN_CHCK;
                    break;
                default:
                    break;
            }
        }
    }
}
