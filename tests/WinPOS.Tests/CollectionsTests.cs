/*
 * Tests collections against a database filled by WebServiceFixture.SyncedDb: totals, bank codes,
 * numbering, list order, copying and deletion. NewCollection builds a header from the first
 * document type returned by GetFirstPrsEisp, then adds a cash line and a cheque line. The headers
 * and lines are linked by ThrAutonumber.
 */
using System.Linq;
using System.Threading.Tasks;
using WinPOS.Models;
using WinPOS.ViewModels;
using Xunit;

namespace WinPOS.Tests
{
    public class CollectionsTests
    {
        /// <summary>
        /// A collection as Collections creates it, with a cash line and a cheque line as
        /// CollectionItems adds them.
        /// </summary>
        private static ATHRX NewCollection(string cusCode, decimal cash, decimal cheque)
        {
            var collectionsVM = new CollectionsVM();
            var collectionitemsVM = new CollectionItemsVM();
            APRS prs = new ParastatikaVM().GetFirstPrsEisp();
            // ThrSynolo is left unset; the test below expects it to be derived from the lines.
            var collection = new ATHRX { ThrAutonumber = collectionsVM.GetNewCollectionId(), ThrDate = "14/12/26", ThrTime = "10:00", ThrCusCode = cusCode,
                ThrPrsCode = prs.PrsCode, ThrPrsSeira = prs.PrsSeira, ThrPrsNumber = prs.PrsNumber, ThrIsGot = "0", PrsDescription = prs.PrsDescription };
            // The header is stored before its lines.
            collectionsVM.CreateCollection(collection);
            collectionitemsVM.CreateCollectionItem(new ATLIX { ThrAutonumber = collection.ThrAutonumber, TliAutoNumber = collectionitemsVM.GetNewCollectionItemId(),
                TliCollectionNo = "0", TliPrsCode = prs.PrsCode, TliType = "ΜΕΤΡΗΤΑ", TliAjia = cash, TliRemark = "" });
            // The bank code is looked up by description from the synced banks.
            collectionitemsVM.CreateCollectionItem(new ATLIX { ThrAutonumber = collection.ThrAutonumber, TliAutoNumber = collectionitemsVM.GetNewCollectionItemId(),
                TliCollectionNo = "0", TliPrsCode = prs.PrsCode, TliType = "ΕΠΙΤΑΓΗ", TliCheckNumber = "123456", TliEkdDate = "01/12/2026", TliExpDate = "31/01/2027",
                TliCity = "Αθήνα", TliBankCode = new BanksVM().GetBankCode("Τράπεζα Πειραιώς"), TliAjia = cheque, TliRemark = "" });
            return collection;
        }

        [Fact]
        public async Task CollectionWithCashAndChequeTotalsAndIsListedBySettings14To16()
        {
            await WebServiceFixture.SyncedDb();
            var collectionsVM = new CollectionsVM();
            ATHRX first = NewCollection("C001", 50m, 150.5m);
            ATHRX second = NewCollection("C001", 10m, 20m);
            // Assigning 31 and 32 gives the second collection the higher number. The assertions
            // below show the number also reaches the lines.
            collectionsVM.UpdateCollectionNo(first.ThrAutonumber, "31");
            collectionsVM.UpdateCollectionNo(second.ThrAutonumber, "32");

            // The total is 50 cash plus 150.5 cheque, which gives 200.5.
            Assert.Equal(200.5m, collectionsVM.GetCollection(first.ThrAutonumber).ThrSynolo);
            var lines = new CollectionItemsVM().GetCollectionItemsByCol(first.ThrAutonumber);
            Assert.Equal(new[] { "ΜΕΤΡΗΤΑ", "ΕΠΙΤΑΓΗ" }, lines.Select(x => x.TliType));
            // The synced data maps this bank to code "017", and looking up "017" gives the
            // description back.
            Assert.Equal("017", lines[1].TliBankCode);
            Assert.Equal("Τράπεζα Πειραιώς", new BanksVM().GetBankDescr(lines[1].TliBankCode));
            // The collection number set on the header also appears on its first line.
            Assert.Equal("31", lines[0].TliCollectionNo);

            // "14" and "15": by number, descending.
            Assert.Equal(new[] { second.ThrAutonumber, first.ThrAutonumber }, collectionsVM.GetCollectionsByCus("C001").Select(x => x.ThrAutonumber));
            // The higher number comes first in both lists, so 32 is listed before 31.
            Assert.Equal(new[] { second.ThrAutonumber, first.ThrAutonumber }, collectionsVM.GetCollections().Select(x => x.ThrAutonumber));
        }

        [Fact]
        public async Task CollectionIsCopiedWithItsLinesAndDeleted()
        {
            await WebServiceFixture.SyncedDb();
            var collectionsVM = new CollectionsVM();
            var collectionitemsVM = new CollectionItemsVM();
            ATHRX collection = NewCollection("C001", 50m, 150m);

            // After the copy, the only other stored collection is the copy. It has the 50 + 150
            // total and both lines.
            Assert.Equal("ok", collectionsVM.CopyCollection(collectionsVM.GetCollection(collection.ThrAutonumber)));
            ATHRX copy = collectionsVM.GetCollections().Single(x => x.ThrAutonumber != collection.ThrAutonumber);
            Assert.Equal(200m, copy.ThrSynolo);
            Assert.Equal(2, collectionitemsVM.GetCollectionItemsByCol(copy.ThrAutonumber).Count);
            // C999 is not among the synced customers, so the copy is refused with a message naming
            // the customer instead of "ok".
            Assert.StartsWith("Ο Πελάτης C999", collectionsVM.CopyCollection(NewCollection("C999", 1m, 1m)));

            // Deleting a collection also removes its lines.
            Assert.Equal("ok", collectionsVM.DeleteCollection(collection));
            Assert.Null(collectionsVM.GetCollection(collection.ThrAutonumber));
            Assert.Empty(collectionitemsVM.GetCollectionItemsByCol(collection.ThrAutonumber));
        }
    }
}
