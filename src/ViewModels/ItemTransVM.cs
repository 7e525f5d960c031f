/*
 * Fetches the past AITK transaction lines of one item for one customer, newest first. Each row
 * carries a display date, a combined series and document number, a gross value rounded to two
 * places, and the item's two unit names taken from ASTP.
 */
using System;
using System.Collections.Generic;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using SQLite;

namespace WinPOS.ViewModels
{
    public class ItemTransVM
    {
        public List<AITK> GetItemTrans(string customerCode, string itemCode)
        {
            // A code containing '~' is cut at its first '~', so "C100~2" becomes "C100". A '~' in
            // the first position is left in place, because the test is > 0.
            if (customerCode.IndexOf('~') > 0)
            {
                customerCode = customerCode.Substring(0, customerCode.IndexOf('~'));
            }
            List<AITK> Items = new List<AITK>();
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Substr picks characters 9-10, 6-7 and 1-4 of TRNDATE, so a YYYY-MM-DD value
                // becomes DD/MM/YYYY. The parameters bind in order: the item code twice for the
                // two unit subqueries, then the customer and the item for the filter. Lines with
                // DOCNUMBER 0 or below are left out.
                Items = db.Query<AITK>("Select Substr(TRNDATE,9,2) || '/' || Substr(TRNDATE,6,2) || '/' || Substr(TRNDATE,1,4) As STRTRNDATE, " +
                                            "TRIM(SEIRA || '  ' || DOCNUMBER) As STRDOCNUMBER, PARAST, REASON, QUANTITYA, QUANTITYB, PRICE, " +
                                            "Round(QUANTITYA * PRICE, 2) As GROSSVALUE, DISCPCNT, DISCPCNT2, DiscValue, NETVALUE, TRNDATE, " +
                                            "(Select StpMonadaA From ASTP Where StpIteCode = ?) As MONADAA, " +
                                            "(Select StpMonadaB From ASTP Where StpIteCode = ?) As MONADAB " +
                                            "From AITK Where CUSCODE = ? And ITECODE = ? And DOCNUMBER > 0 Order By TRNDATE Desc, DOCNUMBER",
                                            itemCode, itemCode, customerCode, itemCode);
            }
            return Items;
        }//End GetItemTrans

    }//End ItemTransVM
}
