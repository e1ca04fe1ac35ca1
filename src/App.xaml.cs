/*
 * Prepares the app at startup. It makes the executable's folder the current directory and keeps
 * the first command-line argument in cmdArgs. On first run it copies the bundled database.sdf into
 * a shared documents folder. It then records that folder as the application's DataDirectory.
 */
using System;
using System.Windows;

namespace Note_Carrier
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public string cmdArgs {get; set;}

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            string curDir = System.IO.Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath);

            try
            {
                System.IO.Directory.SetCurrentDirectory(curDir);
                // With no command-line arguments this index throws, and the empty catch leaves
                // cmdArgs null.
                cmdArgs = e.Args[0];
            }catch 
            { }
            string appDataDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + @"\Note Carrier\";
            // An existing database copy is never overwritten, so user data there survives later
            // starts.
            if (!System.IO.File.Exists(appDataDir + @"database\database.sdf"))
            {
                if (!System.IO.Directory.Exists(appDataDir))
                {
                    System.IO.Directory.CreateDirectory(appDataDir);

                }
                if (!System.IO.Directory.Exists(appDataDir + @"database"))
                {
                    System.IO.Directory.CreateDirectory(appDataDir + @"database");
                }
                System.IO.File.Copy(curDir + @"\database\database.sdf", appDataDir + @"database\database.sdf");
            }
            // This runs on every start, so DataDirectory points at the shared folder even when no
            // copy was made.
            AppDomain.CurrentDomain.SetData("DataDirectory", appDataDir);

        }
    }
}
