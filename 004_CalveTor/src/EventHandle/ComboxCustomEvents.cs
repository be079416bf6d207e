using System;

namespace CalveTor.EventHandle
{
    /// <summary>
    /// 下拉列表框的自定义事件管理类
    /// </summary>
    public class ComboxCustomEvents
    {
        /// <summary>
        /// 下拉列表选择项改变的代理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="industryTypeCode">行业类型代码</param>
        public delegate void ComboxSelectIndexChangedEventHandle(object sender,
            System.EventArgs e, object industryTypeCode);
    }
}
