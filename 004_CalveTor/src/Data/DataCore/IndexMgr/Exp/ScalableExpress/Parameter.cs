/*
 * Carries one operand or result through the functions: a type tag, a text value, the function name
 * that produced it, and an optional keyed series.
 */
using System.Collections.Generic;

namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    /// <summary>
    /// 参数类
    /// </summary>
    public class Parameter
    {
        public Dictionary<string, double> valueDict = null;
        public ParaType type = ParaType.BOOL;
        public string operName = string.Empty;
        public string value = MarkValue.EMPTY;
    }
}
