/*
 * Runs the main tray-resident window: it enforces a single running instance through a named mutex
 * and event, seeds a purchase-reminder event on first run, and limits the UI to the support tab
 * when the trial has ended unregistered. Otherwise InitializeNoteCarrier wires hotkeys, form
 * events and a one-second timer that opens a messenger for due events. Two background threads wait
 * on named events and marshal to the UI thread: one re-shows this window when another instance
 * starts, one opens the add form when signalled from outside. Showing and hiding animate the
 * height of bdrMain, and every menu, button and hotkey goes through SetMainWindowState.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Note_Carrier.Localization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Note_Carrier.Classes;
using Note_Carrier.Controls;
using Note_Carrier.Database.DataModelTableAdapters;


namespace Note_Carrier
{
    /// <summary>
    /// Логика взаимодействия для frmMain.xaml
    /// </summary>
    public partial class frmMain : Window
    {
        #region Var

        /// <summary>
        /// Shared table adapters used by this window for all reads and writes of events.
        /// </summary>
        public static tEventsTableAdapter EventAdapter = new tEventsTableAdapter();
        public static tExceptionTableAdapter ExceptionAdapter = new tExceptionTableAdapter();
        public static tBasketEventsTableAdapter BasketAdapter = new tBasketEventsTableAdapter();

        #endregion

        #region GUI Events

        //Конструктор
        public frmMain()
        {
            // открываем мьютекс/семафор по его имени
            try
            {
                // OpenExisting throws when no instance owns the name yet; the empty catch leaves
                // mutexProgram null, which is the normal first-instance path.
                mutexProgram = Mutex.OpenExisting("NoteCarrierMutex_Started");
            }
            catch {}

            if (mutexProgram != null)
            {
                // Another instance is running: setting its named auto-reset event wakes its
                // OnActivated thread so it shows itself, and this process then ends.
                EventWaitHandle actived = EventWaitHandle.OpenExisting("NoteCarrierMutex_Activated");
                actived.Reset();
                actived.Set();
                Process.GetCurrentProcess().Kill();
            }
            evActivated = new EventWaitHandle(false,
             EventResetMode.AutoReset,"NoteCarrierMutex_Activated");

            // Creating the mutex with initial ownership marks this process as the running instance
            // for the rest of its life.
            mutexProgram = new Mutex(true, "NoteCarrierMutex_Started");
            thActived = new Thread(OnActivated);
            // Background so this waiting thread never keeps the process alive after the UI exits.
            thActived.IsBackground= true;
            evActivated = new EventWaitHandle(false,
                                EventResetMode.AutoReset, "NoteCarrierMutex_Activated");

            thActived.Start(this);


            if (Options.IsThisFirst)
            {
                try
                {
                    // Reports the installation to a remote page; the response is opened and
                    // disposed unread, and any failure is ignored so startup continues offline.
                    var uri = new Uri("http://product-site.example/programUse.php?state=installed");
                    var myReq = System.Net.WebRequest.Create(uri);
                    using (var resp = (System.Net.HttpWebResponse)myReq.GetResponse())
                    using (var sr = new System.IO.StreamReader(resp.GetResponseStream())) { }
                }
                catch {}

                // The reminder event is scheduled for 09:00 today.
                var time = DateTime.Today.AddHours(9);
                EventAdapter.Insert(time, 1, 1, 254, 12, Options.Melody, DateTime.Now,
                    "Trial version is expire, please go to product-site.example to buy on activation key", 7);

                // Takes the largest cID as the row just inserted, so this relies on new rows
                // getting the highest ID; tEvents_evEditForm uses it to block editing that event.
                Options.IdBuyEvent =
                    EventAdapter.GetData(string.Empty).Max(ev => ev.cID);

                Options.SaveConfig();
            }

            InitializeComponent();

            bdrMain.Loaded += frmMain_Loaded;
            timTime.Tick += timTime_Tick;
            timTime.Interval = 100;
            timTime.Start();
            // Calling the tick once now fills the clock before the first 100 ms interval elapses.
            timTime_Tick(null, null);

            // Trial over and unregistered: only the support tab and a registration/exit tray menu
            // remain, and the early return skips InitializeNoteCarrier, so no hotkeys, event timer
            // or thNewEvent exist until Options_evRegister.
            if (!Options.IsRegister && Options.IsLastDayStart)
            {
                var result = MsgBox.Show(Localize.GetData("msgInvalidRegister"), MessageBoxBtns.OK | MessageBoxBtns.Buy);
                if (result == MessageBoxBtns.Buy)
                {
                    Process.Start("https://secure.payproglobal.com//orderpage.aspx?products=55555");
                }

                tcContent.Items.Clear();
                tcContent.Items.Add(tiSupport);

                niSysTrayIcon.Visibility = Visibility.Visible;
                cmIcon.Items.Clear();
                cmIcon.Items.Add(miRegistration);
                cmIcon.Items.Add(miExit);
                return;
            }
            InitializeNoteCarrier();
            // Registration hides the registration item only in the full UI path.
            if (Options.IsRegister)
            {
                miRegistration.Visibility = Visibility.Collapsed;
            }
        }

        private void InitializeNoteCarrier()
        {
            WinApiModule.StartHook();

            // Each Ctrl combination maps to a view or filter state; Escape closes the edit form or
            // hides the window, as decided in SetMainWindowState.
            ctrlHotKey.Add(HotKeys.Ctrl | HotKeys.N, () => SetMainWindowState(MainWindowState.Add));
            ctrlHotKey.Add(HotKeys.Ctrl | HotKeys.D, () => SetMainWindowState(MainWindowState.Day));
            ctrlHotKey.Add(HotKeys.Ctrl | HotKeys.W, () => SetMainWindowState(MainWindowState.Week));
            ctrlHotKey.Add(HotKeys.Ctrl | HotKeys.M, () => SetMainWindowState(MainWindowState.Month));
            ctrlHotKey.Add(HotKeys.Ctrl | HotKeys.Y, () => SetMainWindowState(MainWindowState.Year));
            ctrlHotKey.Add(HotKeys.Ctrl | HotKeys.T, () => SetMainWindowState(MainWindowState.ToDay));
            ctrlHotKey.Add(HotKeys.Escape, () => SetMainWindowState(MainWindowState.Close));


            tEvents.evShowForm += tEvents_evShowForm;
            tEvents.evEditForm += tEvents_evEditForm;

            frmEvent.evHideForm += frmEvent_evHideForm;
            frmEvent.evSaveForm += frmEvent_evSaveForm;

            // Polls once per second for due events; the Windows Forms timer raises Tick on the UI
            // thread, so the handler can touch controls directly.
            timRunEvent.Tick += timRunEvent_Tick;
            timRunEvent.Interval = 1000;
            timRunEvent.Start();

            // Created here but started later, either in frmMain_Loaded or in Options_evRegister
            // once registration completes.
            thNewEvent = new Thread(HookNewEvent);

            tBasket.uccSelectDate.RefreshDays();
            tEvents.uccSelectDate.RefreshDays();
        }

        /// <summary>
        /// Raised after a successful registration: restores the full tab set and tray menu, selects
        /// the support tab (index 3), then performs the initialisation the restricted constructor
        /// path skipped.
        /// </summary>
        private void Options_evRegister(object sender, EventArgs e)
        {
            tcContent.Items.Clear();
            tcContent.Items.Add(tiEvents);
            tcContent.Items.Add(tiBasket);
            tcContent.Items.Add(tiOption);
            tcContent.Items.Add(tiSupport);
            tcContent.SelectedIndex = 3;

            cmIcon.Items.Clear();
            cmIcon.Items.Add(miEvents);
            cmIcon.Items.Add(miBasket);
            cmIcon.Items.Add(new Separator());
            cmIcon.Items.Add(miOptions);
            cmIcon.Items.Add(new Separator());
            cmIcon.Items.Add(miExit);

            InitializeNoteCarrier();

            thNewEvent.IsBackground = true;
            thNewEvent.Start(this);
            
        }

        private void frmMain_Loaded(object sender, RoutedEventArgs e)
        {
            // The border's laid-out height is remembered as the target for Show before it is
            // collapsed to 0, so the window starts hidden in the tray.
            iHeight = (int)bdrMain.RenderSize.Height;
            bdrMain.Height = 0;
            ShowInTaskbar = false;

            // Starting with the "options" argument opens the window straight on the options tab.
            if (((App)Application.Current).cmdArgs == "options")
            {
                SetMainWindowState(MainWindowState.Option);
            }
            niSysTrayIcon.Visibility = Visibility.Visible;

            if (!Options.IsRegister)
            {
                Options.evRegister += Options_evRegister;

                niSysTrayIcon.BalloonTipText = Localize.GetData("msgLastDaysRegister") + Options.RegisterDays;
                niSysTrayIcon.BalloonTipTitle = Localize.GetData("msgTitleRegister");
                niSysTrayIcon.ShowBalloonTip(5000);
            }
            // The exact opposite of the constructor's restricted case, so thNewEvent is started
            // only on the paths where InitializeNoteCarrier has created it.
            if (Options.IsRegister || !Options.IsLastDayStart)
            {
                thNewEvent.IsBackground = true;
                thNewEvent.Start(this);

                tBasket.uccSelectDate.RefreshDays();
            }
        }

        private static void HookNewEvent(object args)
        {
            // Static thread procedure; the window instance arrives through the Start argument.
            var frm = args as frmMain;

            var hEvent = WinApiModule.OpenEvent(2031619, 0, "EventHotKeysNoteCarrier_New");
            // -1 waits without limit; a return of 0 means signaled, anything else ends the loop.
            while (WinApiModule.WaitForSingleObject(hEvent, -1) == 0)
            {
                // Invoke blocks this thread until the UI has handled the request, so repeated
                // signals are processed one at a time.
                Application.Current.Dispatcher.Invoke(
                    new Action(() => frm.SetMainWindowState(MainWindowState.Add)));
            }
        }

        //Открыть окно
        private void Show()
        {
            ShowInTaskbar = true;
            var animation = new DoubleAnimation(iHeight, new Duration(TimeSpan.FromMilliseconds(300)));
            bdrMain.BeginAnimation(HeightProperty, animation);
        }

        //Спрятать окно
        private void Hide()
        {
            var animation = new DoubleAnimation(0, new Duration(TimeSpan.FromMilliseconds(300)));
            bdrMain.BeginAnimation(HeightProperty, animation);
        }

        //Другая версия программа запущенна
        private static void OnActivated(object frm)
        {
            var frmThis = frm as frmMain;

            while (true)
            {
                frmThis.evActivated.WaitOne();
                var dispatcher = Application.Current.Dispatcher;
                dispatcher.BeginInvoke(new Action(() =>
                {
                    frmThis.Show();
                    frmThis.Activate();
                }));
            }
        }

        //Запуск события
        private void timRunEvent_Tick(object sender, EventArgs e)
        {
            // While a messenger is open, new due events wait for a later tick, so messenger
            // windows do not pile up.
            if (Windows.frmMessenger.IsActiveMessage)
            {
                return;
            }

            try
            {
                var dtRuning = EventAdapter.GetActiveEvents();

                if (dtRuning.Rows.Count == 0)
                {
                    return;
                }

                // One messenger window receives every row returned, and the list is refreshed
                // afterwards so its display matches the stored events.
                var messenger = new Windows.frmMessenger(dtRuning);
                messenger.Show();

                tEvents.RefreshList();
            }
            catch {}
        }
        //Смена состояния окна
        public void SetMainWindowState(MainWindowState state)
        {
            Show();
            Activate();
            try
            {
                IEventTab currentTab = null;
                if (tcContent.SelectedIndex == 0 && !IsFormShow)
                {
                    currentTab = tEvents;
                }
                if (tcContent.SelectedIndex == 1)
                {
                    tcContent.SelectedIndex = 1;
                    currentTab = tBasket;
                }

                switch (state)
                {
                    case MainWindowState.Events:
                        tcContent.SelectedIndex = 0;
                        break;
                    case MainWindowState.Basket:
                        tcContent.SelectedIndex = 1;
                        break;
                    case MainWindowState.Option:
                        tcContent.SelectedIndex = 2;
                        break;
                    case MainWindowState.Support:
                        tcContent.SelectedIndex = 3;
                        break;
                    case MainWindowState.Add:
                        tcContent.SelectedIndex = 0;
                        // When the edit form is already open, Add only switches to the events tab
                        // and keeps the form's current content.
                        if (!IsFormShow)
                        {
                            tEvents.btnAdd_Click(null, null);
                        }

                        break;
                    case MainWindowState.ToDay:
                        currentTab.SetToDayMode();
                        break;
                    case MainWindowState.Day:
                        currentTab.SetTabState(EventFilters.ToDay);
                        break;
                    case MainWindowState.Month:
                        currentTab.SetTabState(EventFilters.ToMonth);
                        break;
                    case MainWindowState.Year:
                        currentTab.SetTabState(EventFilters.ToYear);
                        break;
                    case MainWindowState.Week:
                        currentTab.SetTabState(EventFilters.ToWeek);
                        break;
                    case MainWindowState.Close:
                        // Escape works in two steps: the first closes an open edit form, the next
                        // hides the window.
                        if (IsFormShow)
                        {
                            HideForm();
                        }
                        else
                        {
                            ShowInTaskbar = false;
                            Hide();
                        }
                        break;
                }
            }
            catch {}
        }

        //Обновление време
        private void timTime_Tick(object sender, EventArgs e)
        {
            tbTime.Text = DateConverter.ToTimeSecondFormatString(DateTime.Now);
        }

        private void frmEvent_evHideForm(object sender, EventArgs e)
        {
            HideForm();
        }

        private void tEvents_evShowForm(object sender, EventArgs e)
        {
            ShowForm();
        }

        //Закрытие окна
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            ShowInTaskbar = false;
            Hide();
        }

        /// <summary>
        /// Cross-fades back to the list over 250 ms: the form fades out while drifting 20 px right,
        /// and the list fades in sliding from 20 px left to its place. IsFormShow is cleared before
        /// the animations, so state checks made during them already see the list.
        /// </summary>
        private void HideForm()
        {
            IsFormShow = false;
            tEvents.Visibility = Visibility.Visible;
            var time = new Duration(TimeSpan.FromMilliseconds(250));
            var animation1 = new DoubleAnimation(0, time);
            var animation2 = new ThicknessAnimation(new Thickness(20, 0, -20, 0), time);
            var animation3 = new DoubleAnimation(0, 1, time);
            var animation4 = new ThicknessAnimation(new Thickness(-20, 0, 20, 0), new Thickness(0, 0, 0, 0), time);

            // The form is collapsed only after the fade, so it stays visible while it fades out.
            animation3.Completed += animation3_Completed;

            frmEvent.BeginAnimation(OpacityProperty, animation1);
            frmEvent.BeginAnimation(MarginProperty, animation2);

            tEvents.BeginAnimation(OpacityProperty, animation3);
            tEvents.BeginAnimation(MarginProperty, animation4);
        }

        private void animation3_Completed(object sender, EventArgs e)
        {
            frmEvent.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Mirror of HideForm: Initial prepares the form before it is made visible, the list slides
        /// left and fades out, and the form arrives from the right; the list is collapsed when the
        /// form's slide completes.
        /// </summary>
        private void ShowForm()
        {
            IsFormShow = true;
            frmEvent.Initial();

            frmEvent.Visibility = Visibility.Visible;
            var time = new Duration(TimeSpan.FromMilliseconds(250));
            var animation1 = new DoubleAnimation(0, time);
            var animation2 = new ThicknessAnimation(new Thickness(-20, 0, 20, 0), time);
            var animation3 = new DoubleAnimation(0, 1, time);
            var animation4 = new ThicknessAnimation(new Thickness(20, 0, -20, 0), new Thickness(0, 0, 0, 0), time);

            animation4.Completed += animation4_Completed;

            tEvents.BeginAnimation(OpacityProperty, animation1);
            tEvents.BeginAnimation(MarginProperty, animation2);

            frmEvent.BeginAnimation(OpacityProperty, animation3);
            frmEvent.BeginAnimation(MarginProperty, animation4);
        }

        private void animation4_Completed(object sender, EventArgs e)
        {
            tEvents.Visibility = Visibility.Collapsed;
        }

        #region Для перемещения формы

        //Передвиежение главного окна
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        #endregion

        /// <summary>
        /// Edit mode writes the bound row back; otherwise a new row is inserted, with evDate passed
        /// both as the event time and as the second date argument.
        /// </summary>
        private void frmEvent_evSaveForm(object sender, EventArgs e)
        {
            if (frmEvent.IsModeEdit)
            {
                EventAdapter.Update(frmEvent.CurrentRow);
            }
            else
            {
                EventAdapter.Insert(frmEvent.evDate, (int)frmEvent.evRepeat, 1, frmEvent.evWeeks,
                    (int)frmEvent.evType, frmEvent.evSound, frmEvent.evDate, frmEvent.evMessage,
                    frmEvent.evCountDays);
            }
            
            tEvents.RefreshList();

            HideForm();

            // Refreshes the calendar's days so days with events reflect the change just saved.
            tEvents.uccSelectDate.RefreshDays();
        }
    
        private void tEvents_evEditForm(object sender, EventArgs e)
        {
            // The purchase-reminder event created on first run cannot be edited; the user is
            // offered the purchase page instead.
            if (tEvents.CurrentRow.cID == Options.IdBuyEvent)
            {
                var result = MsgBox.Show(Localize.GetData("MsgBoxDeleteBuyEvent"),
                    MessageBoxBtns.OkLater | MessageBoxBtns.Buy);

                if (result == MessageBoxBtns.Buy)
                {
                    Process.Start("https://secure.payproglobal.com//orderpage.aspx?products=55555");
                }

                return;
            }

            frmEvent.CurrentRow = tEvents.CurrentRow;
            ShowForm();
        }

        #endregion

        #region Меню в трее

        private void niSysTrayIcon_MouseClick(object sender, MouseButtonEventArgs e)
        {
           
        }

        private void miEvents_Click(object sender, RoutedEventArgs e)
        {
            SetMainWindowState(MainWindowState.Events);
        }

        private void miAbout_Click(object sender, RoutedEventArgs e)
        {
            SetMainWindowState(MainWindowState.Support);
        }

        //Закрыть приложение
        private void miExit_Click(object sender, RoutedEventArgs e)
        {
            // The tray icon is hidden first because killing the process skips normal shutdown,
            // which would otherwise leave the icon behind.
            niSysTrayIcon.Visibility = Visibility.Collapsed;
            Process.GetCurrentProcess().Kill();
        }

        //Регистрация
        private void miRegistration_Click(object sender, RoutedEventArgs e)
        {
            SetMainWindowState(MainWindowState.Support);
        }

        //Настройки
        private void miOptions_Click(object sender, RoutedEventArgs e)
        {
            SetMainWindowState(MainWindowState.Option);
        }

        private void miBasket_Click(object sender, RoutedEventArgs e)
        {
            SetMainWindowState(MainWindowState.Basket);
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // All keys are forwarded to the hotkey table built in InitializeNoteCarrier.
            ctrlHotKey.KeyDown(e.Key);
        }
        #endregion

        #region Fields

        /// <summary>
        /// True while the edit form is the visible pane; SetMainWindowState checks it to route Add,
        /// Escape and the filter hotkeys.
        /// </summary>
        private bool IsFormShow;

        /// <summary>
        /// Owned for the whole process to mark this instance as running; it is never released
        /// explicitly.
        /// </summary>
        private Mutex mutexProgram;
        private EventWaitHandle evActivated;
        private Thread thActived;

        Thread thNewEvent;

        private readonly System.Windows.Forms.Timer timTime = new System.Windows.Forms.Timer();
        /// <summary>
        /// Full height of bdrMain, captured on load and used as the Show animation target.
        /// </summary>
        private int iHeight;

        private readonly System.Windows.Forms.Timer timRunEvent = new System.Windows.Forms.Timer();

        private readonly HotKeyCtrl ctrlHotKey = new HotKeyCtrl();

        #endregion

        private void niSysTrayIcon_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
           
        }

        /// <summary>
        /// Closing the window only hides it; leaving the application goes through the tray Exit
        /// item.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            btnClose_Click(null,null);    
            e.Cancel = true;
        }

        /// <summary>
        /// Minimizing collapses the border; any other state change expands it again.
        /// </summary>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            if (WindowState == WindowState.Minimized)
            {
                Hide();
            }
            else
            {
                Show();
            }
        }

        private void niSysTrayIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

        }

        /// <summary>
        /// A tray icon click opens the window in today mode on the current tab.
        /// </summary>
        private void niSysTrayIcon_MouseClick_1(object sender, MouseButtonEventArgs e)
        {
            SetMainWindowState(MainWindowState.ToDay);
        }

        private void btnEventsState_Click(object sender, EventArgs e)
        {
            SetMainWindowState(MainWindowState.Events);
        }

        private void btnAboutState_Click(object sender, EventArgs e)
        {
            SetMainWindowState(MainWindowState.Support);
        }

        private void btnOptionsState_Click(object sender, EventArgs e)
        {
            SetMainWindowState(MainWindowState.Option);
        }

        private void btnBasketState_Click(object sender, EventArgs e)
        {
            SetMainWindowState(MainWindowState.Basket);
        }
    }
}
