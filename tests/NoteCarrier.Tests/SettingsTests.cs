/*
 * Checks settings storage, the trial countdown, localized texts and hotkey chords against the
 * temporary data folder from the base class. Restart reruns Options' static constructor, so a test
 * can save its settings and read them back the way a new start of the program does. The settings
 * tests call it first, so Options does not keep state from another test.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Input;
using Note_Carrier.Classes;
using Note_Carrier.Localization;
using Xunit;

namespace NoteCarrier.Tests
{
    /// <summary>
    /// Settings and the trial, texts, and the window's hotkeys.
    /// </summary>
    public class SettingsTests : DataDirectoryTest
    {
        /// <summary>
        /// Loads the settings again, as a new start of the program does.
        /// </summary>
        private static void Restart()
        {
            // Invoking the type initializer through reflection reloads the static settings from
            // the current DataDirectory.
            typeof(Options).TypeInitializer.Invoke(null, null);
        }

        [Fact]
        public void SettingsAreSavedEncryptedAndReadAtTheNextStart()
        {
            Restart();
            // With no options.dat yet, this counts as a first start with all 30 days left.
            Assert.True(Options.IsThisFirst);
            Assert.Equal(30, Options.RegisterDays);
            Assert.False(Options.IsLastDayStart);

            Options.IdBuyEvent = 42;
            Options.TimeDate = TimeFormat.American;
            Options.WaitMessage = 25;
            Options.IsNotCanselAuto = true;
            Options.SaveConfig();
            // The saved file must not hold the enum name in plain text.
            Assert.DoesNotContain("American", File.ReadAllText(Path.Combine(DataDirectory, "options.dat")));

            Restart();
            Assert.False(Options.IsThisFirst);
            Assert.Equal(42, Options.IdBuyEvent);
            Assert.Equal(TimeFormat.American, Options.TimeDate);
            Assert.Equal(25, Options.WaitMessage);
            Assert.True(Options.IsNotCanselAuto);
            // The language was never set, so it comes back as English.
            Assert.Equal("English", Options.Language);

            // The byte-array form of the same cipher gives the data back.
            var crypt = typeof(Options).Assembly.GetType("Memo.Classes.Crypt");
            var data = new byte[] { 1, 2, 3 };
            // Finds the Encrypt(byte[], string) overload through reflection; Decrypt with the same
            // key must give back the same three bytes.
            var encrypted = crypt.GetMethod("Encrypt", new[] { typeof(byte[]), typeof(string) }).Invoke(null, new object[] { data, "key" });
            Assert.Equal(data, crypt.GetMethod("Decrypt", new[] { typeof(byte[]), typeof(string) }).Invoke(null, new object[] { encrypted, "key" }));
        }

        [Fact]
        public void TrialEndsThirtyDaysAfterTheFirstStartAndRegisteringSavesAndTells()
        {
            Restart();
            // Backdates the private FirstStart field to 29 days ago, which leaves 1 day of the
            // trial after the restart.
            typeof(Options).GetField("FirstStart", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.Today.AddDays(-29));
            Options.SaveConfig();
            Restart();
            Assert.Equal(1, Options.RegisterDays);
            Assert.False(Options.IsLastDayStart);

            // 40 days ago is past the 30-day trial, so the remaining days stop at 0 and this start
            // is flagged as the last day.
            typeof(Options).GetField("FirstStart", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, DateTime.Today.AddDays(-40));
            Options.SaveConfig();
            Restart();
            Assert.Equal(0, Options.RegisterDays);
            Assert.True(Options.IsLastDayStart);
            Assert.False(Options.IsRegister);

            int raised = 0;
            EventHandler handler = (sender, e) => raised++;
            Options.evRegister += handler;
            // Setting IsRegister raises evRegister once and stores the value, so it survives the
            // restart.
            Options.IsRegister = true;
            Options.evRegister -= handler;
            Assert.Equal(1, raised);
            Restart();
            Assert.True(Options.IsRegister);
        }

        [Fact]
        public void TextsComeFromTheLanguageFilesAndMissingKeysShowThemselves()
        {
            Assert.Contains("English", Localize.languages.ConvertAll(l => l.Name));
            Assert.Equal("Sound on", Localize.GetData("ttOnSound"));
            // A missing key returns the key itself.
            Assert.Equal("NoSuchKey", Localize.GetData("NoSuchKey"));
            Assert.Equal("Every month", EnumsMethods.GetName(typeof(EventType), EventType.ToMonth));
            // The combo box items carry the enum's values 0 to 3 in order.
            Assert.Equal(new[] { 0, 1, 2, 3 }, typeof(EventType).GetEnumsToComboBox().ConvertAll(i => i.Value));
        }

        [Fact]
        public void HotKeysNeedAModifierExceptEscape()
        {
            string ran = "";
            var keys = new HotKeyCtrl();
            keys.Add(HotKeys.Ctrl | HotKeys.N, () => ran += "N");
            keys.Add(HotKeys.Escape, () => ran += "Esc");

            // N without a modifier runs nothing.
            keys.KeyDown(Key.N);
            Assert.Equal("", ran);
            keys.KeyDown(Key.LeftCtrl);
            // With Ctrl down first, N runs the Ctrl+N action.
            keys.KeyDown(Key.N);
            Assert.Equal("N", ran);
            // The chord is cleared after each key, so N alone does nothing again.
            keys.KeyDown(Key.N);
            // Escape is the one key here that runs without a modifier.
            keys.KeyDown(Key.Escape);
            Assert.Equal("NEsc", ran);
        }
    }
}
