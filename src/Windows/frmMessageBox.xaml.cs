/*
 * Shows a modal message window with a title, a message and a chosen set of buttons, then reports
 * which button closed it. The constructor shows each button whose flag is set in the
 * MessageBoxBtns mask and collapses the rest. Each click handler stores its flag in btnResult and
 * sets DialogResult, which closes a window opened with ShowDialog. Callers then read btnResult.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Note_Carrier.Classes;

namespace Note_Carrier.Windows
{
    /// <summary>
    /// Логика взаимодействия для frmMessageBox.xaml
    /// </summary>
    public partial class frmMessageBox : Window
    {
        /// <summary>
        /// Holds the flag of the button that closed the window, and keeps its default until a
        /// handler runs.
        /// </summary>
        public MessageBoxBtns btnResult { get; set; }
        public frmMessageBox(String msg, string title, MessageBoxBtns btn)
        {
            InitializeComponent();
            txtTitle.Text = title;
            txtContent.Text = msg;

            btnOK.Visibility = (btn & MessageBoxBtns.OK) != 0 ? Visibility.Visible : Visibility.Collapsed;
            btnYes.Visibility = (btn & MessageBoxBtns.Yes) != 0 ? Visibility.Visible : Visibility.Collapsed;
            btnNo.Visibility = (btn & MessageBoxBtns.No) != 0 ? Visibility.Visible : Visibility.Collapsed;

            btnException.Visibility = (btn & MessageBoxBtns.Exception) != 0 ? Visibility.Visible : Visibility.Collapsed;
            btnDelete.Visibility = (btn & MessageBoxBtns.Delete) != 0 ? Visibility.Visible : Visibility.Collapsed;
            btnBuy.Visibility = (btn & MessageBoxBtns.Buy) != 0 ? Visibility.Visible : Visibility.Collapsed;
            btnOkLater.Visibility = (btn & MessageBoxBtns.OkLater) != 0 ? Visibility.Visible : Visibility.Collapsed;

            // When No is offered it takes keyboard focus, so a keypress on the focused button
            // picks No.
            if (btnNo.Visibility == Visibility.Visible)
                btnNo.Focus();
        }

        /// <summary>
        /// The close button is the only handler that sets DialogResult to false. Every other button
        /// returns true, even No, so callers must check btnResult to tell the answers apart.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            btnResult = MessageBoxBtns.Cancel;
            this.DialogResult = false;
        }

        /// <summary>
        /// DragMove lets the window be dragged by this border, and it needs the left button held
        /// down, which this event provides.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            btnResult = MessageBoxBtns.OK;
            this.DialogResult = true;
        }

        private void btnYes_Click(object sender, RoutedEventArgs e)
        {
            btnResult = MessageBoxBtns.Yes;
            this.DialogResult = true;
        }

        private void btnNo_Click(object sender, RoutedEventArgs e)
        {
            btnResult = MessageBoxBtns.No;
            this.DialogResult = true;
        }

        private void btnException_Click(object sender, RoutedEventArgs e)
        {
            btnResult = MessageBoxBtns.Exception;
            this.DialogResult = true;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            btnResult = MessageBoxBtns.Delete;
            this.DialogResult = true;
        }

        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            btnResult = MessageBoxBtns.Buy;
            this.DialogResult = true;
        }

        private void btnOkLater_Click(object sender, RoutedEventArgs e)
        {
            btnResult = MessageBoxBtns.OkLater;
            this.DialogResult = true;
        }
    }
}
