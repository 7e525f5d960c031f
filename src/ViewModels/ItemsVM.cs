/*
 * Reads the ASTP item catalogue and works out an item's price and discounts for a customer, with a
 * fresh connection for each call. GetItemsByCus joins the customer's ASCU lines to ASTP and
 * computes line totals in SQL. The Reset methods fall back from customer-specific APRI entries to
 * APRI customer lists and then to a default. UpdateItemSelected writes the Selected flag that
 * GetItemsByCus reads back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using SQLite;

namespace WinPOS.ViewModels
{
    public class ItemsVM
    {
        public List<ASTP> GetItems()
        {
            List<ASTP> Items = new List<ASTP>();
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                Items = db.Query<ASTP>("Select * From ASTP Where IsActive = 1");
            }
            return Items;
        }//End GetItems

        public List<ASTP> GetItemsByCus(string cusCode)
        {
            List<ASTP> Items = new List<ASTP>();
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // The same '~' trimming as in ItemTransVM: only the part before the first '~' is
                // matched, and a leading '~' is kept.
                if (cusCode.IndexOf('~')>0) {
                    cusCode = cusCode.Substring(0,cusCode.IndexOf('~'));
                }
                // ASCU columns are aliased to ASTP property names so that the joined rows map into
                // ASTP objects. FinalPrice applies the two discounts in turn: the gross QUANTITYA
                // × UnitPrice is reduced by DISCPCNT percent, and that remainder is then reduced
                // by DISCPCNT2 percent. A NULL Selected is read as 'False'.
                Items = db.Query<ASTP>("Select ASCU.ITECODE StpIteCode, ASTP.StpIteDescription, ASTP.StpCodeBarcode, ASTP.StpMMO1, ASTP.StpMMO2, "+
                                        "ASTP.StpMonadaA, ASTP.StpMonadaB, ASTP.StpVatPerCent, ASTP.StpPriceXond, ASTP.StpRemarks, ASTP.StpSyntAB, ASTP.StpYpoloipoA, "+
                                        "ASTP.StpYpoloipoB, ASTP.StpEnal, ASTP.StpIteCat, ASTP.IteCodeDescription, ASTP.UnitPrice, ASCU.DISCPCNT DiscountA, "+
                                        "ASCU.DISCPCNT2 DiscountB, ASCU.QUANTITYA UnitsA, ASCU.QUANTITYB UnitsB, ASCU.QUANTITYA * ASTP.UnitPrice As TotalPrice, "+
                                        "((ASCU.QUANTITYA * ASTP.UnitPrice)-((ASCU.QUANTITYA * ASTP.UnitPrice)*(ASCU.DISCPCNT/100)))-(((ASCU.QUANTITYA * ASTP.UnitPrice)-((ASCU.QUANTITYA * ASTP.UnitPrice)*(ASCU.DISCPCNT/100)))*(ASCU.DISCPCNT2/100)) FinalPrice, ASTP.TliAutoNumber, "+
                                        "ASCU.LINEREMARK LineRemark, ASTP.QtyFreeA, ASTP.QtyFreeB, ASTP.StpMonadaFreeA, ASTP.StpMonadaFreeB, ASTP.PriceChange, "+
                                        "ASTP.DiscountChange, ASTP.Discount2Change, ASTP.Zero, ASTP.MinusKey, ASTP.PlusKey, ASTP.UnitAVisibility, ASTP.UnitBVisibility, "+
                                        "ASTP.HistoryVisibility, IfNull(Selected,'False') Selected From ASCU, ASTP Where ASCU.CUSCODE = ? And ASCU.ITECODE = ASTP.StpIteCode And ASTP.IsActive = '1'", cusCode);
            }
            return Items;
        }//End GetItemsByCus

        public ASTP GetItemInfo(string itemCode)
        {
            ASTP itemInfo = new ASTP();

            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // FirstOrDefault gives null when no ASTP row has this code, discarding the empty
                // object created above.
                itemInfo = db.Query<ASTP>("Select StpIteCode, StpIteDescription, StpCodeBarcode, StpMMO1, StpMMO2, StpMonadaA, " +
                                          "StpMonadaB, StpVatPerCent, StpPriceXond, StpRemarks, StpSyntAB, StpYpoloipoA, StpYpoloipoB, StpEnal, StpIteCat, " +
                                          "IsActive, IteCodeDescription, UnitPrice, DiscountA, DiscountB, UnitsA, UnitsB, TotalPrice, FinalPrice, TliAutoNumber, LineRemark, "+
                                          "QtyFreeA, QtyFreeB, StpMonadaFreeA, StpMonadaFreeB, PriceChange, DiscountChange, Discount2Change, Zero, MinusKey, PlusKey, "+
                                          "UnitAVisibility, UnitBVisibility, HistoryVisibility From ASTP Where StpIteCode = ?", itemCode).FirstOrDefault();
            }
            return itemInfo; 
        }//End GetItemInfo

        public void UpdateItemSelected(string IteCode, string Selected)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // The single update runs between BeginTransaction and Commit on this connection.
                db.BeginTransaction();
                // The flag is stored as the string given. Rows never set keep NULL, which
                // GetItemsByCus reports as 'False'.
                db.Execute("Update ASTP Set Selected = ? Where StpIteCode = ?", Selected, IteCode);
                db.Commit();
            }
        }//End UpdateItemSelected

        public decimal ResetUnitPrice(string itemcode, string custcode, string custimok, string itempricexond)
        {
            decimal unitPrice = 0; 
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // The price is the first non-NULL of four sources. First is the APRI row for this
                // item and customer. Second is an APRI row for the item whose Pelates list holds
                // the customer code between commas, so code 12 matches ",5,12,40," but not
                // ",112,". Third is the APRT row for the item and custimok. Last is itempricexond.
                // In the first three sources a stored price of 0 is turned into NULL, so it falls
                // through to the next source. The default has its commas replaced by points, so
                // "12,50" is bound as "12.50".
                unitPrice = db.ExecuteScalar<decimal>("Select IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI "+ 
                                                        "Where PriIteCode = ? And PriCusCode = ?), "+ 
                                                        "IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = ? And Instr(Pelates, ',' || ? || ',') > 0), "+
                                                        "IfNull((Select Case When PrtPriceXond = 0 Then Null Else PrtPriceXond End From APRT Where PrtIteCode = ? And PrtTimokCode = ?), ?)))",
                                                        itemcode, custcode, itemcode, custcode, itemcode, custimok, itempricexond.Replace(",", "."));
                
            }
            return unitPrice;
        }//End ResetUnitPrice

        public decimal ResetDiscountA(string itemcode, string custcode)
        {
            decimal discountA = 0;
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // The same first two lookups as ResetUnitPrice, but on PriEkptosi, ending in 0.
                // Here a stored 0 is not turned into NULL, so it stops the fallback.
                discountA = db.ExecuteScalar<decimal>("Select IfNull((Select PriEkptosi From APRI Where PriIteCode = ? And PriCusCode = ?),IfNull((Select PriEkptosi From APRI Where PriIteCode = ? And Instr(Pelates, ',' || ? || ',') > 0),0))", itemcode, custcode, itemcode, custcode);
            }
            return discountA;
        }//End ResetDiscountA

        public decimal ResetDiscountB(string itemcode, string custcode)
        {
            decimal discountB = 0;
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // The same fallback as ResetDiscountA, applied to PriEkptosi2.
                discountB = db.ExecuteScalar<decimal>("Select IfNull((Select PriEkptosi2 From APRI Where PriIteCode = ? And PriCusCode = ?),IfNull((Select PriEkptosi2 From APRI Where PriIteCode = ? And Instr(Pelates, ',' || ? || ',') > 0),0))", itemcode, custcode, itemcode, custcode);
            }
            return discountB;
        }//End ResetDiscountB

    }//End ItemsVM
}
