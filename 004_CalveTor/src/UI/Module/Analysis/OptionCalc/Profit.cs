/*
 * Holds one option's profit results: two double-to-double curves (at expiry and current), their
 * Max and Min with flags for infinite ends, and a list of balance points, tied to an Id and its
 * OptionInfo.
 */
using System.Collections.Generic;
using CalveTor.Data.Define;

namespace CalveTor.UI.Module.Analysis.OptionCalc
{
    public class Profit
    {
        public string Id { get; set; }
        
        public OptionInfo Info {get;set;}

        //到期收益
        public Dictionary<double, double> EndProfit { get; set; }

        //当前收益
        public Dictionary<double, double> CurProfit { get; set; }
        
        //最大值
        public double Max { get; set; }
        
        //最小值
        public double Min { get; set; }

        //最大值是否为正无穷
        public bool IsPositiveInfinity { get; set; }

        //最小值是否为负无穷
        public bool IsNegativeInfinity { get; set; }

        /// <summary>
        /// 平衡点列表
        /// </summary>
        public List<double> BalancePointList { get; set; }
    }
}
