using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WordVstoTest.Unities
{
    /// <summary>
    /// 公式区域处理器 A1:A3
    /// </summary>
    public class FormulaRegionHelper
    {
        /// <summary>
        /// This matches whole-row forms like 3:7 and column or cell forms like A1:C3. Column parts
        /// are capped at three letters; row parts take any number of digits.
        /// </summary>
        private const string pattern = "[0-9]+:[0-9]+|[a-zA-Z]{1,3}[0-9]*:[a-zA-Z]{1,3}[0-9]*";
        private Regex regex = new Regex(pattern);

        public List<string> MatchAndChangeInput(string input)
        {
            var match = regex.Matches(input);
            List<string> list = new List<string>();
            foreach (Match m in match)
            {
                list.Add(m.Value);
            }
            return list;
        }
    }
}
