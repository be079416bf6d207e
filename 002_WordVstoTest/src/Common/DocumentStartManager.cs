/*
 * Tracks per-document login state in a dictionary. The key is derived by the GetKey function
 * supplied by the caller, from a document and its active window. GetOrCreate adds an entry on
 * first lookup, while Get only reads. Count walks the documents Word has open now, so logged-in
 * entries for documents no longer open are not counted. DocumentStartInfo holds the login flag and
 * pushes it to the ribbon buttons in ResetBtn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Office.Interop.Word;
using WordVstoTest.Common;
using WordVstoTest.Entity;
using WordVstoTest.Unities;

namespace WordVstoTest.Common
{
    /// <summary>
    /// 管理打开的文档窗口启动信息
    /// </summary>
    public class DocumentStartManager<T>
    {
        private Dictionary<T, DocumentStartInfo<T>> _dic = new Dictionary<T, DocumentStartInfo<T>>();

        /// <summary>
        /// Always called with the document's ActiveWindow, so if the function uses the window, the
        /// same document can map to different keys.
        /// </summary>
        public Func<Microsoft.Office.Interop.Word.Document,Microsoft.Office.Interop.Word.Window, T> GetKey;
        public DocumentStartManager(Func<Microsoft.Office.Interop.Word.Document, Microsoft.Office.Interop.Word.Window, T> getKey)
        {
            GetKey = getKey;
        }

        public DocumentStartInfo<T> GetOrCreate(Document document)
        {
            T k = GetKey(document,document.ActiveWindow);
            DocumentStartInfo<T> documentStartInfo;
            // The first call for a key creates and stores an entry with IsLogin false; later calls
            // return that same object.
            if (_dic.TryGetValue(k, out documentStartInfo))
            {
                return documentStartInfo;
            }
            else
            {
                documentStartInfo = new DocumentStartInfo<T>(k);
                _dic.Add(k, documentStartInfo);
                return documentStartInfo;
            }
        }

        public DocumentStartInfo<T> Get(Document document)
        {
            T k = GetKey(document, document.ActiveWindow);
            DocumentStartInfo<T> documentStartInfo;
            if (_dic.TryGetValue(k, out documentStartInfo))
            {
                return documentStartInfo;
            }
            
            // Returns null when the key has no entry; unlike GetOrCreate, it never adds one.
            return null;
        }
        /// <summary>
        /// Counts logged-in entries whose document is open now. With three open documents, two
        /// logged-in entries among them, and a logged-in entry left over for a closed document, the
        /// result is 2. An exception is logged and the count reached so far is returned.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                try
                {
                    foreach (Microsoft.Office.Interop.Word.Document item in WordHelper.WordApp.Documents)
                    {
                        T k = GetKey(item, item.ActiveWindow);
                        if (_dic.ContainsKey(k))
                        {
                            if (_dic[k].IsLogin)
                            {
                                count++;
                            }
                        }
                    }
                }
                catch (Exception exp)
                {
                    LogHelper.Error($"获取登录数量异常：{exp}");
                }
                return count;
            }
        }

        /// <summary>
        /// Unlike Count, this includes logged-in entries for documents already closed, unless
        /// Remove was called for them.
        /// </summary>
        public List<DocumentStartInfo<T>> GetLogined()
        {
          return  _dic.Values.Where(x => x.IsLogin == true).ToList();
        }
        public void Remove(T key)
        {
            if (_dic.ContainsKey(key))
            {
                _dic.Remove(key);
            }
        }
    }

    /// <summary>
    /// 记录当前文档打开的窗口启动信息
    /// </summary>
    public class DocumentStartInfo<T>
    {
        public DocumentStartInfo(T key)
        {
            Key = key;
        }

        RibbonDesigner RibbonDesigner
        {
            get => Globals.Ribbons.RibbonDesigner;
        }

        public T Key { get; set; }

        public bool IsLogin { get; set; }

        /// <summary>
        /// The login button always follows IsLogin. When logged out, SetOhterButtonEnale sets the
        /// other buttons; when logged in, their state follows the add-in's current role.
        /// </summary>
        public void ResetBtn()
        {
            RibbonDesigner.SetLoginBtnInfo(IsLogin);            
            if (!IsLogin)
            {
                RibbonDesigner.SetOhterButtonEnale();
            }
            else
            {
                RibbonDesigner.OnlySetBtnState(Globals.ThisAddIn.Role);
            }
        }
    }
}
