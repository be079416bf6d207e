namespace CalveTor.UI.Numerics
{
    /// <summary>
    ///   Computes a value when it is first needed.
    /// </summary>
    /// 
    internal delegate T OnDemandCompute<T>();
}
