/*
 * Turns an integer bound value into the display name of the matching EventType member, for WPF
 * bindings.
 */
namespace Note_Carrier.Classes
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    
    [ValueConversion(typeof(int), typeof(String))]
    public class TypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return EnumsMethods.GetName(typeof(EventType), (EventType)System.Convert.ToInt32(value));
        }

        /// <summary>
        /// ConvertBack runs the same conversion as Convert, so it also takes an integer and returns
        /// a name, not a number.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return EnumsMethods.GetName(typeof(EventType), (EventType)System.Convert.ToInt32(value));
        }
    }
    
}
