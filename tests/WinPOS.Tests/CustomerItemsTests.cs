/*
 * Tests the items a customer has bought, and the selection of all of them onto an order, against
 * the synced database. The second test creates order lines the way the select-all action does. It
 * then checks the stored lines and the Selected flag saved in ASTP.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WinPOS.Models;
using WinPOS.ViewModels;
using Xunit;

namespace WinPOS.Tests
{
    public class CustomerItemsTests
    {
        [Fact]
        public async Task BoughtItemsAreThoseOfTheCustomerWithoutItsBranchSuffix()
        {
            await WebServiceFixture.SyncedDb();
            // The "~2" suffix is expected to be ignored, so the items are C001's.
            List<ASTP> items = new ItemsVM().GetItemsByCus("C001~2");

            Assert.Equal(new[] { "I100", "I200" }, items.Select(x => x.StpIteCode).OrderBy(x => x));
            // The quantity and discount come from the customer's bought-item data, not from the
            // catalogue.
            Assert.Equal(20m, items.Single(x => x.StpIteCode == "I200").UnitsA);
            Assert.Equal(3m, items.Single(x => x.StpIteCode == "I200").DiscountA);
            // A customer with no bought items gives an empty list, not null.
            Assert.Empty(new ItemsVM().GetItemsByCus("C004"));
        }

        [Fact]
        public async Task SelectingAllAddsOneLinePerBoughtItem()
        {
            await WebServiceFixture.SyncedDb();
            var itemsVM = new ItemsVM();
            var orderitemsVM = new OrderItemsVM();
            ATHR order = ItemsTests.NewOrder("C001");
            var lines = new List<ATLI>();

            // As Check_SelectAll: one line for each listed item that has none yet, twice over.
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (ASTP item in itemsVM.GetItemsByCus("C001"))
                {
                    // On the second pass every item already has a line, so nothing is added. The
                    // check that exactly two lines are stored proves this.
                    if (lines.FirstOrDefault(n => n.TliIteCode == item.StpIteCode) == null)
                    {
                        var line = new ATLI { ThrAutonumber = order.ThrAutonumber, TliAutoNumber = orderitemsVM.GetNewOrderItemId(), TliOrderNo = "0",
                            TliIteCode = item.StpIteCode, TliPosotitaA = item.UnitsA, TliPosotitaB = item.UnitsB, TliPrice = item.UnitPrice,
                            TliAjia = item.TotalPrice, TliEkptosiPerCent = item.DiscountA, TliKAjia = item.FinalPrice, TliEkptosi2 = item.DiscountB,
                            PriceChangeStr = "0^" + item.PriceChange, DiscountChangeStr = "0^" + item.DiscountChange, Discount2ChangeStr = "0^" + item.Discount2Change };
                        lines.Add(line);
                        orderitemsVM.CreateOrderItem(line);
                        itemsVM.UpdateItemSelected(item.StpIteCode, "True");
                    }
                }
            }

            List<ATLI> stored = orderitemsVM.GetOrderItemsByOrd(order.ThrAutonumber);
            Assert.Equal(new[] { "I100", "I200" }, stored.Select(x => x.TliIteCode).OrderBy(x => x));
            Assert.Equal(10m, stored.Single(x => x.TliIteCode == "I100").TliPosotitaA);
            Assert.Equal("True", itemsVM.GetItemsByCus("C001").Single(x => x.StpIteCode == "I100").Selected);
            // Reads ASTP directly to show that Selected was saved to the table.
            using (var c = TestDb.Open())
            {
                Assert.Equal("True", c.ExecuteScalar<string>("Select Selected From ASTP Where StpIteCode = ?", "I100"));
            }
        }
    }
}
