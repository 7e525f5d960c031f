/*
 * Tests customer lists (sorting, inactive customers, category and route filters, single-customer
 * cards), the accent-free word search and the lookup of sort lists. The first test fills its own
 * rows after TestDb.Reset, while the others read the synced database.
 */
using System.Linq;
using System.Threading.Tasks;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;
using Xunit;

namespace WinPOS.Tests
{
    public class CustomersTests
    {
        [Fact]
        public void CustomerListIsSortedBySetting9AndLeavesOutInactiveCustomers()
        {
            // These three rows are the only customers this test relies on.
            using (var c = TestDb.Reset())
            {
                c.Insert(new ACUS { CusCode = "002", CusDescription = "Βήτα ΑΕ", CusAddress = "Πατρών 2", CusTelefon = "210", IsActive = "1" });
                c.Insert(new ACUS { CusCode = "001", CusDescription = "Γάμμα ΟΕ", CusAddress = "Αθηνών 1", CusTelefon = "210", IsActive = "1" });
                c.Insert(new ACUS { CusCode = "003", CusDescription = "Άλφα ΕΠΕ", CusAddress = "Σπάρτης 3", CusTelefon = "210", IsActive = "0" });
            }

            // Βήτα sorts before Γάμμα. Άλφα would come first but is left out because IsActive is
            // "0".
            Assert.Equal(new[] { "002", "001" }, new CustomersVM().GetCustomers().Select(x => x.CusCode));

            // Setting 9 with value "2" switches to code order, so 001 comes before 002.
            new WPSettingsVM().UpdateWPSettingItem1("9", "2");
            Assert.Equal(new[] { "001", "002" }, new CustomersVM().GetCustomers().Select(x => x.CusCode));
        }

        [Fact]
        public async Task CustomersByCategoryAndRouteAndOneCard()
        {
            await WebServiceFixture.SyncedDb();
            var customersVM = new CustomersVM();

            Assert.Equal(new[] { "02", "01" }, new CategCustomersVM().GetCategCustomers().Select(x => x.CcuCode));
            // Category 01 lists customers in the order C004, C001, C003, not in code order.
            Assert.Equal(new[] { "C004", "C001", "C003" }, customersVM.GetCategoryCustomers("01").Select(x => x.CusCode));
            Assert.Equal(new[] { "D01", "D02" }, new DromCustomersVM().GetDromCustomers().Select(x => x.DroCode).OrderBy(x => x));
            Assert.Equal(new[] { "C004", "C003" }, customersVM.GetDromologioCustomers("D02").Select(x => x.CusCode));

            ACUS card = customersVM.GetCustomer("C002");
            Assert.Equal("Καφετέρια", card.CusProfesion);
            // An unknown code gives null rather than an empty card.
            Assert.Equal(320.00m, card.CusYpoloipo);
            Assert.Null(customersVM.GetCustomer("C999"));
        }

        [Fact]
        public void SearchMatchesEveryWordWithoutAccentsOrCase()
        {
            // As Customers filters its list: every word of the query, accents and case removed.
            string text = "Καφές Ελληνικός Αθήνα";
            // Each word of the query must appear as a substring of the normalized text, so a
            // partial word such as "καφ" also matches.
            bool Matches(string query) => TextSearch.RemoveTonous(query, true).Split(' ')
                .All(TextSearch.RemoveTonous(text, true).Contains);

            Assert.True(Matches("καφες αθηνα"));
            Assert.False(Matches("καφες πατρα"));
        }

        [Fact]
        public void SortListsAreFoundByShortNameAndByCode()
        {
            var sorting = new SortingModel();
            // The short name "cus" and the setting code "9" give the same list.
            Assert.Equal(sorting.getSorting("cus").Select(x => x.SortDescr), sorting.getSorting("9").Select(x => x.SortDescr));
            Assert.Equal(new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11" }, sorting.getSorting("ordi").Select(x => x.SortNo));
            // An unknown key gives an empty list, not null.
            Assert.Empty(sorting.getSorting("xyz"));
        }
    }
}
