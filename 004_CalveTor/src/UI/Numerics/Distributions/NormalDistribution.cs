using System;

namespace CalveTor.UI.Numerics.Distributions
{
    /// <summary>
    /// Normal (Gaussian) distribution with the given mean and standard deviation.
    /// </summary>
    public class NormalDistribution
    {
        private readonly double mean;
        private readonly double stdDev;

        public NormalDistribution(double mean, double stdDev)
        {
            this.mean = mean;
            this.stdDev = stdDev;
        }

        /// <summary>
        /// Density of the distribution at x.
        /// </summary>
        public double ProbabilityDensity(double x)
        {
            double z = (x - mean) / stdDev;
            return Math.Exp(-0.5 * z * z) / (stdDev * Math.Sqrt(2 * Math.PI));
        }
    }
}
