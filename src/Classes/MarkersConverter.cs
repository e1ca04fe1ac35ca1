/*
 * Maps an integer marker value to a BitmapImage in the application resources for WPF bindings,
 * looking it up under "EventMarkers" plus the EventMarkers enum text of the value; any failure
 * returns null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace Note_Carrier.Classes
{
    [ValueConversion(typeof(int), typeof(BitmapImage))]
    public class MarkersConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value);
        }

        public static object Convert(object value)
        {
            try
            {
                // A value with no named enum member becomes its digits in the key, so 7 gives
                // EventMarkers7.
                string key = "EventMarkers"+ (EventMarkers)System.Convert.ToInt32(value);
                return (BitmapImage)System.Windows.Application.Current.Resources[key];

            }
            catch { }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
