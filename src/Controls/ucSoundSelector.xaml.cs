using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Note_Carrier.Controls
{
    /// <summary>
    /// Picks a sound file: one of the Sounds folder next to the program, or any file browsed to.
    /// </summary>
    public partial class ucSoundSelector : UserControl
    {
        public ucSoundSelector()
        {
            InitializeComponent();
            foreach (var file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sounds")))
                AddFile(file);
        }

        /// <summary>
        /// The chosen sound file; a file not in the list is added to it.
        /// </summary>
        public string FilePath
        {
            get
            {
                var item = cbSounds.SelectedItem as ComboBoxItem;
                return item == null ? null : (string)item.Tag;
            }
            set
            {
                cbSounds.SelectedItem = cbSounds.Items.Cast<ComboBoxItem>().FirstOrDefault(i => (string)i.Tag == value)
                    ?? AddFile(value);
            }
        }

        private ComboBoxItem AddFile(string file)
        {
            var item = new ComboBoxItem { Content = Path.GetFileName(file), Tag = file, ToolTip = file };
            cbSounds.Items.Add(item);
            return item;
        }

        private void btnBrowse_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Sounds|*.wav;*.mp3;*.wma|All files|*.*" };
            if (dialog.ShowDialog() == true)
                FilePath = dialog.FileName;
        }
    }
}
