using System;


namespace CalveTor.UI.Numerics.Distributions
{
    /// <summary>
    /// Defines the required interface for all random number generators of
    /// continuous (real numbers) random variables.
    /// </summary>
    /// 
    public interface IContinuousGenerator
    {

        /// <summary>
        ///   Returns a double-precision value between zero and one generated using
        ///   this Random Number Generator.
        /// </summary>
        /// 
        /// <returns>A double-precision value between zero and one generated.</returns>
        double NextDouble();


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
