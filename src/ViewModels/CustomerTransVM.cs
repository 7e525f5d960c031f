/*
 * Reads and recalculates a customer's statement in the ACUK table. The row with DOCNUMBER 0 holds
 * the carried-over XREOSI and PISTOSI, and rows with DOCNUMBER above 0 are documents.
 * UpdateCustomerTrans walks the documents in the same order GetCustomerTrans lists them and writes
 * a running balance into YPOLOIPO. GetCustomerTrans then returns that balance with each row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using WinPOS.DataAccessLayer;
using WinPOS.Models;

namespace WinPOS.ViewModels
{
    public class CustomerTransVM
    {

        public ACUK GetCustomerTransferBalance(string customerCode)
        {
            // Any '~' suffix is cut off the code first, the same way in every method of this
            // class.
            if (customerCode.IndexOf('~') > 0)
            {
                customerCode = customerCode.Substring(0, customerCode.IndexOf('~'));
            }

            ACUK acuks = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Returns null when the customer has no DOCNUMBER 0 row.
                acuks = dbLocalSQLite.Query<ACUK>("Select XREOSI, PISTOSI From ACUK Where CUSCODE = ? And DOCNUMBER = 0", customerCode).FirstOrDefault();
            }
            return acuks;
        }

        public List<ACUK> GetCustomerTrans(string customerCode)
        {
            if (customerCode.IndexOf('~') > 0)
            {
                customerCode = customerCode.Substring(0,customerCode.IndexOf('~'));
            }
            List<ACUK> acuks = null;
            using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // TRNDATE text laid out as year, month and day at positions 1, 6 and 9 is reshown
                // as dd/MM/yyyy. STRDOCNUMBER joins SEIRA and DOCNUMBER with two spaces and then
                // trims, so an empty SEIRA leaves just the number.
                acuks = dbLocalSQLite.Query<ACUK>("Select Substr(TRNDATE,9,2) || '/' || Substr(TRNDATE,6,2) || '/' || Substr(TRNDATE,1,4) As STRTRNDATE, TRIM(SEIRA || '  ' || DOCNUMBER) As STRDOCNUMBER, PARAST, REASON, XREOSI, PISTOSI, YPOLOIPO, TRNDATE, DOCNUMBER, SEIRA From ACUK Where CUSCODE = ? And DOCNUMBER > 0 Order By TRNDATE, SEIRA Desc, DOCNUMBER", customerCode);
            }
            return acuks;
        }

        public void UpdateCustomerTrans(string customerCode)
        {
            // Null or empty codes do nothing.
            if (customerCode != null && customerCode != "")
            {
                if (customerCode.IndexOf('~') > 0)
                {
                    customerCode = customerCode.Substring(0, customerCode.IndexOf('~'));
                }
                using (var dbLocalSQLite = new SQLiteConnection(SQLiteConnectionString.DBPath))
                {
                    ACUK acuk0 = null;
                    acuk0 = dbLocalSQLite.Query<ACUK>("Select XREOSI, PISTOSI From ACUK Where CUSCODE = ? And DOCNUMBER = 0", customerCode).FirstOrDefault();

                    decimal firstBal = 0;
                    decimal balance = 0;
                    if (acuk0 != null)
                    {
                        // The opening balance is XREOSI minus PISTOSI of the DOCNUMBER 0 row, or 0
                        // when there is none.
                        firstBal = acuk0.XREOSI - acuk0.PISTOSI;
                    }
                    balance = firstBal;

                    var strSql = "";
                    var acuks = dbLocalSQLite.Query<ACUK>("Select Substr(TRNDATE,9,2) || '/' || Substr(TRNDATE,6,2) || '/' || Substr(TRNDATE,1,4) As STRTRNDATE, TRIM(SEIRA || '  ' || DOCNUMBER) As STRDOCNUMBER, PARAST, REASON, XREOSI, PISTOSI, TRNDATE, TRNID From ACUK Where CUSCODE = ? And DOCNUMBER > 0 Order By TRNDATE, SEIRA Desc, DOCNUMBER", customerCode);
                    // For example, an opening of 100 - 30 = 70 becomes 120 after a row with XREOSI
                    // 50, then 100 after a row with PISTOSI 20. A row with both at zero keeps the
                    // previous balance.
                    foreach (var acuk in acuks)
                    {
                        // A row with both debit and credit set adds the debit and takes off the
                        // credit.
                        if (acuk.XREOSI != 0)
                        {
                            balance = firstBal + acuk.XREOSI;
                        }
                        if (acuk.PISTOSI != 0)
                        {
                            balance = balance - acuk.PISTOSI;
                        }

                        // Each row is updated and committed in its own transaction, so an
                        // interruption leaves earlier rows already recalculated.
                        dbLocalSQLite.BeginTransaction();
                        // The Replace turns a culture's comma decimal separator into the dot
                        // SQLite reads, e.g. '120,5' becomes '120.5'.
                        strSql = "Update ACUK Set YPOLOIPO = " + balance.ToString().Replace(",", ".") + " Where CUSCODE = ? AND TRNID = " + acuk.TRNID;
                        dbLocalSQLite.Execute(strSql, customerCode);
                        dbLocalSQLite.Commit();

                        firstBal = balance;
                    }
                }
            }
        }

    }
}
