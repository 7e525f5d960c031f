/*
 * Reads and writes collection item rows (ATLIX) and keeps their parent collection header (ATHRX)
 * in step. Create, update and delete each commit their change on a fresh connection and then call
 * UpdateCollectionTotals, which removes that header's zero-amount items and rewrites the header
 * total from the rest. UpdateCollectionPrs copies the header's Prs fields onto all of its items
 * inside one transaction. Item listings are ordered by a sort string that WPSettingsVM returns for
 * key "16".
 */
namespace WinPOS.ViewModels
{
    using System.Collections.Generic;
    using System.Linq;
    using DataAccessLayer;
    using Models;

    ///<summary>
    /// View Model class for the <see cref="ATLIX" /> entity via SQLite
    ///</summary>
    public class CollectionItemsVM
    {
        #region Collection Items

        //Method to return the list of Collection Items
        public List<ATLIX> GetCollectionItemsByCol(int thrAutonumber)
        {
            WPSettingsVM setvm = new WPSettingsVM();
            // The sort string is appended straight after the Where clause with no separator, so it
            // must be empty or start with its own leading space.
            string strOrder = setvm.GetSortString("16");

            List<ATLIX> collectionitems = null;
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
                collectionitems = db.Query<ATLIX>("Select ThrAutonumber, TliAutoNumber, TliCollectionNo, TliPrsCode, TliPrsSeira, " +
                                                  "       TliPrsNumber, TliType, TliCheckNumber, TliEkdDate, TliExpDate, " +
                                                  "       TliBankCode, TliCity, TliAjia, TliRemark, TliIsDeleted From ATLIX " +
                                                  "Where ThrAutonumber = " + thrAutonumber + strOrder);

            return collectionitems;
        }

        //Method to return a specific Collection Item
        public ATLIX GetCollectionItem(int tliAutoNumber)
        {
            // Stays null when no row has the given TliAutoNumber.
            ATLIX collectionitem = null;
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
                collectionitem = db.Query<ATLIX>("Select ThrAutonumber, TliAutoNumber, TliCollectionNo, TliPrsCode, TliPrsSeira, " +
                                                 "       TliPrsNumber, TliType, TliCheckNumber, TliEkdDate, TliExpDate, " +
                                                 "       TliBankCode, TliCity, TliAjia, TliRemark,TliIsDeleted From ATLIX " +
                                                 "Where TliAutoNumber = " + tliAutoNumber).FirstOrDefault();

            return collectionitem;
        }

        //Method to create a new Collection Items
        public void CreateCollectionItem(ATLIX newcollectionitem)
        {
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
                db.RunInTransaction(() => { db.Insert(newcollectionitem); });

            // Runs after the insert has committed, so a new item whose TliAjia is 0 is deleted
            // again at once by the totals pass.
            UpdateCollectionTotals(newcollectionitem.ThrAutonumber);
        }

        //Method to update Collection Items
        public void UpdateCollectionItem(int tliAutonumber, ATLIX collectionitem)
        {
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
            {
                string sSQL = "";

                db.BeginTransaction();
                // Only these fields change; the Prs fields, collection number and ThrAutonumber of
                // the row are left as stored. IfNull turns a null amount into 0, which the totals
                // pass then deletes.
                sSQL = "Update ATLIX Set TliType = ?, TliCheckNumber = ?, TliEkdDate = ?, TliExpDate = ?, " +
                       "                 TliBankCode = ?, TliCity = ?, TliAjia = IfNull(?, 0), TliRemark = ? " +
                       "Where TliAutoNumber = ?";
                db.Execute(sSQL,
                           collectionitem.TliType,
                           collectionitem.TliCheckNumber,
                           collectionitem.TliEkdDate,
                           collectionitem.TliExpDate,
                           collectionitem.TliBankCode,
                           collectionitem.TliCity,
                           collectionitem.TliAjia,
                           collectionitem.TliRemark,
                           tliAutonumber);
                db.Commit();
            }
            // The row is chosen by tliAutonumber but totals use collectionitem.ThrAutonumber, so
            // the object must belong to the same header as that row.
            UpdateCollectionTotals(collectionitem.ThrAutonumber);
        }

        //Method to delete Collection Items
        public void DeleteCollectionItem(ATLIX collectionitem)
        {
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
                db.RunInTransaction(() => { db.Delete(collectionitem); });

            // Recomputes the header total without the removed item.
            UpdateCollectionTotals(collectionitem.ThrAutonumber);
        }


        //Method to update Collection Totals ***if the Collection Items changed***
        public void UpdateCollectionTotals(int colAutonumber)
        {
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
            {
                // The delete and the sum run in two separate transactions, so the delete stays
                // committed even if the update fails.
                db.RunInTransaction(() => { db.Execute("Delete From ATLIX Where TliAjia = 0 and ThrAutonumber = ?", colAutonumber); });
                // Example: items with TliAjia 10, 0 and 5.5 leave two rows and ThrSynolo becomes
                // 15.5; if no rows remain, Sum yields NULL and ThrSynolo becomes NULL.
                db.RunInTransaction(() => { db.Execute("Update ATHRX Set ThrSynolo = (Select Sum(TliAjia) From ATLIX Where ThrAutoNumber = ?) " +
                                                       "Where ThrAutonumber = ?", colAutonumber, colAutonumber); });
            }
        }

        //Update Prs
        public void UpdateCollectionPrs(ATHRX collection)
        {
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
                db.RunInTransaction(() =>
                {
                    // PrsDescription is rebuilt as code, colon, description from APRS, e.g. "P1:
                    // Shop"; a null code is sent as "" for both placeholders.
                    db.Query<ATHRX>("Update ATHRX Set ThrPrsCode = ?, " +
                                    "                 ThrPrsSeira = ?, " +
                                    "                 ThrPrsNumber = ?, " +
                                    "                 PrsDescription = (Select PrsCode || ': ' || PrsDescription " +
                                    "                                   From APRS Where PrsCode = ?) " +
                                    "Where ThrAutonumber = ?",
                                    collection.ThrPrsCode ?? "",
                                    collection.ThrPrsSeira ?? "",
                                    collection.ThrPrsNumber,
                                    collection.ThrPrsCode ?? "",
                                    collection.ThrAutonumber);

                    // Same transaction as the header update, so header and items change together
                    // or not at all.
                    db.Query<ATLIX>("Update ATLIX Set TliPrsCode = ?, " +
                                    "                 TliPrsSeira = ?, " +
                                    "                 TliPrsNumber = ? " +
                                    "Where ThrAutoNumber = ?",
                                    collection.ThrPrsCode ?? "",
                                    collection.ThrPrsSeira ?? "",
                                    collection.ThrPrsNumber,
                                    collection.ThrAutonumber);
                });
        }

        //Update Remark
        public void UpdateCollectionRemark(ATHRX collection)
        {
            // A null remark is stored as the empty string.
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
                db.RunInTransaction(() => { db.Query<ATHRX>("Update ATHRX Set ThrRemark = ? " +
                                                            "Where ThrAutonumber = ?",
                                                            collection.ThrRemark ?? "",
                                                            collection.ThrAutonumber); });
        }

        //Find next Collection Item code
        public int GetNewCollectionItemId()
        {
            // An empty table gives 1.
            int newInteractionId = 1;
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath, false))
            {
                if (db.Table<ATLIX>().Count() > 0)
                {
                    ATLIX max = db.Table<ATLIX>().OrderByDescending(c => c.TliAutoNumber).First();
                    // Example: a highest TliAutoNumber of 41 gives 42; the number is only computed
                    // here, nothing is inserted or reserved.
                    newInteractionId = max.TliAutoNumber + 1;
                }
            }

            return newInteractionId;
        }
        #endregion
    }
}
