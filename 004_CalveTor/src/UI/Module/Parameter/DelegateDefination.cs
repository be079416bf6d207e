namespace CalveTor.UI.Module.Parameter
{
    /// <summary>
    /// 触发点
    /// </summary>
    public enum EventOn
    {
        /// <summary>
        /// 同步
        /// </summary>
        Sync,
        /// <summary>
        /// 异步
        /// </summary>
        Async,
        /// <summary>
        ///异步主UI模式
        /// </summary>
        AsyncMainUi,
    }

    /// <summary>
    /// 回调委托
    /// </summary>
    internal delegate void Action();
    /// <summary>
    /// 回调委托
    /// </summary>
    internal delegate void Action<T1>(T1 arg1 = default(T1));
    /// <summary>
    /// 回调委托
    /// </summary>
    internal delegate void Action<T1, T2>(T1 arg1 = default(T1), T2 arg2 = default(T2));
    /// <summary>
    /// 回调委托
    /// </summary>
    internal delegate void Action<T1, T2, T3>(T1 arg1 = default(T1), T2 arg2 = default(T2), T3 arg3 = default(T3));
    /// <summary>
    /// 回调委托
    /// </summary>
    internal delegate void Action<T1, T2, T3, T4>(T1 arg1 = default(T1), T2 arg2 = default(T2), T3 arg3 = default(T3), T4 arg4 = default(T4));
}
