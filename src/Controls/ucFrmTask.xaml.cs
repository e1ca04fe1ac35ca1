/*
 * A WPF form for creating or editing a scheduled task, made of a message box, a marker type, a
 * repeat kind, a date or weekday set, a time and a sound. The caller sets CurrentRow or leaves it
 * null, then calls Initial, which fills the fields with defaults or with that row's values. On
 * save the input is checked and a date and time are built from it. In edit mode the values are
 * written into CurrentRow; otherwise they go into the ev* properties. Then evSaveForm is raised
 * and CurrentRow is cleared. The isWriteUser and IsChange flags are shared by the text handlers,
 * so the marker's template text is selected as a whole until the user types.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Note_Carrier.Controls
{
    /// <summary>
    /// Логика взаимодействия для ucFrmTask.xaml
    /// </summary>
    public partial class ucFrmTask : UserControl
    {
        /// <summary>
        /// Set after one SelectAll in txtContent_SelectionChanged so the handler does not reselect
        /// on every later caret move; cbTypes_SelectionChanged clears it when new template text is
        /// inserted.
        /// </summary>
        private bool IsChange; //Необходимость специального события выделения текста
        /// <summary>
        /// True whenever txtContent is non-empty (see txtContent_TextChanged); while false, a
        /// marker change may overwrite the text and focus selects all of it.
        /// </summary>
        private bool isWriteUser; //Пользователь уже ввел что либо?

        /// <summary>
        /// Событие скрытия формы
        /// </summary>
        public event EventHandler evHideForm;

        /// <summary>
        /// Событие сохранение события из формы
        /// </summary>
        public event EventHandler evSaveForm;
        
        /// <summary>
        /// Содержит данные выбраной строки на главной форме
        /// </summary>
        public Note_Carrier.Database.DataModel.tEventsRow CurrentRow { get; set; }
        
        /// <summary>
        /// Режим редактирования активен?
        /// True - используется свойство CurrentRow
        /// False - используются события save методом Get
        /// </summary>
        public bool IsModeEdit {  get { return CurrentRow != null; } }

        /// <summary>
        /// обновление формы данными из Options
        /// </summary>
        public void RefreshData()
        {
            ucSound.FilePath = Classes.Options.Melody;
            nudHours.Value = nudHours.Value;
            nudMinutes.Value = nudMinutes.Value;
        }

        /// <summary>
        /// Подстройка формы для повтора новой задачи
        /// </summary>
        public void Initial()
        {
            isWriteUser = false;
            // Zero has no bits set, so every weekday box is unchecked.
            SetWeeks(0);
            tbError.Text = string.Empty;
            //Заполняем ComboBox
            cbRepeats.ItemsSource = Classes.EnumsMethods.GetEnumsToComboBox(typeof (Classes.EventType));
            // Items carry Name and Value; cbRepeats_SelectionChanged casts them to lbItem.
            cbRepeats.DisplayMemberPath = "Name";
            cbRepeats.SelectedValuePath = "Value";
            cbRepeats.SelectedIndex = 0;
            //Типы
            cbTypes.ItemsSource = Classes.EnumsMethods.GetEnumsToComboBox(typeof(Classes.EventMarkers)).OrderByDescending(i => i.Value);
            cbTypes.SelectedValuePath = "Value";
            cbTypes.SelectedIndex = 0;
            //Time
            nudHours.Value = DateTime.Now.Hour; 
            nudMinutes.Value = DateTime.Now.Minute;
            //Data
            txtContent.Text = string.Empty;
            ucActivateDate.SelectedDate = DateTime.Now;
            ucSound.FilePath = Classes.Options.Melody;

            // Edit values override the defaults above, so CurrentRow must be set before Initial is
            // called.
            if (IsModeEdit)
            {
                txtContent.Text = CurrentRow.cMessage;
                ucActivateDate.SelectedDate = CurrentRow.cTime;
                ucSound.FilePath = CurrentRow.cSound;
                // cType is an int matched against each item's Value through SelectedValuePath.
                cbRepeats.SelectedValue = CurrentRow.cType;
                cbTypes.SelectedValue = CurrentRow.cMarker;
                SetWeeks(CurrentRow.cWeeks);
                nudHours.Value = CurrentRow.cTime.Hour;
                nudMinutes.Value = CurrentRow.cTime.Minute;
            }
        }

        public ucFrmTask()
        {
            InitializeComponent();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // CurrentRow is cleared after the handler runs, so the next Initial opens in new-task
            // mode.
            if (evHideForm != null) evHideForm(this, null);
            CurrentRow = null;
        }

        private void txtContent_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Shows the characters left out of 300, e.g. 12 typed gives 288; nothing here stops it
            // going negative.
            tbCount.Text = (300 - txtContent.Text.Length).ToString();
            // Also fires when code sets Text, so inserted template text counts as user input
            // unless reset afterwards.
            isWriteUser = txtContent.Text.Length == 0 ? false : true;
        }

        //Поля являются данными для передачи на главную форму 
        #region Получение данных

        public string evMessage { get; set; }
        /// <summary>
        /// Filled only in new-task mode by btnSave_Click, before evSaveForm, so a handler reads
        /// them there.
        /// </summary>
        public string evSound { get; set; }
        public DateTime evDate { get; set; }
        public Classes.EventType evRepeat { get; set; }
        public Classes.EventMarkers evType { get; set; }
        public int evWeeks { get; set; }
        /// <summary>
        /// GetWeeks sets this to the number of Weeks enum values; btnSave_Click then replaces it
        /// with 12 for ToMonth or 1 for ToYear.
        /// </summary>
        public int evCountDays { get; set; } 
        #endregion

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Day from the date picker plus the hour and minute spinners, seconds zero: 5 March
            // with 14 and 30 gives 14:30:00 that day. The picker value is used even while it is
            // hidden for weekday repeats.
            var Date = new DateTime(ucActivateDate.SelectedDate.Year
                , ucActivateDate.SelectedDate.Month
                , ucActivateDate.SelectedDate.Day
                , Convert.ToInt32(nudHours.Value)
                , Convert.ToInt32(nudMinutes.Value), 0);
            //Получаем дни недели
            var weeks = GetWeeks();
            //Если введено пустое сообщение
            if (txtContent.Text.Length < 1)
            {
                    // Checks run in order: empty message, then no weekday, then past date. The
                    // first failure shows its message and returns without raising events or
                    // touching CurrentRow.
                    tbError.Text = Localization.Localize.GetData("ErrorNewEventEmptyMessage");
                    return;
            }
            //Если задача повторяется каждую неделю и пользователь не выбрал ни одного дня
            if (stWeek.Visibility == Visibility.Visible && weeks == 0)
            {
                // stWeek is visible only when the repeat item with Value 1 is chosen.
                tbError.Text = Localization.Localize.GetData("ErrorNewEventWeeks");
                return;
            }

            // Only repeat value 0 rejects a date earlier than now; other repeat kinds may start in
            // the past.
            if ((int)cbRepeats.SelectedValue == 0 && Date < DateTime.Now)
            {
                    tbError.Text = Localization.Localize.GetData("ErrorNewEventDate");
                    return;
            }

            var Repeat = (Classes.EventType)cbRepeats.SelectedValue;
            // Other repeat kinds keep the count GetWeeks left in evCountDays.
            switch (Repeat)
            {
                case Classes.EventType.ToMonth:
                    evCountDays = 12;
                    break;
                case Classes.EventType.ToYear:
                    evCountDays = 1;
                    break;
            }

            if (IsModeEdit)
            {
                CurrentRow.cMessage = txtContent.Text;
                //Если как-то изменили дату задачи
                if (Date != CurrentRow.cTime)
                {
                    // Repeating tasks keep their stored day and take only the new time, e.g.
                    // stored 1 Jan 09:00 and Date 10 Feb 18:15 give 1 Jan 18:15.
                    if (Repeat != Classes.EventType.ToOnce)
                        CurrentRow.cTime = new DateTime(CurrentRow.cTime.Year, CurrentRow.cTime.Month, CurrentRow.cTime.Day, Date.Hour, Date.Minute, Date.Second);
                    else
                        CurrentRow.cTime = Date;

                    // The next date is recomputed from Date only when it lies in the future;
                    // otherwise cNextDate keeps its old value.
                    if (Date > DateTime.Now)
                        CurrentRow.cNextDate = Classes.EventManipulation.SetNextDate(Date, Repeat, weeks);

                    // Status goes to 1 whenever the date or time differs from the stored one.
                    CurrentRow.cStatus = 1;                    
                }
                // These fields are written on every edit save, whether or not the date changed.
                CurrentRow.cSound = ucSound.FilePath;
                CurrentRow.cType = (int)Repeat;
                CurrentRow.cMarker = (int)cbTypes.SelectedValue;
                CurrentRow.cWeeks = weeks;
            }
            else
            {
                evMessage = txtContent.Text;
                evDate = Date;
                evSound = ucSound.FilePath;
                evRepeat = (Classes.EventType)cbRepeats.SelectedValue;
                evType = (Classes.EventMarkers)cbTypes.SelectedValue;
                evWeeks = weeks;
            }

            // Raised after the fields are filled and before CurrentRow is cleared, so the handler
            // can still use both.
            if (evSaveForm != null) evSaveForm(this, null);
            CurrentRow = null;
        }

        /// <summary>
        /// Returns value D0 by checkbox
        /// </summary>
        /// <returns></returns>
        private int GetWeeks()
        {
            // Box order is matched by position to the Weeks values in the order Enum.GetValues
            // returns them.
            CheckBox[] cbs = new CheckBox[] { cbMn, cbTu, cbWd, cbTh, cbFr, cbSt, cbSn };
            Array values = Enum.GetValues(typeof(Classes.Weeks));
            int result = 0;
            int i = 0;
            evCountDays = 0;
            foreach (var value in values)
            {
                // ORs in the value of each checked box; if two checked boxes had values 1 and 4,
                // the result would be 5.
                if (cbs[i].IsChecked == true) result |= (int)value;
                i++;
            }
            evCountDays = i;
            return result;
        }

        /// <summary>
        /// Update's week checkboxes (Db value D0)
        /// </summary>
        /// <param name="value"></param>
        private void SetWeeks(int value)
        {
            CheckBox[] cbs = new CheckBox[] {cbMn, cbTu, cbWd, cbTh, cbFr, cbSt, cbSn};
            Array values = Enum.GetValues(typeof(Classes.Weeks));
            int i = 0;
            foreach (int i_value in values)
            {
                // A box is checked when its value shares any bit with the stored mask.
                cbs[i].IsChecked = (value & i_value) == 0 ? false : true;
                i++;
            }
        }

        private void cbRepeats_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var item = cbRepeats.SelectedItem as Classes.lbItem;
            // The repeat item with Value 1 swaps the date picker for the weekday panel; any other
            // item or no selection shows the date picker.
            if (cbRepeats.SelectedItem != null && item.Value == 1)
            {
                ucActivateDate.Visibility = Visibility.Collapsed;
                stWeek.Visibility = Visibility.Visible;
            }
            else
            {
                ucActivateDate.Visibility = Visibility.Visible;
                stWeek.Visibility = Visibility.Collapsed;
            }
        }
        
        private void nudHours_ValueChanged(object sender, EventArgs e)
        {
            // Only the label changes; the hours value stays in 0–23, and 12 to 23 read as PM.
            if (Classes.Options.TimeDate == Classes.TimeFormat.American)
            {
                if (nudHours.Value >= 12)
                {
                    lblAmPm.Content = "PM";
                }
                else
                {
                    lblAmPm.Content = "AM";
                }
            }
            else
            {
                lblAmPm.Content = string.Empty;
            }
        }

        private void cbTypes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The marker's template text replaces the message only while the user has not typed
            // anything.
            if ((!isWriteUser) && (cbTypes.SelectedValue != null))
            {
                var content = Classes.EnumsMethods.GetContent(typeof (Classes.EventMarkers), (Classes.EventMarkers) cbTypes.SelectedValue);
                txtContent.Text = content;
                // Setting Text above raised TextChanged, which set the flag to true, so it is
                // reset here to keep treating the text as a template.
                isWriteUser = false;
                // Lets SelectionChanged select the new template once more.
                IsChange = false;
            }
        }

        #region Выделение текста textbox
        //SelectionChanged не вызывается при первом щелчке мышки, но вызывается после двойного щелчка мышки

        private void txtContent_GotFocus(object sender, RoutedEventArgs e)
        {
            // Selecting the whole template means the first key typed replaces it.
            if ((!isWriteUser) && (txtContent.Text != string.Empty)) txtContent.SelectAll();
        }

        private void txtContent_GotKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
            if ((!isWriteUser) && (txtContent.Text != string.Empty)) txtContent.SelectAll();
        }

        private void txtContent_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void txtContent_SelectionChanged(object sender, RoutedEventArgs e)
        {
            // A single click leaves a selection shorter than 2, so the template is selected once.
            // SelectAll raises SelectionChanged again, and IsChange stops that from repeating.
            if ((!isWriteUser) && (txtContent.Text != string.Empty) && (txtContent.SelectionLength < 2) && (!IsChange))
            {
                txtContent.SelectAll();
                IsChange = true;
            }
        }
        #endregion
    }
}
