using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Note_Carrier.Classes;

namespace Note_Carrier.Controls
{
    /// <summary>
    /// A month of day buttons. In Event or Basket mode the days that hold an event or a past
    /// reminder are marked.
    /// </summary>
    public partial class ucCalendar : UserControl
    {
        private DateTime month;
        private DateTime selectedDate = DateTime.Today;

        /// <summary>
        /// Raised when the user picks a day.
        /// </summary>
        public event EventHandler SelectedDateChanged;

        public Classes.CalendarMode Mode { get; set; }

        /// <summary>
        /// The date part only; setting it shows its month.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return selectedDate; }
            set
            {
                selectedDate = value.Date;
                ShowMonth(value);
            }
        }

        public ucCalendar()
        {
            InitializeComponent();
            ShowMonth(selectedDate);
        }

        private void ShowMonth(DateTime date)
        {
            month = new DateTime(date.Year, date.Month, 1);
            RefreshDays();
        }

        /// <summary>
        /// Redraws the shown month and its marks.
        /// </summary>
        public void RefreshDays()
        {
            Func<DateTime, bool> isMarked = day => false;
            if (Mode == Classes.CalendarMode.Event)
            {
                var rows = EventManipulation.GetByMonth(month).ToList();
                isMarked = day => rows.Any(row => EventManipulation.DayHaveEvent(row, day));
            }
            else if (Mode == Classes.CalendarMode.Basket)
            {
                var days = EventManipulation.GetBasketByMonth(month).Select(row => row.cDate.Date).ToList();
                isMarked = days.Contains;
            }

            tbMonth.Text = month.ToString("MMMM yyyy", CultureInfo.InvariantCulture);
            ugDays.Children.Clear();
            // Weeks start on Monday: empty cells before the 1st.
            for (int i = 0; i < ((int)month.DayOfWeek + 6) % 7; i++)
                ugDays.Children.Add(new Border());

            for (var day = month; day.Month == month.Month; day = day.AddDays(1))
            {
                var btn = new Button { Content = day.Day, Tag = day };
                if (isMarked(day))
                {
                    btn.FontWeight = FontWeights.Bold;
                    btn.Foreground = Brushes.DarkRed;
                }
                if (day == selectedDate)
                    btn.Background = Brushes.LightGreen;
                btn.Click += btnDay_Click;
                ugDays.Children.Add(btn);
            }
        }

        private void btnDay_Click(object sender, RoutedEventArgs e)
        {
            selectedDate = (DateTime)((Button)sender).Tag;
            RefreshDays();
            if (SelectedDateChanged != null) SelectedDateChanged(this, EventArgs.Empty);
        }

        private void btnPrevious_Click(object sender, RoutedEventArgs e)
        {
            ShowMonth(month.AddMonths(-1));
        }

        private void btnNext_Click(object sender, RoutedEventArgs e)
        {
            ShowMonth(month.AddMonths(1));
        }
    }
}
