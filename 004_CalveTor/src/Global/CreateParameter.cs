using CalveTor.Data.DataCore.Parameter.Util;
using System.Collections.Generic;

namespace CalveTor.Global
{
    /// <summary>
    /// What the parameter types (ParameterType.xml) say of a parameter's form.
    /// </summary>
    public class CreateParameter
    {
        /// <summary>
        /// The parameter types by type code, read once; null until read again.
        /// </summary>
        public static Dictionary<long, Entity2.ParameterType> ParamType;

        public static Dictionary<long, Entity2.ParameterType> GetParamType()
        {
            if (ParamType != null && ParamType.Count > 0)
                return ParamType;
            Dictionary<long, Entity2.ParameterType> dict = new Dictionary<long, Entity2.ParameterType>();
            foreach (Entity2.ParameterType type in new ParameterTypeHelper().GetParameterTypeXml())
                dict[type.TYPECODE] = type;
            ParamType = dict;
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
            long code;
            Entity2.ParameterType parameterType;
            if (!long.TryParse(type, out code) || !GetParamType().TryGetValue(code, out parameterType) || parameterType.FORMTYPE == null)
                return string.Empty;
            return parameterType.FORMTYPE.Trim();
        }
    }
}
