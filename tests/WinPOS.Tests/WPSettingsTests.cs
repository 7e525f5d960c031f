/*
 * Checks WPSettingsVM on a freshly reset database. A sort setting is compacted so its filled slots
 * move up, then turned into an Order By clause, and setting 1 stores the search delay. The last
 * test reads company parameters and the sync log after a synchronisation, and checks that the log
 * date is shown day-first.
 */
using System.Linq;
using System.Threading.Tasks;
using WinPOS.Models;
using WinPOS.ViewModels;
using Xunit;

namespace WinPOS.Tests
{
    public class WPSettingsTests
    {
        [Fact]
        public void SortSettingIsTidiedAndBecomesTheOrderByClause()
        {
            TestDb.Reset().Dispose();
            var wpsettingsVM = new WPSettingsVM();
            // Setting 9, seeded as "1" ascending, gives one column with no direction word. The
            // clause starts with a space, so it can be appended to a select.
            Assert.Equal(" Order By CusDescription", wpsettingsVM.GetSortString("9"));

            // Slot 1 left blank: the filled slots move up, and Φθίνουσα gives Desc.
            wpsettingsVM.UpdateWPSettingItem("9", new WPSET { SetValue1a = "", SetValue1b = "", SetValue1c = "",
                SetValue2a = "3", SetValue2b = "Α.Φ.Μ.", SetValue2c = "Φθίνουσα", SetValue3a = "2", SetValue3b = "Κωδικό Πελάτη", SetValue3c = "" });
            WPSET stored = wpsettingsVM.GetWPSetting("9");
            Assert.Equal("3", stored.SetValue1a);
            Assert.Equal("2", stored.SetValue2a);
            // Choice "3" maps to CusAfm and "2" to CusCode, and a blank direction adds no word
            // after the column.
            Assert.Equal(" Order By CusAfm Desc, CusCode", wpsettingsVM.GetSortString("9"));

            // All three slots filled: the clause still starts with a space.
            stored.SetValue3a = "1";
            wpsettingsVM.UpdateWPSettingItem("9", stored);
            // A third column follows after a comma; its name is not checked here.
            Assert.StartsWith(" Order By CusAfm Desc, CusCode, ", wpsettingsVM.GetSortString("9"));

            // GetWPSettings("1") leaves out the setting with code 1.
            Assert.DoesNotContain(wpsettingsVM.GetWPSettings("1"), x => x.SetCode == 1);
        }

        [Fact]
        public void SearchDelayIsStoredAsTheFirstValueOfSetting1()
        {
            TestDb.Reset().Dispose();
            var wpsettingsVM = new WPSettingsVM();
            wpsettingsVM.UpdateWPSettingItem1("1", "500");
            // UpdateWPSettingItem1 writes only the first value of the row.
            Assert.Equal("500", wpsettingsVM.GetWPSetting("1").SetValue1a);
        }

        [Fact]
        public async Task ParametersAndSyncLogAreShownAsTheSettingsPageReadsThem()
        {
            await WebServiceFixture.SyncedDb();
            Assert.Equal("Εμπορική Διανομών ΑΕ", new ParametersVM().GetParameters().CmpName);

            using (var c = TestDb.Open())
            {
                c.Insert(new SYNCLOG { SyncDate = "2026-03-05 14:10:00", WebService = "getacus.php", SyncTable = "ACUS", SyncDescr = "Πελάτες", SyncMessage = "6 εγγραφές" });
            }
            // The log date is stored year-first and read back day-first, with the time unchanged.
            Assert.Contains(new SyncLogVM().GetSyncLog(), x => x.SyncDate == "05/03/2026 14:10:00" && x.SyncTable == "ACUS");
        }
    }
}
