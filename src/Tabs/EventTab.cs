namespace Note_Carrier.Tabs
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using Note_Carrier.Classes;
    using Note_Carrier.Controls;
    using Note_Carrier.Localization;

    /// <summary>
    /// What the events and the basket tab share: a list for the day, week, month or year of the
    /// calendar's date, narrowed by a search text and a marker.
    /// </summary>
    public abstract class EventTab : UserControl, IEventTab
    {
        protected EventFilters filter = EventFilters.ToDay;

        protected abstract ucCalendar Calendar { get; }

        public abstract void RefreshList();

        /// <summary>
        /// Fills the marker filter; selecting its first item, "all", fills the list.
        /// </summary>
        protected void InitializeMarkers(ComboBox cbMarkers)
        {
            var markers = typeof(EventMarkers).GetEnumsToComboBox();
            markers.Insert(0, new lbItem { Name = Localize.GetData("EventMarkersAll"), Value = -1 });
            cbMarkers.ItemsSource = markers;
            cbMarkers.SelectedIndex = 0;
        }

        /// <summary>
        /// The chosen marker, or null for all.
        /// </summary>
        protected static object GetMarker(ComboBox cbMarkers)
        {
            return (int)cbMarkers.SelectedValue == -1 ? null : cbMarkers.SelectedValue;
        }

        public void SetTabState(EventFilters fltr)
        {
            filter = fltr;
            RefreshList();
        }

        public void SetToDayMode()
        {
            Calendar.SelectedDate = DateTime.Today;
            SetTabState(EventFilters.ToDay);
        }

        /// <summary>
        /// A day picked, the search text or the marker changed.
        /// </summary>
        protected void Filter_Changed(object sender, EventArgs e)
        {
            RefreshList();
        }

        protected void btnRange_Click(object sender, RoutedEventArgs e)
        {
            SetTabState((EventFilters)((Button)sender).Tag);
        }

        protected void btnToday_Click(object sender, RoutedEventArgs e)
        {
            SetToDayMode();
        }
    }
}
