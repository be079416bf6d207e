/*
 * Builds two 200 ms WPF DoubleAnimations, one running a value from 0 to 700 and the other from
 * -450 to 0, for an element leaving and entering. A caller can register one action to run when the
 * leave animation finishes.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace WordVstoTest.Unities
{
    public class AnimationHelper
    {
        public DoubleAnimation LeaveElementAnimation { get; set; }

        public DoubleAnimation EnterElementAnimation { get; private set; }

        public AnimationHelper()
        {

            LeaveElementAnimation = new DoubleAnimation();
            LeaveElementAnimation.From = 0;
            LeaveElementAnimation.To = 700;
            LeaveElementAnimation.Duration = TimeSpan.FromMilliseconds(200);

            // FillBehavior.Stop makes the animated property return to its base value when the 200
            // ms end, instead of holding at 700.
            LeaveElementAnimation.FillBehavior = FillBehavior.Stop;
            LeaveElementAnimation.Completed += LeaveElementAnimation_Completed;


            EnterElementAnimation = new DoubleAnimation();
            EnterElementAnimation.From = -450;
            EnterElementAnimation.To = 0;
            EnterElementAnimation.Duration = TimeSpan.FromMilliseconds(200);
            EnterElementAnimation.FillBehavior = FillBehavior.Stop;
        }



        private void EnterElementAnimation_Completed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// This is a one-shot callback. The Completed handler runs it and then clears it, so each
        /// SetLeaveCompletedAction call fires at most once, and a second call made before
        /// completion replaces the pending action.
        /// </summary>
        private Action LeaveActionCompleted { get; set; }
        public void SetLeaveCompletedAction(Action action)
        {
            LeaveActionCompleted = action;
        }
        private void LeaveElementAnimation_Completed(object sender, EventArgs e)
        {
            // When no action is registered, completion does nothing.
            if (LeaveActionCompleted != null)
            {
                LeaveActionCompleted();
                LeaveActionCompleted = null;
            }
        }

    }
}
