namespace CalveTor.UI.Numerics
{
    /// <summary>
    ///   Describes the element that changed in a given element operation.
    /// </summary>
    public enum SetElementOperation
    {
        /// <summary>
        /// Added is 0, so an unset SetElementOperation reads as Added.
        /// </summary>
        Added,
        Removed,
        Moved
    }

}
