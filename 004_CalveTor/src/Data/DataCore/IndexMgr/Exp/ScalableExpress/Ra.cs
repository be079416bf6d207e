/*
 * Passes the text of pars[0] through unchanged and labels NUM, STRING and DATETIME inputs all as
 * NUM; any other type gives an ERROR. Only value is carried over; valueDict stays null.
 */
using System.Text;

namespace CalveTor.Data.DataCore.IndexMgr.Exp.ScalableExpress
{
    //Ra函数：返回括号中内容，主要用于其他操作符函数。
    public sealed class Ra : Function
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public Ra()
        {
            this.value = MarkValue.Ra;
            this.factorCount = 1;
            this.priority = 40;
        }
        /// <summary>
        /// 获取计算结果
        /// </summary>
        /// <param name="pars">参数</param>
        /// <returns>结果</returns>
        public override Parameter CalCulate(params Parameter[] pars)
        {
            Parameter result = new Parameter();
            result.operName = MarkValue.Ra;
            // The text is copied before the type is checked, and the error branch overwrites it
            // with the message.
            result.value = pars[0].value;

            if (pars[0].type == ParaType.NUM)
            {
                result.type = ParaType.NUM;
            }
            else if (pars[0].type == ParaType.STRING)
            {
                // A STRING or DATETIME input keeps its text but is reported as NUM.
                result.type = ParaType.NUM;
            }
            else if (pars[0].type == ParaType.DATETIME)
            {
                result.type = ParaType.NUM;
            }
            else
            {
                // Any other input type gets base.GetErrorMessage's text followed by the fixed
                // line.
                StringBuilder exceptionInfo = new StringBuilder();
                base.GetErrorMessage(pars[0], exceptionInfo);
                exceptionInfo.AppendLine("不能ra");
                result.type = ParaType.ERROR;
                result.value = exceptionInfo.ToString();
            }

            return result;
        }
    }
}
