/*
 * Reads and writes customer visits in the CUSVIS table of the local SQLite database, and each call
 * opens its own connection from SQLiteConnectionString.DBPath and closes it on return.
 * SaveCustomerVisit numbers a new visit through GetNewVisitId before it inserts the row. The
 * update methods locate a row by VisAutonumber and change only some of its columns: the comments,
 * the end time and position, or the visit number. Both list queries return rows newest first,
 * ordered by VisAutonumber descending.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using SQLite;

namespace WinPOS.ViewModels
{
    public class CustomerVisitsVM
    {
        public List<CUSVIS> GetVisits()
        {
            List<CUSVIS> Visits = new List<CUSVIS>();
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // The correlated subquery builds the Customer text from the matching ACUS row,
                // joining description, Afm, address and phone with ' - '. If no ACUS row matches,
                // or any of those fields is NULL, SQLite's || yields NULL and Customer comes back
                // null.
                Visits = db.Query<CUSVIS>("Select VisAutonumber, CusCode, StartDate, EndDate, Comments, VisitNo, Longitude, Latitude, Accuracy, " +
                                            "(Select Trim(CusDescription) || ' - ' || Trim(CusAfm) || ' - ' || Trim(CusAddress) || ' - ' || Trim(CusTelefon) From ACUS Where CusCode = CUSVIS.CusCode) As Customer " +
                                            "From CUSVIS Order By VisAutonumber Desc");
            }
            return Visits;
        }//End GetVisits

        public List<CUSVIS> GetVisitsByCus(string customerCode)
        {
            List<CUSVIS> Visits = new List<CUSVIS>();
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Unlike GetVisits, this query selects no Customer column, so that property keeps
                // its default on the returned objects.
                Visits = db.Query<CUSVIS>("Select VisAutonumber, CusCode, StartDate, EndDate, Comments, VisitNo, Longitude, Latitude, Accuracy " + 
                                            "From CUSVIS Where CusCode = ? Order By VisAutonumber Desc", customerCode);
            }
            return Visits;
        }//End GetVisitsByCus

        public CUSVIS GetCustomerVisit(int visAutonumber)
        {
            CUSVIS Visit = new CUSVIS();
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // FirstOrDefault replaces the empty CUSVIS created above, so callers get null, not
                // an empty object, when no row has this VisAutonumber.
                Visit = db.Query<CUSVIS>("Select VisAutonumber, CusCode, StartDate, EndDate, Comments, VisitNo, Longitude, Latitude, Accuracy " +
                                            "From CUSVIS Where VisAutonumber = " + visAutonumber).FirstOrDefault();

            }
            return Visit;
        }//End GetCustomerVisit

        public void SaveCustomerVisit(CUSVIS visit)
        {
            int visId = 0;
            // The id is worked out on a separate connection before the insert's connection opens:
            // it is the highest stored VisAutonumber plus one.
            visId = GetNewVisitId();
            visit.VisAutonumber = visId;
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    // Insert writes every mapped column of the object, including the id assigned
                    // just above.
                    db.Insert(visit);
                });
            }
        }//End SaveCustomerVisit

        public void UpdateCustomerVisit(CUSVIS visit)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    // Only Comments changes and every other column keeps its stored value. The
                    // list that Query returns for an Update is ignored.
                    db.Query<CUSVIS>("Update CUSVIS Set Comments = ? Where VisAutonumber = ?", visit.Comments, visit.VisAutonumber);
                });
            }
        }//End UpdateCustomerVisit

        public void FinalizeCustomerVisit(CUSVIS visit)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    // EndDate and the three position values are turned into text with
                    // Convert.ToString before binding, so they are stored as strings and not as
                    // numeric values.
                    db.Query<CUSVIS>("Update CUSVIS Set EndDate = ?, Longitude = ?, Latitude = ?, Accuracy = ? Where VisAutonumber = ?",
                                        Convert.ToString(visit.EndDate), Convert.ToString(visit.Longitude), Convert.ToString(visit.Latitude), Convert.ToString(visit.Accuracy), visit.VisAutonumber);
                });
            }
        }//End FinalizeCustomerVisit

        public void UpdateSendVisit(CUSVIS visit, string visitNo)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    // The visit supplies only the key. The stored VisitNo is the separate string
                    // argument.
                    db.Query<CUSVIS>("Update CUSVIS Set VisitNo = ? Where VisAutonumber = ?", visitNo, visit.VisAutonumber);
                });
            }
        }//End UpdateSendVisit

        public int GetNewVisitId()
        {
            int visId = 1;
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // An empty table gives 1. Otherwise the result is the highest VisAutonumber plus
                // one, so ids 3, 7 and 5 give 8, and gaps left by deleted rows are never reused.
                if (db.Table<CUSVIS>().Count() > 0)
                {
                    var visit1 = (from c in db.Table<CUSVIS>() orderby c.VisAutonumber descending select c).First();
                    visId = visit1.VisAutonumber + 1;
                }
            }
            return visId;
        }//End GetNewVisitId

    }//End CustomerVisitsVM
}
