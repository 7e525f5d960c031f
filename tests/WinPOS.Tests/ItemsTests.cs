/*
 * Tests the item catalogue against the synced database: sort setting 10, item categories,
 * quantity-discount bands and order totals. NewOrder and AddLine build an order and its lines the
 * way the screens do, and CustomerItemsTests reuses them. Every test first awaits SyncedDb.
 */
using System.Linq;
using System.Threading.Tasks;
using WinPOS.Models;
using WinPOS.ViewModels;
using Xunit;

namespace WinPOS.Tests
{
    public class ItemsTests
    {
        /// <summary>
        /// Creates an order as Orders does for a new one, with the first document type and payment way.
        /// </summary>
        public static ATHR NewOrder(string cusCode)
        {
            var ordersVM = new OrdersVM();
            APRS prs = new ParastatikaVM().GetFirstPrs();
            // Uses the first document type and the first payment way. ThrIsGot "0" marks the order
            // as not yet sent.
            var order = new ATHR { ThrAutonumber = ordersVM.GetNewOrderId(), ThrDate = "2026-12-14", ThrTime = "10:00:00", ThrCusCode = cusCode,
                ThrPrsCode = prs.PrsCode, ThrPrsSeira = prs.PrsSeira, ThrPrsNumber = prs.PrsNumber, ThrDeliveryDate = "2026-12-14", ThrIsGot = "0",
                ThrTPl = new TropPliromisVM().GetFirstTpl().TplCode, ThrDateCmb = "2026-12-14 10:00:00" };
            ordersVM.CreateOrder(order);
            return order;
        }

        /// <summary>
        /// A new line as Items adds it when a quantity is typed for an item of the catalogue.
        /// </summary>
        public static ATLI AddLine(ATHR order, string iteCode, decimal unitsA, decimal price, decimal discA)
        {
            var orderitemsVM = new OrderItemsVM();
            ASTP item = new ItemsVM().GetItemInfo(iteCode);
            // For I100, 10 units at 1.20 with a 10% discount give total 12.00, final 12.00 - 1.20
            // = 10.80 and TliEkptosi 1.20.
            decimal total = unitsA * price;
            decimal final = total - total * discA / 100;
            var line = new ATLI { ThrAutonumber = order.ThrAutonumber, TliAutoNumber = orderitemsVM.GetNewOrderItemId(), TliOrderNo = "0",
                TliPrsCode = order.ThrPrsCode, TliIteCode = iteCode, TliPosotitaA = unitsA, TliPrice = price, TliAjia = total,
                TliEkptosiPerCent = discA, TliEkptosi = total - final, TliKAjia = final, TliFpa = System.Math.Round(final * item.StpVatPerCent / 100, 2),
                TliMonadaA = item.StpMonadaA, TliMonadaB = item.StpMonadaB, IteDescription = item.StpIteDescription,
                PriceChangeStr = "0^False", DiscountChangeStr = "0^False", Discount2ChangeStr = "0^False" };
            // Order totals are not set here; the totals test reads them back from the stored
            // order.
            orderitemsVM.CreateOrderItem(line);
            return line;
        }

        [Fact]
        public async Task CatalogueFollowsSortSetting10()
        {
            await WebServiceFixture.SyncedDb();
            var wpsettingsVM = new WPSettingsVM();
            // As OrderItems loads the catalogue before opening Items.
            string Query()
            {
                using (var c = TestDb.Open())
                {
                    // The ORDER BY text comes from setting 10, so changing that setting reorders
                    // the same query.
                    return string.Join(",", c.Query<ASTP>("Select * From ASTP Where IsActive = 1" + wpsettingsVM.GetSortString("10")).Select(x => x.StpIteCode));
                }
            }

            // This is the catalogue order under the synced setting 10.
            Assert.Equal("I201,I200,I100,I101,I300,I301", Query());

            // Sorting by item code, descending, reverses the code order.
            wpsettingsVM.UpdateWPSettingItem("10", TestDb.SortSetting("2", "Κωδικό Είδους", "Φθίνουσα"));
            Assert.Equal("I301,I300,I201,I200,I101,I100", Query());
        }

        [Fact]
        public async Task CategoriesListOnlyThoseWithActiveItems()
        {
            await WebServiceFixture.SyncedDb();
            // Only categories that have active items are listed.
            Assert.Equal(new[] { "C1", "C3", "C2" }, new CategItemsVM().GetCategItems().Select(x => x.CitCode));

            using (var c = TestDb.Open())
            {
                // With every C3 item inactive, C3 drops out of the list.
                c.Execute("Update ASTP Set IsActive = '0' Where StpIteCat = ?", "C3");
            }
            Assert.Equal(new[] { "C1", "C2" }, new CategItemsVM().GetCategItems().Select(x => x.CitCode));
        }

        [Fact]
        public async Task QuantityDiscountAppliesWithinItsBandOnly()
        {
            await WebServiceFixture.SyncedDb();
            var qtydiscountsVM = new QtyDiscountsVM();

            // A quantity of 20 falls in the band with price 0.90, and 50 falls in the band with a
            // 5% discount.
            Assert.Equal(0.90m, qtydiscountsVM.GetQtyDiscount("C001", "I200", "20").Price);
            Assert.Equal(5m, qtydiscountsVM.GetQtyDiscount("C001", "I200", "50").Discount);
            // Quantity 5 is below every band, and C002 has no band for I200, so both give null.
            Assert.Null(qtydiscountsVM.GetQtyDiscount("C001", "I200", "5"));
            Assert.Null(qtydiscountsVM.GetQtyDiscount("C002", "I200", "20"));

            // A fractional quantity as a Greek-culture box holds it.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // el-GR reads the comma as a decimal point, so "12,5" is 12.5. That falls in the same
            // band as 20.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("el-GR");
            try
            {
                Assert.Equal(0.90m, qtydiscountsVM.GetQtyDiscount("C001", "I200", "12,5").Price);
            }
            finally
            {
                // Restored so that later tests keep their culture even if the assertion fails.
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public async Task AddingProductsSetsTheOrderTotals()
        {
            await WebServiceFixture.SyncedDb();
            ATHR order = NewOrder("C001");
            AddLine(order, "I100", 10, 1.20m, 10);
            AddLine(order, "I200", 4, 0.95m, 0);

            ATHR read = new OrdersVM().GetOrder(order.ThrAutonumber);
            // The net total is 10.80 + 3.80 = 14.60, and the discount is only I100's 1.20.
            Assert.Equal(10.80m + 3.80m, read.ThrKAjia);
            Assert.Equal(1.20m, read.ThrEkptosi);
            // The expected total is the 14.60 net plus 1.40 and 0.49.
            Assert.Equal(14.60m + 1.40m + 0.49m, read.ThrSynolo);
            // Lines come back in the order they were added.
            Assert.Equal(new[] { "I100", "I200" }, new OrderItemsVM().GetOrderItemsByOrd(order.ThrAutonumber).Select(x => x.TliIteCode));
        }
    }
}
