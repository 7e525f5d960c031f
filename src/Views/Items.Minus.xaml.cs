/*
 * Handles the minus button on one item row of the Items page. It lowers that row's quantity by
 * one, prices the row again, and copies the result into the pending order lines and the page
 * totals. The button's Tag holds the item code, which is used to find the ASTP entry in itemsList
 * and, by the same code, the matching line in neworderitemsList. The row's controls are found by
 * name in the button's parent Grid. When both quantities reach zero, the row is collapsed and its
 * order line is deleted; otherwise the existing order line is updated through orderitemsVM. The
 * page totals are then summed again from neworderitemsList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using WinPOS.Models;
using WinPOS.ViewModels;

namespace WinPOS.Views
{
    public sealed partial class Items : Page
    {
        /// <summary>
        /// The sender must be a Button whose Parent is a Grid holding the named controls, or the
        /// casts throw InvalidCastException. If the Tag is null, FirstOrDefault matches only an
        /// item whose code is also null. When no item matches, only the page totals at the end are
        /// refreshed.
        /// </summary>
        private void Minus_Click(object sender, RoutedEventArgs e)
        {
            validating = false;

            // Closes any open sort or category popup before the row is edited.
            if (ItemsSortPopup.IsOpen == true)
            {
                ItemsSortPopup.IsOpen = false;
            }
            if (CategItemsPopup.IsOpen == true)
            {
                CategItemsPopup.IsOpen = false;
            }

            // This transparent brush is applied to the row background only when the row is
            // emptied.
            var brush = new SolidColorBrush(Windows.UI.Colors.Transparent);
            Button button = (Button)sender;
            string stpIteCode=null;
            if (button.Tag != null)
            {
                stpIteCode = button.Tag.ToString();
            }

            var grid = (Grid)button.Parent;
            ASTP item = itemsList.FirstOrDefault(p => p.StpIteCode == stpIteCode);

            if (item != null)
            {
                // FindName looks up each control in the row Grid by its name. A name that is not
                // found gives null, and the first Text or Visibility access on it then throws.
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

                // Blank fields become "0" so the Convert.ToDecimal calls below do not throw on
                // empty text. Zero values are turned back into blanks at the end. Any non-numeric
                // text still throws FormatException.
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

                // Records that a decrement actually ran. A row already at zero units therefore
                // skips both the order-line update and the collapse block.
                var change = false;

                // If both quantities are already zero, nothing is decremented and the row is only
                // reformatted.
                if (Convert.ToDecimal(unitsA.Text) > 0 || Convert.ToDecimal(unitsB.Text) > 0)
                {
                    if (ParamInfo.MmoAB == "1")
                    {
                        // A result of 2 selects decrementing unitsB and deriving unitsA from it.
                        // For example, unitsB 3 with ItemInfo.StpSyntAB 12 becomes unitsB 2 and
                        // unitsA 24, rounded to four decimals.
                        if (CheckSyntAB(item) == 2)
                        {
                            // Values of 1 or less, such as 0.5, drop to 0 instead of going
                            // negative.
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
                            // Decrements unitsA directly, leaving unitsB untouched.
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
                        // Here the choice between decrementing unitsB and decrementing unitsA
                        // depends on CheckUnitsAB rather than CheckSyntAB. The arithmetic in each
                        // branch is the same as above.
                        if (CheckUnitsAB(item) == true)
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

                    // Quantity discount tiers are consulted only when at least one exists. The
                    // tier is looked up by customer code, item code and the new unitsA text.
                    if (qtydiscountsVM.GetQtyDiscountCount() > 0)
                    {                        
                        if (Convert.ToDecimal(unitsA.Text) > 0)
                        {
                            QtyDiscountInfo = qtydiscountsVM.GetQtyDiscount(CustInformation.CusCode, stpIteCode, unitsA.Text);

                            if (QtyDiscountInfo != null)
                            {
                                unitprice.Text = QtyDiscountInfo.Price.ToString();

                                // A zero first discount means the tier carries only its second
                                // discount, which is then placed in the first discount field and
                                // discB is cleared.
                                if (QtyDiscountInfo.Discount != 0)
                                {
                                    discA.Text = QtyDiscountInfo.Discount.ToString();
                                    discB.Text = QtyDiscountInfo.Discount2.ToString();
                                }
                                else
                                {
                                    discA.Text = QtyDiscountInfo.Discount2.ToString();
                                    discB.Text = "0";
                                }
                            }
                            else
                            {
                                // No tier fits this quantity, so price and both discounts are
                                // restored to the defaults that itemsVM returns for this customer
                                // and item.
                                unitprice.Text = itemsVM.ResetUnitPrice(stpIteCode, CustInformation.CusCode, CustInformation.CusTimok, item.StpPriceXond.ToString()).ToString();
                                discA.Text = itemsVM.ResetDiscountA(stpIteCode, CustInformation.CusCode).ToString();
                                discB.Text = itemsVM.ResetDiscountB(stpIteCode, CustInformation.CusCode).ToString();
                            }
                        }
                        else if (Convert.ToDecimal(unitsA.Text) == 0)
                        {
                            unitprice.Text = itemsVM.ResetUnitPrice(stpIteCode, CustInformation.CusCode, CustInformation.CusTimok, item.StpPriceXond.ToString()).ToString();
                            discA.Text = itemsVM.ResetDiscountA(stpIteCode, CustInformation.CusCode).ToString();
                            discB.Text = itemsVM.ResetDiscountB(stpIteCode, CustInformation.CusCode).ToString();
                        }
                    }

                    // Fallbacks so that an empty discount field counts as 0% in the price formula.
                    var disccA="0";
                    var disccB="0";
                    
                    if (discA.Text != "")
                    {
                        disccA = discA.Text;
                    }

                    if (discB.Text != "")
                    {
                        disccB = discB.Text;
                    }

                    // The discounts compound rather than add. Example: unitsA 4 at 2.50 gives a
                    // total of 10.00; discA 10 gives 9.00; discB 5 then gives 8.55, which is 14.5%
                    // off, not 15%. Only the total and the final figure are rounded to two
                    // decimals; the intermediate value is not.
                    totalprice.Text = (Math.Round(Convert.ToDecimal(unitsA.Text) * Convert.ToDecimal(unitprice.Text), 2)).ToString();
                    var final_calc1 = (Convert.ToDecimal(totalprice.Text) - (Convert.ToDecimal(totalprice.Text) * (Convert.ToDecimal(disccA)/100)));
                    var final_calc = final_calc1.ToString();
                    finalprice.Text = (Math.Round(Convert.ToDecimal(final_calc) - (Convert.ToDecimal(final_calc) * (Convert.ToDecimal(disccB) / 100)), 2)).ToString();
                    change = true;

                    // Only an existing order line is updated; this handler never creates one.
                    var orderline = neworderitemsList.FirstOrDefault(n => n.TliIteCode == item.StpIteCode);
                    if (orderline != null)
                    {
                        orderline.TliIteCode = item.StpIteCode;
                        orderline.TliPrice = Convert.ToDecimal(unitprice.Text);
                        orderline.TliPosotitaA = Convert.ToDecimal(unitsA.Text);
                        orderline.TliPosotitaB = Convert.ToDecimal(unitsB.Text);
                        orderline.TliAjia = Convert.ToDecimal(totalprice.Text);
                        // TliEkptosiPerCent and TliEkptosi2 hold the raw discA and discB values.
                        // TliEkptosi holds the money amount, total minus final, which is 1.45 in
                        // the example above.
                        orderline.TliEkptosiPerCent = Convert.ToDecimal(discA.Text);
                        orderline.TliEkptosi = Convert.ToDecimal(totalprice.Text) - Convert.ToDecimal(finalprice.Text);
                        orderline.TliEkptosi2 = Convert.ToDecimal(discB.Text);
                        orderline.TliKAjia = Convert.ToDecimal(finalprice.Text);
                        // VAT on the discounted amount, rounded to two decimals. For example, 8.55
                        // at a StpVatPerCent of 24 gives 2.052, stored as 2.05.
                        orderline.TliFpa = (Math.Round(Convert.ToDecimal(finalprice.Text) * (item.StpVatPerCent / 100), 2));
                        orderline.TliLineRemark = lineremark.Text;
                        orderline.TliPosotitaFreeA = Convert.ToDecimal(qtyfA.Text);
                        orderline.TliPosotitaFreeB = Convert.ToDecimal(qtyfB.Text);

                        // Persists the changed line under its TliAutoNumber; the in-memory object
                        // was already changed above.
                        orderitemsVM.UpdateOrderItem(orderline.TliAutoNumber, orderline);
                    }
                }
                
                // Runs only when this click brought both quantities to zero.
                if (change == true && (Convert.ToDecimal(unitsA.Text) == 0 && Convert.ToDecimal(unitsB.Text) == 0))
                {
                    // Rows are matched by their exact heights: 23 shrinks to 1 and 37 to 0.
                    // Changing those heights in the XAML stops this block from collapsing them.
                    foreach (var rd in grid.RowDefinitions)
                    {
                        if (rd.Height.Value == 23)
                        {
                            rd.Height = new GridLength(1);
                        }

                        if (rd.Height.Value == 37)
                        {
                            rd.Height = new GridLength(0);
                        }
                    }

                    // The labels for the detail fields, hidden together with their text boxes
                    // below.
                    TextBlock textBlock_qtyfA = (TextBlock)grid.FindName("textBlock_qtyfA");
                    TextBlock textBlock_qtyfB = (TextBlock)grid.FindName("textBlock_qtyfB");
                    TextBlock textBlock_discA = (TextBlock)grid.FindName("textBlock_discA");
                    TextBlock textBlock_discB = (TextBlock)grid.FindName("textBlock_discB");
                    TextBlock textBlock_totalprice = (TextBlock)grid.FindName("textBlock_totalprice");
                    TextBlock textBlock_finalprice = (TextBlock)grid.FindName("textBlock_finalprice");

                    // Hides the remark, free quantity, discount and price fields, leaving the row
                    // in its compact form.
                    if (lineremark.Visibility == Visibility.Visible)
                    {
                        lineremark.Visibility = Visibility.Collapsed;
                    }

                    if (textBlock_qtyfA.Visibility == Visibility.Visible)
                    {
                        textBlock_qtyfA.Visibility = Visibility.Collapsed;
                    }

                    if (qtyfA.Visibility == Visibility.Visible)
                    {
                        qtyfA.Visibility = Visibility.Collapsed;
                    }

                    if (textBlock_qtyfB.Visibility == Visibility.Visible)
                    {
                        textBlock_qtyfB.Visibility = Visibility.Collapsed;
                    }

                    if (qtyfB.Visibility == Visibility.Visible)
                    {
                        qtyfB.Visibility = Visibility.Collapsed;
                    }

                    if (textBlock_discA.Visibility == Visibility.Visible)
                    {
                        textBlock_discA.Visibility = Visibility.Collapsed;
                    }

                    if (discA.Visibility == Visibility.Visible)
                    {
                        discA.Visibility = Visibility.Collapsed;
                    }

                    if (textBlock_discB.Visibility == Visibility.Visible)
                    {
                        textBlock_discB.Visibility = Visibility.Collapsed;
                    }

                    if (discB.Visibility == Visibility.Visible)
                    {
                        discB.Visibility = Visibility.Collapsed;
                    }

                    if (textBlock_totalprice.Visibility == Visibility.Visible)
                    {
                        textBlock_totalprice.Visibility = Visibility.Collapsed;
                    }

                    if (totalprice.Visibility == Visibility.Visible)
                    {
                        totalprice.Visibility = Visibility.Collapsed;
                    }

                    if (textBlock_finalprice.Visibility == Visibility.Visible)
                    {
                        textBlock_finalprice.Visibility = Visibility.Collapsed;
                    }

                    if (finalprice.Visibility == Visibility.Visible)
                    {
                        finalprice.Visibility = Visibility.Collapsed;
                    }

                    // Clears any row highlight by applying the transparent brush.
                    grid.Background = brush;

                    // The line is removed from the in-memory list, which keeps it out of the
                    // totals below, and is then deleted through orderitemsVM.
                    var orderline = neworderitemsList.FirstOrDefault(n => n.TliIteCode == item.StpIteCode);
                    if (orderline != null)   
                    {
                        neworderitemsList.Remove(orderline);
                        orderitemsVM.DeleteOrderItem(orderline);
                    }                    
                }

                // Copies the row's current values back into the ASTP item so the list keeps them.
                // This must happen before the zero fields are blanked below, because blank text
                // would make these conversions throw.
                if (unitsA.Text == "")
                {
                    item.UnitsA = 0;
                }
                else
                {
                    item.UnitsA = Convert.ToDecimal(unitsA.Text);
                }

                if (unitsB.Text == "")
                {
                    item.UnitsB = 0;
                }
                else
                {
                    item.UnitsB = Convert.ToDecimal(unitsB.Text);
                }

                // Stores the price, quantities, totals, discounts, free quantities and remark on
                // the item, again converting each field's text, so any non-numeric field throws
                // here.
                item.UnitPrice = Convert.ToDecimal(unitprice.Text);
                item.UnitsA = Convert.ToDecimal(unitsA.Text);
                item.UnitsB = Convert.ToDecimal(unitsB.Text);
                item.TotalPrice = Convert.ToDecimal(totalprice.Text);
                item.DiscountA = Convert.ToDecimal(discA.Text);
                item.DiscountB = Convert.ToDecimal(discB.Text);
                item.FinalPrice = Convert.ToDecimal(finalprice.Text);
                item.LineRemark = lineremark.Text;
                item.QtyFreeA = Convert.ToDecimal(qtyfA.Text);
                item.QtyFreeB = Convert.ToDecimal(qtyfB.Text);

                // Zero values are shown as blank fields rather than "0".
                if (Convert.ToDecimal(unitprice.Text) == 0)
                {
                    unitprice.Text = String.Empty;
                }
                if (Convert.ToDecimal(unitsA.Text) == 0)
                {
                    unitsA.Text = String.Empty;
                }
                if (Convert.ToDecimal(unitsB.Text) == 0)
                {
                    unitsB.Text = String.Empty;
                }
                if (Convert.ToDecimal(qtyfA.Text) == 0)
                {
                    qtyfA.Text = String.Empty;
                }
                if (Convert.ToDecimal(qtyfB.Text) == 0)
                {
                    qtyfB.Text = String.Empty;
                }
                if (Convert.ToDecimal(discA.Text) == 0)
                {
                    discA.Text = String.Empty;
                }
                if (Convert.ToDecimal(discB.Text) == 0)
                {
                    discB.Text = String.Empty;
                }
                if (Convert.ToDecimal(totalprice.Text) == 0)
                {
                    totalprice.Text = String.Empty;
                }
                if (Convert.ToDecimal(finalprice.Text) == 0)
                {
                    finalprice.Text = String.Empty;
                }
            }

            // The page totals are rebuilt from every order line, not just the clicked row. icount
            // becomes the number of lines in neworderitemsList.
            icount.Text = "0";
            itotalprice.Text = "0";
            iunitsA.Text = "0";
            iunitsB.Text = "0";
            ifinalprice.Text = "0";

            icount.Text = neworderitemsList.Count.ToString();

            // Each running sum is kept as text formatted "##0.00" and parsed again on the next
            // pass.
            for (int i = 0; i < neworderitemsList.Count; i++)
            {
                itotalprice.Text = (Convert.ToDecimal(itotalprice.Text) + neworderitemsList[i].TliAjia).ToString("##0.00");
                // Unit sums include free quantities. For example, lines with TliPosotitaA 2 plus 1
                // free and 3 plus 0 free give iunitsA 6.00.
                iunitsA.Text = (Convert.ToDecimal(iunitsA.Text) + neworderitemsList[i].TliPosotitaA + neworderitemsList[i].TliPosotitaFreeA).ToString("##0.00");
                iunitsB.Text = (Convert.ToDecimal(iunitsB.Text) + neworderitemsList[i].TliPosotitaB + neworderitemsList[i].TliPosotitaFreeB).ToString("##0.00");
                // itotalprice sums the pre-discount TliAjia, and ifinalprice sums the discounted
                // TliKAjia.
                ifinalprice.Text = (Convert.ToDecimal(ifinalprice.Text) + neworderitemsList[i].TliKAjia).ToString("##0.00");
            }
        }
    }
}
