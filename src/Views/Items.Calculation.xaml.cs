/*
 * Recalculates one item row of the Items page after one of its fields is edited, keeps the
 * matching order line in step, and refreshes the order totals. textbox_Calculation reads the row's
 * text boxes from the sender's parent grid. It derives the paired unit or free quantity through
 * the item's StpSyntAB ratio, applies any quantity-discount tier, and then computes the total and
 * final price. Next it opens or closes the row's detail fields and creates, updates or deletes the
 * line in neworderitemsList and through orderitemsVM. Finally it copies the values onto the item
 * and sums all lines into the summary fields. The shared validating flag controls entry, and
 * fields are filled with "0" before parsing and blanked again afterwards, so that order must hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;

using System.Xml.Serialization;
using WinPOS.DataAccessLayer;
using WinPOS.ViewModels;
using WinPOS.Models;
using Windows.UI;
using Windows.UI.Popups;

using Windows.Storage;
using Windows.Data.Json;
using Windows.UI.Core;

namespace WinPOS.Views
{
    public sealed partial class Items : Page
    {
        private void textbox_Calculation(object sender, string fieldName)
        {
            // validating controls entry: the method does nothing unless it is true, and it clears
            // the flag at once. Any Text change below that raises this handler again therefore
            // returns without work. This method sets the flag back to true only on the non-number
            // return further down.
            if (validating)
            {
                validating = false;
                // text_calc is cleared on every pass through the check above; this method never
                // sets it.
                text_calc = false;
                SolidColorBrush transparent = new SolidColorBrush(Colors.Transparent);
                // transparent is used when a row is emptied and changed when it holds a quantity;
                // changed starts out transparent and then gets an opaque colour.
                SolidColorBrush changed = new SolidColorBrush(Colors.Transparent);
                changed.Color = Windows.UI.Color.FromArgb(255, 215, 240, 250);

                // The sender must be a TextBox whose Tag holds the item code and whose Parent is
                // the row Grid; either cast throws if the layout differs.
                TextBox textbox = (TextBox)sender;
                string code = null;
                if (textbox.Tag != null) { code = textbox.Tag.ToString(); }
                // grid is a page field, so the row found here stays available to other members
                // after this call returns.
                grid = (Grid)textbox.Parent;


                // Without a tag or a parent grid nothing is recalculated or summed, but focus
                // still moves at the end.
                if (textbox.Tag != null && grid != null)
                {
                    // The row's item is found in itemsList by the code held in the sender's tag.
                    ASTP item = itemsList.First(p => p.StpIteCode == code);
                    if (item != null)
                    {
                        // Each field is looked up by name among the grid's named elements, so
                        // these names must match the row's markup exactly.
                        TextBox tb_unitprice = (TextBox)grid.FindName("unitprice");
                        TextBox tb_unitsA = (TextBox)grid.FindName("unitsA");
                        TextBox tb_unitsB = (TextBox)grid.FindName("unitsB");
                        TextBox tb_lineremark = (TextBox)grid.FindName("lineremark");
                        TextBox tb_qtyfA = (TextBox)grid.FindName("qtyfA");
                        TextBox tb_qtyfB = (TextBox)grid.FindName("qtyfB");
                        TextBox tb_discA = (TextBox)grid.FindName("discA");
                        TextBox tb_discB = (TextBox)grid.FindName("discB");
                        TextBox tb_totalprice = (TextBox)grid.FindName("totalprice");
                        TextBox tb_finalprice = (TextBox)grid.FindName("finalprice");

                        // Every empty field is set to "0" before any Convert.ToDecimal call,
                        // because converting an empty string throws.
                        if (tb_unitprice.Text == null || tb_unitprice.Text == "")
                        {
                            tb_unitprice.Text = "0";
                        }
                        if (tb_unitsA.Text == null || tb_unitsA.Text == "")
                        {
                            tb_unitsA.Text = "0";
                        }
                        if (tb_unitsB.Text == null || tb_unitsB.Text == "")
                        {
                            tb_unitsB.Text = "0";
                        }
                        if (tb_qtyfA.Text == null || tb_qtyfA.Text == "")
                        {
                            tb_qtyfA.Text = "0";
                        }
                        if (tb_qtyfB.Text == null || tb_qtyfB.Text == "")
                        {
                            tb_qtyfB.Text = "0";
                        }
                        if (tb_discA.Text == null || tb_discA.Text == "")
                        {
                            tb_discA.Text = "0";
                        }
                        if (tb_discB.Text == null || tb_discB.Text == "")
                        {
                            tb_discB.Text = "0";
                        }
                        if (tb_totalprice.Text == null || tb_totalprice.Text == "")
                        {
                            tb_totalprice.Text = "0";
                        }
                        if (tb_finalprice.Text == null || tb_finalprice.Text == "")
                        {
                            tb_finalprice.Text = "0";
                        }

                        // Text that is not a number, such as a lone comma, is left to
                        // textbox_Validation, which warns and puts a number back.
                        if (!TextBoxValidation.AreNumbers(tb_unitprice.Text, tb_unitsA.Text, tb_unitsB.Text, tb_qtyfA.Text, tb_qtyfB.Text, tb_discA.Text, tb_discB.Text))
                        {
                            // Reopening the check before this early return lets the next edit be
                            // processed; nothing has been recalculated or saved at this point.
                            validating = true;
                            return;
                        }

                        // Only the field named by fieldName drives a conversion, and its paired
                        // field is overwritten. Editing unitsB sets unitsA to unitsB times
                        // StpSyntAB, rounded to four places: 2 with a ratio of 12 gives 24.
                        if (fieldName == "unitsB")
                        {
                            tb_unitsA.Text = (Math.Round(Convert.ToDecimal(tb_unitsB.Text) * item.StpSyntAB, 4)).ToString();
                        }
                        if (fieldName == "unitsA")
                        {
                            // Editing unitsA first zeroes unitsB and refills it only when
                            // CheckUnitsAB accepts the item and the ratio is positive, which also
                            // keeps the division away from zero: 30 with a ratio of 12 gives 2.5.
                            tb_unitsB.Text = "0";
                            if (CheckUnitsAB(item))
                            {
                                if (item.StpSyntAB > 0)
                                {
                                    tb_unitsB.Text = (Math.Round(Convert.ToDecimal(tb_unitsA.Text) / item.StpSyntAB, 4)).ToString();
                                }
                            }
                        }
                        // The free quantities follow the same rules as the units above: editing
                        // qtyfB multiplies by StpSyntAB, and editing qtyfA divides by it.
                        if (fieldName == "qtyfB")
                        {
                            tb_qtyfA.Text = (Math.Round(Convert.ToDecimal(tb_qtyfB.Text) * item.StpSyntAB, 4)).ToString();
                        }
                        if (fieldName == "qtyfA")
                        {
                            tb_qtyfB.Text = "0";
                            if (CheckUnitsAB(item))
                            {
                                if (item.StpSyntAB > 0)
                                {
                                    tb_qtyfB.Text = (Math.Round(Convert.ToDecimal(tb_qtyfA.Text) / item.StpSyntAB, 4)).ToString();
                                }
                            }
                        }

                        // Quantity tiers are consulted only when qtydiscountsVM holds any. The
                        // lookup takes the customer code, the item code and the unitsA text, so
                        // the tier depends on unitsA alone, even after an edit to unitsB, which
                        // has already set unitsA above.
                        if (qtydiscountsVM.GetQtyDiscountCount() > 0)
                        {
                            if (Convert.ToDecimal(tb_unitsA.Text) > 0)
                            {
                                // QtyDiscountInfo is a page field, so the last tier looked up
                                // stays there after this call.
                                QtyDiscountInfo = qtydiscountsVM.GetQtyDiscount(CustInformation.CusCode, code, tb_unitsA.Text);
                                if (QtyDiscountInfo != null)
                                {
                                    // A matching tier overrides the unit price. When its Discount
                                    // is zero, its Discount2 goes into the first discount field
                                    // and discB is cleared.
                                    tb_unitprice.Text = QtyDiscountInfo.Price.ToString();
                                    if (QtyDiscountInfo.Discount != 0)
                                    {
                                        tb_discA.Text = QtyDiscountInfo.Discount.ToString();
                                        tb_discB.Text = QtyDiscountInfo.Discount2.ToString();
                                    }
                                    else
                                    {
                                        tb_discA.Text = QtyDiscountInfo.Discount2.ToString();
                                        tb_discB.Text = "0";
                                    }
                                }
                                else
                                {
                                    // No tier matches this quantity, so the unit price and the
                                    // discounts go back to their defaults for this item and
                                    // customer.
                                    tb_unitprice.Text = itemsVM.ResetUnitPrice(code, CustInformation.CusCode, CustInformation.CusTimok, item.StpPriceXond.ToString()).ToString();
                                    tb_discA.Text = itemsVM.ResetDiscountA(code, CustInformation.CusCode).ToString();
                                    tb_discB.Text = itemsVM.ResetDiscountB(code, CustInformation.CusCode).ToString();
                                }

                            }
                            else if (Convert.ToDecimal(tb_unitsA.Text) == 0)
                            {
                                tb_unitprice.Text = itemsVM.ResetUnitPrice(code, CustInformation.CusCode, CustInformation.CusTimok, item.StpPriceXond.ToString()).ToString();
                                tb_discA.Text = itemsVM.ResetDiscountA(code, CustInformation.CusCode).ToString();
                                tb_discB.Text = itemsVM.ResetDiscountB(code, CustInformation.CusCode).ToString();
                            }
                        }
                        // disc1 and disc2 fall back to "0" when a discount field is empty, so the
                        // percentage arithmetic below always has a number.
                        string disc1;
                        string disc2;

                        disc1 = "0";
                        disc2 = "0";
                        if (tb_discA.Text != "") { disc1 = tb_discA.Text; }
                        if (tb_discB.Text != "") { disc2 = tb_discB.Text; }

                        // Total price is unitsA times unit price, rounded to two places. unitsB
                        // plays no direct part, so a line entered in B units is priced through the
                        // unitsA derived from it above.
                        tb_totalprice.Text = (Math.Round(Convert.ToDecimal(tb_unitsA.Text) * Convert.ToDecimal(tb_unitprice.Text), 2)).ToString();

                        // The two discounts compound rather than add: the first percentage comes
                        // off the total and the second off what remains, and only the result is
                        // rounded. A total of 36.00 with 10 and 5 gives 36 - 3.6 = 32.4, then 32.4
                        // - 1.62 = 30.78, which is 14.5 percent off, not 15.
                        decimal total = Convert.ToDecimal(tb_totalprice.Text) - Convert.ToDecimal(tb_totalprice.Text) * (Convert.ToDecimal(disc1) / 100);
                        string finaltotal = total.ToString();
                        tb_finalprice.Text = (Math.Round(Convert.ToDecimal(finaltotal) - Convert.ToDecimal(finaltotal) * (Convert.ToDecimal(disc2) / 100), 2)).ToString();

                        // Any positive quantity opens the row: rows of height 1 grow to 23 and
                        // rows of height 0 grow to 37. Those two small heights act as the closed
                        // states of the detail rows, and rows of any other height are left alone.
                        if (Convert.ToDecimal(tb_unitsA.Text) > 0 || Convert.ToDecimal(tb_unitsB.Text) > 0)
                        {
                            foreach (RowDefinition row in grid.RowDefinitions)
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

                            TextBlock textBlock_qtyfA = (TextBlock)grid.FindName("textBlock_qtyfA");
                            TextBlock textBlock_qtyfB = (TextBlock)grid.FindName("textBlock_qtyfB");
                            TextBlock textBlock_discA = (TextBlock)grid.FindName("textBlock_discA");
                            TextBlock textBlock_discB = (TextBlock)grid.FindName("textBlock_discB");
                            TextBlock textBlock_totalprice = (TextBlock)grid.FindName("textBlock_totalprice");
                            TextBlock textBlock_finalprice = (TextBlock)grid.FindName("textBlock_finalprice");

                            // Each detail field is shown only if it is collapsed. A free-quantity
                            // field is shown only when its own unit field is visible, while the
                            // remark, discounts and prices are shown in every case.
                            if (tb_lineremark.Visibility == Visibility.Collapsed)
                            {
                                tb_lineremark.Visibility = Visibility.Visible;
                            }
                            if (tb_unitsA.Visibility == Visibility.Visible)
                            {
                                if (textBlock_qtyfA.Visibility == Visibility.Collapsed)
                                {
                                    textBlock_qtyfA.Visibility = Visibility.Visible;
                                }
                                if (tb_qtyfA.Visibility == Visibility.Collapsed)
                                {
                                    tb_qtyfA.Visibility = Visibility.Visible;
                                }
                            }
                            if (tb_unitsB.Visibility == Visibility.Visible)
                            {
                                if (textBlock_qtyfB.Visibility == Visibility.Collapsed)
                                {
                                    textBlock_qtyfB.Visibility = Visibility.Visible;
                                }
                                if (tb_qtyfB.Visibility == Visibility.Collapsed)
                                {
                                    tb_qtyfB.Visibility = Visibility.Visible;
                                }
                            }
                            if (textBlock_discA.Visibility == Visibility.Collapsed)
                            {
                                textBlock_discA.Visibility = Visibility.Visible;
                            }
                            if (tb_discA.Visibility == Visibility.Collapsed)
                            {
                                tb_discA.Visibility = Visibility.Visible;
                            }
                            if (textBlock_discB.Visibility == Visibility.Collapsed)
                            {
                                textBlock_discB.Visibility = Visibility.Visible;
                            }
                            if (tb_discB.Visibility == Visibility.Collapsed)
                            {
                                tb_discB.Visibility = Visibility.Visible;
                            }
                            if (textBlock_totalprice.Visibility == Visibility.Collapsed)
                            {
                                textBlock_totalprice.Visibility = Visibility.Visible;
                            }
                            if (tb_totalprice.Visibility == Visibility.Collapsed)
                            {
                                tb_totalprice.Visibility = Visibility.Visible;
                            }
                            if (textBlock_finalprice.Visibility == Visibility.Collapsed)
                            {
                                textBlock_finalprice.Visibility = Visibility.Visible;
                            }
                            if (tb_finalprice.Visibility == Visibility.Collapsed)
                            {
                                tb_finalprice.Visibility = Visibility.Visible;
                            }
                            // The changed background marks a row that carries a quantity.
                            grid.Background = changed;
                        }
                        // When both quantities are zero the row closes: 23 goes back to 1 and 37
                        // back to 0, the reverse of the step above, and every detail field is
                        // collapsed whatever the unit visibility. A negative quantity with the
                        // other one zero matches neither block, so the row keeps its current
                        // layout.
                        if (Convert.ToDecimal(tb_unitsA.Text) == 0 && Convert.ToDecimal(tb_unitsB.Text) == 0)
                        {
                            foreach (RowDefinition row in grid.RowDefinitions)
                            {
                                if (row.Height.Value == 23)
                                {
                                    row.Height = new GridLength(1);
                                }
                                if (row.Height.Value == 37)
                                {
                                    row.Height = new GridLength(0);
                                }
                            }

                            TextBlock textBlock_qtyfA = (TextBlock)grid.FindName("textBlock_qtyfA");
                            TextBlock textBlock_qtyfB = (TextBlock)grid.FindName("textBlock_qtyfB");
                            TextBlock textBlock_discA = (TextBlock)grid.FindName("textBlock_discA");
                            TextBlock textBlock_discB = (TextBlock)grid.FindName("textBlock_discB");
                            TextBlock textBlock_totalprice = (TextBlock)grid.FindName("textBlock_totalprice");
                            TextBlock textBlock_finalprice = (TextBlock)grid.FindName("textBlock_finalprice");

                            if (tb_lineremark.Visibility == Visibility.Visible)
                            {
                                tb_lineremark.Visibility = Visibility.Collapsed;
                            }
                            if (textBlock_qtyfA.Visibility == Visibility.Visible)
                            {
                                textBlock_qtyfA.Visibility = Visibility.Collapsed;
                            }
                            if (tb_qtyfA.Visibility == Visibility.Visible)
                            {
                                tb_qtyfA.Visibility = Visibility.Collapsed;
                            }
                            if (textBlock_qtyfB.Visibility == Visibility.Visible)
                            {
                                textBlock_qtyfB.Visibility = Visibility.Collapsed;
                            }
                            if (tb_qtyfB.Visibility == Visibility.Visible)
                            {
                                tb_qtyfB.Visibility = Visibility.Collapsed;
                            }
                            if (textBlock_discA.Visibility == Visibility.Visible)
                            {
                                textBlock_discA.Visibility = Visibility.Collapsed;
                            }
                            if (tb_discA.Visibility == Visibility.Visible)
                            {
                                tb_discA.Visibility = Visibility.Collapsed;
                            }
                            if (textBlock_discB.Visibility == Visibility.Visible)
                            {
                                textBlock_discB.Visibility = Visibility.Collapsed;
                            }
                            if (tb_discB.Visibility == Visibility.Visible)
                            {
                                tb_discB.Visibility = Visibility.Collapsed;
                            }
                            if (textBlock_totalprice.Visibility == Visibility.Visible)
                            {
                                textBlock_totalprice.Visibility = Visibility.Collapsed;
                            }
                            if (tb_totalprice.Visibility == Visibility.Visible)
                            {
                                tb_totalprice.Visibility = Visibility.Collapsed;
                            }
                            if (textBlock_finalprice.Visibility == Visibility.Visible)
                            {
                                textBlock_finalprice.Visibility = Visibility.Collapsed;
                            }
                            if (tb_finalprice.Visibility == Visibility.Visible)
                            {
                                tb_finalprice.Visibility = Visibility.Collapsed;
                            }

                            grid.Background = transparent;
                        }
                        // One order line per item code is looked up. The branches below create,
                        // update or delete it so that neworderitemsList and orderitemsVM stay in
                        // step.
                        var orderline = neworderitemsList.FirstOrDefault(n => n.TliIteCode == item.StpIteCode);
                        if (orderline == null)
                        {
                            if (Convert.ToDecimal(tb_unitsA.Text) > 0 || Convert.ToDecimal(tb_unitsB.Text) > 0)
                            {
                                // A line is created only for a positive quantity. Its number comes
                                // from orderitemsVM.GetNewOrderItemId and its header fields come
                                // from MyOrder.
                                ATLI neworderitem = new ATLI();

                                neworderitem.ThrAutonumber = MyOrder.ThrAutonumber;
                                neworderitem.TliAutoNumber = orderitemsVM.GetNewOrderItemId();
                                neworderitem.TliOrderNo = "0";
                                neworderitem.TliPrsCode = MyOrder.ThrPrsCode;
                                neworderitem.TliPrsSeira = MyOrder.ThrPrsSeira;
                                neworderitem.TliPrsNumber = MyOrder.ThrPrsNumber;
                                neworderitem.TliIteCode = item.StpIteCode;
                                neworderitem.TliPosotitaA = Convert.ToDecimal(tb_unitsA.Text);
                                neworderitem.TliPrice = Convert.ToDecimal(tb_unitprice.Text);
                                neworderitem.TliAjia = Convert.ToDecimal(tb_totalprice.Text);
                                neworderitem.TliEkptosiPerCent = Convert.ToDecimal(tb_discA.Text);
                                // TliEkptosi holds the discount as an amount, total minus final:
                                // 36.00 - 30.78 = 5.22. TliEkptosiPerCent and TliEkptosi2 hold the
                                // two percentages.
                                neworderitem.TliEkptosi = Convert.ToDecimal(tb_totalprice.Text) - Convert.ToDecimal(tb_finalprice.Text);
                                neworderitem.TliKAjia = Convert.ToDecimal(tb_finalprice.Text);
                                neworderitem.TliPosotitaB = Convert.ToDecimal(tb_unitsB.Text);
                                // TliFpa is the final price times StpVatPerCent over 100, rounded
                                // to two places: 30.78 at 24 gives 7.3872, which is stored as
                                // 7.39.
                                neworderitem.TliFpa = Math.Round(Convert.ToDecimal(tb_finalprice.Text) * (item.StpVatPerCent / 100), 2);
                                neworderitem.TliEkptosi2 = Convert.ToDecimal(tb_discB.Text);
                                neworderitem.TliLineRemark = tb_lineremark.Text;
                                neworderitem.TliPosotitaFreeA = Convert.ToDecimal(tb_qtyfA.Text);
                                neworderitem.TliPosotitaFreeB = Convert.ToDecimal(tb_qtyfB.Text);
                                neworderitem.TliIsDeleted = null;
                                neworderitem.TliYpoloipoA = item.StpYpoloipoA;
                                neworderitem.TliYpoloipoB = item.StpYpoloipoB;
                                neworderitem.TliMonadaA = item.StpMonadaA;
                                neworderitem.TliMonadaB = item.StpMonadaB;
                                neworderitem.IteDescription = item.StpIteDescription;
                                // Only new lines get the change strings, keys and visibility
                                // values; the update branch below leaves them as they were set
                                // here.
                                neworderitem.PriceChangeStr = "0^" + item.PriceChange.ToString();
                                neworderitem.DiscountChangeStr = "0^" + item.DiscountChange.ToString();
                                neworderitem.Discount2ChangeStr = "0^" + item.Discount2Change.ToString();
                                neworderitem.MinusKey = item.MinusKey;
                                neworderitem.PlusKey = item.PlusKey;
                                neworderitem.UnitAVisibility = item.UnitAVisibility;
                                neworderitem.UnitBVisibility = item.UnitBVisibility;
                                neworderitem.HistoryVisibility = item.HistoryVisibility;

                                // The line is added to the in-memory list as well as through
                                // CreateOrderItem, so the totals at the end include it.
                                neworderitemsList.Add(neworderitem);
                                orderitemsVM.CreateOrderItem(neworderitem);
                            }
                        }
                        else
                        {
                            // A line is deleted as soon as both unitsA and unitsB are zero, even
                            // if qtyfA or qtyfB still holds a free quantity.
                            if (Convert.ToDecimal(tb_unitsA.Text) == 0 && Convert.ToDecimal(tb_unitsB.Text) == 0)
                            {
                                neworderitemsList.Remove(orderline);
                                orderitemsVM.DeleteOrderItem(orderline);
                            }
                            else
                            {
                                // The update branch rewrites only the quantity, price, discount,
                                // tax, remark and free-quantity fields, and it saves them under
                                // the TliAutoNumber set when the line was created.
                                orderline.TliIteCode = item.StpIteCode;
                                orderline.TliPrice = Convert.ToDecimal(tb_unitprice.Text);
                                orderline.TliPosotitaA = Convert.ToDecimal(tb_unitsA.Text);
                                orderline.TliPosotitaB = Convert.ToDecimal(tb_unitsB.Text);
                                orderline.TliAjia = Convert.ToDecimal(tb_totalprice.Text);
                                orderline.TliEkptosiPerCent = Convert.ToDecimal(tb_discA.Text);
                                orderline.TliEkptosi = Convert.ToDecimal(tb_totalprice.Text) - Convert.ToDecimal(tb_finalprice.Text);
                                orderline.TliEkptosi2 = Convert.ToDecimal(tb_discB.Text);
                                orderline.TliKAjia = Convert.ToDecimal(tb_finalprice.Text);
                                orderline.TliFpa = Math.Round(Convert.ToDecimal(tb_finalprice.Text) * (item.StpVatPerCent / 100), 2);
                                orderline.TliLineRemark = tb_lineremark.Text;
                                orderline.TliPosotitaFreeA = Convert.ToDecimal(tb_qtyfA.Text);
                                orderline.TliPosotitaFreeB = Convert.ToDecimal(tb_qtyfB.Text);
                                orderitemsVM.UpdateOrderItem(orderline.TliAutoNumber, orderline);
                            }
                        }

                        // The item in itemsList receives the row's values. Every field text still
                        // holds a number here, so none of these conversions meets an empty string.
                        if (tb_unitsA.Text == "")
                        {
                            item.UnitsA = 0;
                        }
                        else
                        {
                            item.UnitsA = Convert.ToDecimal(tb_unitsA.Text);
                        }
                        if (tb_unitsB.Text == "")
                        {
                            item.UnitsB = 0;
                        }
                        else
                        {
                            item.UnitsB = Convert.ToDecimal(tb_unitsB.Text);
                        }
                        item.UnitPrice = Convert.ToDecimal(tb_unitprice.Text);
                        item.UnitsA = Convert.ToDecimal(tb_unitsA.Text);
                        item.UnitsB = Convert.ToDecimal(tb_unitsB.Text);
                        item.TotalPrice = Convert.ToDecimal(tb_totalprice.Text);
                        item.DiscountA = Convert.ToDecimal(tb_discA.Text);
                        item.DiscountB = Convert.ToDecimal(tb_discB.Text);
                        item.FinalPrice = Convert.ToDecimal(tb_finalprice.Text);
                        item.LineRemark = tb_lineremark.Text;
                        item.QtyFreeA = Convert.ToDecimal(tb_qtyfA.Text);
                        item.QtyFreeB = Convert.ToDecimal(tb_qtyfB.Text);

                        // Zero fields are blanked for display only after every conversion above,
                        // because each conversion needs the "0" text. finalprice is tested first
                        // because its test reads discA and discB, which would throw once blanked.
                        // It is blanked only when both discounts are zero as well.
                        if (Convert.ToDecimal(tb_discA.Text) == 0 && Convert.ToDecimal(tb_discB.Text) == 0 && Convert.ToDecimal(tb_finalprice.Text) == 0)
                        {
                            tb_finalprice.Text = "";
                        }
                        // From here each field is blanked after its own test, so no later test
                        // reads a field that has already been emptied.
                        if (Convert.ToDecimal(tb_unitprice.Text) == 0)
                        {
                            tb_unitprice.Text = "";
                        }
                        if (Convert.ToDecimal(tb_unitsA.Text) == 0)
                        {
                            tb_unitsA.Text = "";
                        }
                        if (Convert.ToDecimal(tb_unitsB.Text) == 0)
                        {
                            tb_unitsB.Text = "";
                        }
                        if (Convert.ToDecimal(tb_qtyfA.Text) == 0)
                        {
                            tb_qtyfA.Text = "";
                        }
                        if (Convert.ToDecimal(tb_qtyfB.Text) == 0)
                        {
                            tb_qtyfB.Text = "";
                        }
                        if (Convert.ToDecimal(tb_discA.Text) == 0)
                        {
                            tb_discA.Text = "";
                        }
                        if (Convert.ToDecimal(tb_discB.Text) == 0)
                        {
                            tb_discB.Text = "";
                        }
                        if (Convert.ToDecimal(tb_totalprice.Text) == 0)
                        {
                            tb_totalprice.Text = "";
                        }
                    }
                    // source_upd is set whenever a tagged row with a grid was handled.
                    source_upd = true;


                    // The summary fields are reset and then rebuilt from every order line, not
                    // just the edited one, so they match neworderitemsList after each edit.
                    icount.Text = "0";
                    itotalprice.Text = "0";
                    iunitsA.Text = "0";
                    iunitsB.Text = "0";
                    ifinalprice.Text = "0";

                    // icount is the number of lines. Each running sum is read back from its own
                    // text and formatted with "##0.00", so it is rounded to two places after each
                    // line. The unit totals include the free quantities: a line with 5 units and 1
                    // free adds 6.00.
                    icount.Text = neworderitemsList.Count.ToString();
                    for (int i = 0; i < neworderitemsList.Count; i++)
                    {
                        itotalprice.Text = (Convert.ToDecimal(itotalprice.Text) + neworderitemsList[i].TliAjia).ToString("##0.00");
                        iunitsA.Text = (Convert.ToDecimal(iunitsA.Text) + neworderitemsList[i].TliPosotitaA + neworderitemsList[i].TliPosotitaFreeA).ToString("##0.00");
                        iunitsB.Text = (Convert.ToDecimal(iunitsB.Text) + neworderitemsList[i].TliPosotitaB + neworderitemsList[i].TliPosotitaFreeB).ToString("##0.00");
                        ifinalprice.Text = (Convert.ToDecimal(ifinalprice.Text) + neworderitemsList[i].TliKAjia).ToString("##0.00");
                    }
                }
                // Focus moves to ShowBalances after every pass through the check, even when no row
                // was found. The non-number return above skips this step.
                ShowBalances.Focus(FocusState.Keyboard);
            }
        }
    }
}
