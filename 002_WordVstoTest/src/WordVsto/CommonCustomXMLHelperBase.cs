/*
 * Base for reading and writing one custom XML part of a Word document, chosen by CustomPartId.
 * Loading finds the part, selects its root element named after CustomPartId and hands it to the
 * subclass's ConvertDataFromCustomXML. Saving builds a fresh document with that root, lets
 * SaveInitXmlDocument fill it, adds it as a new part, records its id and then deletes the old
 * part. Both take an optional parts collection and read it from the document when none is given.
 */
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using System;
using System.Xml;
using WordVstoTest.Unities;

namespace WordVstoTest.WordVsto
{
    public abstract class CommonCustomXMLHelperBase
    {
        protected abstract string CustomPartId { get; set; }

        protected abstract object ConvertDataFromCustomXML(XmlNode rootNode, Microsoft.Office.Interop.Word.Document activedoument);
        protected abstract void SaveInitXmlDocument(XmlDocument xmlDocument, object data);


        /// <summary>
        /// 从自定义part中加载数据
        /// </summary>
        /// <returns></returns>
        protected dynamic LoadFromCustomXML(Microsoft.Office.Interop.Word.Document activedoument, CustomXMLParts parts = null)
        {
            try
            {
                parts = this.GetCustomXMLParts(activedoument, parts);
                Microsoft.Office.Core.CustomXMLPart customXmlPart;
                // The out part is not used while loading; only the XML content is needed.
                XmlDocument dataXmlNodes = CustomXMLHelper.GetXmlDocument(parts, CustomPartId, out customXmlPart, activedoument);
                if (dataXmlNodes != null)
                {
                    var rootNode = dataXmlNodes.SelectSingleNode(CustomPartId);
                    if (rootNode != null)
                    {
                        return ConvertDataFromCustomXML(rootNode, activedoument);                   
                    }
                }
                // A missing part or root element yields null, and so does any exception, which is
                // logged rather than thrown.
                return null;

            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("LoadFromCustomXML exception：{0}", ex));
                return null;
            }
        }

        private Microsoft.Office.Core.CustomXMLParts GetCustomXMLParts(Microsoft.Office.Interop.Word.Document activedoument, Microsoft.Office.Core.CustomXMLParts parts)
        {
            if (parts == null) { parts = GetCustomXMLParts(activedoument); }
            return parts;
        }

        public static Microsoft.Office.Core.CustomXMLParts GetCustomXMLParts(Microsoft.Office.Interop.Word.Document activedoument)
        {
            Microsoft.Office.Core.CustomXMLParts parts = null;
            // parts stays null unless the action assigns it, so callers may get null back.
            WordHelper.TryAction(() =>
             {
                 parts = activedoument.CustomXMLParts;
             });
            return parts;
        }
        /// <summary>
        /// 保存CustomXML
        /// </summary>
        protected bool SaveToCustomXML(Microsoft.Office.Interop.Word.Document activedoument, object data, CustomXMLParts parts = null)
        {
            bool saveFlag = false;
            LogHelper.Info("SaveToCustomXML " + CustomPartId + " Begin！");
            parts = this.GetCustomXMLParts(activedoument, parts);

            Microsoft.Office.Core.CustomXMLPart part;
            XmlDocument root = CustomXMLHelper.GetXmlDocument(parts, CustomPartId, out part, activedoument);

            XmlDocument newDoc = new XmlDocument();
            bool removeFlag = false;
            if (root != null)
            {
                removeFlag = true;
            }

            // CustomPartId becomes the element name, so it must be a valid XML name or LoadXml
            // throws.
            string docXml = "<" + CustomPartId + "></" + CustomPartId + ">";
            newDoc.LoadXml(docXml);

            SaveInitXmlDocument(newDoc, data);

            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true; 

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            using (XmlWriter w = XmlWriter.Create(sb, settings))
            {
                newDoc.WriteTo(w);
            }
            string xml = sb.ToString();
            // The new part starts empty and is filled by LoadXML; if loading fails, the new part
            // is deleted and the exception is rethrown, leaving the old part in place.
            CustomXMLPart newPart = parts.Add("", Type.Missing);
            try
            {
                newPart.LoadXML(xml);
            }
            catch
            {
                newPart.Delete();
                throw;
            }
            // Records the new part's id under CustomPartId before the old part is removed.
            CustomXMLHelper.SetId(CustomPartId, newPart.Id, activedoument);

            if (removeFlag)
            {
                // The old part is deleted only after the new part has been added and loaded. If
                // anything throws first, the previous data is kept.
                part.Delete();
            }

            // No path returns false: failures propagate as exceptions, unlike in
            // LoadFromCustomXML.
            saveFlag = true;

            LogHelper.Info("SaveToCustomXML " + CustomPartId + " Success！");
            return saveFlag;
        }

    }
}
