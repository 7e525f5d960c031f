/*
 * Exercises the order-line view model against a freshly synchronised database. It checks that
 * lines follow the sort setting with code 13, and that edits, copies and deletes keep the order
 * header's discounted total in step with its lines. It also works the buy-N-get-M free quantity
 * from the synced catalogue and checks the numeric text-box rule. Order and line rows come from
 * helpers on ItemsTests, and the settings row is rewritten through WPSettingsVM, so each sort
 * check reads the setting as it stands when the query runs.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;
using Xunit;

namespace WinPOS.Tests
{
    public class OrderItemsTests
    {
        [Fact]
        public async Task LinesFollowSortSetting13()
        {
            // SyncedDb empties and refills the shared database file, so rows left by an earlier
            // test do not change the lists or totals asserted here.
            await WebServiceFixture.SyncedDb();
            ATHR order = ItemsTests.NewOrder("C001");
            ItemsTests.AddLine(order, "I200", 1, 0.95m, 0);
            ItemsTests.AddLine(order, "I100", 1, 1.20m, 0);
            ItemsTests.AddLine(order, "I300", 1, 0.25m, 0);
            var orderitemsVM = new OrderItemsVM();

            // With setting 13 seeded as "1" ascending, the lines come back in the order they were
            // added: I200, I100, I300.
            Assert.Equal(new[] { "I200", "I100", "I300" }, orderitemsVM.GetOrderItemsByOrd(order.ThrAutonumber).Select(x => x.TliIteCode));

            // Rewriting setting 13 to column "3" descending reorders the same lines by item code
            // from high to low. The same view-model instance is reused, so the new sort takes
            // effect on the next call without a new instance.
            new WPSettingsVM().UpdateWPSettingItem("13", TestDb.SortSetting("3", "Κωδικό Είδους", "Φθίνουσα"));
            Assert.Equal(new[] { "I300", "I200", "I100" }, orderitemsVM.GetOrderItemsByOrd(order.ThrAutonumber).Select(x => x.TliIteCode));
        }

        [Fact]
        public async Task ChangingCopyingAndDeletingLinesKeepTheOrderTotals()
        {
            await WebServiceFixture.SyncedDb();
            var ordersVM = new OrdersVM();
            var orderitemsVM = new OrderItemsVM();
            ATHR order = ItemsTests.NewOrder("C001");
            ATLI line = ItemsTests.AddLine(order, "I100", 10, 1.20m, 0);
            ItemsTests.AddLine(order, "I200", 4, 0.95m, 0);

            // As the line's boxes write it back: 20 units with 10% discount.
            line.TliPosotitaA = 20;
            // Worked numbers: 20 × 1.20 gives 24.00 gross, and 10% off that is a 2.40 discount,
            // leaving 21.60 net.
            line.TliAjia = 24m;
            line.TliEkptosiPerCent = 10;
            line.TliKAjia = 21.60m;
            line.TliEkptosi = 2.40m;
            line.TliFpa = 2.81m;
            orderitemsVM.UpdateOrderItem(line.TliAutoNumber, line);
            // The header net total is the sum of the line nets, 21.60 + (4 × 0.95 = 3.80) = 25.40,
            // so UpdateOrderItem also refreshes the header.
            Assert.Equal(21.60m + 3.80m, ordersVM.GetOrder(order.ThrAutonumber).ThrKAjia);

            // A copy, as OrderItemCopy_Click makes it: one unit at 100% discount, so the totals stay.
            orderitemsVM.CreateOrderItem(new ATLI { ThrAutonumber = order.ThrAutonumber, TliAutoNumber = orderitemsVM.GetNewOrderItemId(),
                TliOrderNo = "0", TliIteCode = line.TliIteCode, TliPosotitaA = 1, TliPrice = line.TliPrice, TliAjia = Math.Round(line.TliPrice * 1, 2),
                TliEkptosiPerCent = 100, TliKAjia = 0, PriceChangeStr = "0^False", DiscountChangeStr = "0^False", Discount2ChangeStr = "0^False" });
            // The copy adds a third row, but at 100% discount its net value is zero, so the total
            // below stays at 25.40.
            Assert.Equal(3, orderitemsVM.GetOrderItemsByOrd(order.ThrAutonumber).Count);
            Assert.Equal(21.60m + 3.80m, ordersVM.GetOrder(order.ThrAutonumber).ThrKAjia);

            // The row is read back by number first, so DeleteOrderItem receives the stored row
            // rather than the edited instance.
            orderitemsVM.DeleteOrderItem(orderitemsVM.GetOrderItem(line.TliAutoNumber));
            // Only the I200 line's 3.80 remains, so deleting a line also recomputes the header
            // total.
            Assert.Equal(3.80m, ordersVM.GetOrder(order.ThrAutonumber).ThrKAjia);
            Assert.Equal(2, orderitemsVM.GetOrderItemsByOrd(order.ThrAutonumber).Count);
        }

        [Fact]
        public async Task OfferGivesFreeUnitsPerFullBlock()
        {
            await WebServiceFixture.SyncedDb();
            // The catalogue as OrderItems loads it, then the page's buy-N-get-M rule.
            ASTP info;
            using (var c = TestDb.Open())
            {
                // The item-sort clause from setting 10 starts with a space and is appended
                // straight to the select. First throws if I300 is not among the active synced
                // rows.
                info = c.Query<ASTP>("Select * From ASTP Where IsActive = 1" + new WPSettingsVM().GetSortString("10")).First(x => x.StpIteCode == "I300");
            }
            // Free units are whole blocks of the required quantity times the free quantity per
            // block. A block size of zero, or fewer units than one block, gives none, and the zero
            // check also keeps the division from running.
            decimal Free(decimal unitsA) => info.StpPolAPlirPosotita != 0 && unitsA >= info.StpPolAPlirPosotita
                ? Math.Floor(unitsA / info.StpPolAPlirPosotita) * info.StpPolAFreePosotita : 0;

            // With the synced I300 row, 7 units give 2 free units, while 2 units fall short of a
            // full block.
            Assert.Equal(2m, Free(7));
            Assert.Equal(0m, Free(2));
        }

        [Fact]
        public void NumericBoxesAcceptDigitsWithOneDecimalComma()
        {
            // Accepted are digits with at most one comma, and empty text. Refused are a dot, a
            // second comma, a minus sign, or a comma with no digits.
            Assert.True(TextBoxValidation.ValidateNumeric("12,5"));
            Assert.True(TextBoxValidation.ValidateNumeric(""));
            Assert.False(TextBoxValidation.ValidateNumeric("12.5"));
            Assert.False(TextBoxValidation.ValidateNumeric("1,2,3"));
            Assert.False(TextBoxValidation.ValidateNumeric("-3"));
            Assert.False(TextBoxValidation.ValidateNumeric(","));
        }
    }
}
