namespace Note_Carrier.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Note_Carrier.Localization;

    /// <summary>
    /// Localized names of enum values; the text key is the type name followed by the value name.
    /// </summary>
    public static class EnumsMethods
    {
        public static List<lbItem> GetEnumsToComboBox(this Type type)
        {
            return Enum.GetValues(type).Cast<object>()
                .Select(value => new lbItem { Name = GetName(type, value), Value = Convert.ToInt32(value) })
                .ToList();
        }

        public static string GetName(Type type, object value)
        {
            return Localize.GetData(type.Name + Enum.GetName(type, value));
        }

        /// <summary>
        /// The stock text of a marker, such as "EventMarkersBirthdayContent".
        /// </summary>
        public static string GetContent(Type type, object value)
        {
            return Localize.GetData(type.Name + Enum.GetName(type, value) + "Content");
        }
    }
}
