namespace WordVstoTest
{
    /// <summary>
    /// 当前属于那个页面
    /// </summary>
    public enum ViewType
    {
        /// <summary>
        /// 正文编辑页面
        /// </summary>
        NONE,
        /// <summary>
        /// 审核结果织呈现
        /// </summary>
        ASSOCIATE,
        /// <summary>
        /// 图表查询展示
        /// </summary>
        STATIC,
        /// <summary>
        /// 粘贴板
        /// </summary>
        CLIP,
        /// <summary>
        /// 补偿法规
        /// </summary>
        CHECK,
        /// <summary>
        /// 登录
        /// </summary>
        LOGIN,
        /// <summary>
        /// 清单展示
        /// </summary>
        CHECKLIST,

        /// <summary>
        /// 清单展示中间窗口
        /// </summary>
        CHECKMIDDLE
    }
}
