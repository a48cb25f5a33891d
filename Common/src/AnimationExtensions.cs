/*
 * Starts WPF property animations on an element with an optional completion callback; the two
 * double helpers build a DoubleAnimation and pass it to Animate.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Common
{
    public static class AnimationExtensions
    {
        public static void Animate(this UIElement el, DependencyProperty dp, AnimationTimeline anim, Action onCompleted = null)
        {
            if (onCompleted != null)
            {
                // The handler is added to the timeline itself, so passing the same timeline again
                // later runs every earlier callback as well.
                anim.Completed += new EventHandler((s, e) => onCompleted());
            }
            el.BeginAnimation(dp, anim);
        }

        public static void AnimateDouble(this UIElement el, DependencyProperty dp, double from, double to, int DurationMs, Action onCompleted = null,
            IEasingFunction easingFunction = null, FillBehavior fillBehavior = FillBehavior.HoldEnd, int delayMs = 0)
        {
            // From is set, so the value starts at from whatever its current value is; delayMs
            // becomes BeginTime.
            el.Animate(dp, new DoubleAnimation
            {
                From = from,
                To = to,
                Duration = TimeSpan.FromMilliseconds(DurationMs),
                EasingFunction = easingFunction,
                FillBehavior = fillBehavior,
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
            }, onCompleted);
        }

        public static void AnimateOpacity(this UIElement el, double to, int durationMs, IEasingFunction easingFunction = null, 
            FillBehavior fillBehavior = FillBehavior.HoldEnd, Action onCompleted = null, int delayMs = 0)
        {
            // Without From the fade begins at the current opacity; with HoldEnd the final value
            // stays in effect until the animation is removed.
            el.Animate(UIElement.OpacityProperty, new DoubleAnimation(to, new Duration(TimeSpan.FromMilliseconds(durationMs)), fillBehavior)
                {
                    EasingFunction = easingFunction,
                    BeginTime = TimeSpan.FromMilliseconds(delayMs)
                },onCompleted);
        }
    }
}
