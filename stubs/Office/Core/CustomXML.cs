// Stand-in for Office's custom XML parts (Microsoft.Office.Core: CustomXMLParts, CustomXMLPart,
// CustomXMLNode, CustomXMLNodes): XML documents kept inside a Word document, each with an id,
// loaded from a string and searched by XPath.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Microsoft.Office.Core
{
    /// <summary>The parts of one document; the add-in's part ids are generated GUIDs.</summary>
    public class CustomXMLParts : Items<CustomXMLPart>, _CustomXMLParts
    {
        internal override CustomXMLPart Named(string name) => SelectByID(name);

        /// <summary>Adds a part; an empty string gives a part to be filled by LoadXML.</summary>
        public CustomXMLPart Add(string XML = "", object SchemaCollection = null)
        {
            var part = new CustomXMLPart(this, "{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}");
            if (!string.IsNullOrEmpty(XML) && !part.LoadXML(XML))
                throw new System.Runtime.InteropServices.COMException("The XML is not well formed.");
            List.Add(part);
            return part;
        }

        CustomXMLPart _CustomXMLParts.Add(string XML, object SchemaCollection) => Add(XML, SchemaCollection);

        public CustomXMLPart SelectByID(string Id) => List.FirstOrDefault(p => p.Id == Id);

        internal void Remove(CustomXMLPart part) => List.Remove(part);
    }

    public class CustomXMLPart
    {
        readonly CustomXMLParts _owner;
        XmlDocument _xml;

        internal CustomXMLPart(CustomXMLParts owner, string id)
        {
            _owner = owner;
            Id = id;
        }

        public string Id { get; }

        /// <summary>The part's XML text; empty until loaded.</summary>
        public string XML => _xml == null ? "" : _xml.OuterXml;

        public CustomXMLNode DocumentElement => _xml?.DocumentElement == null ? null : new CustomXMLNode(_xml.DocumentElement);

        /// <summary>Loads the part from a string; false when it is not well-formed XML or the part already holds XML.</summary>
        public bool LoadXML(string XML)
        {
            if (_xml != null && _xml.DocumentElement != null) return false;
            try
            {
                var doc = new XmlDocument();
                doc.LoadXml(XML);
                _xml = doc;
                return true;
            }
            catch (XmlException)
            {
                return false;
            }
        }

        public CustomXMLNodes SelectNodes(string XPath) => _xml == null ? new CustomXMLNodes(new List<XmlNode>()) : new CustomXMLNodes(_xml.SelectNodes(XPath).Cast<XmlNode>().ToList());

        public CustomXMLNode SelectSingleNode(string XPath)
        {
            var n = _xml?.SelectSingleNode(XPath);
            return n == null ? null : new CustomXMLNode(n);
        }

        public void Delete() => _owner.Remove(this);
    }

    public class CustomXMLNode
    {
        readonly XmlNode _node;
        internal CustomXMLNode(XmlNode node) { _node = node; }

        public string BaseName => _node.LocalName;
        public string XML => _node.OuterXml;

        public string Text
        {
            get => _node.InnerText;
            set => _node.InnerText = value;
        }

        public CustomXMLNodes SelectNodes(string XPath) => new CustomXMLNodes(_node.SelectNodes(XPath).Cast<XmlNode>().ToList());

        public CustomXMLNode SelectSingleNode(string XPath)
        {
            var n = _node.SelectSingleNode(XPath);
            return n == null ? null : new CustomXMLNode(n);
        }
    }

    public class CustomXMLNodes : Items<CustomXMLNode>
    {
        internal CustomXMLNodes(List<XmlNode> nodes) { List = nodes.Select(n => new CustomXMLNode(n)).ToList(); }
        internal override List<CustomXMLNode> List { get; }
    }
}
