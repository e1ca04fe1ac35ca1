namespace Note_Carrier.Classes
{
    using System;
    using System.Windows;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Forms = System.Windows.Forms;

    /// <summary>
    /// The tray icon, placed in the main window's tree: it is shown while the element is Visible,
    /// carries the window's title as its text, opens the element's ContextMenu on a right click and
    /// raises MouseClick on a left click.
    /// </summary>
    public class NotifyIcon : FrameworkElement
    {
        public static readonly RoutedEvent MouseClickEvent = EventManager.RegisterRoutedEvent("MouseClick",
            RoutingStrategy.Bubble, typeof(MouseButtonEventHandler), typeof(NotifyIcon));

        private readonly Forms.NotifyIcon icon = new Forms.NotifyIcon();

        public NotifyIcon()
        {
            icon.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Forms.Application.ExecutablePath);
            icon.MouseClick += icon_MouseClick;
            // The element starts Visible, and the balloon can show only on a visible icon.
            icon.Visible = true;
            // frmMessenger finds the icon by this text.
            Loaded += (sender, e) => icon.Text = Window.GetWindow(this).Title;
        }

        public event MouseButtonEventHandler MouseClick
        {
            add { AddHandler(MouseClickEvent, value); }
            remove { RemoveHandler(MouseClickEvent, value); }
        }

        public string BalloonTipText
        {
            get { return icon.BalloonTipText; }
            set { icon.BalloonTipText = value; }
        }

        public string BalloonTipTitle
        {
            get { return icon.BalloonTipTitle; }
            set { icon.BalloonTipTitle = value; }
        }

        public void ShowBalloonTip(int timeout)
        {
            icon.ShowBalloonTip(timeout);
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty)
                icon.Visible = Visibility == Visibility.Visible;
        }

        private void icon_MouseClick(object sender, Forms.MouseEventArgs e)
        {
            if (e.Button == Forms.MouseButtons.Right && ContextMenu != null)
            {
                ContextMenu.Placement = PlacementMode.MousePoint;
                ContextMenu.IsOpen = true;
            }
            else if (e.Button == Forms.MouseButtons.Left)
            {
                RaiseEvent(new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left)
                {
                    RoutedEvent = MouseClickEvent
                });
            }
        }
    }
}
