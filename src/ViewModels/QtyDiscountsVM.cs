using SQLite;
using System;
using System.Linq;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;

namespace WinPOS.ViewModels
{
    public class QtyDiscountsVM
    {
        /// <summary>
        /// An empty customer or item code becomes null, and "= ?" with null matches no row in SQL,
        /// so that lookup returns null.
        /// </summary>
        public APEK GetQtyDiscount(string customerCode, string itemCode, string qty)
        {

            string _cusCode = "";
            string _iteCode = "";
            if (customerCode == "")
            {
                _cusCode = null;
            }
            else
            {
                _cusCode = customerCode;
            }
            if (itemCode == "")
            {
                _iteCode = null;
            }
            else
            {
                _iteCode = itemCode;
            }

            APEK qtydiscount = null;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Ψάχνει αν υπάρχει Έκπτωση Ποσότητας για τον πελάτη και το είδος 
                // με Πελάτη = CusCode, Είδος = IteCode, Η τιμή της Ποσότητας Α να είναι = ή > από την από ποσότητα To Ποσότητα και Η τιμή της Ποσότητας Α να είναι = ή < από την Έως Ποσότητα To Ποσότητα
                qtydiscount = conn.Query<APEK>
                    ("Select Price, Discount, Discount2 " +
                    "From APEK " +
                    "Where CusCode = ? And IteCode = ? And ? Between VFrom And Vto", _cusCode, _iteCode, Convert.ToDecimal(qty.Replace(",", "."), System.Globalization.CultureInfo.InvariantCulture)).FirstOrDefault();


            }

            return qtydiscount;
        }
        /// <summary>
        /// Counts every quantity-discount row, with no filter.
        /// </summary>
        public long GetQtyDiscountCount()
        {
            long qtydisc = 0;
            using (SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                qtydisc = conn.Table<APEK>().Count();
            }
            return qtydisc;
        }
    }
}
