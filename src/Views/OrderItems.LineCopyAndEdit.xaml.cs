/*
 * Handles the per-line actions of the order-items page: copying a line, placeholder actions, and
 * edits typed into a row's quantity, discount and price boxes. Every click handler first closes
 * the five page popups and then either shows a message or works on the shared orderitemsList.
 * Copies and edits are saved through orderitemsVM before the list view is rebound. A copy uses the
 * order's customer and the item record from customersVM and itemsVM. An edit finds its row by the
 * number carried in the text box Tag, then recomputes and saves that ATLI line.
 */
using System;
using WinPOS.Models;
using Windows.UI.Xaml.Media;
using Windows.UI.Popups;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;
using System.Collections.Generic;
using System.Linq;
using Windows.UI;

namespace WinPOS.Views
{
    public sealed partial class OrderItems : Page
    {
        /// <summary>
        /// Placeholder action: after closing any open popup, it only shows a fixed message dialog
        /// and changes no data.
        /// </summary>
        private async void scChangeColor_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // These five checks are repeated at the start of each click handler so a row action
            // never runs with a popup still over the list.
            if (this.OrdItemsSortPopup.IsOpen) this.OrdItemsSortPopup.IsOpen = false;
            if (this.EkDtPopup.IsOpen) this.EkDtPopup.IsOpen = false;
            if (this.ParastPopup.IsOpen) this.ParastPopup.IsOpen = false;
            if (this.TropPlirPopup.IsOpen) this.TropPlirPopup.IsOpen = false;
            if (this.OrdRemarksPopup.IsOpen) this.OrdRemarksPopup.IsOpen = false;

            var dialog = new MessageDialog("Πρός το παρόν δεν έχει υλοποιηθεί ...");
            await dialog.ShowAsync();

        }
        // Change Order Item Line
        private async void scChange_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // Same popup clean-up as the other actions, followed by the same fixed message; no
            // order line is read or changed.
            if (this.OrdItemsSortPopup.IsOpen) this.OrdItemsSortPopup.IsOpen = false;
            if (this.EkDtPopup.IsOpen) this.EkDtPopup.IsOpen = false;
            if (this.ParastPopup.IsOpen) this.ParastPopup.IsOpen = false;
            if (this.TropPlirPopup.IsOpen) this.TropPlirPopup.IsOpen = false;
            if (this.OrdRemarksPopup.IsOpen) this.OrdRemarksPopup.IsOpen = false;

            var dialog = new MessageDialog("Πρός το παρόν δεν έχει υλοποιηθεί ...");
            await dialog.ShowAsync();
        }

        // copy the selected item (row)
        private async void OrderItemCopy_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // Popups are closed before copying so the rebuilt list view is not hidden behind one.
            if (this.OrdItemsSortPopup.IsOpen) this.OrdItemsSortPopup.IsOpen = false;
            if (this.EkDtPopup.IsOpen) this.EkDtPopup.IsOpen = false;
            if (this.ParastPopup.IsOpen) this.ParastPopup.IsOpen = false;
            if (this.TropPlirPopup.IsOpen) this.TropPlirPopup.IsOpen = false;
            if (this.OrdRemarksPopup.IsOpen) this.OrdRemarksPopup.IsOpen = false;

            // The copy button carries the source line's TliAutoNumber in its Tag, so the row is
            // found without using the list view's selection.
            var b = (Button)sender;
            // A Tag that is missing or not an integer throws here, before any data is touched.
            int tliAutoNumber = Convert.ToInt32(b.Tag.ToString());

            // select the item to be copied
            ATLI orderitem = orderitemsList.First(p => p.TliAutoNumber == tliAutoNumber);

            if (orderitem != null)
            {
                // Get Customer Info
                CustomerInfo = customersVM.GetCustomer(MyOrder.ThrCusCode);

                // Check if the customer of order is active
                if (CustomerInfo.IsActive == "1")
                {
                    // Get Item Info selected
                    ItemInfo = itemsVM.GetItemInfo(orderitem.TliIteCode);

                    // Only an active item is copied; an inactive customer or item leaves the order
                    // unchanged and shows one of the two dialogs below.
                    if (ItemInfo.IsActive == "1")
                    {
                        // set values
                        decimal posA = 1;
                        // Defaults for an item without unit conversion: one unit A and no unit B.
                        decimal posB = 0;

                        //Check if unit B is readonly (does not accepts input)
                        if (CheckUnitsAB(orderitem) == true)
                        {
                            // When CheckUnitsAB reports the two-unit case, the copy starts at one
                            // unit B. For example, with StpSyntAB = 12 it becomes 12 units A and 1
                            // unit B.
                            posA = ItemInfo.StpSyntAB;
                            posB = 1;
                        }
                        else
                        {
                            posA = 1;
                            posB = 0;
                        }
                        // create the base line of the order
                        ATLI newOrderItem = new ATLI();
                        // The copy belongs to the same order header as the source line.
                        newOrderItem.ThrAutonumber = MyOrder.ThrAutonumber;
                        // The id comes from the view model before the line is created, and the
                        // row's text box names are built from this number.
                        newOrderItem.TliAutoNumber = orderitemsVM.GetNewOrderItemId(); // auto increament
                        newOrderItem.TliOrderNo = "0"; // 0  for local, 1 for server
                        newOrderItem.TliPrsCode = orderitem.TliPrsCode;
                        newOrderItem.TliPrsSeira = orderitem.TliPrsSeira;
                        newOrderItem.TliPrsNumber = orderitem.TliPrsNumber;
                        newOrderItem.TliIteCode = orderitem.TliIteCode;
                        newOrderItem.TliPosotitaA = posA;
                        newOrderItem.TliPrice = orderitem.TliPrice;
                        // The value is based on the starting quantity, not on the source line's
                        // quantity. For example, a price of 2.50 with posA = 12 gives 30.00.
                        newOrderItem.TliAjia = Math.Round(orderitem.TliPrice * posA, 2);
                        // Discounts, net value, VAT and free quantities start at zero, so the copy
                        // is a fresh line with only the price, item, document fields and remark
                        // carried over.
                        newOrderItem.TliEkptosiPerCent = 0;
                        newOrderItem.TliEkptosi = 0;
                        newOrderItem.TliKAjia = 0;
                        newOrderItem.TliPosotitaB = posB;
                        newOrderItem.TliFpa = 0;
                        newOrderItem.TliEkptosi2 = 0;
                        newOrderItem.TliLineRemark = orderitem.TliLineRemark;
                        newOrderItem.TliPosotitaFreeA = 0;
                        newOrderItem.TliPosotitaFreeB = 0;
                        newOrderItem.TliIsDeleted = null;
                        // Balances, unit names, description and the change and visibility flags
                        // are read from the current item record, not from the source line.
                        newOrderItem.TliYpoloipoA = ItemInfo.StpYpoloipoA;
                        newOrderItem.TliYpoloipoB = ItemInfo.StpYpoloipoB;
                        newOrderItem.TliMonadaA = ItemInfo.StpMonadaA;
                        newOrderItem.TliMonadaB = ItemInfo.StpMonadaB;
                        newOrderItem.IteDescription = ItemInfo.StpIteDescription;
                        // The "0^" prefix stores no fixed value, so
                        // InformPriceAndDiscountAttributes keeps whatever the user types until
                        // this string changes.
                        newOrderItem.PriceChangeStr = "0^" + ItemInfo.PriceChange;
                        newOrderItem.DiscountChangeStr = "0^" + ItemInfo.DiscountChange;
                        newOrderItem.Discount2ChangeStr = "0^" + ItemInfo.Discount2Change;
                        newOrderItem.MinusKey = ItemInfo.MinusKey;
                        newOrderItem.PlusKey = ItemInfo.PlusKey;
                        // These visibility values decide which of the row's unit and history
                        // controls the list template shows.
                        newOrderItem.UnitAVisibility = ItemInfo.UnitAVisibility;
                        newOrderItem.UnitBVisibility = ItemInfo.UnitBVisibility;
                        newOrderItem.HistoryVisibility = ItemInfo.HistoryVisibility;

                        //Add item to ATLI DB Table
                        orderitemsVM.CreateOrderItem(newOrderItem);

                        //Add Item in Collection List
                        orderitemsList.Add(newOrderItem);

                        // Create new ItemsSource (we need to refresh list)
                        this.OrdItemsListView.ItemsSource = null;
                        // Setting the source to null first makes the second assignment a real
                        // change; assigning the same list reference again would not rebind the
                        // view.
                        this.OrdItemsListView.ItemsSource = orderitemsList;

                        // update the counter and the sum textboxes
                        this.oicount.Text = (orderitemsList.Count).ToString();
                        // All four totals are rebuilt from zero over the whole list, not adjusted
                        // by the new line alone.
                        this.oiunitsA.Text = "0";
                        this.oiunitsB.Text = "0";
                        this.oitotalprice.Text = "0";
                        this.oifinalprice.Text = "0";

                        // The running sums are kept in the text boxes themselves: each step parses
                        // the formatted text back and adds the next line.
                        for (int i = 0; i < orderitemsList.Count; i++)
                        {
                            // Free units are counted in the unit totals but add nothing to either
                            // value total. Because each partial sum is formatted with "##0.00", it
                            // is rounded to two decimals before the next addition.
                            this.oiunitsA.Text = (Convert.ToDecimal(this.oiunitsA.Text) + orderitemsList[i].TliPosotitaA + orderitemsList[i].TliPosotitaFreeA).ToString("##0.00");
                            this.oiunitsB.Text = (Convert.ToDecimal(this.oiunitsB.Text) + orderitemsList[i].TliPosotitaB + orderitemsList[i].TliPosotitaFreeB).ToString("##0.00");
                            this.oitotalprice.Text = (Convert.ToDecimal(this.oitotalprice.Text) + orderitemsList[i].TliAjia).ToString("##0.00");
                            this.oifinalprice.Text = (Convert.ToDecimal(this.oifinalprice.Text) + orderitemsList[i].TliKAjia).ToString("##0.00");
                        }
                    }
                    else
                    {
                        // Shown when the item is inactive; nothing is saved or added.
                        var dialog = new MessageDialog("Το Προϊόν δεν θα αντιγραφεί γιατί δεν είναι Ενεργό ...");
                        await dialog.ShowAsync();
                    }
                }
                else
                {
                    // Shown when the order's customer is inactive; the item is not looked up.
                    var dialog = new MessageDialog("Το Προϊόν δεν θα αντιγραφεί γιατί ο Πελάτης της Παραγγελίας δεν είναι Ενεργός ...");
                    await dialog.ShowAsync();
                }
            }
        }

        // Triangular sale: not implemented yet, like the other line actions above
        private void TrigSale_Click(object sender, Windows.UI.Xaml.RoutedEventArgs e)
        {
            // Delegates to scChange_Click, so it closes the popups and shows the same placeholder
            // message.
            scChange_Click(sender, e);
        }

        /// <summary>
        /// The change string is "stored value^change allowed", as the lines build it ("0^True"); a
        /// stored value other than 0 is applied in place of the given one.
        /// </summary>
        private decimal InformPriceAndDiscountAttributes(decimal value, string changeStr)
        {
            // Only the part before the first '^' is read. A string without '^' is parsed whole,
            // and a non-numeric part throws.
            decimal stored = Convert.ToDecimal(changeStr.Split('^')[0]);
            // For example, "0^True" returns the given value unchanged, while "5^True" always
            // returns 5, whatever was typed.
            return stored != 0 ? stored : value;
        }

        // A decimal always holds a number, so a division result is never NaN
        private bool isNaN(decimal value)
        {
            // Returns false for every input, so callers always keep the computed quantity.
            return false;
        }

        /// <summary>
        /// Runs for every text change in any row box. The Tag holds a field prefix followed by the
        /// line's TliAutoNumber, and the prefix decides which branch recalculates the line.
        /// </summary>
        private async void OrdItemsListView_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The sender is cast directly, so this handler expects to be attached only to TextBox
            // controls.
            TextBox tb = (TextBox)sender;
            string fieldName = tb.Tag.ToString();

            // The brushes are created on each keystroke; only the white one is used, to reset the
            // unit-A background.
            var brush = new SolidColorBrush(Colors.White);
            var brushLime = new SolidColorBrush(Colors.Lime);
            var brushcyan = new SolidColorBrush(Colors.Cyan);
            var brushRed = new SolidColorBrush(Colors.Red);
            // Tags with any other prefix are ignored.
            if (fieldName.Contains("oiunitsA") || fieldName.Contains("oiunitsB") || fieldName.Contains("oiekptos2") || fieldName.Contains("oiprice"))
            {
                decimal newPrice = 0;
                decimal newDiscount = 0;
                // The line number follows the prefix: eight characters for "oiunitsA" and
                // "oiunitsB", nine for "oiekptos2" and seven for "oiprice".
                int tliAutoNumber = Convert.ToInt32(tb.Tag.ToString().Substring(fieldName.Contains("oiekptos2") ? 9 : fieldName.Contains("oiprice") ? 7 : 8));
                // All four boxes of the row are looked up by name, because each branch reads its
                // own box and some also read the others.
                TextBox posA = (TextBox)OrdItemsListView.FindName("oiunitsA" + tliAutoNumber.ToString());
                TextBox posB = (TextBox)OrdItemsListView.FindName("oiunitsB" + tliAutoNumber.ToString());
                TextBox disc = (TextBox)OrdItemsListView.FindName("oiekptos2" + tliAutoNumber.ToString());
                TextBox price = (TextBox)OrdItemsListView.FindName("oiprice" + tliAutoNumber.ToString());

                // Throws if no list line has this number, so the Tag and orderitemsList must stay
                // in step.
                ATLI orderitem = orderitemsList.First(p => p.TliAutoNumber == tliAutoNumber);
                // Unit conversion and offer quantities come from the full item list held by App,
                // not from ItemInfo.
                ASTP info = App.itemsListAll.First(p => p.StpIteCode == orderitem.TliIteCode);

                // A box that is cleared or holds no number yet, such as a lone comma, changes
                // nothing.
                decimal number;
                // Parsing uses the current culture, so the separators follow the device settings.
                // For example, "1," or "" returns here without saving anything.
                if (!decimal.TryParse(tb.Text, out number)) return;

                // Update the unitsA
                if (fieldName.Contains("oiunitsA") && (posA.Text != String.Empty && posA.Text != null))
                {
                    //Check if it is in edit mode aka user inputs
                    if (posA.IsReadOnly == true)
                    {
                        // A read-only unit-A box is only repainted; the line is not recalculated.
                        posA.Background = brush;
                    }
                    else
                    {
                        posA.Background = brush;
                        // Parsed again from posA, which is the same box as tb when this branch
                        // runs.
                        decimal posANew = Convert.ToDecimal(posA.Text);
                        decimal posBNew = 0;

                        //Check if unit B is readonly (does not accepts input)
                        if (CheckUnitsAB(orderitem) == true)
                        {
                            decimal oiunit = (posANew > orderitem.TliPosotitaA) ? posANew - orderitem.TliPosotitaA : orderitem.TliPosotitaA - posANew;
                            // A zero conversion factor sets unit B to 0, so there is no division
                            // by zero.
                            if (info.StpSyntAB != null && info.StpSyntAB != 0)
                            {
                                // For example, with 24 units A, StpSyntAB = 12 and no earlier free
                                // A, unit B becomes 2. The free A added here is the line's
                                // previous value, recounted only below.
                                posBNew = (posANew / info.StpSyntAB) + orderitem.TliPosotitaFreeA;
                            }
                            else posBNew = 0;
                        }
                        else
                        {
                            // Without the two-unit case, unit B keeps its stored quantity.
                            posBNew = orderitem.TliPosotitaB;
                        }

                        // Count the free (offer)  
                        decimal posFreeA = info.StpPolAPlirPosotita;   // 3
                        decimal posFreeB = info.StpPolAFreePosotita;   // 1
                        decimal totalFreeA = 0;
                        // One free unit block is given for each full paid block. For example, with
                        // StpPolAPlirPosotita = 3, StpPolAFreePosotita = 1 and 7 units A,
                        // floor(7/3) × 1 = 2 free.
                        if (posFreeA != 0 && posANew >= posFreeA) totalFreeA = Math.Floor(posANew / posFreeA) * posFreeB;
                        // Fixed price and discount values from the change strings override the
                        // line's own values before the total is recomputed.
                        orderitem.TliPrice = this.InformPriceAndDiscountAttributes(orderitem.TliPrice, orderitem.PriceChangeStr);
                        orderitem.TliEkptosiPerCent = this.InformPriceAndDiscountAttributes(orderitem.TliEkptosiPerCent, orderitem.DiscountChangeStr);

                        // For example, 7 units at 2.50 give a gross value of 17.50. A 10% discount
                        // on the next line then leaves 15.75 net.
                        orderitem.TliAjia = Math.Round(orderitem.TliPrice * posANew, 2);
                        orderitem.TliKAjia = (orderitem.TliAjia - (orderitem.TliEkptosiPerCent * orderitem.TliAjia / 100));
                        orderitem.TliPosotitaA = posANew;
                        orderitem.TliPosotitaB = isNaN(posBNew) ? 0 : posBNew;
                        orderitem.TliPosotitaFreeA = totalFreeA;
                        // Update the specified order item
                        orderitemsVM.UpdateOrderItem(orderitem.TliAutoNumber, orderitem);
                        // Both the stored line and the view model's grid copy are updated on a
                        // quantity change.
                        orderitemsVM.UpdateOrderItemGrid(orderitem);

                        // Force listview to refresh
                        this.OrdItemsListView.ItemsSource = null;
                        // Rebinding rebuilds the rows, so the boxes found above are not reused
                        // after this.
                        this.OrdItemsListView.ItemsSource = orderitemsList;
                    }
                }
                else if (fieldName.Contains("oiunitsB"))
                {

                    //Check if it is in edit mode aka user inputs
                    if (posB.IsReadOnly == true)
                    {
                    }
                    else
                    {
                        // Read from posB, which is tb in this branch, so it has already passed the
                        // parse check above.
                        decimal posBNew = Convert.ToDecimal(posB.Text);
                        // Unit A is derived back from unit B through the same conversion; the free
                        // A quantity is kept apart and not charged. This value is not rounded.
                        decimal posANew = posBNew * info.StpSyntAB;

                        // Count the free (offer)  
                        decimal posFreeA = info.StpPolAPlirPosotita;   // 3
                        decimal posFreeB = info.StpPolAFreePosotita;   // 1
                        decimal totalFreeA = 0;
                        // Uses the same offer rule as the unit-A branch, applied to the derived
                        // unit-A quantity.
                        if (posFreeA != 0 && posANew >= posFreeA) totalFreeA = Math.Floor(posANew / posFreeA) * posFreeB;

                        // i would change the A quantity based on new B quantity
                        orderitem.TliPosotitaA = isNaN(posANew) ? 0 : posANew;
                        orderitem.TliPosotitaB = posBNew;
                        orderitem.TliPosotitaFreeA = totalFreeA;
                        // Unlike the unit-A branch, this value is not rounded to two decimals.
                        orderitem.TliAjia = (orderitem.TliPrice * posANew);
                        orderitem.TliKAjia = (orderitem.TliAjia - (orderitem.TliEkptosiPerCent * orderitem.TliAjia / 100));

                        // Update the specified order item
                        orderitemsVM.UpdateOrderItem(orderitem.TliAutoNumber, orderitem);
                        orderitemsVM.UpdateOrderItemGrid(orderitem);

                        // Force listview to refresh
                        this.OrdItemsListView.ItemsSource = null;
                        this.OrdItemsListView.ItemsSource = orderitemsList;
                    }
                }
                else if (fieldName.Contains("oiekptos2"))
                {
                    //Prokeimenou pote na  Yapplirwthei to TliEkptosiPerCent, prepei na yparxei TliAjia
                    //Checking if discounts is blocked
                    if (disc.IsReadOnly == true)
                    {
                    }
                    else
                    {
                        //Check if new value is different from the exisitng
                        if (Convert.ToDecimal(disc.Text) != orderitem.TliEkptosiPerCent)
                        {
                            // The old discount and net value are kept so the line can be restored
                            // if the new net value goes below zero.
                            decimal oldDiscount = orderitem.TliEkptosiPerCent;
                            decimal oldKAjia = orderitem.TliKAjia;
                            newDiscount = Convert.ToDecimal(disc.Text);
                            // A fixed discount in DiscountChangeStr replaces the typed value.
                            orderitem.TliEkptosiPerCent = this.InformPriceAndDiscountAttributes(newDiscount, orderitem.DiscountChangeStr);
                            //Prokeimenou pote na  Yapplirwthei to TliEkptosiPerCent, prepei na yparxei TliAjia
                            orderitem.TliKAjia = orderitem.TliAjia - (orderitem.TliAjia * orderitem.TliEkptosiPerCent / 100);
                            // With a positive gross value, this happens only above 100%. For
                            // example, 120% of 50.00 gives -10.00, and the old values are
                            // restored.
                            if (orderitem.TliKAjia < 0)
                            {
                                // reset the line and the box to the stored discount
                                orderitem.TliEkptosiPerCent = oldDiscount;
                                orderitem.TliKAjia = oldKAjia;
                                // Writing the box raises TextChanged again. The text now equals
                                // the restored discount, so the inequality check above stops the
                                // nested call when that discount has at most two decimals.
                                disc.Text = oldDiscount.ToString("##0.00");
                            }
                            else
                            {
                                // Update the specified order item
                                orderitemsVM.UpdateOrderItem(orderitem.TliAutoNumber, orderitem);

                                // Force listview to refresh
                                this.OrdItemsListView.ItemsSource = null;
                                this.OrdItemsListView.ItemsSource = orderitemsList;
                            }
                        }
                    }

                }
                else if (fieldName.Contains("oiprice"))
                {
                    //Checking if price is blocked
                    if (price.IsReadOnly == true)
                    {
                    }
                    else
                    {
                        //Anagnwrizw oti exei allxei to kostos
                        if (Convert.ToDecimal(price.Text) != orderitem.TliPrice)
                        {
                            // Saved for the same rollback as the discount branch.
                            decimal oldPrice = orderitem.TliPrice;
                            decimal oldAjia = orderitem.TliAjia;
                            newPrice = Convert.ToDecimal(price.Text);
                            orderitem.TliPrice = this.InformPriceAndDiscountAttributes(newPrice, orderitem.PriceChangeStr);
                            // The gross value uses unit A only, without rounding, and the net
                            // value below is checked but not stored on the line.
                            orderitem.TliAjia = (orderitem.TliPrice * orderitem.TliPosotitaA);
                            decimal newValue = orderitem.TliAjia - (orderitem.TliAjia * orderitem.TliEkptosiPerCent / 100);
                            // With a discount of at most 100%, this is negative only when the new
                            // price is negative.
                            if (newValue < 0)
                            {
                                // reset the line and the box to the stored price
                                orderitem.TliPrice = oldPrice;
                                orderitem.TliAjia = oldAjia;
                                // As with the discount box, this write triggers a nested
                                // TextChanged that does nothing once the box matches the restored
                                // price.
                                price.Text = oldPrice.ToString("##0.00");
                            }
                            else
                            {
                                // Update the specified order item
                                orderitemsVM.UpdateOrderItem(orderitem.TliAutoNumber, orderitem);

                                // Force listview to refresh
                                this.OrdItemsListView.ItemsSource = null;
                                this.OrdItemsListView.ItemsSource = orderitemsList;
                            }
                        }
                    }
                }
            }
        }
    }
}
