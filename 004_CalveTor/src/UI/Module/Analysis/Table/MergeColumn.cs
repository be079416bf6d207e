using System.Collections.Generic;
using System.Drawing;

namespace CalveTor.UI.Module.Analysis.Table
{
    /// <summary>
    /// 合并列类
    /// </summary>
    public class MergeColumn
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public MergeColumn()
        {
            // Both members are initialised so that a new MergeColumn has an empty rectangle and an
            // empty, non-null parameter list.
            Rect = new Rectangle();
            ParamList = new List<string>();
        }
        /// <summary>
        /// 列头
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// 参数列表
        /// </summary>
        public List<string> ParamList { get; set; }

        /// <summary>
        /// 是否显示参数
        /// </summary>
        public bool IsShowParam { get; set; }

        /// <summary>
        /// 绘制范围
        /// </summary>
        public Rectangle Rect { get; set; }

        /// <summary>
        /// 合并列数量
        /// </summary>
        public int MergeColumnCount { get; set; }

        /// <summary>
        /// 是否冻结
        /// </summary>
        public bool IsFrozen { get; set; }

        /// <summary>
        /// 数据内码
        /// </summary>
        public string OutId { get; set; }

        /// <summary>
        /// 开始列序号
        /// </summary>
        public int StartColumnIndex { get; set; }

        /// <summary>
        /// 结束列序号
        /// </summary>
        public int EndColumnIndex { get; set; }

        /// <summary>
        /// 是否组合上下表格
        /// </summary>
        public bool IsUpDownMerge { get; set; }


        /// <summary>
        /// 是否显示数据提示
        /// </summary>
        public bool IsShowMsg { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public Image MsgImage { get; set; }
    }
}
