namespace CalveTor.UI.Numerics
{
    /// <summary>
    ///   Represents a mathematical function that takes a real number as
    ///   input and produces a real number as output.
    /// </summary>
    /// 
    public interface IRealFunction
    {

        /// <summary>
        ///   Evaluates the function, returning the value of the function
        ///   with the specified parameter.
        /// </summary>
        /// 
        /// <param name="input">The input parameter.</param>
        /// <returns>The value that results from evaluation of this function
        ///   with the given input <paramref name="input"/>.</returns>
        /// 
        double ValueOf(double input);

    }
}
