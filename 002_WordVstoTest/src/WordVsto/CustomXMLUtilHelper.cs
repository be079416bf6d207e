/*
 * Stores typed objects as JSON text inside XML elements of a document part and reads them back.
 * CommonItemCustomXMLHelper keeps one object per part and CommonArrayCustomXMLHelper keeps a list.
 * Both override the base hooks ConvertDataFromCustomXML for reading and SaveInitXmlDocument for
 * writing, and both hide the base load and save methods with typed signatures. Each concrete
 * helper below only fixes CustomPartId, which the save hook also uses as the name of the root
 * element it looks up. AssociateEntityItemCustomXmlHelper also stores a bookmark name per item
 * and, when loading, reattaches the matching Word bookmark.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using WordVstoTest.Entity;
using WordVstoTest.Unities;
using WordVstoTest.ViewModels;
using System;
using System.Collections.Generic;
using System.Xml;

namespace WordVstoTest.WordVsto
{
    public class CommonItemCustomXMLHelper<T> : CommonCustomXMLHelperBase where T : class
    {
        protected override string CustomPartId { get; set; }
        /// <summary>
        /// Returns the first item element whose JSON gives a non-null T and ignores any later
        /// items. If the root has no such item, it returns null.
        /// </summary>
        protected override object ConvertDataFromCustomXML(XmlNode rootNode, Document activedoument)
        {
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                if (node.Name == "item")
                {
                    var item = node as XmlElement;
                    // Every "{}" in the text becomes null before parsing. An empty nested object
                    // such as {"A":{}} therefore reads as {"A":null}, and an item that is just {}
                    // yields null and is skipped.
                    var notPbStr = item.InnerText.Replace("{}", "null");
                    var obj = JsonConvert.DeserializeObject<T>(notPbStr);
                    if (obj != null)
                    {
                        return obj;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Hides the base method with new so callers get T back. Calls made through a reference
        /// typed as the base class still reach the base version.
        /// </summary>
        public new T LoadFromCustomXML(Document activedoument, CustomXMLParts parts = null)
        {
            return base.LoadFromCustomXML(activedoument, parts);
        }

        protected override void SaveInitXmlDocument(XmlDocument xmlDocument, object data)
        {
            var serializeCommonInfo = JsonConvert.SerializeObject(data);
            // Relies on the xmlDocument already having a root element named CustomPartId; the
            // single item element is appended beneath it.
            var node = xmlDocument.SelectSingleNode(CustomPartId);
            XmlElement item = xmlDocument.CreateElement("item");
            item.InnerText = serializeCommonInfo;
            node.AppendChild(item);
        }

        public bool SaveToCustomXML(Document activedoument, T data, CustomXMLParts parts = null)
        {
            // res changes only if the base save inside the lambda runs to completion, so the
            // method returns false when that call does not finish.
            bool res = false;
            WordHelper.TryAction((() =>
            {
                res = base.SaveToCustomXML(activedoument, data, parts);
            }));
            return res;
        }
    }
    public class CommonArrayCustomXMLHelper<T> : CommonCustomXMLHelperBase where T : class
    {
        protected override string CustomPartId { get; set; }
        /// <summary>
        /// Collects, in document order, every item that parses to a non-null T. When nothing
        /// matches it returns an empty list, not null.
        /// </summary>
        protected override object ConvertDataFromCustomXML(XmlNode rootNode, Document activedoument)
        {
            var res = new List<T> { };
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                if (node.Name == "item")
                {
                    var item = node as XmlElement;
                    var notPbStr = item.InnerText.Replace("{}", "null");
                    var obj = JsonConvert.DeserializeObject<T>(notPbStr);
                    if (obj != null)
                    {
                        res.Add(obj);
                    }
                }
            }
            return res;
        }
        public new List<T> LoadFromCustomXML(Document activedoument, CustomXMLParts parts = null)
        {
            return base.LoadFromCustomXML(activedoument, parts);
        }

        protected override void SaveInitXmlDocument(XmlDocument xmlDocument, object datas)
        {
            // A value that is null or not a List<T> adds no items, which leaves only the root
            // element.
            var dataList = datas as List<T>;
            if (dataList != null)
            {
                dataList.ForEach(info =>
                {
                    var serializeCommonInfo = JsonConvert.SerializeObject(info);
                    // Each entry becomes its own item element under the root, in list order, and
                    // ConvertDataFromCustomXML returns them in that same order.
                    var node = xmlDocument.SelectSingleNode(CustomPartId);
                    XmlElement item = xmlDocument.CreateElement("item");
                    item.InnerText = serializeCommonInfo;
                    node.AppendChild(item);
                });
            }
        }
        public bool SaveToCustomXML(Document activedoument, List<T> datas, CustomXMLParts parts = null)
        {
            var res = false;
            WordHelper.TryAction((() =>
            {
                res = base.SaveToCustomXML(activedoument, datas, parts);
            }));
            return res;
        }
    }



    public class TempArrayCustomXmlHelper : CommonArrayCustomXMLHelper<CellInfo>
    {
        /// <summary>
        /// The setter is empty, so CustomPartId is fixed at "Temp" and assignments are ignored.
        /// Every subclass below follows this pattern.
        /// </summary>
        protected override string CustomPartId { get { return "Temp"; } set { } }
        public List<CellInfo> cellInfos = new List<CellInfo>() {new CellInfo(){Row = 123123 } };
    }

    public class AssociationTitleBookmarkCustomXmlHelper : CommonItemCustomXMLHelper<AssociationTitleBookmarkHelper>
    {
        /// <summary>
        /// Same text as XmlDocHelper.AssociationTitleBookmark, whose lowercase form is registered
        /// in CustomNameDic.
        /// </summary>
        protected override string CustomPartId { get { return "AssociationTitleBookmark"; } set { } }
    }

    public class ChartDataInfoHelperCustomXmlHelper : CommonItemCustomXMLHelper<WordHelper.ChartDataInfoHelper>
    {
        protected override string CustomPartId { get { return "ChartDataInfoHelper"; } set { } }
    }

    public class DraftExceCustomXmlHelper : CommonItemCustomXMLHelper<DraftExcelMatchInfo>
    {
        protected override string CustomPartId { get { return "draftExcel"; } set { } }
    }
    public class WordConfigerCustomXmlHelper : CommonItemCustomXMLHelper<ConfigInfoEntity>
    {
        protected override string CustomPartId { get { return "wordConfigInfo"; } set { } }
    }
    public class CommonDataCustomXmlHelper : CommonItemCustomXMLHelper<CommonData>
    {
        protected override string CustomPartId { get { return "CommonData"; } set { } }
    }

    public class WordRecordCustomXmlHelper : CommonArrayCustomXMLHelper<RecordModel> { protected override string CustomPartId { get { return "recordModel"; } set { } } }

    public class CustomWorkBookXmlHelper: CommonItemCustomXMLHelper<WorkbookInfo>
    {
        /// <summary>
        /// Same text as XmlDocHelper.GenerateWorkbook, whose lowercase form is registered in
        /// CustomNameDic.
        /// </summary>
        protected override string CustomPartId { get { return "CustomWorkBook"; } set { } }
    }
    public class AssociateEntityItemCustomXmlHelper : CommonArrayCustomXMLHelper<ChoiceAssociationInfoEntity>
    {
        protected override string CustomPartId { get { return "EmBookmark"; } set { } }

        /// <summary>
        /// Reads items shaped as &lt;item&gt;&lt;id&gt;bookmark
        /// name&lt;/id&gt;&lt;data&gt;JSON&lt;/data&gt;&lt;/item&gt;. It returns only entities
        /// whose named bookmark still exists in the active document, with BMark and BKRange set
        /// from that bookmark.
        /// </summary>
        protected override object ConvertDataFromCustomXML(XmlNode rootNode, Document activedoument)
        {
            var res = new List<ChoiceAssociationInfoEntity> { };
            foreach (XmlNode node in rootNode.ChildNodes)
            {
                if (node.Name == "item")
                {
                    // Reset for each item. The id must come before data inside the item, because
                    // the name is known only once id has been read; the save hook writes them in
                    // that order.
                    string bookmarkName = string.Empty;
                    foreach (XmlNode subNode in node.ChildNodes)
                    {
                        var elementNode = subNode as XmlElement;
                        if (elementNode.Name == "data")
                        {
                            var notPbStr = elementNode.InnerText.Replace("{}", "null");
                            var obj = JsonConvert.DeserializeObject<ChoiceAssociationInfoEntity>(notPbStr);
                            if (!string.IsNullOrEmpty(bookmarkName))
                            {
                                // Scans the document's bookmarks one by one and stops at the first
                                // whose name matches exactly.
                                foreach (Bookmark currentBookmark in activedoument.Bookmarks)
                                {
                                    if (currentBookmark.Name == bookmarkName)
                                    {
                                        obj.BMark = currentBookmark;
                                        obj.BKRange = currentBookmark.Range;
                                        break;
                                    }
                                }
                            }
                            // An entity is dropped when its item had no id before data or when its
                            // bookmark is gone. For example, an item with id B1 is kept only while
                            // a bookmark named B1 exists.
                            if (!string.IsNullOrEmpty(bookmarkName) && obj.BMark != null)
                            {
                                res.Add(obj);
                            }
                        }
                        else if (elementNode.Name == "id")
                        {
                            bookmarkName = elementNode.InnerText;
                        }
                    }



                }
            }
            return res;
        }
        protected override void SaveInitXmlDocument(XmlDocument xmlDocument, object datas)
        {
            var dataList = datas as List<ChoiceAssociationInfoEntity>;
            if (dataList != null)
            {
                dataList.ForEach(info =>
                {
                    // Each entity has its own try, so one whose serialization or bookmark name
                    // lookup throws is logged and skipped while the rest are still written.
                    try
                    {
                        var serializeCommonInfo = JsonConvert.SerializeObject(info);
                        var node = xmlDocument.SelectSingleNode(CustomPartId);
                        XmlElement itemElement = xmlDocument.CreateElement("item");
                        XmlElement idElement = xmlDocument.CreateElement("id");
                        idElement.InnerText = info.BMark.Name;
                        XmlElement dataElement = xmlDocument.CreateElement("data");
                        dataElement.InnerText = serializeCommonInfo;
                        itemElement.AppendChild(idElement);
                        itemElement.AppendChild(dataElement);
                        // The item is appended only after both children are filled, so a failure
                        // earlier leaves no partial item in the part.
                        node.AppendChild(itemElement);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info($"SaveInitXmlDocument exception：{ex}");
                    }
                });
            }
        }
    }
}
