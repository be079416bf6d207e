using CalveTor.Data.DataCore.Parameter.Util;
using System.Collections.Generic;

namespace CalveTor.Entity
{
    /// <summary>
    /// What the parameter types (ParameterType.xml) say of a parameter's form.
    /// </summary>
    public class CreateParameter
    {
        /// <summary>
        /// The parameter types by type code.
        /// </summary>
        public static Dictionary<long, Entity2.ParameterType> GetParamType()
        {
            Dictionary<long, Entity2.ParameterType> dict = new Dictionary<long, Entity2.ParameterType>();
            foreach (Entity2.ParameterType type in new ParameterTypeHelper().GetParameterTypeXml())
                dict[type.TYPECODE] = type;
            return dict;
        }

        /// <summary>
        /// A drop-down set (form SELECTCOLUMN): its value is a JSON list of NameValue.
        /// </summary>
        public static bool IsDropDownSet(string type)
        {
            return FormType(type) == "SELECTCOLUMN";
        }

        /// <summary>
        /// An index parameter (form INDEX), which has no dialog.
        /// </summary>
        public static bool IsIndexFormType(string type)
        {
            return FormType(type) == "INDEX";
        }

        private static string FormType(string type)
        {
            if (string.IsNullOrEmpty(type))
                return string.Empty;
            Entity2.ParameterType parameterType = new ParameterTypeHelper().GetParameterTypeXmlByTpye(type);
            return parameterType == null || parameterType.FORMTYPE == null ? string.Empty : parameterType.FORMTYPE.Trim();
        }
    }
}
