/*
 * A help window that reuses the FormFilterDes layout with its own title and the ranking-expression
 * text, at the default height of 220.
 */
namespace CalveTor.UI.Module.FilterManager.FilterForm
{
    /// <summary>
    /// Help window of the ranking expression.
    /// </summary>
    public class FormConditionDes : FormFilterDes
    {
        private const string Description =
            "排名表达式由一个或多个部分组成，部分之间用半角逗号“,”分隔：\r\n\r\n" +
            "#n      第n行条件的指标，例如 #1\r\n" +
            "RA(…)   按括号内的值升序排名，例如 RA(#1)\r\n" +
            "RD(…)   按括号内的值降序排名，例如 RD(#2)\r\n" +
            "\r\n" +
            "表达式中不能含有 >、<、=、<> 符号，也不能使用全角逗号。";

        public FormConditionDes() : base("排名表达式说明", Description)
        {
        }
    }
}
