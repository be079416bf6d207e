/*
 * Easing function following a fifth-power curve, so motion starts very slowly and then speeds up
 * sharply.
 */
using System;
using System.Windows.Media.Animation;

namespace WordVstoTest.Unities
{
    public class NoLineEasingFunction : EasingFunctionBase
    {
        protected override System.Windows.Freezable CreateInstanceCore()
        {
            return new NoLineEasingFunction { EasingMode = EasingMode.EaseInOut };
        }

        protected override double EaseInCore(double normalizedTime)
        {
            // At halfway, 0.5^5 ≈ 0.031, so progress is only about 3%.
            return Math.Pow(normalizedTime, 5);
        }
    }
}
