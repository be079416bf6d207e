namespace CalveTor.UI.Numerics.Distributions
{
    /// <summary>
    /// Defines the required interface for all random number generators of
    /// discrete (integers) random variables.
    /// </summary>
    /// 
    public interface IDiscreteGenerator
    {
        /// <summary>
        /// Generates the next random number in the returned generation sequence.
        /// </summary>
        /// 
        /// <returns>The next random number in the random sequence.</returns>
        /// 
        int NextInt32();


        /// <summary>
        ///   Gets whether this generator can be reset to its initial, state 
        ///   generating exactly the same sequence of values again.
        /// </summary>
        /// 
        bool CanReset { get; }

        /// <summary>
        ///   Sets the state of this generator to its default starting state. This
        ///   method must always generate the same sequence of values every time it 
        ///   is called.
        /// </summary>
        /// 
        void Reset();

    }

}
