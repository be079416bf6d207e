namespace CalveTor.UI.Numerics
{
    /// <summary>
    ///   Custom function delegate.
    /// </summary>
    /// 
    /// <param name="parameter">Function input.</param>
    /// 
    /// <returns>Function output.</returns>
    /// 
    /// <example>
    /// <code>
    /// class Example
    /// {
    /// 
    ///     double MyCustomFunction(double parameter)
    ///     {
    ///         return 2 * parameter;
    ///     }
    /// };
    /// 
    /// CustomFunction f = new CustomFunction(MyCustomFunction);
    /// double y = f(12.3); // 24.6
    /// </code>
    /// </example>
    /// 
    public delegate double CustomFunction(double parameter);

}
