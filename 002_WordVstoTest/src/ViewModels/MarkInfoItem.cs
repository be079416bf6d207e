/*
 * Binds one mark row to its MarkInfo and reports each description edit to the AssociateEntityItem
 * reached through the parent AssociateFileItem. If the description holds a URL whose entry in
 * WordHelper.URlPathDic points to an existing file, that file becomes the download path. A file
 * lying outside CommonHelper.CopyFileCurDocument is first copied there. DownLoadCommand opens an
 * existing download, or else fetches the URL on a background task and applies the result through
 * Globals.Dispatcher. AddVisible decides whether the row's shared command adds a new mark or
 * deletes this one.
 */
using System;
using WordVstoTest.Entity;
using System.Windows;
using WordVstoTest.Unities;
using System.IO;
using System.Windows.Input;
using System.Diagnostics;
using System.Threading.Tasks;
using WordVstoTest.Commands;

namespace WordVstoTest.ViewModels
{
    public class MarkInfoItem:NotifyPropertyObject
    {
        /// <summary>
        /// The same instance is held in the parent entity's MarkInfo list, so edits made through
        /// this row reach the entity directly.
        /// </summary>
        public MarkInfo MarkInfo;
        AssociateFileItem Parent;
        /// <summary>
        /// IsDownLoad's getter derives its value from MarkInfo.DownLoadPath, so this field only
        /// records the last value passed to the setter.
        /// </summary>
        bool _isDownLoad = false;
        Visibility _webIsVisible = Visibility.Collapsed;
        Visibility _webLoadVisible = Visibility.Collapsed;
        System.Windows.Visibility _addVisible;
        Visibility _inverseAddVisible = Visibility.Collapsed;
        RelayCommand _addMarkInfoCommand;
        RelayCommand _downLoadCommand;
        /// <summary>
        /// Here addVisible defaults to true, but AssociateFileItem always passes an explicit value.
        /// </summary>
        public MarkInfoItem(MarkInfo markInfo,AssociateFileItem parent, bool addVisible=true)
        {
            MarkInfo = markInfo;
            Parent = parent;
            if (addVisible)
            {
                AddVisible = Visibility.Visible;
            }
            else
            {
                AddVisible = Visibility.Collapsed;
            }
        }

        public string DescStr
        {
            get { return MarkInfo.DescStr; }
            set
            {
                MarkInfo.DescStr = value;
                // Any earlier download path is cleared on every edit, so a file found for the
                // previous text is not kept. It is worked out again below.
                DownLoadPath = "";
                IsDownLoad = false;

                ///显示下载
                string url;
                if (WordHelper.IsContainUrl(value,out url))
                {
                    // The URL is looked up in the download cache only when IsContainUrl finds one
                    // in the text.
                    if (WordHelper.URlPathDic.ContainsKey(url))
                    {
                        if (System.IO.File.Exists(WordHelper.URlPathDic[url]))
                        {
                            IsDownLoad = true;
                            // A cached file already in the copy folder is used where it lies.
                            // Otherwise it is copied into that folder under the same name. For
                            // example, "C:\dl\a.pdf" with copy folder "D:\doc" gives DownLoadPath
                            // "D:\doc\a.pdf".
                            if (CommonHelper.CopyFileCurDocument == System.IO.Path.GetDirectoryName(WordHelper.URlPathDic[url]))
                            {
                                //本地, end file name = downLoadpath
                                DownLoadPath = WordHelper.URlPathDic[url];
                            }
                            else
                            {
                                //下载的需要拷贝
                                DownLoadPath = Path.Combine(CommonHelper.CopyFileCurDocument, System.IO.Path.GetFileName(WordHelper.URlPathDic[url]));
                                CommonHelper.CopyFile(WordHelper.URlPathDic[url], DownLoadPath);
                            }
                        }
                    }
                    // The web controls become visible whenever a URL is found, even when no cached
                    // file exists.
                    WebIsVisible = Visibility.Visible;
                }
                else
                {
                    WebIsVisible = Visibility.Collapsed;
                }
                OnpropertyChanged("DescStr");

                //修改整体Mark数据
                Parent.AssociateEntityItem.ChangeItemMarkInfo();
            }
        }

        public bool IsWebUrl
        {
            get { return MarkInfo.IsWebUrl; }
            set
            {
                MarkInfo.IsWebUrl = value;
                OnpropertyChanged("IsWebUrl");
            }
        }
        public string DownLoadPath
        {
            get { return MarkInfo.DownLoadPath; }
            set
            {
                MarkInfo.DownLoadPath = value;
                // A non-empty path also sets IsDownLoad, which raises its change notification so
                // bound controls refresh.
                if (!string.IsNullOrEmpty(value))
                {
                    IsDownLoad = true;
                }
                OnpropertyChanged("DownLoadPath");
            }
        }

        public bool IsDownLoad
        {
            // Computed from whether DownLoadPath is empty, so the setter only stores a value and
            // raises the notification.
            get { return (string.IsNullOrEmpty(MarkInfo.DownLoadPath) ? false : true); }
            set
            {
                _isDownLoad = value;
                OnpropertyChanged("IsDownLoad");
            }
        }

        public Visibility WebIsVisible
        {
            get 
            {
                string url;
                // The description is checked again on every read, and the result is forced to
                // Visible when it holds a URL. Without a URL, the last stored value is returned;
                // it starts as Collapsed.
                if (WordHelper.IsContainUrl(MarkInfo.DescStr, out url))
                {
                    _webIsVisible = Visibility.Visible;
                }
                return _webIsVisible;
            }
            set
            {
                _webIsVisible = value;
                OnpropertyChanged("WebIsVisible");
            }
        }
        public Visibility WebLoadVisible
        {
            get { return _webLoadVisible; }
            set
            {
                _webLoadVisible = value;
                OnpropertyChanged("WebLoadVisible");
            }
        }

        public Visibility AddVisible
        {
            get { return _addVisible; }
            set
            {
                _addVisible = value;
                // InverseAddVisible is always the opposite state. Both Visible and Hidden count as
                // shown and collapse the inverse.
                if (_addVisible != Visibility.Collapsed)
                {
                    InverseAddVisible = Visibility.Collapsed;
                }
                else
                {
                    InverseAddVisible = Visibility.Visible;
                }
                    OnpropertyChanged("AddVisible");
            }
        }
        public Visibility InverseAddVisible
        {
            get { return _inverseAddVisible; }
            set
            {
                _inverseAddVisible = value;
                OnpropertyChanged("InverseAddVisible");
            }
        }

        public RelayCommand AddMarkInfoCommand
        {
            get
            {
                if (_addMarkInfoCommand == null)
                {
                    _addMarkInfoCommand = new RelayCommand(() =>
                    {
                        try
                        {
                            // Visible means add a new mark through the parent; any other state
                            // deletes this row. The parent ignores a delete when only one row is
                            // left. Exceptions are swallowed.
                            if (AddVisible == Visibility.Visible)
                            {
                                //添加
                                Parent.AddNewMarkInfo();
                            }
                            else
                            {
                                //删除
                                Parent.DelMarkInfo(this);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }, "AddMarkInfoCommand");
                }
                return _addMarkInfoCommand;
            }
        }

        public RelayCommand DownLoadCommand
        {
            get
            {
                if (_downLoadCommand == null)
                {
                    _downLoadCommand = new RelayCommand(() =>
                    {
                        // The loading indicator is shown first, and every path below hides it
                        // again.
                        WebLoadVisible = Visibility.Visible;
                        if (!string.IsNullOrEmpty(DownLoadPath))
                        {
                            // An existing downloaded file is opened directly with no web request.
                            // The finally block hides the indicator even if opening fails.
                            if (File.Exists(DownLoadPath))
                            {
                                try
                                {
                                    Process.Start(DownLoadPath);
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.Info(
                                          $"DownLoadCommand exception：{ex}");
                                }
                                finally
                                {
                                    WebLoadVisible = Visibility.Collapsed;
                                }
                                return;
                            }
                        }
                        // Both values start empty, so an exception inside GetWebrulHtml leaves
                        // them empty, and that produces one of the warnings below.
                        string url = string.Empty;
                        string result = string.Empty;
                        // The fetch runs on a background task. GetWebrulHtml reads DescStr and
                        // hands back the URL it found through its out parameter.
                        Task.Factory.StartNew(() =>
                        {
                            try
                            {
                                result = WordHelper.GetWebrulHtml(DescStr, out url);
                            }
                            catch (Exception ex)
                            {
                                LogHelper.Info(
                                      $"DownLoadCommand exception：{ex}");
                            }
                            finally
                            {
                                // The task runs off the UI thread, so all UI updates go through
                                // Globals.Dispatcher.Invoke. An empty url gives the no-URL
                                // warning, an empty result gives the failed-download warning, and
                                // otherwise the result becomes DownLoadPath.
                                Globals.Dispatcher.Invoke(() =>
                                {
                                    if (string.IsNullOrEmpty(url))
                                    {
                                        System.Windows.Forms.MessageBox.Show("未包含URL链接！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                    }
                                    else
                                    {
                                        if (string.IsNullOrEmpty(result))
                                        {
                                            System.Windows.Forms.MessageBox.Show("URL链接下载失败！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
                                        }
                                        else
                                        {
                                            DownLoadPath = result;
                                        }
                                    }
                                    WebLoadVisible = Visibility.Collapsed;
                                });
                            }
                        });
                    }, "DownLoadCommand");
                }
                return _downLoadCommand;
            }
        }


        private RelayCommand<System.Windows.Input.KeyEventArgs> _keyUpCommand;

        /// <summary>
        /// 键盘按钮操作
        /// </summary>
        public RelayCommand<System.Windows.Input.KeyEventArgs> KeyUpCommand
        {
            get
            {
                if (_keyUpCommand == null)
                    _keyUpCommand = new RelayCommand<KeyEventArgs>((e) =>
                    {
                    });
                return _keyUpCommand;
            }
        }

        bool isDelete = false;
    }
}
