/*
 * Keeps one DocumentData per key that a subclass derives from a Word document and window, creating
 * it the first time that document becomes current and tearing it down on close. The base uses
 * GetKey for the main key-to-data dictionary, a reverse data-to-key dictionary and the
 * DocumentStartManager built in the constructor. SetCurrentDoc builds each document's state:
 * custom XML cache, task panels, view models, navigation records loaded on a background task and
 * config info loaded on a second task. CloseCurrentDoc removes an entry from both dictionaries and
 * the start manager and disposes it. The other methods look up one document's entry or loop over
 * every entry to act on its panels.
 */
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools.Word;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using View = WordVstoTest.ViewModels;
namespace WordVstoTest.Common
{
    using Microsoft.Office.Interop.Word;
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using WordVstoTest;
    using WordVstoTest.Unities;
    using WordVstoTest.ViewModels;
    using WordVstoTest.WordVsto;
    using static WordVstoTest.WordVsto.XmlDocHelper;
    using Document = Microsoft.Office.Interop.Word.Document;

    /// <summary>
    /// Wraps a Word window as an IWin32Window so a WinForms MessageBox can use it as owner; Handle
    /// converts the window's Hwnd into an IntPtr.
    /// </summary>
    public class WordWindow : IWin32Window
    {
        private Microsoft.Office.Interop.Word.Window wordWindow;

        public WordWindow(Microsoft.Office.Interop.Word.Window wordWindow)
        {
            this.wordWindow = wordWindow;
        }

        public IntPtr Handle
        {
            get
            {
                return new IntPtr(wordWindow.Hwnd);
            }
        }
    }

    public abstract class DocumentDataManagerBase<T> where T : class
    {
        /// <summary>
        /// Read in the base constructor, so an override must return its delegate without relying on
        /// anything set in the subclass constructor body, which runs later.
        /// </summary>
        public abstract Func<Microsoft.Office.Interop.Word.Document, Microsoft.Office.Interop.Word.Window, T> GetKey { get; }
        public DocumentStartManager<T> DocumentStartManager { get; set; }
        public Dictionary<T, DocumentData> DocumentDatas { get; set; } = new Dictionary<T, DocumentData>();
        /// <summary>
        /// Reverse map from data to key, added to and removed from together with DocumentDatas.
        /// </summary>
        private Dictionary<DocumentData, T> Keys = new Dictionary<DocumentData, T>();
        public DocumentDataManagerBase()
        {
            DocumentStartManager = new DocumentStartManager<T>(GetKey);
        }
        private DocumentData _current;
        /// <summary>
        /// 当前文档数据
        /// </summary>
        public DocumentData Current
        {
            get
            {
                return _current;
            }
            set
            {
                if (_current != value)
                {
                    _current = value;
                }
            }
        }

        /// <summary>
        /// 当前文档ID
        /// </summary>	
        public T CurrentDocId { get; set; }

        /// <summary>
        /// Returns null for an unknown key instead of throwing the KeyNotFoundException that the
        /// dictionary indexer would raise.
        /// </summary>
        public DocumentData this[T docId]
        {
            get
            {

                DocumentData _current;
                if (DocumentDatas.TryGetValue(docId, out _current))
                {
                    return _current;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// 设置当前文档及面板
        /// </summary>
        public bool SetCurrentDoc(Document Doc, Microsoft.Office.Interop.Word.Window Wn, bool isWrite = true)
        {
            var key = GetKey(Doc, Wn);
            // Returns false only when this key is already current and its data is registered;
            // switching to existing data or creating new data both return true.
            if (key.Equals(CurrentDocId) && Current != null && DocumentDatas.ContainsKey(key))
            {
                return false;
            }
            CurrentDocId = key;
            DocumentData _current;
            if (DocumentDatas.TryGetValue(key, out _current))
            {
                Current = _current;
                // Reused data flagged as closed gets its panels closed and the flag cleared before
                // it is used again.
                if (Current.IsClosed)
                {
                    Current.CustomTaskPanelManager.CloseAllPanel();
                    Current.IsClosed = false;
                }
            }
            else
            {
                LogHelper.Info($"Begin Create{Doc.DocID} {Doc.Name} {Wn.Hwnd} Data");
                DocumentData tmp = new DocumentData();
                // Current points at the new data before any of its members are filled in.
                Current = tmp;
                // The custom XML cache is filled from the document's parts before the panels and
                // view models below are created.
                WordVsto.CustomXMLHelper.InitCache(Doc, CommonCustomXMLHelperBase.GetCustomXMLParts(Doc));
                tmp.CustomTaskPanelManager = new CustomTaskPanelManager(tmp);
                tmp.AllAssociationViewModel = new ViewModels.AllAssociationViewModel();
                LogHelper.Info("初始化,AllAssociationViewModel结束!");
                //初始化系统面板
                tmp.CustomTaskPanelManager.Init(Wn);
                tmp.WordBookMKLayout = new WordBookMKLayout(tmp.AllAssociationViewModel);
                //加载保存在word文档中的导航记录数据
                Task recordsTask = Task.Factory.StartNew(() =>
                {
                    LogHelper.Info("开始初始化DocRecordViewModel");
                    if (tmp.DocRecordViewModel != null)
                    {
                        var list = XmlDocHelper.WordRecordCustomXmlHelper.LoadFromCustomXML(Doc, null);
                        if (list != null)
                        {
                            foreach (var item in list)
                            {
                                tmp.DocRecordViewModel.RecordModelItems.Add(item);
                            }
                        }
                    }
                    LogHelper.Info("DocRecordViewModel 初始化结束！");
                });

                LogHelper.Info("开始从当前文档初始化数据！");
                tmp.InitFromActiveDocument(Doc);
                // The config task is handed to the data and not awaited here, so ConfigInfoEntity
                // may still be unset when this method returns.
                tmp.SetInitConfigInfoTask(Task.Factory.StartNew(() =>
                {
                    tmp.ConfigInfoEntity = WordHelper.InitConfigInfo(Doc, tmp, isWrite);
                }));

                if (isWrite)
                {
                    // Checked only when isWrite is true; the warning is shown through
                    // Globals.Dispatcher, owned by Word's active window.
                    if (!tmp.IsCanGenerate(Doc))
                    {
                        Globals.Dispatcher.Invoke(() =>
                        {
                            var hh = Globals.ThisAddIn.Application.ActiveWindow;
                            WordWindow wordWindow = new WordWindow(hh);
                            MessageBox.Show(wordWindow, $"当前文档存在数据丢失情况，底稿汇总时数据会不完整！");
                        });
                    }
                }
                tmp.CustomTaskPanelManager.CloseAllPanel();
                tmp.IsClosed = false;
                // Registration comes only after initialisation; the key was just missed by
                // TryGetValue, so neither Add meets a duplicate.
                Keys.Add(tmp, key);
                DocumentDatas.Add(key, tmp);
                // Blocks until the records task ends; an exception inside it is rethrown here
                // wrapped in an AggregateException.
                recordsTask.Wait();
                Microsoft.Office.Tools.Word.Document vstoDoc = Globals.Factory.GetVstoObject(Doc);
                Globals.ThisAddIn.RegisterShutDown(vstoDoc);
                LogHelper.Info($"Begin Create{Doc.DocID} {Doc.Name} {Wn.Hwnd} Data End!");
                WindowsAPI.ClearMemory();
            }
            return true;
        }
        public void CloseCurrentDoc(Document doc)
        {
            // The key is built from the window active at close time, so it matches only if GetKey
            // gives the same key for that window as when the data was created.
            CloseCurrentDoc(GetKey(doc, doc.ActiveWindow));
        }
        public void CloseCurrentDoc(T key)
        {
            try
            {
                // Removal runs in order dictionary, panels, start manager, reverse map, then
                // Dispose; an exception partway is logged and swallowed, leaving the later steps
                // undone.
                if (DocumentDatas.TryGetValue(key, out var current))
                {
                    DocumentDatas.Remove(key);
                    current.CustomTaskPanelManager.CloseAllPanel();
                    DocumentStartManager.Remove(key);
                    Keys.Remove(current);
                    LogHelper.Error($"CloseCurrentDoc Remove 111");
                    current.Dispose();
                    LogHelper.Error($"CloseCurrentDoc Dispose 222");
                    // Current and CurrentDocId are cleared only when the closed key is the current
                    // one.
                    if (key.Equals(CurrentDocId))
                    {
                        Current = null;
                        CurrentDocId = null;
                    }
                    WindowsAPI.ClearMemory();
                    LogHelper.Error($"CloseCurrentDoc ClearMemory 333");
                }
            }
            catch (System.Exception e)
            {
                LogHelper.Error($"CloseCurrentDoc", e);
            }
        }
        public void SaveDataToDoc(Document doc)
        {
            // Does nothing for a document with no registered data.
            if (DocumentDatas.TryGetValue(GetKey(doc, doc.ActiveWindow), out var current))
            {
                current.SaveDataToCustomXML(doc);
            }
        }
        public void AddWordRecord(Document doc)
        {
            if (DocumentDatas.TryGetValue(GetKey(doc, doc.ActiveWindow), out var data))
            {
                // The record is added through WordHelper.SendAction, with false as the second
                // argument to DocumentData.AddWordRecord.
                WordHelper.SendAction((() => data.AddWordRecord(doc, false)));
            }
        }
        public void SyncRibbonData(RibbonDesigner ribbon)
        {
            // The ribbon total is refreshed only while some document is current.
            if (Current != null)
            {
                ribbon.SetTotalNum();
            }
        }

        public void CloseAllPanel()
        {
            foreach (var data in DocumentDatas.Values)
            {
                data.CustomTaskPanelManager.CloseAllPanel();
            }
        }
        public void ResetLoginAllPanelInfo()
        {
            foreach (var data in DocumentDatas.Values)
            {
                data.CustomTaskPanelManager.ResetLoginInfo();
            }
        }
        /// <summary>
        /// Same loop as CloseAllPanel, but passes the role on to the panel manager's overload.
        /// </summary>
        public void CloaseAllPanel(WordVstoTest.Role role)
        {
            foreach (var data in DocumentDatas.Values)
            {
                data.CustomTaskPanelManager.CloseAllPanel(role);
            }
        }

        /// <summary>
        /// 审计报告弹出框初始化数据
        /// </summary>
        public void InitCurAssociateAdive()
        {
            try
            {
                // Resolves the key from WordHelper.ActiveDoc and its active window; any failure,
                // including no active document, is logged and swallowed.
                var docId = GetKey(WordHelper.ActiveDoc, WordHelper.ActiveDoc.ActiveWindow);
                if (DocumentDatas.ContainsKey(docId))
                {

                    DocumentDatas[docId].InitAssociateAdvice(WordHelper.ActiveDoc);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error($"InitAllAssociateAdive Exception：{ex}");
            }
        }
    }
}
