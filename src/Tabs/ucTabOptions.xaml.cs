/*
 * Fills each control from Options when the tab is built, and on Save writes the controls back,
 * switches the text language, stores the settings and redraws the main window's event form, event
 * list and both calendars so they show the new formats.
 */
namespace Note_Carrier.Tabs
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Note_Carrier.Classes;
    using Note_Carrier.Localization;

    /// <summary>
    /// Edits the settings; Save stores them and refreshes what the main window shows of them.
    /// </summary>
    public partial class ucTabOptions : UserControl
    {
        public ucTabOptions()
        {
            InitializeComponent();

            // The language box holds plain names, so SelectedItem matches Options.Language as a
            // string.
            cbLanguage.ItemsSource = Localize.languages.Select(l => l.Name).ToList();
            cbLanguage.SelectedItem = Options.Language;
            // The enum boxes select by integer value, hence the int casts here and the enum casts
            // back in btnSave_Click.
            cbDateFormat.ItemsSource = typeof(DateFormat).GetEnumsToComboBox();
            cbDateFormat.SelectedValue = (int)Options.FormatDate;
            cbTimeFormat.ItemsSource = typeof(TimeFormat).GetEnumsToComboBox();
            cbTimeFormat.SelectedValue = (int)Options.TimeDate;
            ucMelody.FilePath = Options.Melody;
            cbTopWindow.IsChecked = Options.IsTopWindow;
            slWaitMessage.SelectInterval = Options.WaitMessage;
            nudShowMessageTime.Value = Options.ShowMessageTime;
            cbNotCanselAuto.IsChecked = Options.IsNotCanselAuto;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // With no language selected, the stored language stays as it was.
            if (cbLanguage.SelectedItem != null)
                Options.Language = (string)cbLanguage.SelectedItem;
            Options.FormatDate = (DateFormat)cbDateFormat.SelectedValue;
            Options.TimeDate = (TimeFormat)cbTimeFormat.SelectedValue;
            Options.Melody = ucMelody.FilePath;
            // An unchecked or indeterminate box counts as false.
            Options.IsTopWindow = cbTopWindow.IsChecked == true;
            Options.WaitMessage = (int)slWaitMessage.SelectInterval;
            Options.ShowMessageTime = (int)nudShowMessageTime.Value;
            Options.IsNotCanselAuto = cbNotCanselAuto.IsChecked == true;

            // Localize.Name takes the new language before the main window's views are refreshed
            // below.
            Localize.Name = Options.Language;
            Options.SaveConfig();

            var main = (frmMain)Application.Current.MainWindow;
            main.frmEvent.RefreshData();
            main.tEvents.RefreshList();
            main.tEvents.uccSelectDate.RefreshDays();
            main.tBasket.uccSelectDate.RefreshDays();
        }
    }
}
