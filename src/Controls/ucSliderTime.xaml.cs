/*
 * A slider control whose position maps to an interval in which each step above one adds five, with
 * readings below one reported as one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Note_Carrier.Classes;

namespace Note_Carrier.Controls
{
    public partial class ucSliderTime : UserControl
    {
        public ucSliderTime()
        {
            InitializeComponent();
        }
        public double SelectInterval 
        {
            // Slider value 3 reads as 10, and value 1 reads as 0, which is raised to 1.
            get { double i = (sldrTime.Value - 1) * 5; return (i < 1 ? 1 : i); }
            // This inverts the getter: setting 10 moves the slider to 3.
            set { sldrTime.Value = (value / 5.0) + 1; }
        }
        private void sldrTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
        }
    }
}
