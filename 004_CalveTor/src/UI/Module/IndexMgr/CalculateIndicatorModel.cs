/*
 * Holds the data for an indicator used inside a formula: a tag letter, a name, parameter text, a
 * unit, several expression strings, the numbers of the indicators it depends on, a new-indicator
 * flag and the linked IndicatorEntity. GetShowText builds a display label from the letter, name
 * and parameter. MyCalculateIndicator is a lighter holder that uses public fields. It keeps only
 * the name, parameter, unit, an outside id and the entity.
 */
using System.Collections.Generic;
using CalveTor.UI.Base;
using System.Drawing;
using CalveTor.Data.Define;

namespace CalveTor.UI.Module.IndexMgr
{
    /// <summary>
    /// 公式中的指标
    /// </summary>
    public class CalculateIndicator
    {


        private string sLetter;
        /// <summary>
        /// 标记的一个字母，元素名成[字母]
        /// </summary>
        public string SLetter
        {
            get { return sLetter; }
            set { sLetter = value; }
        }

        private string name;
        /// <summary>
        /// 指标名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        private string param;
        /// <summary>
        /// 参数
        /// </summary>
        public string Param
        {
            get { return param; }
            set { param = value; }
        }

        private string paramName;
        /// <summary>
        /// 参数名称
        /// </summary>
        public string ParamName
        {
            get { return paramName; }
            set { paramName = value; }
        }

        private string unit;
        /// <summary>
        /// 单元
        /// </summary>
        public string Unit
        {
            get { return unit; }
            set { unit = value; }
        }


        private string paramExp;
        public string ParamExp
        {
            get { return paramExp; }
            set { paramExp = value; }
        }


        private string paramExpForCalculate;
        public string ParamExpForCalculate
        {
            get { return paramExpForCalculate; }
            set { paramExpForCalculate = value; }
        }


        private string paramNameExp;
        public string ParamNameExp
        {
            get { return paramNameExp; }
            set { paramNameExp = value; }
        }


        private string paramNameExpForCalculate;
        public string ParamNameExpForCalculate
        {
            get { return paramNameExpForCalculate; }
            set { paramNameExpForCalculate = value; }
        }

        private string calculateIndicatorExp;
        /// <summary>
        /// 最终计算表达式
        /// </summary>
        public string CalculateIndicatorExp
        {
            get { return calculateIndicatorExp; }
            set { calculateIndicatorExp = value; }
        }


        private string no;
        /// <summary>
        /// 依赖的指标编号
        /// </summary>
        public string No
        {
            get { return no; }
            set { no = value; }
        }


        private string id;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }


        /// <summary>
        /// A new instance starts with this flag false until a caller sets it.
        /// </summary>
        private bool isNew;
        /// <summary>
        /// 是否是新指标
        /// </summary>
        public bool IsNew
        {
            get { return isNew; }
            set { isNew = value; }
        }


        /// <summary>
        /// 删除图标
        /// </summary>
        public Image Delete_Image
        {
            // There is no backing field or setter. Each read returns the shared icon from
            // ImageIconManager, so every instance shows the same image.
            get { return ImageIconManager.Delete_Image; }
        }


        /// <summary>
        /// The list is not created here, so it stays null until a caller assigns one. Adding to it
        /// before that throws.
        /// </summary>
        private List<string> dependIndicatorNoList;
        public List<string> DependIndicatorNoList
        {
            get { return dependIndicatorNoList; }
            set { dependIndicatorNoList = value; }
        }

        public string GetShowText()
        {
            // Name and Param are joined before formatting. For example, SLetter "A", Name "MA" and
            // Param "(5)" give "A:MA(5)". A null part adds nothing to the text.
            return string.Format("{0}:{1}", SLetter, Name + Param);
        }

        /// <summary>
        /// This is a plain field rather than a property, and it is null until something assigns it.
        /// </summary>
        public IndicatorEntity Indicator;

    }

    /// <summary>
    /// This type has no tag letter, expression strings or dependency list, only the basic indicator
    /// data.
    /// </summary>
    public class MyCalculateIndicator
    {
        public string Name;
        public string ParamName;
        public string ParamValue;
        public string Unit;
        public string OutId;
        /// <summary>
        /// 指标信息
        /// </summary>
        public IndicatorEntity Indicator;
    }

}
