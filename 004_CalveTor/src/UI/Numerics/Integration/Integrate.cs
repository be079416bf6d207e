/*
 * Integrates a real function by adaptive Simpson's rule. OnClosedInterval evaluates f at both ends
 * and the midpoint, forms one Simpson estimate of the whole interval, and passes it to Adaptive,
 * which halves intervals recursively until the two halves agree with their parent.
 */
using System;

namespace CalveTor.UI.Numerics.Integration
{
    /// <summary>
    /// Numerical integration of a real function.
    /// </summary>
    public static class Integrate
    {
        private const double Tolerance = 1e-8;
        private const int MaxDepth = 50;

        /// <summary>
        /// Integral of f from a to b by adaptive Simpson's rule; negative when b is below a.
        /// </summary>
        public static double OnClosedInterval(Func<double, double> f, double a, double b)
        {
            if (a == b)
                return 0;
            double fa = f(a), fb = f(b), m = (a + b) / 2, fm = f(m);
            double whole = (b - a) / 6 * (fa + 4 * fm + fb);
            return Adaptive(f, a, b, fa, fb, fm, whole, Tolerance, MaxDepth);
        }

        private static double Adaptive(Func<double, double> f, double a, double b, double fa, double fb, double fm,
            double whole, double tolerance, int depth)
        {
            double m = (a + b) / 2;
            double lm = (a + m) / 2, rm = (m + b) / 2;
            double flm = f(lm), frm = f(rm);
            double left = (m - a) / 6 * (fa + 4 * flm + fm);
            double right = (b - m) / 6 * (fm + 4 * frm + fb);
            double delta = left + right - whole;
            // Stops when the halves differ from the parent by at most 15 × tolerance, or once
            // depth runs out; adding delta/15 is Richardson's correction of Simpson's error.
            if (depth <= 0 || Math.Abs(delta) <= 15 * tolerance)
                return left + right + delta / 15;
            // Each half gets half the tolerance, and the known values are passed down, so each
            // call evaluates f only twice.
            return Adaptive(f, a, m, fa, fm, flm, left, tolerance / 2, depth - 1)
                 + Adaptive(f, m, b, fm, fb, frm, right, tolerance / 2, depth - 1);
        }
    }
}
