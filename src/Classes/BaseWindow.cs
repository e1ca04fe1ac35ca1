/*
 * Provides a window base class that grows in from a bottom-centred scale of 0.1 and shrinks back
 * before hiding or closing. The static wndCurrent keeps at most one such window open through Show,
 * since each Show closes the previous one. Closing is intercepted while isAnim is true: it runs
 * the animated Hide, and the animation's completion either really closes (isClose) or hides.
 * Minimizing is turned into the same animated hide.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Note_Carrier.Classes
{
    public class BaseWindow : Window
    {
        /// <summary>
        /// Last window opened through Show; Show closes it before replacing it, and Hide clears it.
        /// </summary>
        public static BaseWindow wndCurrent;

        private readonly ScaleTransform tr = new ScaleTransform();

        public bool isClose = true;
        public bool isAnim = true;

        public BaseWindow()
        {
            RenderTransform = tr;
            // Origin (0.5, 1) is the bottom centre, so the scale animations grow and shrink toward
            // the window's lower edge.
            RenderTransformOrigin = new Point(0.5, 1);
            Closing += BaseWindow_Closing;
            StateChanged += BaseWindow_StateChanged;
        }

        private void BaseWindow_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                Hide();
                // Restores Normal at once so that the next Show brings the window back
                // unminimized.
                WindowState = WindowState.Normal;
            }
        }

        /// <summary>
        /// Declared with new, so only calls made through a BaseWindow-typed reference get this
        /// animation and the single-window rule.
        /// </summary>
        public new void Show()
        {
            if (wndCurrent != null && wndCurrent != this)
            {
                wndCurrent.Close();
            }
            wndCurrent = this;
            base.Show();

            var time = new Duration(TimeSpan.FromMilliseconds(400));
            var animation = new DoubleAnimation(0.1, 1, time);
            tr.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
            tr.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
        }

        public new void Hide()
        {
            wndCurrent = null;

            var time = new Duration(TimeSpan.FromMilliseconds(400));
            // With only a target value the shrink starts from the current scale, so a hide that
            // interrupts a Show continues smoothly.
            var animation = new DoubleAnimation(0.1, time);
            animation.Completed += animation_Completed;
            tr.BeginAnimation(ScaleTransform.ScaleYProperty, animation);
            tr.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
        }

        private void BaseWindow_Closing(object sender, CancelEventArgs e)
        {
            if (isAnim)
            {
                Hide();
                e.Cancel = true;
                return;
            }
            e.Cancel = !isClose;
        }

        private void animation_Completed(object sender, EventArgs e)
        {
            if (isClose)
            {
                // Clearing isAnim first lets the Close below pass through BaseWindow_Closing
                // instead of starting another Hide.
                isAnim = false;
                Close();
                return;
            }
            base.Hide();
        }
    }
}
