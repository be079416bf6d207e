/*
 * Caches, for each Word document and window, which custom XML part ID holds each known root
 * element, and loads those parts as XmlDocuments on request. InitCache must run for a document
 * before GetXmlDocument or SetId. Without a cache entry, GetXmlDocument logs and returns null and
 * SetId does nothing. CustomXMLHelper keeps one CustomPartKeyHelper for each key from
 * DocumentDataManager.GetKey, and each helper maps an element name to a part ID.
 */
using Microsoft.Office.Core;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using WordVstoTest.Unities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading;
using System.Xml;
using WordVstoTest.Entity;
using Microsoft.Office.Interop.Word;
using WordVstoTest.WordVsto;

namespace WordVstoTest.WordVsto
{
    /// <summary>
    /// 统一XML访问接口
    /// 依据文档层级进行缓存
    /// </summary>
    public class CustomXMLHelper
    {
        /// <summary>
        /// Running this again for a cached document rebuilds that document's map in place instead
        /// of adding a new entry.
        /// </summary>
        public static void InitCache(Microsoft.Office.Interop.Word.Document doc, Microsoft.Office.Core.CustomXMLParts parts)
        {            
            Tuple<int, int> key = Globals.ThisAddIn.DocumentDataManager.GetKey(doc, doc.ActiveWindow);
            LogHelper.Info($"InitCache ThreadId:{Thread.CurrentThread.ManagedThreadId} Key：{key.Item1},{key.Item2}");
            if (_dic.TryGetValue(key, out var value))
            {
                value.InitCache(parts);
            }
            else
            {
                value = new CustomPartKeyHelper();
                value.InitCache(parts);
                _dic.Add(key, value);
            }            
        }


        /// <summary>
        /// Returns null, with curPart null, when no ID is cached, SelectByID finds nothing, or the
        /// loaded part's root name differs from keyName. The name comparison is case-sensitive.
        /// </summary>
        public static XmlDocument GetXmlDocument(CustomXMLParts parts, string keyName, out CustomXMLPart curPart, Microsoft.Office.Interop.Word.Document doc)
        {
            XmlDocument result = null;
            curPart = null;
            Tuple<int, int> key = Globals.ThisAddIn.DocumentDataManager.GetKey(doc, doc.ActiveWindow);
            if (_dic.TryGetValue(key, out var value))
            {
                string id = value.GetKey(keyName);
                if (!string.IsNullOrEmpty(id))
                {
                    var part = parts.SelectByID(id);
                    if (part != null)
                    {
                        var partXml = new XmlDocument();
                        partXml.LoadXml(part.XML);
                        if (partXml.DocumentElement.Name == keyName)
                        {
                            result = partXml;
                            curPart = part;
                        }
                    }
                }
            }
            else
            {
                LogHelper.Info("GetXmlDocument 出现错误存在有文档未进行缓存就进行获取数据");
            }
            return result;
        }

        public static void SetId(string key, string id, Microsoft.Office.Interop.Word.Document doc)
        {
            Tuple<int, int> docKey = Globals.ThisAddIn.DocumentDataManager.GetKey(doc, doc.ActiveWindow);
            if (_dic.TryGetValue(docKey, out var value))
            {
                value.SetId(key, id);
            }
        }

        /// <summary>
        /// Keyed by the tuple from DocumentDataManager.GetKey. Tuple compares by value, so equal
        /// pairs find the same entry.
        /// </summary>
        private static Dictionary<Tuple<int, int>, CustomPartKeyHelper> _dic = new Dictionary<Tuple<int, int>, CustomPartKeyHelper>();
    }
    /// <summary>
    /// 功能：缓存Custom子项 元素： key BaseEleName Value CustomPart Id 因为有多个相同BaseEleName的子项存在
    /// 关键词域：domain
    /// 注意 整个文档只会存在一个key值如domain的机会，当存在多个认为domain都是异常情况
    /// </summary>
    public class CustomPartKeyHelper
    {
        private Dictionary<string, string> _dic = new Dictionary<string, string>();

        /// <summary>
        /// Clears the map and rebuilds it from the given parts. Only parts whose lower-cased root
        /// base name is in XmlDocHelper.CustomNameDic are kept. A part that throws is logged and
        /// skipped.
        /// </summary>
        public void InitCache(CustomXMLParts parts)
        {
            _dic.Clear();
            foreach (CustomXMLPart item in parts)
            {
                try
                {
                    if (item.DocumentElement != null)
                    {
                        string basename = item.DocumentElement.BaseName.ToLower();                        
                        if (!XmlDocHelper.CustomNameDic.ContainsKey(basename))
                        {
                            continue;
                        }
                        XmlDocument doc = new XmlDocument();
                        doc.LoadXml(item.XML);
                        LogHelper.Info($"[InitCustomXMLPartCache] {doc.DocumentElement.Name} : {item.Id}");
                        // The root name is stored as written, not lower-cased. When several parts
                        // share a root name, the later one in the collection wins.
                        SetId(doc.DocumentElement.Name, item.Id);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info($"GetXmlDocument ThreadId:{Thread.CurrentThread.ManagedThreadId} Exception：{ex}");
                }
            }
        }

        /// <summary>
        /// Returns an empty string, not null, when the name is unknown.
        /// </summary>
        public string GetKey(string key)
        {
            if (_dic.TryGetValue(key, out var id))
            {
                return id;
            }
            return "";
        }

        public void SetId(string key, string id)
        {
            if (_dic.ContainsKey(key))
            {
                _dic[key] = id;
            }
            else
            {
                _dic.Add(key, id);
            }
        }
    }
}
