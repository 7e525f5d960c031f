/*
 * Manages order lines in ATLI and fields of their order header in ATHR in the local SQLite
 * database, with each call opening its own connection. Creating, updating or deleting a line ends
 * with UpdateOrderTotals. That method deletes the order's lines whose two quantities are both
 * zero, then recomputes the header sums of TliEkptosi, TliKAjia and TliFpa and their combined
 * total from the lines that remain. Other methods copy the document code, series and number onto
 * the header and all its lines, or set single header fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using SQLite;

namespace WinPOS.ViewModels
{
    public class OrderItemsVM
    {

        public List<ATLI> GetOrderItemsByOrd(int thrAutonumber)
        {
            WPSettingsVM settvm = new WPSettingsVM();
            // The text returned for setting "13" is appended unchanged after the Where condition
            // at 291, so it becomes part of the SQL and decides how the lines are ordered.
            string sortType = settvm.GetSortString("13");
            List<ATLI> OrderItems = new List<ATLI>();
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                OrderItems = db.Query<ATLI>("Select ThrAutonumber, TliAutoNumber, TliOrderNo, TliPrsCode, TliPrsSeira, TliPrsNumber, TliIteCode, "+
                                                "TliPosotitaA, TliPrice, TliAjia, TliEkptosiPerCent, TliEkptosi, TliKAjia, TliPosotitaB, TliFpa, TliEkptosi2, "+
                                                "TliLineRemark, TliPosotitaFreeA, TliPosotitaFreeB, TliIsDeleted, TliYpoloipoA, TliYpoloipoB, TliMonadaA, "+
                                                "TliMonadaB, TliMonadaFreeA, TliMonadaFreeB, IteDescription, PriceChangeStr, DiscountChangeStr, Discount2ChangeStr, "+
                                                "MinusKey, PlusKey, UnitAVisibility, UnitBVisibility, HistoryVisibility From ATLI Where ThrAutonumber = " + thrAutonumber + sortType);
            }
            return OrderItems;
        }//End GetOrderItemsByOrd

        public ATLI GetOrderItem(int tliAutoNumber)
        {
            ATLI OrderItem = new ATLI();
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // FirstOrDefault gives null when no line has this TliAutoNumber.
                OrderItem = db.Query<ATLI>("Select ThrAutonumber, TliAutoNumber, TliOrderNo, TliPrsCode, TliPrsSeira, TliPrsNumber, TliIteCode, " +
                                                "TliPosotitaA, TliPrice, TliAjia, TliEkptosiPerCent, TliEkptosi, TliKAjia, TliPosotitaB, TliFpa, TliEkptosi2, " +
                                                "TliLineRemark, TliPosotitaFreeA, TliPosotitaFreeB, TliIsDeleted, TliYpoloipoA, TliYpoloipoB, TliMonadaA, " +
                                                "TliMonadaB, TliMonadaFreeA, TliMonadaFreeB, IteDescription, PriceChangeStr, DiscountChangeStr, Discount2ChangeStr, " +
                                                "MinusKey, PlusKey, UnitAVisibility, UnitBVisibility, HistoryVisibility From ATLI Where TliAutoNumber = " + tliAutoNumber).FirstOrDefault();
            }
            return OrderItem;
        }//End GetOrderItem

        public void CreateOrderItem(ATLI neworderitem)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    // The object is inserted as given, and no TliAutoNumber is assigned here.
                    // GetNewOrderItemId below returns the next value above the highest stored one.
                    db.Insert(neworderitem);
                });
            }
            // The totals are refreshed on a new connection after the insert has committed. A line
            // inserted with both quantities at zero is deleted again by this refresh.
            this.UpdateOrderTotals(neworderitem.ThrAutonumber);
        }//End CreateOrderItem

        public void UpdateOrderItem(int tliAutonumber, ATLI orderitem)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                String query = "";
                db.BeginTransaction();
                    // IfNull(?, 0) stores 0 for any null numeric value. TliLineRemark and
                    // HistoryVisibility are written as given, null included. The row is chosen by
                    // the tliAutonumber argument, not by orderitem.TliAutoNumber.
                    query = "Update ATLI Set TliPrice = IfNull(?, 0), TliPosotitaA = IfNull(?, 0), TliPosotitaB = IfNull(?, 0), " +
                            "TliKAjia = IfNull(?, 0), TliEkptosiPerCent = IfNull(?, 0), TliEkptosi2 = IfNull(?, 0), TliAjia = IfNull(?, 0), TliLineRemark = ?, " +
                            "TliPosotitaFreeA = IfNull(?, 0), TliPosotitaFreeB = IfNull(?, 0), TliMonadaFreeA = IfNull(?, 0), TliMonadaFreeB = IfNull(?, 0), " +
                            "TliEkptosi = IfNull(?, 0), TliFpa = IfNull(?, 0), HistoryVisibility = ? Where TliAutoNumber = ?";

                db.Execute(query, orderitem.TliPrice, orderitem.TliPosotitaA, orderitem.TliPosotitaB, 
                                  orderitem.TliKAjia, orderitem.TliEkptosiPerCent, orderitem.TliEkptosi2,
                                  orderitem.TliAjia, orderitem.TliLineRemark, orderitem.TliPosotitaFreeA,
                                  orderitem.TliPosotitaFreeB, orderitem.TliMonadaFreeA, orderitem.TliMonadaFreeB,
                                  orderitem.TliEkptosi, orderitem.TliFpa, orderitem.HistoryVisibility, tliAutonumber);
                db.Commit();
            }
            // The totals use orderitem.ThrAutonumber, so the object must carry its order number.
            // Setting both quantities to zero makes this refresh delete the line.
            this.UpdateOrderTotals(orderitem.ThrAutonumber);
        }

        /// <summary>
        /// Copies the line's figures to its item in the catalogue (ASTP), so the item list shows
        /// the same values as the order line.
        /// </summary>
        public void UpdateOrderItemGrid(ATLI orderitem)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // The column pairs are TliAjia to TotalPrice, TliKAjia to FinalPrice, and
                // TliEkptosiPerCent and TliEkptosi2 to DiscountA and DiscountB. The row is matched
                // by item code alone, and the order totals are not recomputed.
                db.Execute("Update ASTP Set UnitPrice = ?, UnitsA = ?, UnitsB = ?, TotalPrice = ?, DiscountA = ?, DiscountB = ?, FinalPrice = ?, " +
                           "LineRemark = ?, QtyFreeA = ?, QtyFreeB = ? Where StpIteCode = ?",
                           orderitem.TliPrice, orderitem.TliPosotitaA, orderitem.TliPosotitaB, orderitem.TliAjia, orderitem.TliEkptosiPerCent,
                           orderitem.TliEkptosi2, orderitem.TliKAjia, orderitem.TliLineRemark, orderitem.TliPosotitaFreeA, orderitem.TliPosotitaFreeB,
                           orderitem.TliIteCode);
            }
        }

        public void DeleteOrderItem(ATLI orderitem)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    // Delete removes the ATLI row by the object's primary key.
                    db.Delete(orderitem);
                });
            }
            // The totals are recomputed after the line has gone, on a separate connection.
            this.UpdateOrderTotals(orderitem.ThrAutonumber);
        }//End DeleteOrderItem

        public void UpdateOrderTotals(int ordAutonumber)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() => {
                    // Zero-quantity lines are removed before the sums, so they never reach the
                    // header. This runs in its own transaction, so the deletions stay even if the
                    // update that follows fails.
                    db.Execute("Delete From ATLI Where TliPosotitaA = 0 and TliPosotitaB = 0 and ThrAutonumber = ?", ordAutonumber);
                });
                db.RunInTransaction(() => {
                    // ThrSynolo sums TliKAjia + TliFpa for each line, so lines of (10, 2.4) and
                    // (5, 1.2) give 18.6. When no lines remain, Sum yields NULL and the header
                    // sums become NULL, not 0.
                    db.Execute("Update ATHR Set ThrEkptosi = (Select Sum(TliEkptosi) From ATLI Where ThrAutoNumber = ?), "+ 
                                "ThrKAjia = (Select Sum(TliKAjia) From ATLI Where ThrAutoNumber = ?), "+
                                "ThrFpa = (Select Sum(TliFpa) From ATLI Where ThrAutoNumber = ?), "+
                                "ThrSynolo = (Select Sum(TliKAjia + TliFpa) From ATLI Where ThrAutoNumber = ?) Where ThrAutonumber = ?", ordAutonumber, ordAutonumber, ordAutonumber, ordAutonumber, ordAutonumber);
                });
            }
        }//End UpdateOrderTotals

        public void UpdateOrderPrs(ATHR order)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    // The header and every line of the order change in one transaction, so both or
                    // neither are updated. PrsDescription becomes "code: description" from APRS,
                    // or NULL when no APRS row has that code.
                    db.Query<ATHR>("Update ATHR Set ThrPrsCode = ?, ThrPrsSeira = ?, ThrPrsNumber = ?, "+
                                    "PrsDescription = (Select PrsCode || ': ' || PrsDescription From APRS Where PrsCode = ?) Where ThrAutonumber = ?",
                                    order.ThrPrsCode, order.ThrPrsSeira, order.ThrPrsNumber, order.ThrPrsCode, order.ThrAutonumber);
                    db.Query<ATLI>("Update ATLI Set TliPrsCode = ?, TliPrsSeira = ?, TliPrsNumber = ? Where ThrAutoNumber = ?", order.ThrPrsCode, order.ThrPrsSeira, order.ThrPrsNumber, order.ThrAutonumber);
                });
            }
        }//End UpdateOrderPrs

        public void UpdateOrderTpl(ATHR order)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    // Only ThrTPl changes, on the header whose ThrAutonumber the order object
                    // carries.
                    db.Query<ATHR>("Update ATHR Set ThrTPl = ? Where ThrAutonumber = ?", order.ThrTPl, order.ThrAutonumber);
                });
            }
        }//End UpdateOrderTpl

        public void UpdateOrderRemark(ATHR order)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    // Only ThrRemark changes, and the value is written exactly as given, null
                    // included.
                    db.Query<ATHR>("Update ATHR Set ThrRemark = ? Where ThrAutonumber = ?", order.ThrRemark, order.ThrAutonumber);
                });
            }
        }//End UpdateOrderRemark

        public void UpdateOrderDeliveryDate(ATHR order)
        {
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                db.RunInTransaction(() =>
                {
                    // The delivery date is stored as the text that Convert.ToString produces from
                    // ThrDeliveryDate.
                    db.Query<ATHR>("Update ATHR Set ThrDeliveryDate = ? Where ThrAutonumber = ?", Convert.ToString(order.ThrDeliveryDate), order.ThrAutonumber);
                });
            }
        }//End UpdateOrderDeliveryDate

        public int GetNewOrderItemId()
        {
            int newid = 1;
            using (SQLiteConnection db = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // The id is the highest TliAutoNumber across all orders plus one, or 1 when ATLI
                // is empty, so ids are unique across the whole table rather than per order.
                if (db.Table<ATLI>().Count() > 0)
                {
                    var orderitem = (from c in db.Table<ATLI>() orderby c.TliAutoNumber descending select c).First();
                    newid = orderitem.TliAutoNumber + 1;
                }
            }
            return newid;
        }//End GetNewOrderItemId
    }//End OrderItemsVM
}
