/*
 * Adds one unit to an item row on the items page, recomputes that row's price, discounts and
 * totals in its text boxes, and keeps the matching order line in neworderitemsList and
 * orderitemsVM in step. When a row gets its first quantity, it grows, its hidden fields appear and
 * a new order line is created. Later presses update that line instead. After each press the item
 * object takes the row values, zero fields are shown blank, and the page totals are summed again
 * over all order lines. The field boxes send focus, text changes, Enter and focus loss to the
 * shared validating flag, textbox_Validation and textbox_Calculation.
 */
using System;
using System.Linq;
using Windows.System;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using WinPOS.Models;
using WinPOS.ViewModels;

namespace WinPOS.Views
{
    public sealed partial class Items : global::Windows.UI.Xaml.Controls.Page
    {
        /// <summary>
        /// Adds one unit to the item of the clicked row. The button's Tag carries the item code and
        /// its parent Grid is the row, so every field box is found through that grid rather than
        /// through page fields.
        /// </summary>
        private void Plus_Click(object sender, RoutedEventArgs e)
        {
            // Clears the shared flag that the GotFocus handlers below set to true when a field box
            // gets focus.
            validating = false;
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }
            if (CategItemsPopup.IsOpen)
            {
                CategItemsPopup.IsOpen = false;
            }
            // Highlight brush set on the row when it gets its first quantity; the next line
            // replaces the Transparent start color.
            SolidColorBrush myBrush = new SolidColorBrush(Windows.UI.Colors.Transparent);
            myBrush.Color = Windows.UI.Color.FromArgb(255, 215, 240, 250);

            Button b = (Button)sender;

            string stpIteCode = null;

            if (b.Tag != null)
            {
                stpIteCode = b.Tag.ToString();
            }

            // The cast holds only while the button sits directly in the row Grid; the named boxes
            // below are looked up from it.
            Grid g = (Grid)b.Parent;

            // First throws when no item in itemsList has this code, including the null code of a
            // button without a Tag.
            ASTP item = itemsList.First(p => p.StpIteCode == stpIteCode);

            if (item != null)
            {
                var unitprice = (TextBox)g.FindName("unitprice");

                var unitsA = (TextBox)g.FindName("unitsA");
                var unitsB = (TextBox)g.FindName("unitsB");
                var lineremark = (TextBox)g.FindName("lineremark");
                var qtyfA = (TextBox)g.FindName("qtyfA");
                var qtyfB = (TextBox)g.FindName("qtyfB"); 
                var discA = (TextBox)g.FindName("discA");
                var discB = (TextBox)g.FindName("discB");
                var totalprice = (TextBox)g.FindName("totalprice");
                var finalprice = (TextBox)g.FindName("finalprice");

                // Empty boxes are set to "0" so the Convert.ToDecimal calls below get a number;
                // zeros are turned back into empty text near the end.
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

                // Quantities before the increment; they decide below whether this press is the
                // row's first.
                decimal qtayunit0, qtayunit1;

                // Convert.ToDecimal reads with the current culture and throws on text that is not
                // a number, so non-numeric text in these boxes stops the press here.
                qtayunit0 = Convert.ToDecimal(unitsA.Text);
                qtayunit1 = Convert.ToDecimal(unitsB.Text);

                // With ParamInfo.MmoAB equal to "1", unit B goes up only when CheckSyntAB returns
                // 2, meaning the item has a unit B and a conversion factor above 1; otherwise unit
                // A goes up by one. Example: unitsB 2 and StpSyntAB 12 give unitsB 3 and unitsA
                // 36.
                if (ParamInfo.MmoAB == "1") 
                {
                    // CheckSyntAB loads ItemInfo for this item, so the StpSyntAB read on the next
                    // lines belongs to it; reading ItemInfo before the check would use whichever
                    // item was loaded last.
                    if (CheckSyntAB(item) == 2) 
                    {
                        unitsB.Text = (qtayunit1 + 1).ToString();
                        unitsA.Text = (Math.Round(Convert.ToDecimal(unitsB.Text) * ItemInfo.StpSyntAB, 4)).ToString();
                    }
                    else 
                    {
                        unitsA.Text = ((qtayunit0 + 1)).ToString();
                    }
                }
                else if (CheckUnitsAB(item) )
                {
                    unitsB.Text = (qtayunit1 + 1).ToString();
                    unitsA.Text = (Math.Round(Convert.ToDecimal(unitsB.Text) * ItemInfo.StpSyntAB, 4)).ToString();
                }
                else {
                    unitsA.Text = ((qtayunit0 + 1)).ToString();
                }

                // Quantity discounts are looked up only when some exist and unit A is above zero,
                // keyed on customer, item and the new unit A quantity as text.
                if (qtydiscountsVM.GetQtyDiscountCount() > 0  && Convert.ToDecimal(unitsA.Text) > 0)
                {
                    QtyDiscountInfo = qtydiscountsVM.GetQtyDiscount(CustInformation.CusCode, stpIteCode, unitsA.Text);
                    if (QtyDiscountInfo != null)
                    {
                        unitprice.Text = QtyDiscountInfo.Price.ToString();
                        // A non-zero first discount keeps both percentages as given; otherwise the
                        // second one moves into discA and discB is zeroed, so a single discount
                        // always sits in discA.
                        if (QtyDiscountInfo.Discount != 0)
                        {
                            discA.Text = QtyDiscountInfo.Discount.ToString();
                            discB.Text = QtyDiscountInfo.Discount2.ToString();
                        }
                        else {
                            discA.Text = QtyDiscountInfo.Discount2.ToString();
                            discB.Text = "0";
                        }
                    }
                    else 
                    {
                        // With no matching quantity discount, the price and both discounts are
                        // reset from the customer and item, so a price or discount from an earlier
                        // threshold does not stay on the row.
                        unitprice.Text = itemsVM.ResetUnitPrice(stpIteCode, CustInformation.CusCode, CustInformation.CusTimok, item.StpPriceXond.ToString()).ToString();
                        discA.Text = (itemsVM.ResetDiscountA(stpIteCode, CustInformation.CusCode)).ToString();
                        discB.Text = (itemsVM.ResetDiscountB(stpIteCode, CustInformation.CusCode)).ToString();
                    }
                }

                // The percentages start at "0" and take the box text when it is not empty.
                string percent1 = "0", percent2 = "0";

                if (discA.Text != "") 
                {
                    percent1 = discA.Text;
                }

                if (discB.Text != "") 
                {
                    percent2 = discB.Text;
                }

                // The line total is quantity A times unit price, rounded to 2 places; the two
                // discounts then apply one after the other, the second on what the first leaves.
                // Example: 3 × 10 = 30.00, 10% leaves 27, 5% of 27 is 1.35, so finalprice is
                // 25.65.
                totalprice.Text = String.Format("{0}", Math.Round(Convert.ToDecimal(unitsA.Text) * Convert.ToDecimal(unitprice.Text) ,2));

                // disVal is kept unrounded; only the final price is rounded.
                String disVal = String.Format("{0}", Convert.ToDecimal(totalprice.Text) - (Convert.ToDecimal(totalprice.Text) * (Convert.ToDecimal(percent1) / 100)));

                finalprice.Text = String.Format("{0}", Math.Round(Convert.ToDecimal(disVal) - (Convert.ToDecimal(disVal) * (Convert.ToDecimal(percent2) / 100)), 2));

                bool lineExpanded = false;

                // Both quantities were zero before the press and at least one is now above zero,
                // so this is the row's first quantity: the row expands and a new order line may be
                // created.
                if (qtayunit0 == 0 && qtayunit1 == 0)
                {
                    if (Convert.ToDecimal(unitsA.Text) > 0 || Convert.ToDecimal(unitsB.Text) > 0) 
                    {
                        lineExpanded = true;

                        // Rows hidden at height 0 or 1 open to fixed heights of 37 and 23; rows of
                        // any other height stay as they are.
                        foreach (RowDefinition row in g.RowDefinitions)
                        {
                            if (row.Height.Value == 1)
                            {
                                row.Height = new GridLength(23);
                            }
                            if (row.Height.Value == 0)
                            {
                                row.Height = new GridLength(37);
                            }
                        }

                        // Labels of the fields that appear once the row holds a quantity, found by
                        // name in the same row grid.
                        TextBlock textBlock_qtyfA = (TextBlock)g.FindName("textBlock_qtyfA");
                        TextBlock textBlock_qtyfB = (TextBlock)g.FindName("textBlock_qtyfB");
                        TextBlock textBlock_discA = (TextBlock)g.FindName("textBlock_discA");
                        TextBlock textBlock_discB = (TextBlock)g.FindName("textBlock_discB");
                        TextBlock textBlock_totalprice = (TextBlock)g.FindName("textBlock_totalprice");
                        TextBlock textBlock_finalprice = (TextBlock)g.FindName("textBlock_finalprice");
                                               
                        if (lineremark.Visibility == Visibility.Collapsed)
                        {
                            lineremark.Visibility = Visibility.Visible;
                        }

                        // Free-quantity fields are made visible only for units whose quantity box
                        // is visible.
                        if (unitsA.Visibility == Visibility.Visible)
                        {
                            if (textBlock_qtyfA.Visibility == Visibility.Collapsed)
                            {
                                textBlock_qtyfA.Visibility = Visibility.Visible;
                            }

                            if (qtyfA.Visibility == Visibility.Collapsed)
                            {
                                qtyfA.Visibility = Visibility.Visible;
                            }
                        }

                        if (unitsB.Visibility == Visibility.Visible)
                        {
                            if (textBlock_qtyfB.Visibility == Visibility.Collapsed)
                            {
                                textBlock_qtyfB.Visibility = Visibility.Visible;
                            }

                            if (qtyfB.Visibility == Visibility.Collapsed)
                            {
                                qtyfB.Visibility = Visibility.Visible;
                            }
                        }

                        // Discount and price fields are shown for every expanded row.
                        if (textBlock_discA.Visibility == Visibility.Collapsed)
                        {
                            textBlock_discA.Visibility = Visibility.Visible;
                        }

                        if (discA.Visibility == Visibility.Collapsed)
                        {
                            discA.Visibility = Visibility.Visible;
                        }

                        if (textBlock_discB.Visibility == Visibility.Collapsed)
                        {
                            textBlock_discB.Visibility = Visibility.Visible;
                        }

                        if (discB.Visibility == Visibility.Collapsed)
                        {
                            discB.Visibility = Visibility.Visible;
                        }

                        if (textBlock_totalprice.Visibility == Visibility.Collapsed)
                        {
                            textBlock_totalprice.Visibility = Visibility.Visible;
                        }

                        if (totalprice.Visibility == Visibility.Collapsed)
                        {
                            totalprice.Visibility = Visibility.Visible;
                        }

                        if (textBlock_finalprice.Visibility == Visibility.Collapsed)
                        {
                            textBlock_finalprice.Visibility = Visibility.Visible;
                        }

                        if (finalprice.Visibility == Visibility.Collapsed)
                        {
                            finalprice.Visibility = Visibility.Visible;
                        }

                        g.Background = myBrush;

                        // A line for this item code may already be in neworderitemsList; this
                        // branch never adds a second line for the same code.
                        var itemExists = neworderitemsList.FirstOrDefault(n => n.TliIteCode == item.StpIteCode);

                        if (itemExists == null)
                        {
                            // The new line takes its order keys from MyOrder, its id from
                            // orderitemsVM, its quantities, price, amounts and discounts from the
                            // row boxes, and its stock, units, description and display settings
                            // from the item.
                            ATLI linenewitem = new ATLI();
                            linenewitem.ThrAutonumber = MyOrder.ThrAutonumber;
                            linenewitem.TliAutoNumber = orderitemsVM.GetNewOrderItemId();
                            linenewitem.TliOrderNo = "0";
                            linenewitem.TliPrsCode = MyOrder.ThrPrsCode;
                            linenewitem.TliPrsSeira = MyOrder.ThrPrsSeira;
                            linenewitem.TliPrsNumber = MyOrder.ThrPrsNumber;
                            linenewitem.TliIteCode = item.StpIteCode;
                            linenewitem.TliPosotitaA = Convert.ToDecimal(unitsA.Text);
                            linenewitem.TliPrice = Convert.ToDecimal(unitprice.Text);
                            linenewitem.TliAjia = Convert.ToDecimal(totalprice.Text);
                            linenewitem.TliEkptosiPerCent = Convert.ToDecimal(discA.Text);
                            // TliEkptosi holds the discount amount, total less final price; with
                            // the example above, 30.00 − 25.65 = 4.35.
                            linenewitem.TliEkptosi = Convert.ToDecimal(totalprice.Text) - Convert.ToDecimal(finalprice.Text);
                            linenewitem.TliKAjia = Convert.ToDecimal(finalprice.Text);
                            linenewitem.TliPosotitaB = Convert.ToDecimal(unitsB.Text);
                            // VAT is the item's percentage of the final price, rounded to 2
                            // places; 25.65 at 24 percent is 6.156, which becomes 6.16.
                            linenewitem.TliFpa = Math.Round(Convert.ToDecimal(finalprice.Text) * (item.StpVatPerCent / 100), 2);
                            linenewitem.TliEkptosi2 = Convert.ToDecimal(discB.Text);
                            linenewitem.TliLineRemark = lineremark.Text;
                            linenewitem.TliPosotitaFreeA = Convert.ToDecimal(qtyfA.Text);
                            linenewitem.TliPosotitaFreeB = Convert.ToDecimal(qtyfB.Text);
                            linenewitem.TliIsDeleted = null;
                            linenewitem.TliYpoloipoA = item.StpYpoloipoA;
                            linenewitem.TliYpoloipoB = item.StpYpoloipoB;
                            linenewitem.TliMonadaA = item.StpMonadaA;
                            linenewitem.TliMonadaB = item.StpMonadaB;
                            linenewitem.IteDescription = item.StpIteDescription;
                            linenewitem.PriceChangeStr = "0^" + item.PriceChange;
                            linenewitem.DiscountChangeStr = "0^" + item.DiscountChange;
                            linenewitem.Discount2ChangeStr = "0^" + item.Discount2Change;
                            linenewitem.MinusKey = item.MinusKey;
                            linenewitem.PlusKey = item.PlusKey;
                            linenewitem.UnitAVisibility = item.UnitAVisibility;
                            linenewitem.UnitBVisibility = item.UnitBVisibility;
                            linenewitem.HistoryVisibility = item.HistoryVisibility;
                            
                            // The line goes into the in-memory list, which feeds the totals below,
                            // and is then stored through CreateOrderItem.
                            neworderitemsList.Add(linenewitem);

                            orderitemsVM.CreateOrderItem(linenewitem);
                        }
                    }                    
                }

                // When the row was not just expanded, the existing line for this item code, if
                // any, takes the row's new values and is stored again under its TliAutoNumber;
                // with no line, nothing is written.
                if (!lineExpanded)
                {
                    ATLI linenewitem = neworderitemsList.FirstOrDefault(n => n.TliIteCode == item.StpIteCode);
                    if (linenewitem != null)
                    {
                        linenewitem.TliIteCode = item.StpIteCode;
                        linenewitem.TliPrice = Convert.ToDecimal(unitprice.Text);
                        linenewitem.TliPosotitaA = Convert.ToDecimal(unitsA.Text);
                        linenewitem.TliPosotitaB = Convert.ToDecimal(unitsB.Text);
                        linenewitem.TliAjia = Convert.ToDecimal(totalprice.Text);
                        linenewitem.TliEkptosiPerCent = Convert.ToDecimal(discA.Text);
                        linenewitem.TliEkptosi = Convert.ToDecimal(totalprice.Text) - Convert.ToDecimal(finalprice.Text);
                        linenewitem.TliEkptosi2 = Convert.ToDecimal(discB.Text);
                        linenewitem.TliKAjia = Convert.ToDecimal(finalprice.Text);
                        linenewitem.TliFpa = Math.Round(Convert.ToDecimal(finalprice.Text) * (item.StpVatPerCent / 100), 2);
                        linenewitem.TliLineRemark = lineremark.Text;
                        linenewitem.TliPosotitaFreeA = Convert.ToDecimal(qtyfA.Text);
                        linenewitem.TliPosotitaFreeB = Convert.ToDecimal(qtyfB.Text);

                        orderitemsVM.UpdateOrderItem(linenewitem.TliAutoNumber, linenewitem);
                    }
                }

                // The row values are copied back onto the item in itemsList, so the item object
                // matches what the row shows.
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

                // Zero values are shown as empty boxes. This step comes after every
                // Convert.ToDecimal read of the boxes in this method, because empty text would not
                // convert.
                if (Convert.ToDecimal(unitprice.Text) == 0) 
                {
                    unitprice.Text = "";
                }

                if (Convert.ToDecimal(unitsA.Text) == 0) 
                {
                    unitsA.Text = "";
                }

                if (Convert.ToDecimal(unitsB.Text) == 0) 
                {
                    unitsB.Text = "";
                }

                if (Convert.ToDecimal(qtyfA.Text) == 0) 
                {
                    qtyfA.Text = "";
                }

                if (Convert.ToDecimal(qtyfB.Text) == 0) 
                {
                    qtyfB.Text = "";
                }

                if (Convert.ToDecimal(discA.Text) == 0) 
                {
                    discA.Text = "";
                }

                if (Convert.ToDecimal(discB.Text) == 0) 
                {
                    discB.Text = "";
                }

                if (Convert.ToDecimal(totalprice.Text) == 0) 
                {
                    totalprice.Text = "";
                }

                if (Convert.ToDecimal(finalprice.Text) == 0) 
                {
                    finalprice.Text = "";
                }

                source_upd = true;

                // The page totals are rebuilt from scratch on each press by summing all order
                // lines, not only the changed one.
                icount.Text = "0";
                itotalprice.Text = "0";
                iunitsA.Text = "0";
                iunitsB.Text = "0";
                ifinalprice.Text = "0";

                icount.Text = neworderitemsList.Count().ToString();
                // Each sum is formatted with "##0.00" and parsed back on the next pass. Unit
                // totals include free quantities, so a line with 3 units and 1 free adds 4.00 to
                // iunitsA; line totals of 30 and 12.5 give itotalprice "42.50".
                for (int i = 0; i <= neworderitemsList.Count - 1; i++)
                {
                    itotalprice.Text = (Convert.ToDecimal(itotalprice.Text) + neworderitemsList[i].TliAjia).ToString("##0.00");
                    iunitsA.Text = (Convert.ToDecimal(iunitsA.Text) + neworderitemsList[i].TliPosotitaA + neworderitemsList[i].TliPosotitaFreeA).ToString("##0.00");
                    iunitsB.Text = (Convert.ToDecimal(iunitsB.Text) + neworderitemsList[i].TliPosotitaB + neworderitemsList[i].TliPosotitaFreeB).ToString("##0.00");
                    ifinalprice.Text = (Convert.ToDecimal(ifinalprice.Text) + neworderitemsList[i].TliKAjia).ToString("##0.00");

                }
                
            }
        }

        /// <summary>
        /// Returns true when the item's unit B name is not blank after trimming. It also stores the
        /// item's details in the shared ItemInfo, which Plus_Click reads right after the call.
        /// </summary>
        public bool CheckUnitsAB(ASTP item) 
        {
            ItemInfo = itemsVM.GetItemInfo(item.StpIteCode);

            if (String.IsNullOrEmpty(ItemInfo.StpMonadaB.Trim()))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns 2 only when the item has a non-blank unit B name and a conversion factor
        /// StpSyntAB above 1, and 1 otherwise; like CheckUnitsAB, it leaves this item's details in
        /// ItemInfo. Example: a factor of 1 gives 1, a factor of 6 gives 2.
        /// </summary>
        public int CheckSyntAB(ASTP item)
        {
            ItemInfo = itemsVM.GetItemInfo(item.StpIteCode);

            if (String.IsNullOrEmpty(ItemInfo.StpMonadaB.Trim()))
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
        /// Each field box sets the shared validating flag on focus; Plus_Click clears it again.
        /// </summary>
        private void unitprice_GotFocus(object sender, RoutedEventArgs e)
        {
            validating = true;
        }

        private void unitsA_GotFocus(object sender, RoutedEventArgs e)
        {
            validating = true;
        }

        private void unitsB_GotFocus(object sender, RoutedEventArgs e)
        {
            validating = true;
        }
        private void qtyfA_GotFocus(object sender, RoutedEventArgs e)
        {
            validating = true;
        }

        private void qtyfB_GotFocus(object sender, RoutedEventArgs e)
        {
            validating = true;
        }
        private void discA_GotFocus(object sender, RoutedEventArgs e)
        {
            validating = true;
        }

        private void discB_GotFocus(object sender, RoutedEventArgs e)
        {
            validating = true;
        }

        private void unitprice_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        /// <summary>
        /// Each text change in a quantity or discount box goes to textbox_Validation with that
        /// field's name, so one method serves them all.
        /// </summary>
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

        private void unitprice_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            VirtualKey key = e.Key;
        }

        /// <summary>
        /// Enter in a quantity or discount box runs textbox_Calculation with the field's name, the
        /// same call the LostFocus handlers below make.
        /// </summary>
        private void unitsA_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "unitsA");
            }
        }

        private void unitsB_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "unitsB");
            }
        }

        private void qtyfA_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "qtyfA");
            }
        }

        private void qtyfB_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "qtyfB");
            }
        }

        private void discA_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "discA");
            }
        }

        private void discB_KeyDown(object sender, KeyRoutedEventArgs e)
        {
            if (e.Key == Windows.System.VirtualKey.Enter)
            {
                textbox_Calculation(sender, "discB");
            }
        }

        private void unitprice_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Leaving a box runs textbox_Calculation for that field; the remark box takes part only
        /// here, so its text reaches the calculation when focus leaves it.
        /// </summary>
        private void unitsA_LostFocus(object sender, RoutedEventArgs e)
        {
            textbox_Calculation(sender, "unitsA");
        }

        private void unitsB_LostFocus(object sender, RoutedEventArgs e)
        {
            textbox_Calculation(sender, "unitsB");
        }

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
