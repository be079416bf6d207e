/*
 * XmlSerializer model for a filter template. A FilterContainer root holds a filter list of block
 * entries, each block has an id, a name and an elementList of element entries, and each element
 * carries its own parameter list and value range. Each property maps to the element name in its
 * attribute.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CalveTor.UI.Module.StockDevice.NewTemplate
{
    [Serializable]
    [XmlRoot("FilterContainer")]
    public class BroadData
    {
        /// <summary>
        /// Serialized as &lt;filter&gt;&lt;block&gt;…&lt;/block&gt;&lt;/filter&gt; directly under
        /// the root.
        /// </summary>
        [XmlArray("filter")]
        [XmlArrayItem("block")]
        public List<BroadBlock> BroadBlockList { get; set; }
    }

    [Serializable]
    public class BroadBlock
    {
        [XmlElement("id")]
        public string ID { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlArray("elementList")]
        [XmlArrayItem("element")]
        public List<BroadElement> ElementList { get; set; }
    }

    [Serializable]
    public class BroadElement
    {
        /// <summary>
        /// With no attribute, XmlSerializer writes this as an element named BlockID.
        /// </summary>
        public string BlockID { get; set; }

        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("code")]
        public string Code { get; set; }
        /// <summary>
        /// 父类型，用来区分风险类型的指标（风险类型是写死的，理论上不可以增删的）
        /// </summary>
        [XmlElement("pcode")]
        public string Pcode { get; set; }

        /// <summary>
        /// 元素类型：是计算元素还是函数元素
        /// </summary>
        [XmlElement("type")]
        public string Type { get; set; }

        [XmlElement("template")]
        public string Template { get; set; }

        /// <summary>
        /// Element names are matched exactly, so the spellings paramterlist and paramter are part
        /// of the format.
        /// </summary>
        [XmlArray("paramterlist")]
        [XmlArrayItem("paramter")]
        public List<BroadParamter> ParamterList { get; set; }

        /// <summary>
        /// Uses the same valuerange element name as BroadParamter's range.
        /// </summary>
        [XmlElement("valuerange")]
        public BroadElementValue ElementParamterValue { get; set; }
    }

    [Serializable]
    public class BroadParamter
    {
        [XmlElement("name")]
        public string Name { get; set; }

        [XmlElement("typecode")]
        public string TypeCode { get; set; }

        [XmlElement("paramtype")]
        public string ParamType { get; set; }

        [XmlElement("paramdefaultvalue")]
        public string ParamDefaultValue { get; set; }

        [XmlElement("valuerange")]
        public BroadElementValue ParamterValueValue { get; set; }
    }
}
