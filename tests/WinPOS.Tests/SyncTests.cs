/*
 * Runs the app's synchronisation and HTTP calls against a local web service that WebServiceFixture
 * starts on a free loopback port, over a temporary copy of its data files. It covers the login
 * reply, a first and a second full synchronisation, and failure on a wrong password or a stopped
 * server. It also sends an order and stores the number the service returns. Most tests reset the
 * SQLite file first, so the counts they assert start from empty tables. Disposing the fixture at
 * the end of each using block stops the server and removes its data folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using JsonModels;
using Windows.UI.Xaml.Controls;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;
using Xunit;

namespace WinPOS.Tests
{
    public class SyncTests
    {
        [Fact]
        public async Task LogInAcceptsTheRightPasswordOnly()
        {
            using (var ws = new WebServiceFixture())
            {
                // As MainPage: getete.php, then the reply read as a list of InitJson.
                string reply = await new JsonWebClient().HttpRequestGet("http://" + ws.Url + "getete.php?login=" + Uri.EscapeDataString("rep1") + "&password=" + Uri.EscapeDataString("1234"));
                List<InitJson> init = new JsonDeserialization().DeserializeJSon<List<InitJson>>(reply);
                // The address handed back matches the fixture's: host, port and path, without a
                // scheme.
                Assert.Equal(ws.Url, init.Single().Url);
                Assert.Equal("rep1", init.Single().Login);

                // A wrong password yields the text of an empty JSON array.
                Assert.Equal("[]", await new JsonWebClient().HttpRequestGet("http://" + ws.Url + "getete.php?login=rep1&password=wrong"));
            }
        }

        [Fact]
        public async Task SynchronizeFillsTheServerTablesAndRecordsTheUser()
        {
            // Reset returns an open connection that is disposed at once; only the emptied and
            // reseeded file is needed.
            TestDb.Reset().Dispose();
            // Synchronize writes progress into a TextBlock; the test supplies one and reads
            // nothing from it.
            var progress = new TextBlock();
            using (var ws = new WebServiceFixture())
            {
                Assert.True(await new Synchronization().Synchronize(ws.Url, "rep1", "1234", progress));
            }

            List<ACUS> customers = new CustomersVM().GetCustomers();
            // Five customers are stored, and C900 is not among them.
            Assert.Equal(5, customers.Count);
            Assert.DoesNotContain(customers, x => x.CusCode == "C900");
            // The combined field joins description, tax number and address with single spaces.
            Assert.Equal("Καφέ Αρωμα ΟΕ 098765432 Πανεπιστημίου 5, Αθήνα", customers.Single(x => x.CusCode == "C002").CusDescriptionAfmAddress);
            Assert.Equal("I100 Καφές Ελληνικός 100gr", new ItemsVM().GetItemInfo("I100").IteCodeDescription);
            Assert.Equal("1", new ParametersVM().GetParameters().MmoAB);

            using (var c = TestDb.Open())
            {
                USRTMP user = c.Table<USRTMP>().Single();
                Assert.Equal("rep1", user.AppLogin);
                Assert.Equal(1, user.AppIsInSync);
                // The last-sync date is stored as text in year-month-day hour:minute:second form.
                Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d$", user.AppLastSyncDate);
            }
            // Synchronisation also leaves a log row for the customer table.
            Assert.Contains(new SyncLogVM().GetSyncLog(), x => x.SyncTable == "ACUS");
        }

        [Fact]
        public async Task SecondSynchronizeReplacesServerRowsAndKeepsTheDeviceOrders()
        {
            TestDb.Reset().Dispose();
            using (var ws = new WebServiceFixture())
            {
                Assert.True(await new Synchronization().Synchronize(ws.Url, "rep1", "1234", new TextBlock()));
                // This order is made on the device between the two synchronisations.
                new OrdersVM().CreateOrder(new ATHR { ThrAutonumber = 1, ThrCusCode = "C001", ThrDate = "2026-12-14" });

                // Overwriting ACUS.json in the fixture's data folder changes what the next
                // synchronisation downloads.
                File.WriteAllText(Path.Combine(ws.DataFolder, "ACUS.json"),
                    "[{\"CusCode\": \"C777\", \"CusDescription\": \"Νέος Πελάτης\", \"CusAfm\": \"1\", \"CusAddress\": \"Βόλος\", \"CusTelefon\": \"1\", \"IsActive\": \"1\"}]");
                Assert.True(await new Synchronization().Synchronize(ws.Url, "rep1", "1234", new TextBlock()));
            }

            // Customer rows are replaced, not merged, so only C777 remains, while the device order
            // and the single user row are kept.
            Assert.Equal(new[] { "C777" }, new CustomersVM().GetCustomers().Select(x => x.CusCode));
            Assert.Equal("C001", new OrdersVM().GetOrder(1).ThrCusCode);
            using (var c = TestDb.Open())
            {
                Assert.Equal(1, c.Table<USRTMP>().Count());
            }
        }

        [Fact]
        public async Task SynchronizeFailsAndKeepsTheTablesWhenTheServerIsDownOrRefuses()
        {
            TestDb.Reset().Dispose();
            using (var ws = new WebServiceFixture())
            {
                Assert.True(await new Synchronization().Synchronize(ws.Url, "rep1", "1234", new TextBlock()));
                // A refused log-in returns false, and so does a stopped server. The count below
                // shows the tables from the first run are left as they were.
                Assert.False(await new Synchronization().Synchronize(ws.Url, "rep1", "wrong", new TextBlock()));
                ws.Stop();
                Assert.False(await new Synchronization().Synchronize(ws.Url, "rep1", "1234", new TextBlock()));
            }
            Assert.Equal(5, new CustomersVM().GetCustomers().Count);
        }

        [Fact]
        public async Task AnOrderIsSentAndGetsItsNumber()
        {
            TestDb.Reset().Dispose();
            using (var ws = new WebServiceFixture())
            {
                Assert.True(await new Synchronization().Synchronize(ws.Url, "rep1", "1234", new TextBlock()));
                var ordersVM = new OrdersVM();
                var orderitemsVM = new OrderItemsVM();
                // GetNewOrderId supplies the next free number before the header is created with
                // it.
                int id = ordersVM.GetNewOrderId();
                ordersVM.CreateOrder(new ATHR { ThrAutonumber = id, ThrCusCode = "C001", ThrDate = "2026-12-14", ThrTime = "10:00", ThrPrsCode = "ΔΑ" });
                orderitemsVM.CreateOrderItem(new ATLI { TliAutoNumber = orderitemsVM.GetNewOrderItemId(), ThrAutonumber = id, TliIteCode = "I100", TliPosotitaA = 2, TliPrice = 1.2m, TliAjia = 2.4m, TliKAjia = 2.4m });
                ATHR order = ordersVM.GetOrder(id);
                ATLI line = orderitemsVM.GetOrderItemsByOrd(id).Single();

                // The body as Orders builds it: not URL-encoded, every value a string, '.' decimals.
                string jathr = "{\"ThrPrsCode\": \"" + order.ThrPrsCode + "\",\"ThrDate\": \"" + order.ThrDate + "\",\"ThrCusCode\": \"" + order.ThrCusCode +
                    "\",\"ThrItems\": [{\"TliIteCode\": \"" + line.TliIteCode + "\",\"TliPosotitaA\": \"" + line.TliPosotitaA.ToString().Replace(",", ".") +
                    "\"}],\"ThrSynolo\": \"" + order.ThrSynolo.ToString().Replace(",", ".") + "\",\"ThrTime\": \"" + order.ThrTime + "\",\"ThrParag\": \"\"}";
                // The body is posted as form text, with the JSON appended unescaped after the
                // jathr= key.
                string reply = await new JsonWebClient().HttpRequestSend("http://" + ws.Url + "sendorders.php", "login=rep1&password=1234&jathr=" + jathr);

                Assert.Equal("{\"ThrParag", reply.Substring(0, 10));
                // The number is taken from index 13 up to three characters before the end, so this
                // slicing depends on the exact layout of the reply.
                string number = reply.Substring(13, reply.Length - 16);
                ordersVM.UpdateOrderNo(id, number);
                Assert.Equal("1", ordersVM.GetOrder(id).ThrOrderNo);
                // The service keeps received bodies in received/orders.jsonl, which must hold the
                // sent line's item code.
                Assert.Contains("\"TliIteCode\": \"I100\"", File.ReadAllText(Path.Combine(ws.DataFolder, "received", "orders.jsonl")));

                // Wrong credentials on sending give the empty-array reply as well.
                Assert.Equal("[]", await new JsonWebClient().HttpRequestSend("http://" + ws.Url + "sendorders.php", "login=rep1&password=wrong&jathr=" + jathr));
            }
        }

        [Fact]
        public void InternetConnectionIsFoundHere()
        {
            // The check runs through InternetConnection on the machine running the test, so its
            // result depends on that machine's connection.
            Assert.Equal("ok", new InternetConnection().InternetConnectionCheck());
        }
    }
}
