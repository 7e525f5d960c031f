/*
 * Reads and writes order headers in ATHR and their lines in ATLI through sqlite-net, opening a new
 * connection from SQLiteConnectionString.DBPath in each method. The readers share one column set,
 * show a stored order number of '0' as null and build a combined date-time text. GetOrders and
 * GetOrdersByCus also append an ordering clause taken from WPSettingsVM. CopyOrder and DeleteOrder
 * do all their writes in one transaction and report through a message string, committing only when
 * it is still "ok" and rolling back otherwise. New header ids come from GetNewOrderId and new line
 * ids from OrderItemsVM, and UpdateOrderNo later writes one order number onto a header and all its
 * lines together.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;

namespace WinPOS.ViewModels
{
    public class OrdersVM
    {
        /// <summary>
        /// Returns every header with computed columns: ThrDateCmb is ThrDate and ThrTime joined by
        /// a space, ThrMikti is ThrKAjia plus ThrEkptosi, and Customer joins the trimmed
        /// CusDescription, CusAfm, CusAddress and CusTelefon of the matching ACUS row with " - ".
        /// When no ACUS row matches ThrCusCode, the subquery gives null for Customer.
        /// </summary>
        public List<ATHR> GetOrders()
        {
            WPSettingsVM wPSettingsVM = new WPSettingsVM();
            // The clause from GetSortString is appended directly after "From ATHR" with no space
            // in between, so it has to carry its own leading whitespace. Whatever it holds sets
            // the row order of the returned list.
            string sortString = wPSettingsVM.GetSortString("12");

            List<ATHR> orders = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Επιστροφή όλων των Παραγγελιών (η κύρια εγγραφή) που θα εμφανίζονται στην σελίδα των Παραγγελιών
                orders = conn.Query<ATHR>("Select ThrAutonumber, Case ThrOrderNo When '0' Then null Else ThrOrderNo End As ThrOrderNo, ThrDate, ThrPrsCode, ThrPrsSeira," +
                    "ThrPrsNumber, ThrTime, ThrCusCode, ThrCusTrigCode, ThrSynolo, ThrEkptosi, ThrKAjia, ThrRemark, ThrCusMetrPist, ThrDeliveryDate, " +
                    "ThrDromologio, ThrIsGot, ThrRest, ThrTPl, ThrFpa, ThrDate || ' ' || ThrTime As ThrDateCmb, PrsDescription,  " +
                    "(Select Trim(CusDescription) || ' - ' || Trim(CusAfm) || ' - ' || Trim(CusAddress) || ' - ' || Trim(CusTelefon) From ACUS Where CusCode = ThrCusCode) As Customer," +
                    "ThrKAjia+ThrEkptosi As ThrMikti " +
                    "From ATHR" +
                    sortString);
            }

            return orders;
        }

        /// <summary>
        /// Uses the same columns as GetOrders except Customer, limited to one customer's headers.
        /// cusCode is bound as a parameter, so an unknown code returns an empty list. The ordering
        /// clause comes from a different settings key and is appended right after the placeholder.
        /// </summary>
        public List<ATHR> GetOrdersByCus(string cusCode)
        {
            WPSettingsVM wPSettingsVM = new WPSettingsVM();
            string sortString = wPSettingsVM.GetSortString("11");

            List<ATHR> orders = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                orders = conn.Query<ATHR>("Select ThrAutonumber, Case ThrOrderNo When '0' Then null Else ThrOrderNo End As ThrOrderNo, ThrDate, ThrPrsCode, ThrPrsSeira," +
                    "ThrPrsNumber, ThrTime, ThrCusCode, ThrCusTrigCode, ThrSynolo, ThrEkptosi, ThrKAjia, ThrRemark, ThrCusMetrPist, ThrDeliveryDate, " +
                    "ThrDromologio, ThrIsGot, ThrRest, ThrTPl, ThrFpa, ThrDate || ' ' || ThrTime As ThrDateCmb, PrsDescription,  " +
                    "ThrKAjia+ThrEkptosi As ThrMikti " +
                    "From ATHR " +
                    "Where ThrCusCode = ?" +
                    sortString, cusCode);
            }
            return orders;
        }

        /// <summary>
        /// Looks up one header by ThrAutonumber and returns null through FirstOrDefault when none
        /// matches. Unlike the list readers it does not select Customer or ThrMikti, so this query
        /// does not fill those properties.
        /// </summary>
        public ATHR GetOrder(int ordAutonumber)
        {
            ATHR order = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                order = conn.Query<ATHR>("Select ThrAutonumber, Case ThrOrderNo When '0' Then null Else ThrOrderNo End As ThrOrderNo, ThrDate, ThrPrsCode, ThrPrsSeira," +
                    "ThrPrsNumber, ThrTime, ThrCusCode, ThrCusTrigCode, ThrSynolo, ThrEkptosi, ThrKAjia, ThrRemark, ThrCusMetrPist, ThrDeliveryDate, " +
                    "ThrDromologio, ThrIsGot, ThrRest, ThrTPl, ThrFpa, ThrDate || ' ' || ThrTime As ThrDateCmb, PrsDescription  " +
                    "From ATHR " +
                    "Where ThrAutonumber = " + ordAutonumber).FirstOrDefault();
            }


            return order;
        }

        /// <summary>
        /// Returns the header with the highest ThrAutonumber, which GetNewOrderId also treats as
        /// the newest, or null when ATHR is empty.
        /// </summary>
        public ATHR GetLastOrder()
        {
            ATHR order = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                order = conn.Query<ATHR>("Select ThrAutonumber, Case ThrOrderNo When '0' Then null Else ThrOrderNo End As ThrOrderNo, ThrDate, ThrPrsCode, ThrPrsSeira, " +
                    "ThrPrsNumber, ThrTime, ThrCusCode, ThrCusTrigCode, ThrSynolo, ThrEkptosi, ThrKAjia, ThrRemark, ThrCusMetrPist, ThrDeliveryDate, ThrDromologio, ThrIsGot, " +
                    "ThrRest, ThrTPl, ThrFpa, ThrDate || ' ' || ThrTime As ThrDateCmb, PrsDescription " +
                    "From ATHR Order By ThrAutonumber Desc Limit 1").FirstOrDefault();
            }

            return order;
        }

        /// <summary>
        /// Works like GetLastOrder but only for one customer: it returns that customer's header
        /// with the highest ThrAutonumber, or null if the customer has none.
        /// </summary>
        public ATHR GetLastCustOrder(string cusCode)
        {
            ATHR order = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                order = conn.Query<ATHR>("Select ThrAutonumber, Case ThrOrderNo When '0' Then null Else ThrOrderNo End As ThrOrderNo, ThrDate, ThrPrsCode, ThrPrsSeira, " +
                    "ThrPrsNumber, ThrTime, ThrCusCode, ThrCusTrigCode, ThrSynolo, ThrEkptosi, ThrKAjia, ThrRemark, ThrCusMetrPist, ThrDeliveryDate, ThrDromologio, ThrIsGot, " +
                    "ThrRest, ThrTPl, ThrFpa, ThrDate || ' ' || ThrTime As ThrDateCmb, PrsDescription " +
                    "From ATHR " +
                    "Where ThrCusCode = ? Order By ThrAutonumber Desc Limit 1", cusCode).FirstOrDefault();
            }

            return order;
        }


        /// <summary>
        /// Inserts the header exactly as the caller built it. RunInTransaction commits on success
        /// and rolls back and rethrows if Insert throws, so a failed insert leaves no partial row.
        /// Unlike CopyOrder, this method sets no fields itself and adds no lines.
        /// </summary>
        public void CreateOrder(ATHR neworder)
        {

            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    db.Insert(neworder);
                });
            }

        }

        /// <summary>
        /// Copies an existing order into a new one stamped with the current date and time. It
        /// returns "ok" on success or a message explaining why nothing was saved. Any outcome other
        /// than "ok" ends in a rollback, which discards the new header and any lines already
        /// inserted in one step.
        /// </summary>
        public string CopyOrder(ATHR order)
        {
            OrderItemsVM orderItemsVM = new OrderItemsVM();
            CustomersVM cvm = new CustomersVM();
            ItemsVM ivm = new ItemsVM();
            ASTP item = null;
            ACUS cus = null;
            string message = "Δεν υπάρχει σύνδεση ...";
            string ordDate = string.Empty;
            string ordTime = string.Empty;
            // newLineId stays 0 until the first line is copied. The loop below uses that 0 to
            // decide whether to fetch a fresh line id or to increment the previous one.
            int newOrderId = 0;
            int newLineId = 0;
            int result = 0;
            int countRows = 0;
            // These four sums cover copied lines only. They are written to the new header only
            // when some source lines were skipped.
            decimal kItems = 0;
            decimal kajia = 0;
            decimal fpa = 0;
            decimal synolo = 0;

            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // message is both the return value and the status flag. It stays "ok" while every
                // step succeeds, and the first failure overwrites it so the final check falls
                // through to Rollback.
                message = "ok";

                // All inserts and the totals update below go through conn, so the single Commit or
                // Rollback at the end covers all of them.
                conn.BeginTransaction();

                // Βρες επόμενο αριθμό Παραγγελίας
                newOrderId = GetNewOrderId();

                // The date uses two-digit day, month and year, and the time uses 24-hour hours and
                // minutes. In a .NET custom format the "/" becomes the current culture's date
                // separator. The copy takes these values in place of the source order's ThrDate
                // and ThrTime.
                ordDate = String.Format("{0:dd/MM/yy}", DateTime.Now);
                ordTime = String.Format("{0:HH:mm}", DateTime.Now);

                // Αν έχει προκύψει αριθμός στέλνει εγγραφές για νέα Παραγγελία
                if (newOrderId > 0)
                {
                    // Βρες την Παραγγελία που θέλει να αντιγράψει o χρήστης
                    ATHR curOrder = conn.Table<ATHR>().Where(c => c.ThrAutonumber == order.ThrAutonumber).FirstOrDefault();
                    // A missing customer is refused and a missing item skipped, like inactive ones.
                    if (curOrder != null)
                    {
                        // Βρες τον Πελάτη της Παραγγελίας που θέλει να αντιγράψει o χρήστης
                        cus = cvm.GetCustomer(curOrder.ThrCusCode);
                        // IsActive is compared as text, so only the exact string "1" counts as
                        // active. The refusal message names the customer code from the argument,
                        // not from the stored header.
                        if (cus != null && cus.IsActive == "1")
                        {
                            // Εισαγωγή Παραγγελίας
                            result = conn.Insert(new ATHR()
                            {
                                ThrAutonumber = newOrderId,
                                ThrOrderNo = null,
                                ThrDate = ordDate,
                                ThrPrsCode = curOrder.ThrPrsCode,
                                ThrPrsSeira = curOrder.ThrPrsSeira,
                                ThrPrsNumber = curOrder.ThrPrsNumber,
                                ThrTime = ordTime,
                                ThrCusCode = curOrder.ThrCusCode,
                                ThrCusTrigCode = curOrder.ThrCusTrigCode,
                                ThrSynolo = curOrder.ThrSynolo,
                                ThrEkptosi = curOrder.ThrEkptosi,
                                ThrKAjia = curOrder.ThrKAjia,
                                ThrRemark = curOrder.ThrRemark,
                                ThrCusMetrPist = curOrder.ThrCusMetrPist,
                                ThrDeliveryDate = curOrder.ThrDeliveryDate,
                                ThrDromologio = curOrder.ThrDromologio,
                                ThrIsGot = curOrder.ThrIsGot,
                                ThrRest = curOrder.ThrRest,
                                ThrTPl = curOrder.ThrTPl,
                                ThrFpa = curOrder.ThrFpa,
                                ThrDateCmb = curOrder.ThrDateCmb,
                                PrsDescription = curOrder.PrsDescription
                            });
                            // Insert returns the number of rows added. A 0 means the header was
                            // not stored, so the copy stops here with a failure message and no
                            // lines are read.
                            if (result == 0)
                            {
                                // The source order is named by its order number and date joined
                                // with a space and trimmed. If ThrOrderNo is null, String.Concat
                                // treats it as empty, so only the date shows.
                                message = "Για την Παραγγελία " + String.Concat(order.ThrOrderNo, " ", order.ThrDate).Trim() + " η αντιγραφή απέτυχε για απροσδιόριστους λόγους.";
                            }
                            else
                            {
                                message = "ok";

                                // Αντιγραφή Γραμμών Παραγγελίας

                                // Διάβασε τις Γραμμές που ήταν στην Παραγγελία που χρησιμοποιείται για την Αντιγραφή
                                var curOrderLines = conn.Table<ATLI>().Where(c => c.ThrAutonumber == order.ThrAutonumber);

                                // Παράλειψη των Γραμμών με ανενεργό Είδος
                                foreach (var curline in curOrderLines)
                                {
                                    // Each source line's item is looked up again here. Lines whose
                                    // item is missing or whose IsActive is not "1" are skipped
                                    // without changing message, and the copy goes on with the
                                    // remaining lines.
                                    item = ivm.GetItemInfo(curline.TliIteCode);
                                    if (item != null && item.IsActive == "1")
                                    {
                                        // Only the first kept line asks
                                        // OrderItemsVM.GetNewOrderItemId for an id; each later
                                        // line adds one. If it returns 57, three kept lines get
                                        // 57, 58 and 59, and skipped lines use up no number.
                                        if (newLineId > 0)
                                        {
                                            // Προσαύξηση κωδικού για την επόμενη Γραμμή
                                            newLineId = newLineId + 1;
                                        }
                                        else
                                        {
                                            // Βρες επόμενο αριθμό Γραμμής παραγγελίας
                                            newLineId = orderItemsVM.GetNewOrderItemId();
                                        }
                                        // A zero or negative line id stops the loop with a failure
                                        // message, and the rollback then also removes the new
                                        // header.
                                        if (newLineId > 0)
                                        { 
                                            // Each copied line points at newOrderId and gets
                                            // TliOrderNo "0" until UpdateOrderNo assigns a number.
                                            // TliIsDeleted is cleared, and every other field is
                                            // copied from the source line, including its stored
                                            // price, discounts and TliFpa.
                                            if (curline != null)
                                            {
                                                // Εισαγωγή Γραμμής
                                                result = conn.Insert(new ATLI()
                                                {
                                                    TliAutoNumber = newLineId,
                                                    ThrAutonumber = newOrderId,
                                                    TliOrderNo = "0",
                                                    TliPrsCode = curline.TliPrsCode,
                                                    TliPrsSeira = curline.TliPrsSeira,
                                                    TliPrsNumber = curline.TliPrsNumber,
                                                    TliIteCode = curline.TliIteCode,
                                                    TliPosotitaA = curline.TliPosotitaA,
                                                    TliPrice = curline.TliPrice,
                                                    TliAjia = curline.TliAjia,
                                                    TliEkptosiPerCent = curline.TliEkptosiPerCent,
                                                    TliEkptosi = curline.TliEkptosi,
                                                    TliKAjia = curline.TliKAjia,
                                                    TliPosotitaB = curline.TliPosotitaB,
                                                    TliFpa = curline.TliFpa,
                                                    TliEkptosi2 = curline.TliEkptosi2,
                                                    TliLineRemark = curline.TliLineRemark,
                                                    TliPosotitaFreeA = curline.TliPosotitaFreeA,
                                                    TliPosotitaFreeB = curline.TliPosotitaFreeB,
                                                    TliIsDeleted = null,
                                                    TliYpoloipoA = curline.TliYpoloipoA,
                                                    TliYpoloipoB = curline.TliYpoloipoB,
                                                    TliMonadaA = curline.TliMonadaA,
                                                    TliMonadaB = curline.TliMonadaB,
                                                    TliMonadaFreeA = curline.TliMonadaFreeA,
                                                    TliMonadaFreeB = curline.TliMonadaFreeB,
                                                    IteDescription = curline.IteDescription,
                                                    PriceChangeStr = curline.PriceChangeStr,
                                                    DiscountChangeStr = curline.DiscountChangeStr,
                                                    Discount2ChangeStr = curline.Discount2ChangeStr,
                                                    MinusKey = curline.MinusKey,
                                                    PlusKey = curline.PlusKey,
                                                    UnitAVisibility = curline.UnitAVisibility,
                                                    UnitBVisibility = curline.UnitBVisibility,
                                                    HistoryVisibility = curline.HistoryVisibility
                                                });

                                                // A line counts as copied only when Insert reports
                                                // exactly one row. Any other result breaks out of
                                                // the loop and the whole copy is rolled back.
                                                if (result == 1)
                                                {
                                                    message = "ok";

                                                    // Προσαύξηση μετρητή αντιγεγραμμένων Γραμμών
                                                    countRows = countRows + 1;

                                                    // Συνυπολογισμός ποσών της Παραγγελίας
                                                    // The tax rate comes from the item's current VAT
                                                    // percent, not the rate stored on the old line.
                                                    var itmpfpa = item.StpVatPerCent;
                                                    // The line discount is TliAjia minus TliKAjia. The
                                                    // tax is TliKAjia times the rate over 100, rounded
                                                    // to two places with Math.Round's default to-even
                                                    // rounding. For TliAjia 100, TliKAjia 90 and a 24
                                                    // percent rate, this adds 10 to kItems, 90 to kajia,
                                                    // 21.60 to fpa and 111.60 to synolo.
                                                    var itmtekptosi = curline.TliAjia - curline.TliKAjia;
                                                    var itmtfpa = Math.Round(((curline.TliKAjia * (itmpfpa / 100.00m))), 2);

                                                    kItems = kItems + itmtekptosi;
                                                    kajia = kajia + curline.TliKAjia;
                                                    fpa = fpa + itmtfpa;
                                                    // Each line adds its own rounded tax to both fpa and
                                                    // synolo, so synolo always equals kajia plus fpa
                                                    // exactly.
                                                    synolo = synolo + ((curline.TliKAjia) + itmtfpa);
                                                }
                                                else
                                                {
                                                    message = "Η αντιγραφή Παραγγελίας απέτυχε για απροσδιόριστους λόγους. Γραμμή Παραγγελίας Είδος: " + curline.TliIteCode + ".";
                                                    // Breaking out leaves countRows as it was, but
                                                    // message is no longer "ok", so the commit check
                                                    // rolls back everything inserted so far.
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                message = "Η αντιγραφή Παραγγελίας απέτυχε. Η γραμμή Παραγγελίας Είδος: " + curline.TliIteCode + " δεν βρέθηκε.";
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            message = "Η αντιγραφή Παραγγελίας απέτυχε για απροσδιόριστους λόγους. Η γραμμή Παραγγελίας Είδος: " + curline.TliIteCode + ".";
                                            break;
                                        }
                                    }
                                }
                                // With no copied lines the new header would be an empty order, so
                                // message becomes a failure and the rollback removes that header.
                                if (countRows == 0)
                                {
                                    message = "Η Παραγγελία " + String.Concat(order.ThrOrderNo, " ", order.ThrDate).Trim() + " δεν μπορεί να αντιγραφεί. Δεν βρέθηκε κανένα Προϊόν Ενεργό.";
                                }
                                else
                                {
                                    // Count() runs a new count over the source order's lines,
                                    // skipped ones included. If every line was copied, the header
                                    // keeps the totals copied from the source order. Only when
                                    // some were skipped are ThrEkptosi, ThrKAjia, ThrFpa and
                                    // ThrSynolo replaced with the sums of the copied lines.
                                    if (curOrderLines.Count() != countRows)
                                    {
                                        // Ενημέρωση τιμών Παραγγελίας
                                        conn.Execute("Update ATHR Set ThrEkptosi = ?, ThrKAjia = ?, ThrFpa = ?, ThrSynolo = ? Where ThrAutonumber = ?",
                                            kItems,
                                            kajia,
                                            fpa,
                                            synolo,
                                            newOrderId);
                                    }
                                }
                            }
                        }
                        else
                        {
                            message = "Ο Πελάτης " + order.ThrCusCode + " της Παραγγελίας που ζητήθηκε να αντιγραφεί δεν είναι Ενεργός.";
                        }
                    }
                    else
                    {
                        // The header is read again by the argument's ThrAutonumber, so an order
                        // deleted after the caller loaded it ends up here.
                        message = "Η Παραγγελία " + String.Concat(order.ThrOrderNo, " ", order.ThrDate).Trim() + " που ζητήθηκε να αντιγραφεί δεν βρέθηκε.";
                    }
                }
                else
                {
                    message = "Η Παραγγελία " + String.Concat(order.ThrOrderNo, " ", order.ThrDate).Trim() + " δεν μπορεί να αντιγραφεί για απροσδιόριστους λόγους.";
                }
                // Only the exact string "ok" commits. Every message set by a failure branch leads
                // to Rollback.
                if (message == "ok")
                {
                    conn.Commit();
                }
                else
                {
                    conn.Rollback();
                }
            }

            return message;
        }

        /// <summary>
        /// Returns 1 when ATHR is empty, otherwise the highest ThrAutonumber plus one. With ids 3,
        /// 5 and 7 it returns 8, so gaps below the highest id are never refilled, but deleting the
        /// newest order frees its id for the next one.
        /// </summary>
        public int GetNewOrderId()
        {
            int neworderId = 1;

            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Έλεγξε αν υπάρχει έστω και μία Παραγγελία
                // Αν υπάρχει επέστρεψε ένα επόμενο αριθμό 
                // Αν δεν υπάρχει επέστρεψε τον αριθμό 1
                if (conn.Table<ATHR>().Count() > 0)
                {
                    var neworder = conn.Table<ATHR>().OrderByDescending(c => c.ThrAutonumber).First();
                    neworderId = neworder.ThrAutonumber + 1;
                }
            }

            return neworderId;
        }

        /// <summary>
        /// Deletes an order's lines and then its header in one transaction and returns "ok" or a
        /// failure message. Anything but "ok" rolls back, so a failed run never leaves a header
        /// removed while some of its lines are gone.
        /// </summary>
        public string DeleteOrder(ATHR order)
        {
            int result = 0;
            string message = "Δεν υπάρχει σύνδεση ...";

            OrderItemsVM orderItemsVM = new OrderItemsVM();

            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                message = "ok";

                conn.BeginTransaction();

                // SingleOrDefault returns null when no header matches and throws if more than one
                // row has the same id.
                ATHR curOrder = conn.Table<ATHR>().Where(c => c.ThrAutonumber == order.ThrAutonumber).SingleOrDefault();
                if (curOrder != null)
                {
                    var curOrderLines = conn.Table<ATLI>().Where(c => c.ThrAutonumber == order.ThrAutonumber);
                    if (curOrderLines != null)
                    {
                        foreach (var curline in curOrderLines)
                        {
                            // Lines are deleted one at a time by TliAutoNumber. A delete that
                            // affects no rows stops the loop, and the header delete below is
                            // skipped. An order with no lines skips the loop and goes straight to
                            // the header.
                            result = conn.Execute("Delete From ATLI Where TliAutoNumber = ?", curline.TliAutoNumber);
                            if (result == 0)
                            {
                                message = "Η Διαγραφή δεν έγινε. Για την Παραγγελία " +
                                        order.ThrAutonumber + " η Διαγραφή των Ειδών απέτυχε.";
                                break;
                            }
                        }
                    }

                    if (message == "ok")
                    {
                        // The header delete runs only after every line delete succeeded. If it
                        // affects no rows, message becomes a failure and the rollback restores the
                        // lines deleted above.
                        result = conn.Execute("Delete From ATHR Where ThrAutonumber = ?", order.ThrAutonumber);
                        if (result == 0)
                        {
                            message = "Για την Παραγγελία " +
                                        order.ThrAutonumber + " η Διαγραφή απέτυχε.";
                        }
                    }
                }
                else
                {
                    message = "Η Διαγραφή δεν έγινε. Η Παραγγελία " +
                        order.ThrAutonumber + " δεν βρέθηκε.";
                }

                if (message == "ok")
                {
                    conn.Commit();
                }
                else
                {
                    conn.Rollback();
                }
            }

            return message;
        }

        /// <summary>
        /// Writes the same number into TliOrderNo of every line of the order and into the header's
        /// ThrOrderNo, lines first, and commits both together. Passing "0" makes the readers report
        /// the header's order number as null again, the way they show a fresh copy.
        /// </summary>
        public void UpdateOrderNo(int ordAutonumber, string OrderNo)
        {
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                conn.BeginTransaction();

                conn.Execute("Update ATLI Set TliOrderNo = ? Where ThrAutonumber = ?", OrderNo, ordAutonumber);

                conn.Execute("Update ATHR Set ThrOrderNo = ? Where ThrAutonumber = ?", OrderNo, ordAutonumber);

                conn.Commit();
            }
        }

    }
}
