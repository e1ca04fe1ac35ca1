/*
 * Runs a support tab that offers product activation. When the app is not registered, the
 * activation form shows with the remaining day count. The register button checks the three fields
 * and the mail format, then asks Authorize.IsValid about the key. On success it marks the app
 * registered, removes the event whose id is Options.IdBuyEvent, and starts a timer. The timer's
 * single tick fades the form out and sends a notification message by mail.
 */
namespace Note_Carrier.Tabs
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using Note_Carrier.Localization;
    using Note_Carrier.Classes;
    using System.Net.Mail;
    using System.Net;

    public partial class ucTabSupport : UserControl
    {
        /// <summary>
        /// WinForms timer with a one-second interval. It is started only after a successful
        /// activation and stopped on its first tick, so its handler runs once per activation.
        /// </summary>
        private System.Windows.Forms.Timer timRegister = new System.Windows.Forms.Timer();

        public ucTabSupport()
        {
            InitializeComponent();

            if (!Options.IsRegister)
            {
                gvActivateForm.Visibility = Visibility.Visible;
                lblCountDays.Content = Options.RegisterDays;
            }

            timRegister.Tick += new EventHandler(timRegister_Tick);
            timRegister.Interval = 1000;
        }

        /// <summary>
        /// Fades the form's opacity to 0 over 300 ms and collapses it once the animation completes.
        /// Any failure in building or sending the mail that follows is ignored by the empty catch,
        /// so the tab shows no error.
        /// </summary>
        void timRegister_Tick(object sender, EventArgs e)
        {
            timRegister.Stop();
            Duration duration = new Duration(TimeSpan.FromMilliseconds(300));
            DoubleAnimation fadeAnimation = new DoubleAnimation(0, duration);
            fadeAnimation.Completed += new EventHandler(animation_Completed);
            gvActivateForm.BeginAnimation(OpacityProperty, fadeAnimation);

            try
            {
                MailMessage mail = new MailMessage("owner@vendor-site.example", "owner@vendor-site.example");

                mail.Body = "Новость";
                mail.Subject = "Купили нашу программу!";

                SmtpClient client = new SmtpClient("smtp.gmail.com", 587);
                client.EnableSsl = true;
                client.DeliveryMethod = SmtpDeliveryMethod.Network;
                client.Credentials = new NetworkCredential("owner@vendor-site.example", "<SMTP_PASSWORD>");

                client.Send(mail);
            }
            catch { }
        }

        void animation_Completed(object sender, EventArgs e)
        {
            gvActivateForm.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Writes a localized error into lblError when tb is empty, clears it otherwise, and
        /// returns whether text was present.
        /// </summary>
        bool IsNotEmpty(TextBox tb, Label lblError)
        {
            if (tb.Text.Length < 1)
            {
                lblError.Content = Localize.GetData("msgEmptyProperty");
                return false;
            }
            lblError.Content = string.Empty;
            return true;
        }

        /// <summary>
        /// All three checks run into separate variables before the test, so every empty field shows
        /// its error label at once, not only the first.
        /// </summary>
        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            bool Result1 = IsNotEmpty(txtUserName, lblErrorName);
            bool Result2 = IsNotEmpty(txtUserMail, lblErrorMail);
            bool Result3 = IsNotEmpty(txtKey, lblErrorKey);

            if (!Result1 || !Result2 || !Result3) return;

            // The pattern is not anchored, so IsMatch passes when an address-like part appears
            // anywhere in the text.
            System.Text.RegularExpressions.Regex rg = new System.Text.RegularExpressions.Regex(@"\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*");

            if (!rg.IsMatch(txtUserMail.Text))
            {
                lblErrorMail.Content = Localize.GetData("msgErrorMailProperty");
                return;
            }

            bool IsValid = Authorize.IsValid(txtKey.Text, txtUserName.Text, txtUserMail.Text);

            // Exactly one of the two panels is shown, depending on the key check.
            stActivated.Visibility = IsValid ? Visibility.Visible : Visibility.Collapsed;
            stValidActivated.Visibility = IsValid ? Visibility.Collapsed : Visibility.Visible;

            if (IsValid)
            {
                btnBuy.IsEnabled = false;
                Options.IsRegister = true;

                // A failed delete is ignored, so activation still completes and the timer still
                // starts.
                try { frmMain.EventAdapter.Delete(Options.IdBuyEvent); }
                catch { }

                timRegister.Start();
            } 
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("http://www.vendor-site.example");
        }

        /// <summary>
        /// Opens the purchase page through the shell, which hands the link to the default browser.
        /// </summary>
        private void btnBuy_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://secure.payproglobal.com//orderpage.aspx?products=55555");
        }
    }
}
