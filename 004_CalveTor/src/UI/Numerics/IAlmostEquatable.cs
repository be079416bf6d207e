namespace CalveTor.UI.Numerics
{
    /// <summary>
    ///   Temporary interface to mark some default methods of
    ///   classes that would otherwise not be AlmostEquatable.
    /// </summary>
    /// 
    /// <typeparam name="T">The object to compare with.</typeparam>
    /// 
    public interface IAlmostEquatable<T>
    {

        /// <summary>
        ///   Determines whether this instance is almost equal to another instance.
        /// </summary>
        /// 
        /// <param name="other">The other instance to compare to</param>
        /// 
        /// <returns>True if both instances can be considered equals.</returns>
        /// 
        bool AlmostEquals(T other);


        /// <summary>
        ///   Determines whether this instance is almost equal to another instance.
        /// </summary>
        /// 
        /// <param name="other">The other instance to compare to</param>
        /// <param name="maximumRelativeError">
        ///   The maximum difference between the two instances before
        ///   they can begin to be considered different instances.</param>
        /// 
        /// <returns>True if both instances can be considered equals.</returns>
        /// 
        bool AlmostEquals(T other, double maximumRelativeError);

    }
}
