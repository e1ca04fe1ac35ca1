/*
 * Shows a popup balloon listing due event rows and plays each row's sound in turn on a timer,
 * letting the user dismiss or postpone one note or all of them. The constructor copies the rows
 * into CurrentRows, which the list box binds to, and starts timSound; each tick moves index, the
 * position of the playing note, and restarts the player. The per-note buttons remove a row, save
 * it through frmMain's adapters and shift index before fading the sound, so that
 * animationVolume_Completed and PlayNext play the right note next. Closing is two-pass:
 * Window_Closing cancels the first close and starts a collapse animation, and
 * closeAnimation_Completed saves the remaining rows before closing for real.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Forms = System.Windows.Forms;
using static Note_Carrier.Database.DataModel;
using Note_Carrier.Classes;
using Note_Carrier.Database;
using Note_Carrier.Localization;
using System.Windows.Controls.Primitives;
using Note_Carrier.Controls;

namespace Note_Carrier.Windows
{
	/// <summary>
	/// Interaction logic for frmMessenger.xaml
	/// </summary>
	public partial class frmMessenger : Window
	{
		/// <summary>
		/// When true, no click or close writes anything through frmMain's adapters.
		/// </summary>
		public Boolean IsDebug = false;

        /// <summary>
        /// Set in the constructor and cleared only once the closing animation has finished.
        /// </summary>
        public static Boolean IsActiveMessage = false;

        /// <summary>
        /// Chooses what closeAnimation_Completed does with the rows still listed: true completes
        /// them, false postpones them. Only btnWait_Click sets it to false.
        /// </summary>
        public Boolean IsCloseEvents = true;

        /// <summary>
        /// The same list instance is the list box's ItemsSource, so after a removal the source is
        /// set to null and back to make the list redraw.
        /// </summary>
        private List<tEventsRow> CurrentRows;
        private Grid gMessage;
        private tEventsRow SelectRow;
        /// <summary>
        /// Position the clicked row had before it was removed, compared against index to decide
        /// whether the sound must move on.
        /// </summary>
        private int idx = -1;
        /// <summary>
        /// Position of the note whose sound plays. It starts at -1, so the first tick raises it to
        /// 0.
        /// </summary>
        private int index = -1;
        /// <summary>
        /// Lets the second Close call pass through Window_Closing after the collapse animation has
        /// run.
        /// </summary>
        private Boolean IsClosed = false;
        private Forms.Timer timSound = new Forms.Timer();

        public frmMessenger(tEventsDataTable rows)
		{
            frmMessenger.IsActiveMessage = true;

            this.InitializeComponent();

            // The bottom margin is the taskbar height plus 10, so the balloon sits above the
            // taskbar; for example, a 1080 screen with a 1040 working area gives 50.
            this.gMain.Margin = new Thickness(10, 10, 10, Forms.Screen.PrimaryScreen.Bounds.Height - Forms.Screen.PrimaryScreen.WorkingArea.Height + 10);

            this.Topmost = Options.IsTopWindow;
            this.CurrentRows = rows.ToList<tEventsRow>();
            this.lbMessages.ItemsSource = CurrentRows;

            this.lbMessages.Loaded += new RoutedEventHandler(lbMessages_Loaded);

            this.timSound.Tick += new EventHandler(timSound_Tick);
            // The first sound starts after 2 seconds; each tick then sets the interval to
            // ShowMessageTime seconds.
            this.timSound.Interval = 2000;
            this.timSound.Start();

            // Default postponement in minutes, used by the per-note wait button and by a
            // postpone-all close.
            this.slTime.SelectInterval = Options.WaitMessage;

            this.meSound.MediaOpened += new RoutedEventHandler(meSound_MediaOpened);
        }

        private void PlayNext()
        {
            timSound_Tick(null, null);
        }

        private void meSound_MediaOpened(object sender, RoutedEventArgs e)
        {
            var volume = new DoubleAnimation(1, new Duration(TimeSpan.FromMilliseconds(400)));
            this.meSound.BeginAnimation(MediaElement.VolumeProperty, volume);
        }

        private void lbMessages_Loaded(object sender, RoutedEventArgs e)
        {
            // Aims the balloon pointer at the tray icon. If the icon's x lies left of the
            // balloon's left edge (gMain width minus w), that gap plus 10 is added to gMain's
            // right margin and to w. The pointer length is then measured from the balloon's left
            // edge; for example, gMain 800 wide, w 300, icon at 594 gives 600 - 500 = 100.
            var r = WinApiModule.GetIconPositionByTitle("note carrier");

            int pointerLength = r.left + 6;

            int w = (int)blnMessage.RenderSize.Width + (int)this.blnMessage.Margin.Right;

            if ((pointerLength - (this.gMain.RenderSize.Width - w)) < 0)
            {
                this.gMain.Margin = new Thickness(this.gMain.Margin.Left, this.gMain.Margin.Top, ((pointerLength - (this.gMain.RenderSize.Width - w)) * -1) + 10, this.gMain.Margin.Bottom);
                w += (int)((pointerLength - (this.gMain.RenderSize.Width - w)) * -1) + 10;
            }

            pointerLength -= (int)(this.gMain.RenderSize.Width - w);

            // A pointer that would fall outside the balloon is placed 20 from its right end
            // instead.
            if (pointerLength < 0 || pointerLength > blnMessage.RenderSize.Width)
            {
                pointerLength = (int)blnMessage.RenderSize.Width - 20;
            }

            blnMessage.PointerLength = pointerLength;
            

            
            // Grows the balloon from zero to its measured height while fading it in.
            var height = new DoubleAnimation(0, this.blnMessage.RenderSize.Height, new Duration(TimeSpan.FromMilliseconds(250)));
            var opacity = new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(300)));

            this.blnMessage.BeginAnimation(FrameworkElement.HeightProperty, height);
            this.blnMessage.BeginAnimation(Grid.OpacityProperty, opacity);
            
        }

        void timSound_Tick(object sender, EventArgs e)
        {
            this.timSound.Stop();
            // Stopping first and restarting only after a note is chosen means a direct call
            // through PlayNext also resets the wait.
            this.timSound.Interval = Options.ShowMessageTime * 1000;
            // With no note left the window is closing, so nothing plays.
            if (CurrentRows.Count < 1) return;

            // Past the last note, the sounds wrap to the first when IsNotCanselAuto is set.
            // Otherwise the window postpones all notes, unless the mouse is over it, in which case
            // it checks again in 3 seconds.
            if (index < CurrentRows.Count - 1)
            {
                index++;
            } 
            else if (Options.IsNotCanselAuto)
            {
                index = 0;
            }
            else
            {
                if (this.IsMouseOver)
                {
                    this.timSound.Interval = 3000;
                    this.timSound.Start();
                    return;
                }
                btnWait_Click(null, null);
                return;
            }

            meSound.Stop();
            // Clearing Source first makes the player reload even when the next note uses the same
            // file.
            meSound.Source = null;
            meSound.Source = new Uri(CurrentRows[index].cSound, UriKind.RelativeOrAbsolute);
            meSound.Play();
            meSound.Volume = 1;
            this.timSound.Start();

            // Rebinding recreates the items, so bdrMessage_Loaded highlights the newly playing
            // row.
            lbMessages.ItemsSource = null;
            lbMessages.ItemsSource = CurrentRows;
            lbMessages.ScrollIntoView(CurrentRows[index]);
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            this.timSound.Stop();
            // Makes the closing pass complete every remaining note.
            this.IsCloseEvents = true;
            var main = System.Windows.Application.Current.MainWindow as frmMain;
            
            main.tBasket.uccSelectDate.RefreshDays();

            Close();
        }

        private void btnWait_Click(object sender, RoutedEventArgs e)
        {
            this.timSound.Stop();
            // Makes the closing pass postpone every remaining note by the slider interval.
            this.IsCloseEvents = false;
            frmMain main = System.Windows.Application.Current.MainWindow as frmMain;

            main.tBasket.uccSelectDate.RefreshDays();
            
            Close();
        }

        private void meSound_MediaEnded(object sender, RoutedEventArgs e)
        {
            // Loops the current sound until the timer moves to the next note.
            meSound.Stop();
            meSound.Play();
        }

        private void btnCloseMessage_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            // The button's Tag holds the item grid, and the grid's Tag holds its row.
            gMessage = btn.Tag as Grid;
            SelectRow = gMessage.Tag as tEventsRow;
            idx = CurrentRows.IndexOf(SelectRow);
            // A second click during the collapse finds the note already removed.
            if (!CurrentRows.Remove(SelectRow)) return;

            if (!IsDebug)
            {
                // Stores a copy in the basket table under the current due date, then advances the
                // row to its next date and saves it.
                frmMain.BasketAdapter.Insert(SelectRow.cMessage, SelectRow.cNextDate, SelectRow.cType, SelectRow.cWeeks, SelectRow.cMarker, SelectRow.cSound, SelectRow.cNextDate);
                EventManipulation.SetNextDate(SelectRow);
                frmMain.EventAdapter.Update(SelectRow);
            }

            var main = System.Windows.Application.Current.MainWindow as frmMain;
            main.tBasket.uccSelectDate.RefreshDays();

            // Example: with index 2, removing row 0 sets index to 1, the fade lowers it to 0, and
            // PlayNext raises it back to 1, so the same note keeps playing. Removing row 2 itself
            // leaves index at 2, so after the fade the note that slid into slot 2 plays.
            if (idx <= index)
            {
                // The playing note moves down a place at once when an earlier one is removed.
                if (idx < index) index--;
                var volume = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(250)));
                volume.Completed += new EventHandler(animationVolume_Completed);
                meSound.BeginAnimation(MediaElement.VolumeProperty, volume);
            }

            var height = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(250)));
            height.Completed += new EventHandler(animation_Completed);

            // The height animation needs a numeric start value, so Height is first fixed to the
            // rendered height.
            gMessage.Height = gMessage.RenderSize.Height;
            gMessage.BeginAnimation(FrameworkElement.HeightProperty, height);
            
        }

        void animation_Completed(object sender, EventArgs e)
        {
            // Once the last note is gone the window closes. The closing pass then finds no rows to
            // save.
            if (this.CurrentRows.Count < 1)
            {
                this.timSound.Stop();
                Close();
                return;
            }

            lbMessages.ItemsSource = null;
            lbMessages.ItemsSource = CurrentRows;
            if (index >= 0 && index < CurrentRows.Count)
            {
                lbMessages.ScrollIntoView(CurrentRows[index]);
            }
        }

        private void btnWaitMessage_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            gMessage = btn.Tag as Grid;
            SelectRow = gMessage.Tag as tEventsRow;
            // Postpones only this note, by the slider's minutes from now, and saves it before it
            // leaves the list.
            SelectRow.cNextDate = DateTime.Now.AddMinutes(this.slTime.SelectInterval);

            if (!IsDebug)
            {
                frmMain.EventAdapter.Update(SelectRow);
            }

            idx = CurrentRows.IndexOf(SelectRow); 


            var main = System.Windows.Application.Current.MainWindow as frmMain;
            main.tBasket.uccSelectDate.RefreshDays();

            if (!CurrentRows.Remove(SelectRow)) return;

            if (idx <= index)
            {
                if (idx < index) index--;
                var volume = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(250)));
                volume.Completed += new EventHandler(animationVolume_Completed);
                meSound.BeginAnimation(MediaElement.VolumeProperty, volume);
            }

            // Unlike a completed note, a postponed one also fades out while it collapses.
            var opacity = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(250)));
            gMessage.BeginAnimation(FrameworkElement.OpacityProperty, opacity);

            var height = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(250)));
            height.Completed += new EventHandler(animation_Completed);

            gMessage.Height = gMessage.RenderSize.Height;
            gMessage.BeginAnimation(FrameworkElement.HeightProperty, height);
        }

        /// <summary>
        /// Runs when the sound has faded after the removal of a note at or before the playing one.
        /// The click already moved index down a place for an earlier note; it drops once more
        /// because PlayNext increments it before playing.
        /// </summary>
        void animationVolume_Completed(object sender, EventArgs e)
        {
            index--;
            PlayNext();
        }

        private void bdrMessage_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs each time an item is created, which includes after every rebinding. Only the
            // item at index gets the mute toggle, its tooltip and the green background.
            Border bdrMessage = sender as Border;

            Grid gMessage = bdrMessage.FindName("gMessage") as Grid;
            Image imgIsPlay = gMessage.FindName("imgIsPlay") as Image;
            Button btnWaitMessage = gMessage.FindName("btnWaitMessage") as Button;
            Button btnCloseMessage = gMessage.FindName("btnCloseMessage") as Button;

            
            btnWaitMessage.ToolTip = Localize.GetData("ttWaitMessage");
            btnCloseMessage.ToolTip = Localize.GetData("ttCloseMessage");

            tEventsRow row = gMessage.Tag as tEventsRow;

            Int32 id = this.CurrentRows.IndexOf(row);

            bdrMessage.CornerRadius = new CornerRadius(5);

            if (index == id)
            {
                imgIsPlay.MouseLeftButtonUp += new MouseButtonEventHandler(imgIsPlay_MouseLeftButtonUp);
                imgIsPlay.ToolTip = (meSound.IsMuted ? Localize.GetData("ttOnSound") : Localize.GetData("ttOffSound"));

                imgIsPlay.Source = (meSound.IsMuted ? App.Current.Resources["imgDeActiveMessage"] as BitmapImage : App.Current.Resources["imgActiveMessage"] as BitmapImage);
                bdrMessage.Background = new SolidColorBrush(Color.FromRgb(220, 255, 209));
            }
            
        }

        void imgIsPlay_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            Image imgIsPlay = sender as Image;
            // The single player is shared by all notes, so muting stays in effect for the notes
            // played after this one.
            meSound.IsMuted = !meSound.IsMuted;

            imgIsPlay.Source = (meSound.IsMuted ? App.Current.Resources["imgDeActiveMessage"] as BitmapImage : App.Current.Resources["imgActiveMessage"] as BitmapImage);
            imgIsPlay.ToolTip = (meSound.IsMuted ? Localize.GetData("ttOnSound") : Localize.GetData("ttOffSound"));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // The first close is cancelled and the balloon collapses. closeAnimation_Completed
            // sets IsClosed before calling Close again, so that second call is allowed through.
            if (!IsClosed)
            {
                e.Cancel = true;

                var heightAnim = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(250)));
                var opacityAnim = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(250)));

                heightAnim.Completed += new EventHandler(closeAnimation_Completed);

                this.blnMessage.BeginAnimation(FrameworkElement.HeightProperty, heightAnim);
                this.blnMessage.BeginAnimation(Grid.OpacityProperty, opacityAnim);                
            }   
        }

        void closeAnimation_Completed(object sender, EventArgs e)
        {
            IsClosed = true;

            if (!IsDebug)
            {
                // Completing works like the per-note close button: each row is copied to the
                // basket and moved on to its next date. Postponing pushes each row the slider's
                // minutes into the future.
                if (IsCloseEvents)
                {
                    foreach (tEventsRow row in CurrentRows)
                    {
                        frmMain.BasketAdapter.Insert(row.cMessage, row.cNextDate, row.cType, row.cWeeks, row.cMarker, row.cSound, row.cNextDate);
                        EventManipulation.SetNextDate(row);
                        frmMain.EventAdapter.Update(row);
                    }
                }
                else
                {
                    foreach (tEventsRow row in CurrentRows)
                    {
                        row.cNextDate = DateTime.Now.AddMinutes(slTime.SelectInterval);
                        frmMain.EventAdapter.Update(row);
                    }
                }
            }

            frmMessenger.IsActiveMessage = false;

            Close();
        }
	}
}
