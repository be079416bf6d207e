/*
 * Holds the three per-parameter action texts that the parameter grid offers and compares against.
 */
namespace CalveTor.UI.Module.IndexMgr.form
{
    public class CalculateIndicatorInfo
    {
        public static string ParamActionType1 = "设置为新指标参数";
        public static string ParamActionType2 = "合并至新指标参数";
        public static string ParamActionType3 = "设置为常量";
    }
}
