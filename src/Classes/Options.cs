/*
 * Keeps the program's settings in static properties with defaults. The static constructor
 * overwrites them from an encrypted XML file when one exists, and SaveConfig writes them all back
 * in the same form. The trial count rests on FirstStart, which is today until a saved file
 * supplies it, so the count carries over between runs only once the file has been saved. Setting
 * IsRegister to true saves at once and raises evRegister.
 */
namespace Note_Carrier.Classes
{
    using System;
    using System.IO;
    using System.Xml.Linq;
    using Memo.Classes;

    /// <summary>
    /// Program settings, read on first use from an encrypted file in the DataDirectory folder and
    /// written by SaveConfig. A missing file means the first start, from which the trial counts.
    /// </summary>
    public static class Options
    {
        /// <summary>
        /// The same password decrypts in the static constructor and encrypts in SaveConfig, so a
        /// changed value no longer matches files written before.
        /// </summary>
        private const string Password = "Note Carrier options";
        private const int TrialDays = 30;

        /// <summary>
        /// DataDirectory is read once, when the class is first used, so it must already be set in
        /// the AppDomain by then; Path.Combine throws on a null folder.
        /// </summary>
        private static readonly string FileName = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "options.dat");
        private static DateTime FirstStart = DateTime.Today;
        private static bool isRegister;

        public static event EventHandler evRegister;

        public static bool IsThisFirst { get; private set; }
        public static string Language { get; set; } = "English";
        public static DateFormat FormatDate { get; set; } = DateFormat.DDMMYY;
        public static TimeFormat TimeDate { get; set; } = TimeFormat.Evrope;
        public static string Melody { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds", "Alarm.wav");
        public static bool IsTopWindow { get; set; } = true;
        /// <summary>
        /// Minutes a reminder is postponed by.
        /// </summary>
        public static int WaitMessage { get; set; } = 10;
        /// <summary>
        /// Seconds each reminder's sound plays.
        /// </summary>
        public static int ShowMessageTime { get; set; } = 10;
        public static bool IsNotCanselAuto { get; set; }
        public static int IdBuyEvent { get; set; }

        /// <summary>
        /// Setting it to true saves the settings and raises evRegister.
        /// </summary>
        public static bool IsRegister
        {
            get { return isRegister; }
            set
            {
                isRegister = value;
                // Setting false only changes the field: nothing is saved and evRegister is not
                // raised.
                if (!value) return;
                SaveConfig();
                if (evRegister != null) evRegister(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Trial days left, never below 0.
        /// </summary>
        public static int RegisterDays
        {
            // Counts whole days since FirstStart: after 10 days, 30 - 10 = 20 are left; after 35
            // days, 30 - 35 = -5 is raised to 0.
            get { return Math.Max(0, TrialDays - (DateTime.Today - FirstStart).Days); }
        }

        public static bool IsLastDayStart
        {
            get { return RegisterDays == 0; }
        }

        static Options()
        {
            IsThisFirst = !File.Exists(FileName);
            if (IsThisFirst) return;

            // Field initializers have already run, so each value read here replaces its default.
            // The XElement casts to bool, int and DateTime throw when an element is missing, while
            // the string casts give null. A file without Language or Melody therefore leaves them
            // null, and Enum.Parse throws on a null name.
            var config = XElement.Parse(Crypt.Decrypt(File.ReadAllText(FileName), Password));
            Language = (string)config.Element("Language");
            // Enums are saved by name, since an enum's XElement content is its ToString, and they
            // are parsed back by name here.
            FormatDate = (DateFormat)Enum.Parse(typeof(DateFormat), (string)config.Element("FormatDate"));
            TimeDate = (TimeFormat)Enum.Parse(typeof(TimeFormat), (string)config.Element("TimeDate"));
            Melody = (string)config.Element("Melody");
            IsTopWindow = (bool)config.Element("IsTopWindow");
            WaitMessage = (int)config.Element("WaitMessage");
            ShowMessageTime = (int)config.Element("ShowMessageTime");
            IsNotCanselAuto = (bool)config.Element("IsNotCanselAuto");
            IdBuyEvent = (int)config.Element("IdBuyEvent");
            isRegister = (bool)config.Element("IsRegister");
            FirstStart = (DateTime)config.Element("FirstStart");
        }

        public static void SaveConfig()
        {
            var config = new XElement("Options",
                new XElement("Language", Language),
                new XElement("FormatDate", FormatDate),
                new XElement("TimeDate", TimeDate),
                new XElement("Melody", Melody),
                new XElement("IsTopWindow", IsTopWindow),
                new XElement("WaitMessage", WaitMessage),
                new XElement("ShowMessageTime", ShowMessageTime),
                new XElement("IsNotCanselAuto", IsNotCanselAuto),
                new XElement("IdBuyEvent", IdBuyEvent),
                new XElement("IsRegister", isRegister),
                new XElement("FirstStart", FirstStart));
            // Rewrites the whole file each time. IsRegister is written from its field, so saving
            // cannot run the setter again.
            File.WriteAllText(FileName, Crypt.Encrypt(config.ToString(), Password));
        }
    }
}
