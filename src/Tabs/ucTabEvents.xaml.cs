namespace Note_Carrier.Tabs
{
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Note_Carrier.Classes;
    using Note_Carrier.Controls;
    using Note_Carrier.Localization;
    using static Note_Carrier.Database.DataModel;

    /// <summary>
    /// The events of the selected day, week, month or year, with a search text and a marker filter.
    /// </summary>
    public partial class ucTabEvents : EventTab
    {
        public event EventHandler evShowForm;
        public event EventHandler evEditForm;

        /// <summary>
        /// The event last double-clicked, for the edit form.
        /// </summary>
        public tEventsRow CurrentRow { get; set; }

        public ucTabEvents()
        {
            InitializeComponent();
            InitializeMarkers(cbMarkers);
        }

        protected override ucCalendar Calendar
        {
            get { return uccSelectDate; }
        }

        public override void RefreshList()
        {
            lbEvents.ItemsSource = EventManipulation.GetEventsByFilter(frmMain.EventAdapter, txtSearch.Text,
                filter, uccSelectDate.SelectedDate, GetMarker(cbMarkers)).ToList();
        }

        public void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            if (evShowForm != null) evShowForm(this, null);
        }

        private void lbEvents_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            CurrentRow = lbEvents.SelectedItem as tEventsRow;
            if (CurrentRow != null && evEditForm != null) evEditForm(this, null);
        }

        /// <summary>
        /// Deletes the selected event, or skips it for the shown range; the purchase reminder is
        /// refused with the offer to buy.
        /// </summary>
        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            var row = lbEvents.SelectedItem as tEventsRow;
            if (row == null) return;

            if (row.cID == Options.IdBuyEvent)
            {
                if (MsgBox.Show(Localize.GetData("MsgBoxDeleteBuyEvent"), MessageBoxBtns.OkLater | MessageBoxBtns.Buy) == MessageBoxBtns.Buy)
                    Process.Start("https://secure.payproglobal.com//orderpage.aspx?products=55555");
                return;
            }

            var result = MsgBox.Show(Localize.GetData("MsgBoxDeleteEvent"),
                MessageBoxBtns.Delete | MessageBoxBtns.Exception | MessageBoxBtns.Cancel);
            if (result == MessageBoxBtns.Delete)
                frmMain.EventAdapter.Delete(row.cID);
            else if (result == MessageBoxBtns.Exception)
                EventManipulation.SetException(row, uccSelectDate.SelectedDate, filter);
            else
                return;

            RefreshList();
            uccSelectDate.RefreshDays();
        }
    }
}
