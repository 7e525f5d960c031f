/*
 * Checks OrdersVM over a freshly synchronised database. It lists orders per customer and overall
 * under the seeded sort settings 11 and 12. It copies an order with its lines and covers the cases
 * where a copy is refused. It also deletes an order and renumbers one. Orders are created through
 * ItemsTests helpers, and some steps edit the database directly through TestDb to build states the
 * view model does not produce.
 */
using System.Linq;
using System.Threading.Tasks;
using WinPOS.Models;
using WinPOS.ViewModels;
using Xunit;

namespace WinPOS.Tests
{
    public class OrdersTests
    {
        [Fact]
        public async Task OrdersAreListedByCustomerAndInAllWithTheirSortSettings()
        {
            await WebServiceFixture.SyncedDb();
            var ordersVM = new OrdersVM();
            ATHR first = ItemsTests.NewOrder("C002");
            ATHR second = ItemsTests.NewOrder("C001");
            ATHR third = ItemsTests.NewOrder("C001");
            // Only second and third get numbers. First keeps whatever NewOrder gives it and still
            // comes last in the full list.
            ordersVM.UpdateOrderNo(second.ThrAutonumber, "7");
            ordersVM.UpdateOrderNo(third.ThrAutonumber, "9");

            // "11" and "12" as MainPage seeds them: by order number, descending.
            Assert.Equal(new[] { third.ThrAutonumber, second.ThrAutonumber }, ordersVM.GetOrdersByCus("C001").Select(x => x.ThrAutonumber));
            Assert.Equal(new[] { third.ThrAutonumber, second.ThrAutonumber, first.ThrAutonumber }, ordersVM.GetOrders().Select(x => x.ThrAutonumber));
            // The Customer field joins the customer's name with " - " and further text; only the
            // prefix is checked.
            Assert.StartsWith("Παπαδόπουλος Γεώργιος - ", ordersVM.GetOrders().First(x => x.ThrCusCode == "C001").Customer);
            Assert.Equal(first.ThrAutonumber, ordersVM.GetOrdersByCus("C002").Single().ThrAutonumber);
        }

        [Fact]
        public async Task CopyingTakesTheLinesAndRefusesAnOrderWithout()
        {
            await WebServiceFixture.SyncedDb();
            var ordersVM = new OrdersVM();
            ATHR order = ItemsTests.NewOrder("C001");
            ItemsTests.AddLine(order, "I100", 10, 1.20m, 10);
            ItemsTests.AddLine(order, "I200", 4, 0.95m, 0);

            // CopyOrder reports success as the string "ok" and otherwise returns a message, so the
            // checks compare against that word rather than a bool.
            Assert.Equal("ok", ordersVM.CopyOrder(ordersVM.GetOrder(order.ThrAutonumber)));
            // GetLastOrder is read as the copy just made, so no other order may be created between
            // these two calls.
            ATHR copy = ordersVM.GetLastOrder();
            Assert.NotEqual(order.ThrAutonumber, copy.ThrAutonumber);
            // The copy keeps the original's total and its line items in their original order.
            Assert.Equal(ordersVM.GetOrder(order.ThrAutonumber).ThrSynolo, copy.ThrSynolo);
            Assert.Equal(new[] { "I100", "I200" }, new OrderItemsVM().GetOrderItemsByOrd(copy.ThrAutonumber).Select(x => x.TliIteCode));

            ATHR empty = ItemsTests.NewOrder("C001");
            Assert.NotEqual("ok", ordersVM.CopyOrder(empty));
            // There are three orders: the original, its copy, and the empty one, which was not
            // copied because it has no lines. This count is taken before the order for C999 is
            // created below.
            Assert.Equal(3, ordersVM.GetOrders().Count);

            // A customer that is not on file is refused, an item that is not is skipped.
            Assert.StartsWith("Ο Πελάτης C999", ordersVM.CopyOrder(ItemsTests.NewOrder("C999")));
            ATHR withGone = ItemsTests.NewOrder("C001");
            ItemsTests.AddLine(withGone, "I100", 1, 1.20m, 0);
            using (var c = TestDb.Open())
            {
                // Rewriting the line's item code directly in SQLite gives a line whose item is not
                // in the catalogue, a state the view model does not create itself.
                c.Execute("Update ATLI Set TliIteCode = 'I999' Where ThrAutonumber = ?", withGone.ThrAutonumber);
            }
            Assert.NotEqual("ok", ordersVM.CopyOrder(withGone));
        }

        [Fact]
        public async Task DeletingAnOrderTakesItsLinesAndSendingNumbersHeaderAndLines()
        {
            await WebServiceFixture.SyncedDb();
            var ordersVM = new OrdersVM();
            var orderitemsVM = new OrderItemsVM();
            ATHR kept = ItemsTests.NewOrder("C001");
            ItemsTests.AddLine(kept, "I100", 1, 1.20m, 0);
            ATHR deleted = ItemsTests.NewOrder("C001");
            ItemsTests.AddLine(deleted, "I200", 1, 0.95m, 0);

            // Deleting removes the header and its lines. A second delete of the same order then
            // returns something other than "ok".
            Assert.Equal("ok", ordersVM.DeleteOrder(deleted));
            Assert.Null(ordersVM.GetOrder(deleted.ThrAutonumber));
            Assert.Empty(orderitemsVM.GetOrderItemsByOrd(deleted.ThrAutonumber));
            Assert.NotEqual("ok", ordersVM.DeleteOrder(deleted));

            // UpdateOrderNo writes the number to the header and also to its line's TliOrderNo.
            ordersVM.UpdateOrderNo(kept.ThrAutonumber, "1234");
            Assert.Equal("1234", ordersVM.GetOrder(kept.ThrAutonumber).ThrOrderNo);
            Assert.Equal("1234", orderitemsVM.GetOrderItemsByOrd(kept.ThrAutonumber).Single().TliOrderNo);
        }
    }
}
