/*
 * Shows the basket's past reminders in a list, narrowed by the inherited range filter, the
 * calendar's selected date, the search text and the chosen marker, all read each time RefreshList
 * runs.
 */
namespace Note_Carrier.Tabs
{
    using System.Linq;
    using Note_Carrier.Classes;
    using Note_Carrier.Controls;

    /// <summary>
    /// The past reminders of the selected day, week, month or year.
    /// </summary>
    public partial class ucTabBasket : EventTab
    {
        public ucTabBasket()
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
            // ToList turns the filtered result into a list before the list box is bound to it.
            lbEvents.ItemsSource = EventManipulation.GetBasketEventsByFilter(frmMain.BasketAdapter, txtSearch.Text,
                filter, uccSelectDate.SelectedDate, GetMarker(cbMarkers)).ToList();
        }
    }
}
