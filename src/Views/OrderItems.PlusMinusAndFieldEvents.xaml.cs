/*
 * Handles per-line editing on the OrderItems page. The plus and minus buttons step a line's
 * quantity and reprice it, applying quantity discounts. They write the result to the order item
 * and to its entry in App.itemsListAll, then recompute the order totals. Each button's Tag carries
 * the line's TliAutoNumber, and its parent Grid holds the line's text boxes, which are found by
 * name. CheckSyntAB and CheckUnitsAB load ItemInfo for the line's item and choose whether a step
 * counts in unit B, with A derived through StpSyntAB, or directly in unit A; the rest of each
 * click reads ItemInfo, so they must run first. The field handlers check numeric input on every
 * text change and pass the field to textbox_Calculation on Enter or when focus leaves.
 */
using System;
using System.Linq;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using WinPOS.Models;
using WinPOS.DataAccessLayer;
namespace WinPOS.Views
{
    public sealed partial class OrderItems : Page
    {
        /// <summary>
        /// Lowers the clicked line's quantity by one step, never below zero, then reprices and
        /// stores the line, and deletes it once both unit A and unit B are zero. Finally it
        /// rebuilds the order totals from orderitemsList, which happens even when no line matched
        /// the button's Tag.
        /// </summary>
        private void Minus_Click(object sender, RoutedEventArgs e)
        {
            // Clicks are ignored unless the AddItems area is visible.
            if (AddItems.Visibility == Visibility.Visible)
            {

                // Any open popup is closed before the line is edited.
                if (OrdItemsSortPopup.IsOpen)
                {
                    OrdItemsSortPopup.IsOpen = false;
                }
                if (EkDtPopup.IsOpen)
                {
                    EkDtPopup.IsOpen = false;
                }
                if (ParastPopup.IsOpen)
                {
                    ParastPopup.IsOpen = false;
                }
                if (TropPlirPopup.IsOpen)
                {
                    TropPlirPopup.IsOpen = false;
                }
                if (OrdRemarksPopup.IsOpen)
                {
                    OrdRemarksPopup.IsOpen = false;
                }

                var btnminus = (Button)sender;
                // -99999 is used when the button has no Tag; it finds a line only if one carries
                // that number, and otherwise only the totals below are refreshed.
                int tliAutoNumber = -99999;
                if (btnminus.Tag != null)
                {
                    tliAutoNumber = Convert.ToInt32(btnminus.Tag.ToString());
                }
                // The row's controls share the button's parent Grid, so FindName on it returns
                // this line's boxes.
                var grid = (Grid)btnminus.Parent;
                var orderitem = orderitemsList.FirstOrDefault(p => p.TliAutoNumber == tliAutoNumber);
                if (orderitem != null)
                {
                    // The names match the row's text boxes; each cast expects that named element
                    // to exist in this Grid.
                    TextBox unitprice = (TextBox)grid.FindName("unitprice");
                    TextBox unitsA = (TextBox)grid.FindName("unitsA");
                    TextBox unitsB = (TextBox)grid.FindName("unitsB");
                    TextBox lineremark = (TextBox)grid.FindName("lineremark");
                    TextBox qtyfA = (TextBox)grid.FindName("qtyfA");
                    TextBox qtyfB = (TextBox)grid.FindName("qtyfB");
                    TextBox discA = (TextBox)grid.FindName("discA");
                    TextBox discB = (TextBox)grid.FindName("discB");
                    TextBox totalprice = (TextBox)grid.FindName("totalprice");
                    TextBox finalprice = (TextBox)grid.FindName("finalprice");

                    // Blank fields are read as "0" because Convert.ToDecimal throws
                    // FormatException on an empty string; the end of the method turns zeros back
                    // into blanks, so this reset is needed on every click.
                    if (unitprice.Text == null || unitprice.Text == "")
                    {
                        unitprice.Text = "0";
                    }
                    if (unitsA.Text == null || unitsA.Text == "")
                    {
                        unitsA.Text = "0";
                    }
                    if (unitsB.Text == null || unitsB.Text == "")
                    {
                        unitsB.Text = "0";
                    }
                    if (qtyfA.Text == null || qtyfA.Text == "")
                    {
                        qtyfA.Text = "0";
                    }
                    if (qtyfB.Text == null || qtyfB.Text == "")
                    {
                        qtyfB.Text = "0";
                    }
                    if (discA.Text == null || discA.Text == "")
                    {
                        discA.Text = "0";
                    }
                    if (discB.Text == null || discB.Text == "")
                    {
                        discB.Text = "0";
                    }
                    if (totalprice.Text == null || totalprice.Text == "")
                    {
                        totalprice.Text = "0";
                    }
                    if (finalprice.Text == null || finalprice.Text == "")
                    {
                        finalprice.Text = "0";
                    }
                    // Only a line holding some quantity is stepped down and repriced; with both
                    // units at zero the update is skipped and the delete check below takes over.
                    if (Convert.ToDecimal(unitsA.Text) > 0 || Convert.ToDecimal(unitsB.Text) > 0)
                    {
                        // With MmoAB set to "1", counting in unit B needs a ratio above 1
                        // (CheckSyntAB returning 2); otherwise any item with a unit B counts in B.
                        // Example: an item with a unit B and StpSyntAB of 1 counts in A here but
                        // in B in the else branch.
                        if (ParamInfo.MmoAB == "1")
                        {

                            // CheckSyntAB also loads ItemInfo for this line's item, which the
                            // StpSyntAB, StpPriceXond and StpVatPerCent reads below depend on.
                            if (CheckSyntAB(orderitem) == 2)
                            {
                                // Values of 1 or less drop to zero rather than going negative: 3
                                // becomes 2, while 0.5 becomes 0.
                                if (Convert.ToDecimal(unitsB.Text) > 1)
                                {
                                    unitsB.Text = (Convert.ToDecimal(unitsB.Text) - 1).ToString();
                                }
                                else
                                {
                                    unitsB.Text = "0";
                                }
                                // Unit A follows unit B through the item ratio, rounded to four
                                // places. Example: unitsB 3 with StpSyntAB 12 steps to 2, giving
                                // unitsA 24.
                                unitsA.Text = (Math.Round(Convert.ToDecimal(unitsB.Text) * ItemInfo.StpSyntAB, 4)).ToString();
                            }
                            else
                            {

                                // Stepping in unit A leaves unit B as it was; the same floor at
                                // zero applies.
                                if (Convert.ToDecimal(unitsA.Text) > 1)
                                {
                                    unitsA.Text = (Convert.ToDecimal(unitsA.Text) - 1).ToString();
                                }
                                else
                                {
                                    unitsA.Text = "0";
                                }
                            }
                        }
                        else
                        {
                            // CheckUnitsAB likewise reloads ItemInfo; it returns true whenever the
                            // item has a non-blank unit B.
                            if (CheckUnitsAB(orderitem) == true)
                            {
                                if (Convert.ToDecimal(unitsB.Text) > 1)
                                {
                                    unitsB.Text = (Convert.ToDecimal(unitsB.Text) - 1).ToString();
                                }
                                else
                                {
                                    unitsB.Text = "0";
                                }
                                unitsA.Text = (Math.Round(Convert.ToDecimal(unitsB.Text) * ItemInfo.StpSyntAB, 4)).ToString();
                            }
                            else
                            {

                                if (Convert.ToDecimal(unitsA.Text) > 1)
                                {
                                    unitsA.Text = (Convert.ToDecimal(unitsA.Text) - 1).ToString();
                                }
                                else
                                {
                                    unitsA.Text = "0";
                                }
                            }
                        }
                        // The quantity-discount table is consulted only when it has rows and unit
                        // A is still above zero. It is keyed by customer, item and the new unit A
                        // text, so a step can move the line into a different price band.
                        if ((qtydiscountsVM.GetQtyDiscountCount() > 0) && (Convert.ToDecimal(unitsA.Text) > 0))
                        {
                            QtyDiscountInfo = qtydiscountsVM.GetQtyDiscount(CustomerInfo.CusCode, orderitem.TliIteCode, unitsA.Text);
                            if (QtyDiscountInfo != null)
                            {
                                unitprice.Text = (QtyDiscountInfo.Price).ToString();
                                if (QtyDiscountInfo.Discount != 0)
                                {
                                    discA.Text = (QtyDiscountInfo.Discount).ToString();
                                    discB.Text = (QtyDiscountInfo.Discount2).ToString();
                                }
                                else
                                {
                                    // When the row's first discount is zero, its second discount
                                    // goes into discA and discB is cleared.
                                    discA.Text = (QtyDiscountInfo.Discount2).ToString();
                                    discB.Text = "0";
                                }
                            }
                            else
                            {
                                // With no matching row, the price and both discounts go back to
                                // the item/customer defaults returned by ResetUnitPrice,
                                // ResetDiscountA and ResetDiscountB.
                                unitprice.Text = itemsVM.ResetUnitPrice(orderitem.TliIteCode, CustomerInfo.CusCode, CustomerInfo.CusTimok, ItemInfo.StpPriceXond.ToString()).ToString();
                                discA.Text = (itemsVM.ResetDiscountA(orderitem.TliIteCode, CustomerInfo.CusCode)).ToString();
                                discB.Text = (itemsVM.ResetDiscountB(orderitem.TliIteCode, CustomerInfo.CusCode)).ToString();
                            }

                        }
                        // disccA and disccB are the two discount percentages, each "0" by default.
                        string disccA, disccB;
                        disccA = "0";
                        disccB = "0";
                        if (discA.Text != "")
                        {
                            disccA = discA.Text;
                        }
                        if (discB.Text != "")
                        {
                            disccB = discB.Text;
                        }
                        // Total is unit A times unit price, rounded to two places, and discA then
                        // discB are applied as successive percentages. Example: 24 × 1.50 = 36.00;
                        // 10% leaves 32.40, then 5% leaves 30.78.
                        totalprice.Text = Math.Round(Convert.ToDecimal(unitsA.Text) * Convert.ToDecimal(unitprice.Text), 2).ToString();
                        var final_calc1 = Convert.ToDecimal(totalprice.Text) - (Convert.ToDecimal(totalprice.Text) * (Convert.ToDecimal(disccA) / 100));
                        var final_calc = final_calc1.ToString();
                        finalprice.Text = Math.Round(Convert.ToDecimal(final_calc) - (Convert.ToDecimal(final_calc) * (Convert.ToDecimal(disccB) / 100)), 2).ToString();

                        // The order item takes the shown values. TliEkptosi holds the discount
                        // amount (36.00 − 30.78 = 5.22 in the example), while TliEkptosiPerCent
                        // and TliEkptosi2 hold the two percentages.
                        orderitem.TliPrice = Convert.ToDecimal(unitprice.Text);
                        orderitem.TliPosotitaA = Convert.ToDecimal(unitsA.Text);
                        orderitem.TliPosotitaB = Convert.ToDecimal(unitsB.Text);
                        orderitem.TliAjia = Convert.ToDecimal(totalprice.Text);
                        orderitem.TliEkptosiPerCent = Convert.ToDecimal(discA.Text);
                        orderitem.TliEkptosi = Convert.ToDecimal(totalprice.Text) - Convert.ToDecimal(finalprice.Text);
                        orderitem.TliEkptosi2 = Convert.ToDecimal(discB.Text);
                        orderitem.TliKAjia = Convert.ToDecimal(finalprice.Text);
                        // TliFpa applies the item's StpVatPerCent to the discounted price, rounded
                        // to two places; 24 on 30.78 gives 7.39.
                        orderitem.TliFpa = Math.Round(Convert.ToDecimal(finalprice.Text) * (ItemInfo.StpVatPerCent / 100), 2);
                        orderitem.TliLineRemark = lineremark.Text;
                        orderitem.TliPosotitaFreeA = Convert.ToDecimal(qtyfA.Text);
                        orderitem.TliPosotitaFreeB = Convert.ToDecimal(qtyfB.Text);
                        // The line is saved before the zero check, so a line about to be deleted
                        // is first written with zero quantities.
                        orderitemsVM.UpdateOrderItem(tliAutoNumber, orderitem);
                    }
                    // This check sits outside the quantity test, so a line that was already zero
                    // on both units is also sent to OrderItemDelete_Click, with the row's
                    // DeleteOrderItem button as sender.
                    if ((Convert.ToDecimal(unitsA.Text) == 0) && (Convert.ToDecimal(unitsB.Text) == 0))
                    {
                        OrderItemDelete_Click((Button)grid.FindName("DeleteOrderItem"), null);
                    }
                    // The matching entry in App.itemsListAll, found by item code, gets the same
                    // figures so the item list shows what the order line holds.
                    var Item = App.itemsListAll.FirstOrDefault(p => p.StpIteCode == orderitem.TliIteCode);
                    if (Item != null)
                    {
                        // These figures are copied before the boxes are blanked below, so zeros
                        // are stored as 0 and never parsed from empty text.
                        Item.UnitPrice = Convert.ToDecimal(unitprice.Text);
                        Item.UnitsA = Convert.ToDecimal(unitsA.Text);
                        Item.UnitsB = Convert.ToDecimal(unitsB.Text);
                        Item.TotalPrice = Convert.ToDecimal(totalprice.Text);
                        Item.DiscountA = Convert.ToDecimal(discA.Text);
                        Item.DiscountB = Convert.ToDecimal(discB.Text);
                        Item.FinalPrice = Convert.ToDecimal(finalprice.Text);
                        Item.LineRemark = orderitem.TliLineRemark;
                        Item.QtyFreeA = Convert.ToDecimal(qtyfA.Text);
                        Item.QtyFreeB = Convert.ToDecimal(qtyfB.Text);
                    }
                    // Zero values are shown as blank fields, which is why each click starts by
                    // putting "0" back into empty boxes.
                    if (Convert.ToDecimal(unitprice.Text) == 0)
                    {
                        unitprice.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(unitsA.Text) == 0)
                    {
                        unitsA.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(unitsB.Text) == 0)
                    {
                        unitsB.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(qtyfA.Text) == 0)
                    {
                        qtyfA.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(qtyfB.Text) == 0)
                    {
                        qtyfB.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(discA.Text) == 0)
                    {
                        discA.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(discB.Text) == 0)
                    {
                        discB.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(totalprice.Text) == 0)
                    {
                        totalprice.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(finalprice.Text) == 0)
                    {
                        finalprice.Text = string.Empty;
                    }
                }

                // Order totals are rebuilt from scratch over every line in orderitemsList, with
                // each running sum reparsed from its text box and formatted with two decimals.
                oitotalprice.Text = "0";
                oiunitsA.Text = "0";
                oiunitsB.Text = "0";
                oifinalprice.Text = "0";
                oicount.Text = orderitemsList.Count.ToString();
                for (int i = 0; i <= orderitemsList.Count - 1; i++)
                {
                    // Total price sums TliAjia (before discounts) and final price sums TliKAjia,
                    // while the unit totals include free quantities. Example: lines with
                    // TliPosotitaA 24 plus 2 free and 5 plus 0 free give oiunitsA 31.00.
                    oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text) + orderitemsList[i].TliAjia).ToString("##0.00");
                    oiunitsA.Text = (Convert.ToDecimal(oiunitsA.Text) + orderitemsList[i].TliPosotitaA + orderitemsList[i].TliPosotitaFreeA).ToString("##0.00");
                    oiunitsB.Text = (Convert.ToDecimal(oiunitsB.Text) + orderitemsList[i].TliPosotitaB + orderitemsList[i].TliPosotitaFreeB).ToString("##0.00");
                    oifinalprice.Text = (Convert.ToDecimal(oifinalprice.Text) + orderitemsList[i].TliKAjia).ToString("##0.00");
                }
            }

        }

        /// <summary>
        /// Raises the clicked line's quantity by one step and runs the same repricing, saving,
        /// item-list update and total rebuild as Minus_Click. It has no delete step and no guard on
        /// the existing quantity, so a blank line starts at one unit, or at StpSyntAB units of A
        /// when counting in B.
        /// </summary>
        private void Plus_Click(object sender, RoutedEventArgs e)
        {
            if (AddItems.Visibility == Visibility.Visible)
            {
                if (OrdItemsSortPopup.IsOpen)
                {
                    OrdItemsSortPopup.IsOpen = false;
                }
                if (EkDtPopup.IsOpen)
                {
                    EkDtPopup.IsOpen = false;
                }
                if (ParastPopup.IsOpen)
                {
                    ParastPopup.IsOpen = false;
                }
                if (TropPlirPopup.IsOpen)
                {
                    TropPlirPopup.IsOpen = false;
                }
                if (OrdRemarksPopup.IsOpen)
                {
                    OrdRemarksPopup.IsOpen = false;
                }

                var btnplus = (Button)sender;
                int tliAutoNumber = -99999;
                if (btnplus.Tag != null)
                {
                    // The Tag is read as in Minus_Click; Convert.ToInt32 throws if it is not
                    // numeric text.
                    tliAutoNumber = Convert.ToInt32(btnplus.Tag.ToString());
                }
                // Unlike Minus_Click, this assigns the page's grid member rather than a local, so
                // grid keeps referring to this row after the click.
                grid = (Grid)btnplus.Parent;
                var orderitem = orderitemsList.FirstOrDefault(p => p.TliAutoNumber == tliAutoNumber);
                if (orderitem != null)
                {
                    TextBox unitprice = (TextBox)grid.FindName("unitprice");
                    TextBox unitsA = (TextBox)grid.FindName("unitsA");
                    TextBox unitsB = (TextBox)grid.FindName("unitsB");
                    TextBox lineremark = (TextBox)grid.FindName("lineremark");
                    TextBox qtyfA = (TextBox)grid.FindName("qtyfA");
                    TextBox qtyfB = (TextBox)grid.FindName("qtyfB");
                    TextBox discA = (TextBox)grid.FindName("discA");
                    TextBox discB = (TextBox)grid.FindName("discB");
                    TextBox totalprice = (TextBox)grid.FindName("totalprice");
                    TextBox finalprice = (TextBox)grid.FindName("finalprice");

                    // Blank boxes become "0" first so the Convert.ToDecimal calls below do not
                    // throw.
                    if (unitprice.Text == null || unitprice.Text == "")
                    {
                        unitprice.Text = "0";
                    }
                    if (unitsA.Text == null || unitsA.Text == "")
                    {
                        unitsA.Text = "0";
                    }
                    if (unitsB.Text == null || unitsB.Text == "")
                    {
                        unitsB.Text = "0";
                    }
                    if (qtyfA.Text == null || qtyfA.Text == "")
                    {
                        qtyfA.Text = "0";
                    }
                    if (qtyfB.Text == null || qtyfB.Text == "")
                    {
                        qtyfB.Text = "0";
                    }
                    if (discA.Text == null || discA.Text == "")
                    {
                        discA.Text = "0";
                    }
                    if (discB.Text == null || discB.Text == "")
                    {
                        discB.Text = "0";
                    }
                    if (totalprice.Text == null || totalprice.Text == "")
                    {
                        totalprice.Text = "0";
                    }
                    if (finalprice.Text == null || finalprice.Text == "")
                    {
                        finalprice.Text = "0";
                    }

                    // Unit choice follows the same rules as Minus_Click; CheckSyntAB or
                    // CheckUnitsAB must run here because they load ItemInfo for this item before
                    // it is read.
                    if (ParamInfo.MmoAB == "1")
                    {
                        if (CheckSyntAB(orderitem) == 2)
                        {
                            unitsB.Text = (Convert.ToDecimal(unitsB.Text) + 1).ToString();
                            // Example: unitsB 2 steps to 3, and with StpSyntAB 12, unitsA becomes
                            // 36.
                            unitsA.Text = (Math.Round(Convert.ToDecimal(unitsB.Text) * ItemInfo.StpSyntAB, 4)).ToString();
                        }
                        else
                        {
                            // Stepping in A leaves unit B as it was.
                            unitsA.Text = (Convert.ToDecimal(unitsA.Text) + 1).ToString();
                        }
                    }
                    else
                    {
                        if (CheckUnitsAB(orderitem) == true)
                        {
                            unitsB.Text = (Convert.ToDecimal(unitsB.Text) + 1).ToString();
                            unitsA.Text = (Math.Round(Convert.ToDecimal(unitsB.Text) * ItemInfo.StpSyntAB, 4)).ToString();
                        }
                        else
                        {
                            unitsA.Text = (Convert.ToDecimal(unitsA.Text) + 1).ToString();
                        }
                    }
                    // This is the same lookup as in Minus_Click, keyed on the raised unit A text,
                    // so crossing into a new quantity band changes price and discounts on this
                    // click.
                    if ((qtydiscountsVM.GetQtyDiscountCount() > 0) && (Convert.ToDecimal(unitsA.Text) > 0))
                    {
                        QtyDiscountInfo = qtydiscountsVM.GetQtyDiscount(CustomerInfo.CusCode, orderitem.TliIteCode, unitsA.Text);
                        if (QtyDiscountInfo != null)
                        {
                            unitprice.Text = (QtyDiscountInfo.Price).ToString();
                            if (QtyDiscountInfo.Discount != 0)
                            {
                                discA.Text = (QtyDiscountInfo.Discount).ToString();
                                discB.Text = (QtyDiscountInfo.Discount2).ToString();
                            }
                            else
                            {
                                discA.Text = (QtyDiscountInfo.Discount2).ToString();
                                discB.Text = "0";
                            }
                        }
                        else
                        {
                            unitprice.Text = itemsVM.ResetUnitPrice(orderitem.TliIteCode, CustomerInfo.CusCode, CustomerInfo.CusTimok, ItemInfo.StpPriceXond.ToString()).ToString();
                            discA.Text = itemsVM.ResetDiscountA(orderitem.TliIteCode, CustomerInfo.CusCode).ToString();
                            discB.Text = itemsVM.ResetDiscountB(orderitem.TliIteCode, CustomerInfo.CusCode).ToString();
                        }
                    }
                    string disccA, disccB;
                    disccA = "0";
                    disccB = "0";
                    if (discA.Text != "")
                    {
                        disccA = discA.Text;
                    }
                    if (discB.Text != "")
                    {
                        disccB = discB.Text;
                    }
                    // The two-step discount matches Minus_Click: unitsA 36 at 1.50 totals 54.00,
                    // and 10% then 5% gives 48.60 then 46.17.
                    totalprice.Text = Math.Round(Convert.ToDecimal(unitsA.Text) * Convert.ToDecimal(unitprice.Text), 2).ToString();
                    var final_calc1 = Convert.ToDecimal(totalprice.Text) - (Convert.ToDecimal(totalprice.Text) * (Convert.ToDecimal(disccA) / 100));
                    var final_calc = final_calc1.ToString();
                    finalprice.Text = Math.Round(Convert.ToDecimal(final_calc) - (Convert.ToDecimal(final_calc) * (Convert.ToDecimal(disccB) / 100)), 2).ToString();

                    // TliEkptosi is total minus final price (54.00 − 46.17 = 7.83 here), and
                    // TliFpa is the VAT on the final price.
                    orderitem.TliPrice = Convert.ToDecimal(unitprice.Text);
                    orderitem.TliPosotitaA = Convert.ToDecimal(unitsA.Text);
                    orderitem.TliPosotitaB = Convert.ToDecimal(unitsB.Text);
                    orderitem.TliAjia = Convert.ToDecimal(totalprice.Text);
                    orderitem.TliEkptosiPerCent = Convert.ToDecimal(discA.Text);
                    orderitem.TliEkptosi = Convert.ToDecimal(totalprice.Text) - Convert.ToDecimal(finalprice.Text);
                    orderitem.TliEkptosi2 = Convert.ToDecimal(discB.Text);
                    orderitem.TliKAjia = Convert.ToDecimal(finalprice.Text);
                    orderitem.TliFpa = Math.Round(Convert.ToDecimal(finalprice.Text) * (ItemInfo.StpVatPerCent / 100), 2);
                    orderitem.TliLineRemark = lineremark.Text;
                    orderitem.TliPosotitaFreeA = Convert.ToDecimal(qtyfA.Text);
                    orderitem.TliPosotitaFreeB = Convert.ToDecimal(qtyfB.Text);
                    // The line is saved under the same TliAutoNumber that was read from the
                    // button's Tag.
                    orderitemsVM.UpdateOrderItem(tliAutoNumber, orderitem);
                    // The item-list entry is mirrored as in Minus_Click, before zeros are blanked.
                    var Item = App.itemsListAll.FirstOrDefault(p => p.StpIteCode == orderitem.TliIteCode);
                    if (Item != null)
                    {
                        Item.UnitPrice = Convert.ToDecimal(unitprice.Text);
                        Item.UnitsA = Convert.ToDecimal(unitsA.Text);
                        Item.UnitsB = Convert.ToDecimal(unitsB.Text);
                        Item.TotalPrice = Convert.ToDecimal(totalprice.Text);
                        Item.DiscountA = Convert.ToDecimal(discA.Text);
                        Item.DiscountB = Convert.ToDecimal(discB.Text);
                        Item.FinalPrice = Convert.ToDecimal(finalprice.Text);
                        Item.LineRemark = orderitem.TliLineRemark;
                        Item.QtyFreeA = Convert.ToDecimal(qtyfA.Text);
                        Item.QtyFreeB = Convert.ToDecimal(qtyfB.Text);
                    }
                    // Zeros are blanked for display as in Minus_Click.
                    if (Convert.ToDecimal(unitprice.Text) == 0)
                    {
                        unitprice.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(unitsA.Text) == 0)
                    {
                        unitsA.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(unitsB.Text) == 0)
                    {
                        unitsB.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(qtyfA.Text) == 0)
                    {
                        qtyfA.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(qtyfB.Text) == 0)
                    {
                        qtyfB.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(discA.Text) == 0)
                    {
                        discA.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(discB.Text) == 0)
                    {
                        discB.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(totalprice.Text) == 0)
                    {
                        totalprice.Text = string.Empty;
                    }
                    if (Convert.ToDecimal(finalprice.Text) == 0)
                    {
                        finalprice.Text = string.Empty;
                    }
                }

                // Totals are recomputed over the whole list, as in Minus_Click.
                oitotalprice.Text = "0";
                oiunitsA.Text = "0";
                oiunitsB.Text = "0";
                oifinalprice.Text = "0";
                oicount.Text = orderitemsList.Count.ToString();
                for (int i = 0; i <= orderitemsList.Count - 1; i++)
                {
                    oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text) + orderitemsList[i].TliAjia).ToString("##0.00");
                    oiunitsA.Text = (Convert.ToDecimal(oiunitsA.Text) + orderitemsList[i].TliPosotitaA + orderitemsList[i].TliPosotitaFreeA).ToString("##0.00");
                    oiunitsB.Text = (Convert.ToDecimal(oiunitsB.Text) + orderitemsList[i].TliPosotitaB + orderitemsList[i].TliPosotitaFreeB).ToString("##0.00");
                    oifinalprice.Text = (Convert.ToDecimal(oifinalprice.Text) + orderitemsList[i].TliKAjia).ToString("##0.00");
                }
            }

        }


        /// <summary>
        /// Loads the item's details into the shared ItemInfo and reports whether it has a unit B,
        /// judged by StpMonadaB not being blank after trimming. The ratio StpSyntAB is not checked
        /// here, so a unit B with a ratio of 1 still returns true.
        /// </summary>
        public bool CheckUnitsAB(ATLI orderitem)
        {
            ItemInfo = itemsVM.GetItemInfo(orderitem.TliIteCode);
            if (ItemInfo.StpMonadaB.Trim().Length == 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads ItemInfo like CheckUnitsAB, but returns 2 only when the item has a non-blank unit
        /// B and StpSyntAB is above 1; a missing unit B or a ratio of 1 or less returns 1. Example:
        /// StpSyntAB 12 gives 2, while 1 gives 1.
        /// </summary>
        public int CheckSyntAB(ATLI orderitem)
        {
            ItemInfo = itemsVM.GetItemInfo(orderitem.TliIteCode);
            if (ItemInfo.StpMonadaB.Trim().Length == 0)
            {
                return 1;
            }
            else
            {
                if (ItemInfo.StpSyntAB <= 1)
                {
                    return 1;
                }
                else
                {
                    return 2;
                }
            }
        }



        /// <summary>
        /// Each numeric field's TextChanged handler runs the same check, passing the field name
        /// shown in the error message.
        /// </summary>
        private void unitprice_TextChanged(object sender, TextChangedEventArgs e)
        {
            textbox_Validation(sender, "unitprice");
        }
        private void unitsA_TextChanged(object sender, TextChangedEventArgs e)
        {
            textbox_Validation(sender, "unitsA");
        }
        private void unitsB_TextChanged(object sender, TextChangedEventArgs e)
        {
            textbox_Validation(sender, "unitsB");
        }
        private void qtyfA_TextChanged(object sender, TextChangedEventArgs e)
        {
            textbox_Validation(sender, "qtyfA");
        }


        private void qtyfB_TextChanged(object sender, TextChangedEventArgs e)
        {
            textbox_Validation(sender, "qtyfB");
        }
        private void discA_TextChanged(object sender, TextChangedEventArgs e)
        {
            textbox_Validation(sender, "discA");
        }

        private void discB_TextChanged(object sender, TextChangedEventArgs e)
        {
            textbox_Validation(sender, "discB");
        }

        /// <summary>
        /// When ValidateNumeric rejects the text, shows a dialog naming fieldName and clears the
        /// box once it is dismissed. As async void it returns to the caller at the await, so the
        /// TextChanged event completes before the box is cleared; the clearing then raises
        /// TextChanged again with empty text.
        /// </summary>
        private async void textbox_Validation(object sender, String fieldName)
        {
            var textBox = sender as TextBox;
            if (TextBoxValidation.ValidateNumeric(textBox.Text) == false)
            {
                var errDialog = new MessageDialog("Το πεδίο " + fieldName + " είναι λάθος συμπληρωμένο !");
                await errDialog.ShowAsync();
                textBox.Text = string.Empty;
            }
        }

        /// <summary>
        /// Enter in any numeric field runs textbox_Calculation with that field's name; other keys
        /// are left to the box.
        /// </summary>
        private void unitprice_KeyDown(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "unitprice");
            }
        }
        private void unitsA_KeyDown(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "unitsA");
            }
        }
        private void unitsB_KeyDown(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "unitsB");
            }
        }
        private void qtyfA_KeyDown(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "qtyfA");
            }
        }

        private void qtyfB_KeyDown(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "qtyfB");
            }
        }
        private void discA_KeyDown(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "discA");
            }
        }

        private void discB_KeyDown(object sender, Windows.UI.Xaml.Input.KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "discB");
            }
        }

        /// <summary>
        /// Leaving a field also runs textbox_Calculation, so pressing Enter and then moving away
        /// runs it twice on the same value.
        /// </summary>
        private void unitprice_LostFocus(object sender, RoutedEventArgs e)
        {
            textbox_Calculation(sender, "unitprice");
        }
        private void unitsA_LostFocus(object sender, RoutedEventArgs e)
        {
            textbox_Calculation(sender, "unitsA");
        }
        private void unitsB_LostFocus(object sender, RoutedEventArgs e)
        {
            textbox_Calculation(sender, "unitsB");
        }

        /// <summary>
        /// The line remark has no numeric check, only this LostFocus call; the plus and minus
        /// buttons also copy its text into TliLineRemark.
        /// </summary>
        private void lineremark_LostFocus(object sender, RoutedEventArgs e)
        {
            textbox_Calculation(sender, "lineremark");

        }
        private void qtyfA_LostFocus(object sender, RoutedEventArgs e)
        {
            textbox_Calculation(sender, "qtyfA");
        }


        private void qtyfB_LostFocus(object sender, RoutedEventArgs e)
        {
            textbox_Calculation(sender, "qtyfB");
        }
        private void discA_LostFocus(object sender, RoutedEventArgs e)
        {
            textbox_Calculation(sender, "discA");
        }

        private void discB_LostFocus(object sender, RoutedEventArgs e)
        {
            textbox_Calculation(sender, "discB");
        }
    }
}
