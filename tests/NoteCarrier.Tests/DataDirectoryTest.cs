using System;
using System.IO;
using Note_Carrier.Database.DataModelTableAdapters;

namespace NoteCarrier.Tests
{
    /// <summary>
    /// As App does at start: the program's folder is the working folder, and the shipped starter
    /// database is copied into a new DataDirectory.
    /// </summary>
    public abstract class DataDirectoryTest : IDisposable
    {
        protected readonly string DataDirectory = Path.Combine(Path.GetTempPath(), "NoteCarrier" + Guid.NewGuid().ToString("N"));
        protected readonly tEventsTableAdapter Events = new tEventsTableAdapter();
        protected readonly tExceptionTableAdapter Exceptions = new tExceptionTableAdapter();
        protected readonly tBasketEventsTableAdapter Basket = new tBasketEventsTableAdapter();

        protected DataDirectoryTest()
        {
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Directory.CreateDirectory(Path.Combine(DataDirectory, "database"));
            File.Copy(Path.Combine("database", "database.sdf"), Path.Combine(DataDirectory, "database", "database.sdf"));
            AppDomain.CurrentDomain.SetData("DataDirectory", DataDirectory);
        }

        public void Dispose()
        {
            Directory.Delete(DataDirectory, true);
        }
    }
}
