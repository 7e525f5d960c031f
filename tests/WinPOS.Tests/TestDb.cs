/*
 * Gives tests direct access to the app's SQLite file at the path the app uses, and rebuilds that
 * file from scratch. Every existing table is dropped, the app's tables are created empty, and the
 * search and sort settings rows are inserted. Test parallelisation is turned off for the whole
 * assembly because all tests share this one file.
 */
using System.Linq;
using SQLite;
using WinPOS.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WinPOS.Tests
{
    /// <summary>
    /// A fresh database file as App.OnLaunched creates it, with the WPSET rows MainPage seeds.
    /// </summary>
    public static class TestDb
    {
        public static SQLiteConnection Open()
        {
            // Each call opens a new connection, which the caller must dispose.
            return new SQLiteConnection(SQLiteConnectionString.DBPath);
        }

        public static SQLiteConnection Reset()
        {
            var c = Open();
            // Table names are read from sqlite_master and quoted in the drop, so each listed table
            // goes before the schema is created again.
            foreach (var table in c.Query<SqliteMaster>("Select name From sqlite_master Where type = 'table'").ToList())
            {
                c.Execute("Drop Table \"" + table.name + "\"");
            }
            c.CreateTable<USRTMP>();
            c.CreateTable<WPSET>();
            c.CreateTable<ACUS>();
            c.CreateTable<ASTP>();
            c.CreateTable<AMMO>();
            c.CreateTable<APRS>();
            c.CreateTable<ACCU>();
            c.CreateTable<ACIT>();
            c.CreateTable<APRI>();
            c.CreateTable<APEK>();
            c.CreateTable<APRT>();
            c.CreateTable<ADRO>();
            c.CreateTable<ATPL>();
            c.CreateTable<APAR>();
            c.CreateTable<ASCU>();
            c.CreateTable<AYPAR>();
            c.CreateTable<ATHR>();
            c.CreateTable<ATLI>();
            c.CreateTable<ACUK>();
            c.CreateTable<AITK>();
            c.CreateTable<CUSVIS>();
            c.CreateTable<ABANK>();
            c.CreateTable<ATHRX>();
            c.CreateTable<ATLIX>();
            c.CreateTable<ACUKI>();
            c.CreateTable<SYNCLOG>();
            // Setting 1 holds "300" as its first value, and WPSettingsTests writes the search
            // delay there. Codes 9 to 16 hold one-slot sorts: a column choice, its label, and a
            // direction.
            Setting(c, 1, "300", "", "");
            Setting(c, 9, "1", "Επωνυμία", "Αύξουσα");
            Setting(c, 10, "1", "Περιγραφή Είδους", "Αύξουσα");
            Setting(c, 11, "2", "Αριθμό Παραγγελίας", "Φθίνουσα");
            Setting(c, 12, "3", "Αριθμό Παραγγελίας", "Φθίνουσα");
            Setting(c, 13, "1", "Σειρά Εισαγωγής", "Αύξουσα");
            Setting(c, 14, "2", "Αριθμό Παραστατικού", "Φθίνουσα");
            Setting(c, 15, "3", "Αριθμό Παραστατικού", "Φθίνουσα");
            Setting(c, 16, "1", "Σειρά Εισαγωγής", "Αύξουσα");
            return c;
        }

        /// <summary>
        /// Inserts a one-slot sort under the given code with an empty description.
        /// </summary>
        private static void Setting(SQLiteConnection c, int code, string a, string b, string dir)
        {
            WPSET setting = SortSetting(a, b, dir);
            setting.SetCode = code;
            setting.SetDescription = "";
            c.Insert(setting);
        }

        /// <summary>
        /// A setting with its first slot filled, as the settings page saves a one-column sort.
        /// </summary>
        public static WPSET SortSetting(string a, string b, string dir)
        {
            return new WPSET { SetValue1a = a, SetValue1b = b, SetValue1c = dir,
                SetValue2a = "", SetValue2b = "", SetValue2c = "", SetValue3a = "", SetValue3b = "", SetValue3c = "" };
        }

        /// <summary>
        /// Row shape for the sqlite_master query; the lower-case property name matches the column
        /// it is filled from.
        /// </summary>
        private class SqliteMaster
        {
            public string name { get; set; }
        }
    }
}
