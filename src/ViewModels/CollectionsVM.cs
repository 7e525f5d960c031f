/*
 * Reads, creates, copies, deletes and numbers collections kept in two local SQLite tables: ATHRX
 * holds one header per collection, and ATLIX holds its lines, linked by ThrAutonumber. Each method
 * opens its own short-lived connection to SQLiteConnectionString.DBPath, so calls share no state
 * beyond the database file. The read queries all report a stored collection number of '0' as null
 * and build ThrDateCmb from date and time. CopyCollection and DeleteCollection change headers and
 * lines inside one transaction. Their returned string is both status and message, and they commit
 * only when it still reads "ok".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using WinPOS.DataAccessLayer;
using WinPOS.Models;

namespace WinPOS.ViewModels
{
    public class CollectionsVM
    {
        /// <summary>
        /// Returns every collection header with an extra Customer column. A subquery on ACUS builds
        /// it from the customer's description, CusAfm, address and telephone, each trimmed and
        /// joined with ' - '. In SQLite, a missing customer or any one of those fields being null
        /// makes the whole Customer value null.
        /// </summary>
        public List<ATHRX> GetCollections()
        {
            var wpSettingsVM = new WPSettingsVM();
            // The sort clause comes from the saved settings and is appended straight after "From
            // ATHRX", so whatever GetSortString returns becomes the tail of the SQL text.
            var strSort = wpSettingsVM.GetSortString("15");
            List<ATHRX> collections = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // The Case expression reports a ThrCollectionNo of '0' as null, so a header stored
                // with '0' reads the same as one with no number. ThrDateCmb is ThrDate and ThrTime
                // joined by one space, e.g. 'dd/MM/yy' and 'HH:mm' text become 'dd/MM/yy HH:mm'.
                collections = dbLocalSQLite.Query<ATHRX>("Select ThrAutonumber, Case ThrCollectionNo When '0' Then null Else ThrCollectionNo End As ThrCollectionNo, ThrDate, ThrPrsCode, ThrPrsSeira, ThrPrsNumber, ThrTime, ThrCusCode, ThrSynolo, ThrRemark, ThrIsGot, ThrDate || ' ' || ThrTime As ThrDateCmb, PrsDescription, (Select Trim(CusDescription) || ' - ' || Trim(CusAfm) || ' - ' || Trim(CusAddress) || ' - ' || Trim(CusTelefon) From ACUS Where CusCode = ThrCusCode) As Customer From ATHRX" + strSort);
            }
            return collections;
        }

        /// <summary>
        /// Same columns as GetCollections but without the Customer subquery. Rows are limited to
        /// one customer code, bound as a parameter, and sorted by a different settings entry.
        /// </summary>
        public List<ATHRX> GetCollectionsByCus(string cusCode)
        {
            var wpSettingsVM = new WPSettingsVM();
            var strSort = wpSettingsVM.GetSortString("14");
            List<ATHRX> collections = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                collections = dbLocalSQLite.Query<ATHRX>("Select ThrAutonumber, Case ThrCollectionNo When '0' Then null Else ThrCollectionNo End As ThrCollectionNo, ThrDate, ThrPrsCode, ThrPrsSeira, ThrPrsNumber, ThrTime, ThrCusCode, ThrSynolo, ThrRemark, ThrIsGot, ThrDate || ' ' || ThrTime As ThrDateCmb, PrsDescription From ATHRX Where ThrCusCode = ?" + strSort, cusCode);
            }
            return collections;
        }

        /// <summary>
        /// Looks up one header by ThrAutonumber and returns null when no row matches.
        /// </summary>
        public ATHRX GetCollection(int colAutonumber)
        {
            ATHRX collection = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                collection = dbLocalSQLite.Query<ATHRX>("Select ThrAutonumber, Case ThrCollectionNo When '0' Then null Else ThrCollectionNo End As ThrCollectionNo, ThrDate, ThrPrsCode, ThrPrsSeira, ThrPrsNumber, ThrTime, ThrCusCode, ThrSynolo, ThrRemark, ThrIsGot, ThrDate || ' ' || ThrTime As ThrDateCmb, PrsDescription From ATHRX Where ThrAutonumber = " + colAutonumber).FirstOrDefault();
            }
            return collection;
        }


        /// <summary>
        /// Returns the header with the highest ThrAutonumber across all customers, or null when
        /// ATHRX is empty.
        /// </summary>
        public ATHRX GetLastOrder()
        {
            ATHRX collection = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                collection = dbLocalSQLite.Query<ATHRX>("Select ThrAutonumber, Case ThrCollectionNo When '0' Then null Else ThrCollectionNo End As ThrCollectionNo, ThrDate, ThrPrsCode, ThrPrsSeira, ThrPrsNumber, ThrTime, ThrCusCode, ThrSynolo, ThrRemark, ThrIsGot, ThrDate || ' ' || ThrTime As ThrDateCmb, PrsDescription From ATHRX Order By ThrAutonumber Desc Limit 1").FirstOrDefault();
            }
            return collection;
        }

        /// <summary>
        /// Like GetLastOrder but for one customer: returns the newest of that customer's headers by
        /// ThrAutonumber, or null when the customer has none.
        /// </summary>
        public ATHRX GetLastCustCollection(string cusCode)
        {
            ATHRX collection = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                collection = dbLocalSQLite.Query<ATHRX>("Select ThrAutonumber, Case ThrCollectionNo When '0' Then null Else ThrCollectionNo End As ThrCollectionNo, ThrDate, ThrPrsCode, ThrPrsSeira, ThrPrsNumber, ThrTime, ThrCusCode, ThrSynolo, ThrRemark, ThrIsGot, ThrDate || ' ' || ThrTime As ThrDateCmb, PrsDescription From ATHRX Where ThrCusCode = ? Order By ThrAutonumber Desc Limit 1", cusCode).FirstOrDefault();
            }
            return collection;
        }


        /// <summary>
        /// Inserts only the header; lines are not written here. RunInTransaction rolls the insert
        /// back and rethrows if Insert throws.
        /// </summary>
        public void CreateCollection(ATHRX newcollection)
        {
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                dbLocalSQLite.RunInTransaction(() =>
                {
                    dbLocalSQLite.Insert(newcollection);
                });
            }
        }

        /// <summary>
        /// Duplicates a stored collection as a new, unnumbered one dated now. It re-reads the
        /// source header, checks that its customer is active, and inserts a header under a fresh
        /// number. It then inserts one ATLIX line per source line under consecutive line numbers.
        /// Returns "ok" after commit; otherwise it returns a message and nothing is kept.
        /// </summary>
        public string CopyCollection(ATHRX collection)
        {
            var citemsVM = new CollectionItemsVM();
            var customersVM = new CustomersVM();
            ACUS customer = null;

            // This message is replaced by "ok" once the connection is open. From then on, each
            // failing check overwrites answer, and the final commit depends on it still being
            // "ok".
            var answer = "Δεν υπάρχει σύνδεση ...";
            var strDate = string.Empty;
            var strTime = string.Empty;
            var colIdNew = 0;
            // 0 means no line number has been taken yet; the loop asks for one only on its first
            // pass.
            var colItemIdNew = 0;

            var headerRows = 0;

            var lineRows = 0;
            var countRows = 0;

            // Running total of TliAjia over the lines actually copied, used to correct the new
            // header's ThrSynolo.
            decimal synolo = 0;

            using (var newWpCon = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                try
                {
                    answer = "ok";
                    // The header and line inserts below share this transaction, so a later failure
                    // undoes the header together with any lines already copied.
                    newWpCon.BeginTransaction();

                    // GetNewCollectionId opens its own connection and returns the highest
                    // ThrAutonumber plus one, e.g. 58 when the highest is 57.
                    colIdNew = this.GetNewCollectionId();
                    // The copy is stamped with the current clock in the same 'dd/MM/yy' and
                    // 'HH:mm' text forms that ThrDateCmb joins.
                    strDate = string.Format("{0:dd/MM/yy}", System.DateTime.Now);
                    strTime = string.Format("{0:HH:mm}", System.DateTime.Now);

                    if (colIdNew > 0)
                    {
                        // The source is re-read from the database, so the copy uses stored values
                        // rather than the caller's object. From the argument only ThrAutonumber is
                        // used for lookup, plus its number, date and customer code in messages.
                        var xcollection = newWpCon.Table<ATHRX>().Where(c => c.ThrAutonumber == collection.ThrAutonumber).FirstOrDefault();
                        if (xcollection != null)
                        {
                            // GetCustomer does not filter on IsActive, so an inactive customer is
                            // still found and the check below decides.
                            customer = customersVM.GetCustomer(xcollection.ThrCusCode);
                            // Only an active customer ("1") can have a collection copied; a
                            // missing customer is refused like an inactive one.
                            if (customer != null && customer.IsActive == "1")
                            {
                                // Αντιγραφή ΕΙΣΠΡΑΞΗΣ 
                                headerRows = newWpCon.Insert(new ATHRX
                                {
                                    ThrAutonumber = colIdNew,
                                    ThrCollectionNo = null,
                                    ThrDate = strDate,
                                    ThrPrsCode = xcollection.ThrPrsCode,
                                    ThrPrsSeira = xcollection.ThrPrsSeira,
                                    ThrPrsNumber = xcollection.ThrPrsNumber,
                                    ThrTime = strTime,
                                    ThrCusCode = xcollection.ThrCusCode,
                                    ThrSynolo = xcollection.ThrSynolo,
                                    ThrRemark = xcollection.ThrRemark,
                                    ThrIsGot = xcollection.ThrIsGot,
                                    ThrDateCmb = xcollection.ThrDateCmb,
                                    PrsDescription = xcollection.PrsDescription
                                });

                                // Insert returns the number of rows added, and 0 ends the copy
                                // before any line is touched. The new header has a null
                                // ThrCollectionNo and the source's ThrSynolo. ThrDateCmb is copied
                                // from the source, though the read queries rebuild it from ThrDate
                                // and ThrTime.
                                if (headerRows == 0)
                                {
                                    answer = "Για την Είσπραξη " + string.Concat(collection.ThrCollectionNo, " ", collection.ThrDate).Trim() + " η αντιγραφή απέτυχε για απροσδιόριστους λόγους.";
                                }
                                else
                                {
                                    answer = "ok";

                                    // Αντιγραφή ΓΡΑΜΜΩΝ ΕΙΣΠΡΑΞΗΣ 
                                    var xcitems = newWpCon.Table<ATLIX>().Where(c => c.ThrAutonumber == collection.ThrAutonumber);
                                    // xcitems is a lazy query that runs here, inside the
                                    // transaction, and runs again at Count() below. It matches
                                    // only lines of the source header, so lines inserted under
                                    // colIdNew are never picked up.
                                    foreach (var item in xcitems)
                                    {
                                        // Only the first line asks CollectionItemsVM for a number;
                                        // each later line adds one. For example, if it returns 41,
                                        // three lines get 41, 42 and 43.
                                        if (colItemIdNew > 0)
                                        {
                                            colItemIdNew = colItemIdNew + 1;
                                        }
                                        else
                                        {
                                            colItemIdNew = citemsVM.GetNewCollectionItemId();
                                        }

                                        // A number of 0 or less stops the copy at that line with a
                                        // failure message.
                                        if (colItemIdNew > 0)
                                        {
                                            if (item != null)
                                            {

                                                // New lines point at colIdNew, carry collection
                                                // number "0" and a null TliIsDeleted, and take every
                                                // other field from the source line.
                                                lineRows = newWpCon.Insert(new ATLIX
                                                {
                                                    TliAutoNumber = colItemIdNew,
                                                    ThrAutonumber = colIdNew,
                                                    TliCollectionNo = "0",
                                                    TliPrsCode = item.TliPrsCode,
                                                    TliPrsSeira = item.TliPrsSeira,
                                                    TliPrsNumber = item.TliPrsNumber,
                                                    TliType = item.TliType,
                                                    TliCheckNumber = item.TliCheckNumber,
                                                    TliEkdDate = item.TliEkdDate,
                                                    TliExpDate = item.TliExpDate,
                                                    TliBankCode = item.TliBankCode,
                                                    TliCity = item.TliCity,
                                                    TliAjia = item.TliAjia,
                                                    TliRemark = item.TliRemark,
                                                    TliIsDeleted = null
                                                });

                                                // A successful insert adds one to countRows and its
                                                // TliAjia to synolo. Any other result sets a message
                                                // and breaks, which forces a rollback later.
                                                if (lineRows == 1)
                                                {
                                                    answer = "ok";
                                                    countRows = countRows + 1;
                                                    synolo = synolo + item.TliAjia;
                                                }
                                                else
                                                {
                                                    answer = "Η αντιγραφή Είσπραξης απέτυχε για απροσδιόριστους λόγους. Γραμμή Είσπραξης: " + string.Concat(item.TliAjia) + ".";
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                answer = "Η αντιγραφή Είσπραξης απέτυχε. Η γραμμή Είσπραξης: " + item.TliAjia + " δεν βρέθηκε.";
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            answer = "Η αντιγραφή Είσπραξης απέτυχε για απροσδιόριστους λόγους. Η γραμμή Είσπραξης: " + item.TliAjia + ".";
                                            break;
                                        }
                                    }

                                    // countRows counts the lines copied; with no lines the copy is
                                    // refused and rolled back even though the header insert
                                    // succeeded.
                                    if (countRows == 0)
                                    {
                                        answer = "Η Είσπραξη " + string.Concat(collection.ThrCollectionNo, " ", collection.ThrDate).Trim() + " δεν μπορεί να αντιγραφεί. Δεν βρέθηκε καμμία γραμμή.";
                                    }
                                    else
                                    {
                                        // Count() runs the source query again. When fewer lines
                                        // were copied than exist, ThrSynolo becomes the sum of the
                                        // copied lines instead of the source total. For example,
                                        // source lines of 10, 20 and 30 with two copied give 30.
                                        if (xcitems.Count() != countRows)
                                        {
                                            newWpCon.Execute("Update ATHRX Set ThrSynolo = ? Where ThrAutonumber = ?", new object[] { synolo, colIdNew });
                                        }
                                    }
                                }
                            }
                            else
                            {
                                answer = "Ο Πελάτης " + string.Concat(collection.ThrCusCode) + " της Είσπραξης που ζητήθηκε να αντιγραφεί δεν είναι Ενεργός.";
                            }
                        }
                        else
                        {
                            answer = "Η Είσπραξη " + string.Concat(collection.ThrCollectionNo, " ", collection.ThrDate).Trim() + " που ζητήθηκε να αντιγραφεί δεν βρέθηκε.";
                        }
                    }
                    else
                    {
                        answer = "Η Είσπραξη " + string.Concat(collection.ThrCollectionNo, " ", collection.ThrDate).Trim() + " δεν μπορεί να αντιγραφεί για απροσδιόριστους λόγους.";
                    }

                    // Commit only when every step left answer at "ok"; otherwise the header and
                    // any copied lines are rolled back together.
                    if (answer == "ok")
                    {
                        newWpCon.Commit();
                    }
                    else
                    {
                        newWpCon.Rollback();
                    }
                }
                finally
                {
                    if (newWpCon != null)
                        newWpCon.Dispose();
                }
            }

            return answer;
        }

        /// <summary>
        /// Returns 1 for an empty ATHRX, otherwise the highest ThrAutonumber plus one. Gaps below
        /// the highest number are never reused, but deleting the highest header makes its number
        /// available again.
        /// </summary>
        public int GetNewCollectionId()
        {
            int colIdNew = 1;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // The Count check keeps First() from throwing on an empty table.
                if (dbLocalSQLite.Table<ATHRX>().Count() > 0)
                {
                    ATHRX lastCol = dbLocalSQLite.Table<ATHRX>().OrderByDescending(c => c.ThrAutonumber).First();
                    colIdNew = lastCol.ThrAutonumber + 1;
                }
            }
            return colIdNew;
        }

        /// <summary>
        /// Deletes a collection's lines one by one and then its header, all in one transaction.
        /// Returns "ok" after commit, or a message after rollback.
        /// </summary>
        public string DeleteCollection(ATHRX collection)
        {
            int affectedRows = 0;

            var citemsVM = new CollectionItemsVM();

            var answer = "Δεν υπάρχει σύνδεση ...";
            using (var newWpCon = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                try
                {
                    answer = "ok";
                    newWpCon.BeginTransaction();

                    // SingleOrDefault gives null when no header has this number and throws if more
                    // than one does.
                    var colDel = newWpCon.Table<ATHRX>().Where(c => c.ThrAutonumber == collection.ThrAutonumber).SingleOrDefault();
                    if (colDel != null)
                    {
                        //DELETE EISPRAΞΗ ITEMS
                        var queryITEMS = newWpCon.Table<ATLIX>().Where(c => c.ThrAutonumber == collection.ThrAutonumber);
                        if (queryITEMS != null)
                        {
                            // Each line is deleted by its own TliAutoNumber. A delete that affects
                            // no row stops the loop and leaves answer set to a failure, so the
                            // header is kept.
                            foreach (var item in queryITEMS)
                            {
                                affectedRows = newWpCon.Execute("Delete From ATLIX Where TliAutoNumber = ?", new object[] { item.TliAutoNumber });
                                if (affectedRows == 0)
                                {
                                    answer = "Η Διαγραφή δεν έγινε. Για την Είσπραξη " + collection.ThrAutonumber + " η Διαγραφή των γραμμών απέτυχε.";
                                    break;
                                }
                            }
                        }

                        //DELETE EISPRAΞΗ
                        if (answer == "ok")
                        {
                            // Reached only when every line delete succeeded; a collection with no
                            // lines goes straight to this header delete.
                            affectedRows = newWpCon.Execute("Delete From ATHRX Where ThrAutonumber = ?", new object[] { collection.ThrAutonumber });
                            if (affectedRows == 0)
                            {
                                answer = "Για την Είσπραξη " + collection.ThrAutonumber + " η Διαγραφή απέτυχε.";
                            }
                        }
                    }
                    else
                    {
                        answer = "Η Διαγραφή δεν έγινε. Η Είσπραξη " + collection.ThrAutonumber + " δεν βρέθηκε.";
                    }

                    // Any failure message rolls back the line deletes already done, so lines and
                    // header stay together.
                    if (answer == "ok")
                    {
                        newWpCon.Commit();
                    }
                    else
                    {
                        newWpCon.Rollback();
                    }
                }
                finally
                {
                    if (newWpCon != null)
                        newWpCon.Dispose();
                }
            }

            return answer;
        }

        /// <summary>
        /// Writes the same number to all lines of the collection and then to its header, in one
        /// transaction. A collection without lines still has its header updated. An unknown
        /// colAutonumber updates no rows and raises no error.
        /// </summary>
        public void UpdateCollectionNo(int colAutonumber, string CollectionNo)
        {
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                dbLocalSQLite.BeginTransaction();
                dbLocalSQLite.Execute("Update ATLIX Set TliCollectionNo = ? Where ThrAutonumber = ?", new object[] { CollectionNo, colAutonumber });
                dbLocalSQLite.Execute("Update ATHRX Set ThrCollectionNo = ? Where ThrAutonumber = ?", new object[] { CollectionNo, colAutonumber } );
                dbLocalSQLite.Commit();
            }
        }
    }
}
