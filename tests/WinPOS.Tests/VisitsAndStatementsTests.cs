/*
 * Covers customer visits and the customer statement on a freshly synchronised database. A visit is
 * saved, commented, finalised and marked sent through CustomerVisitsVM, all on the same object,
 * whose VisAutonumber is then used to read it back. The statement test inserts one movement row
 * directly and recomputes the balances. It then checks the running balance, one document's lines
 * and one item's movements.
 */
using System.Linq;
using System.Threading.Tasks;
using WinPOS.Models;
using WinPOS.ViewModels;
using Xunit;

namespace WinPOS.Tests
{
    public class VisitsAndStatementsTests
    {
        [Fact]
        public async Task VisitIsStartedCommentedEndedAndMarkedSent()
        {
            await WebServiceFixture.SyncedDb();
            var customervisitsVM = new CustomerVisitsVM();
            // As CustomerVisits starts a visit, then saves its comment, ends it and sends it.
            var visit = new CUSVIS { VisAutonumber = 0, CusCode = "C001", StartDate = "14/12/2026 10:00:00", VisitNo = "0" };
            // VisAutonumber starts at 0 and is later used to read the visit back, so after
            // SaveCustomerVisit this object has to carry its stored number.
            customervisitsVM.SaveCustomerVisit(visit);
            visit.Comments = "Παραγγελία την Πέμπτη";
            customervisitsVM.UpdateCustomerVisit(visit);
            visit.EndDate = "14/12/2026 10:30:00";
            visit.Longitude = "23.72";
            visit.Latitude = "37.98";
            visit.Accuracy = "10";
            customervisitsVM.FinalizeCustomerVisit(visit);

            CUSVIS stored = customervisitsVM.GetCustomerVisit(visit.VisAutonumber);
            Assert.Equal("Παραγγελία την Πέμπτη", stored.Comments);
            Assert.Equal("14/12/2026 10:30:00", stored.EndDate);
            // Finalising leaves VisitNo at "0"; only UpdateSendVisit changes it.
            Assert.Equal("0", stored.VisitNo);

            customervisitsVM.UpdateSendVisit(stored, "1");
            Assert.Equal("1", customervisitsVM.GetVisitsByCus("C001").Single().VisitNo);
            // The next visit id is one above this visit's number.
            Assert.Equal(visit.VisAutonumber + 1, customervisitsVM.GetNewVisitId());
        }

        [Fact]
        public async Task StatementHasARunningBalanceAndDocumentsTheirLines()
        {
            await WebServiceFixture.SyncedDb();
            var customertransVM = new CustomerTransVM();
            using (var c = TestDb.Open())
            {
                // A movement with both a debit and a credit.
                c.Insert(new ACUK { AUTONUMBER = 4, TRNID = 103, CUSCODE = "C001", TRNDATE = "2026-11-25", PARAST = "ΔΑ", SEIRA = "Α", DOCNUMBER = 102,
                    REASON = "Πώληση με προκαταβολή", XREOSI = 100, PISTOSI = 40, IsActive = "1" });
            }
            // As CustomerTrans: the balances are worked out, then the statement is read.
            customertransVM.UpdateCustomerTrans("C001~1");
            // UpdateCustomerTrans takes the tilde-suffixed key, while GetCustomerTrans takes only
            // the customer code.
            var lines = customertransVM.GetCustomerTrans("C001");

            Assert.Equal(1000m, customertransVM.GetCustomerTransferBalance("C001").XREOSI);
            Assert.Equal(new[] { "03/11/2026", "20/11/2026", "25/11/2026" }, lines.Select(x => x.STRTRNDATE));
            // The inserted movement adds 100 of debit and removes 40 of credit, so 1250.40 + 60
            // gives 1310.40. Dates come back day-first.
            Assert.Equal(new[] { 1450.40m, 1250.40m, 1310.40m }, lines.Select(x => x.YPOLOIPO));

            // The document key as CustomerTrans builds it from the row: date, series, number.
            var docLines = new CustomerTransItemsVM().GetCustomerTransItems("C001", "2026-11-03" + "Α" + "101");
            Assert.Equal("Καφές Ελληνικός 100gr", docLines.Single().IteDescr);
            Assert.Equal(13.56m, docLines.Single().PAYVALUE);

            // Item movements are looked up by the same tilde-suffixed key that UpdateCustomerTrans
            // was given.
            var moves = new ItemTransVM().GetItemTrans("C001~1", "I100");
            Assert.Equal("03/11/2026", moves.Single().STRTRNDATE);
            Assert.Equal(12m, moves.Single().GROSSVALUE);
            Assert.Equal("ΤΕΜ", moves.Single().MONADAA);
        }
    }
}
