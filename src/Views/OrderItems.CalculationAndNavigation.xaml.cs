/*
 * Recalculates one order line whenever one of its text boxes changes, then writes the results to
 * the line, the order-items view model and the matching entry in App.itemsListAll, and rebuilds
 * the footer totals from every line. Each line's boxes sit in one Grid and are found by name. The
 * page field grid is reused across calls. The other handlers open, save and close the order
 * remarks popup and navigate away. CustCard_Click and History_Click stop the timer, detach
 * handlers, hand every view model to its PutObject call and clear cached fields before leaving the
 * page.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Data.Json;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Graphics.Display;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Notifications;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;


namespace WinPOS.Views
{
    public sealed partial class OrderItems : Page
    {
        /// <summary>
        /// fieldName names the box that changed and chooses which A/B conversion runs. The sender's
        /// Tag holds the line's auto number, and its parent Grid holds the sibling boxes.
        /// </summary>
        private void textbox_Calculation(object sender, string fieldName)
        {
            if (AddItems.Visibility == Visibility.Visible)
            {
                TextBox box = (TextBox)sender;
                int tliAutoNumber = 0;
                // Without a Tag the number stays 0, and the check below skips all the work.
                if (box.Tag != null) { tliAutoNumber = Convert.ToInt32(box.Tag.ToString()); }
                // Stored in the page field, which CustCard_Click and History_Click later set to
                // null.
                grid = (Grid)box.Parent;
                if (box.Tag != null && grid != null)
                {
                    ATLI orderitem = orderitemsList.First(p => p.TliAutoNumber == tliAutoNumber);
                    if (orderitem != null)
                    {
                        ItemInfo = this.itemsVM.GetItemInfo(orderitem.TliIteCode);

                        // These names must match the boxes in the line's template, because each
                        // box is cast and used without a null check.
                        TextBox textBox_unitprice = (TextBox)grid.FindName("unitprice");
                        TextBox textBox_unitsA = (TextBox)grid.FindName("unitsA");
                        TextBox textBox_unitsB = (TextBox)grid.FindName("unitsB");
                        TextBox textBox_lineremark = (TextBox)grid.FindName("lineremark");
                        TextBox textBox_qtyfA = (TextBox)grid.FindName("qtyfA");
                        TextBox textBox_qtyfB = (TextBox)grid.FindName("qtyfB");
                        TextBox textBox_discA = (TextBox)grid.FindName("discA");
                        TextBox textBox_discB = (TextBox)grid.FindName("discB");
                        TextBox textBox_totalprice = (TextBox)grid.FindName("totalprice");
                        TextBox textBox_finalprice = (TextBox)grid.FindName("finalprice");

                        // Blank boxes become "0" so Convert.ToDecimal can read them; zero values
                        // are blanked again for display at the end.
                        if (textBox_unitprice.Text == null || textBox_unitprice.Text == "") textBox_unitprice.Text = "0";
                        if (textBox_unitsA.Text == null || textBox_unitsA.Text == "") textBox_unitsA.Text = "0";
                        if (textBox_unitsB.Text == null || textBox_unitsB.Text == "") textBox_unitsB.Text = "0";
                        if (textBox_qtyfA.Text == null || textBox_qtyfA.Text == "") textBox_qtyfA.Text = "0";
                        if (textBox_qtyfB.Text == null || textBox_qtyfB.Text == "") textBox_qtyfB.Text = "0";
                        if (textBox_discA.Text == null || textBox_discA.Text == "") textBox_discA.Text = "0";
                        if (textBox_discB.Text == null || textBox_discB.Text == "") textBox_discB.Text = "0";
                        if (textBox_totalprice.Text == null || textBox_totalprice.Text == "") textBox_totalprice.Text = "0";
                        if (textBox_finalprice.Text == null || textBox_finalprice.Text == "") textBox_finalprice.Text = "0";

                        // Text that is not a number, such as a lone comma, is left to
                        // textbox_Validation, which warns and clears it.
                        if (!TextBoxValidation.AreNumbers(textBox_unitprice.Text, textBox_unitsA.Text, textBox_unitsB.Text, textBox_qtyfA.Text, textBox_qtyfB.Text,
                            textBox_discA.Text, textBox_discB.Text)) return;

                        // Editing unitsB sets unitsA to unitsB times StpSyntAB, rounded to 4
                        // places; for example, unitsB 2 with a factor of 12 gives unitsA 24.
                        if (fieldName == "unitsB") textBox_unitsA.Text = (Math.Round((Convert.ToDecimal(textBox_unitsB.Text) * ItemInfo.StpSyntAB), 4)).ToString();
                        // Editing unitsA clears unitsB, then sets it to unitsA divided by the
                        // factor only when CheckUnitsAB passes and the factor is positive, which
                        // avoids dividing by zero; for example, 30 / 12 gives 2.5.
                        if (fieldName == "unitsA")
                        {
                            textBox_unitsB.Text = "0";
                            if (CheckUnitsAB(orderitem) && ItemInfo.StpSyntAB > 0)
                                textBox_unitsB.Text = (Math.Round((Convert.ToDecimal(textBox_unitsA.Text) / ItemInfo.StpSyntAB), 4)).ToString();
                        }
                        // Free quantities follow the same A/B rule as the ordered quantities
                        // above.
                        if (fieldName == "qtyfB") textBox_qtyfA.Text = (Math.Round((Convert.ToDecimal(textBox_qtyfB.Text) * ItemInfo.StpSyntAB), 4)).ToString();
                        if (fieldName == "qtyfA")
                        {
                            textBox_qtyfB.Text = "0";
                            if (CheckUnitsAB(orderitem) && ItemInfo.StpSyntAB > 0)
                                textBox_qtyfB.Text = (Math.Round((Convert.ToDecimal(textBox_qtyfA.Text) / ItemInfo.StpSyntAB), 4)).ToString();
                        }

                        // This runs after the conversion, so a change made in unitsB already shows
                        // up in unitsA here. The lookup needs at least one quantity discount and a
                        // positive unitsA.
                        if (qtydiscountsVM.GetQtyDiscountCount() > 0 && Convert.ToDecimal(textBox_unitsA.Text) > 0)
                        {
                            QtyDiscountInfo = qtydiscountsVM.GetQtyDiscount(CustomerInfo.CusCode, orderitem.TliIteCode, textBox_unitsA.Text);
                            if (QtyDiscountInfo != null)
                            {
                                // A matching quantity discount replaces the price typed by the
                                // user.
                                textBox_unitprice.Text = QtyDiscountInfo.Price.ToString();
                                // When the first discount is zero, Discount2 goes into discA and
                                // discB is cleared.
                                if (QtyDiscountInfo.Discount != 0)
                                {
                                    textBox_discA.Text = QtyDiscountInfo.Discount.ToString();
                                    textBox_discB.Text = QtyDiscountInfo.Discount2.ToString();
                                }
                                else { textBox_discA.Text = QtyDiscountInfo.Discount2.ToString(); textBox_discB.Text = "0"; }
                            }
                            else
                            {
                                // With no matching quantity discount, the price and both
                                // discounts are reset from itemsVM for this item and customer.
                                // This drops any price or discount from an earlier quantity break.
                                textBox_unitprice.Text = itemsVM.ResetUnitPrice(orderitem.TliIteCode, CustomerInfo.CusCode, CustomerInfo.CusTimok, ItemInfo.StpPriceXond.ToString()).ToString();
                                textBox_discA.Text = (itemsVM.ResetDiscountA(orderitem.TliIteCode, CustomerInfo.CusCode)).ToString();
                                textBox_discB.Text = (itemsVM.ResetDiscountB(orderitem.TliIteCode, CustomerInfo.CusCode)).ToString();
                            }
                        }

                        // Total is unitsA times unit price, rounded to 2 places. For example, 3 ×
                        // 2.50 = 7.50. discA then gives 7.50 − 10% = 6.75, and discB gives 6.75 −
                        // 5% = 6.4125, which rounds to 6.41.
                        textBox_totalprice.Text = (Math.Round(Convert.ToDecimal(textBox_unitsA.Text) * Convert.ToDecimal(textBox_unitprice.Text), 2)).ToString();
                        // The discount stages are applied one after the other, and the middle
                        // amount is not rounded.
                        decimal discountedPrice = Convert.ToDecimal(textBox_totalprice.Text) - (Convert.ToDecimal(textBox_totalprice.Text) * (Convert.ToDecimal(textBox_discA.Text) / 100));
                        textBox_finalprice.Text = (Math.Round(discountedPrice - (discountedPrice * (Convert.ToDecimal(textBox_discB.Text) / 100)), 2)).ToString();
                        // When both quantities are zero, the line's own delete handler is called
                        // with its delete button. The values below are still written to orderitem
                        // afterwards.
                        if (Convert.ToDecimal(textBox_unitsA.Text) == 0 && Convert.ToDecimal(textBox_unitsB.Text) == 0) this.OrderItemDelete_Click((Button)grid.FindName("DeleteOrderItem"), null);
                        // TliEkptosiPerCent and TliEkptosi2 hold the two percentages. TliEkptosi
                        // holds the money difference, total minus final, which is 1.09 in the
                        // example above.
                        orderitem.TliPrice = Convert.ToDecimal(textBox_unitprice.Text);
                        orderitem.TliPosotitaA = Convert.ToDecimal(textBox_unitsA.Text);
                        orderitem.TliPosotitaB = Convert.ToDecimal(textBox_unitsB.Text);
                        orderitem.TliAjia = Convert.ToDecimal(textBox_totalprice.Text);
                        orderitem.TliEkptosiPerCent = Convert.ToDecimal(textBox_discA.Text);
                        orderitem.TliEkptosi = Convert.ToDecimal(textBox_totalprice.Text) - Convert.ToDecimal(textBox_finalprice.Text);
                        orderitem.TliEkptosi2 = Convert.ToDecimal(textBox_discB.Text);
                        orderitem.TliKAjia = Convert.ToDecimal(textBox_finalprice.Text);
                        // VAT is worked out on the final price, so 6.41 at 24% gives 1.5384,
                        // rounded to 1.54.
                        orderitem.TliFpa = Math.Round(Convert.ToDecimal(textBox_finalprice.Text) * (ItemInfo.StpVatPerCent / 100), 2);
                        orderitem.TliLineRemark = textBox_lineremark.Text;
                        orderitem.TliPosotitaFreeA = Convert.ToDecimal(textBox_qtyfA.Text);
                        orderitem.TliPosotitaFreeB = Convert.ToDecimal(textBox_qtyfB.Text);
                        // Saves the changed line through the view model, keyed by the same auto
                        // number taken from the Tag.
                        this.orderitemsVM.UpdateOrderItem(tliAutoNumber, orderitem);
                        // The shared item list entry for this item code copies the line's values,
                        // so the item's quantities and prices match the order line.
                        ASTP db = App.itemsListAll.First(p => p.StpIteCode == orderitem.TliIteCode);
                        if (db != null)
                        {
                            db.UnitPrice = Convert.ToDecimal(textBox_unitprice.Text);
                            db.UnitsA = Convert.ToDecimal(textBox_unitsA.Text);
                            db.UnitsB = Convert.ToDecimal(textBox_unitsB.Text);
                            db.TotalPrice = Convert.ToDecimal(textBox_totalprice.Text);
                            db.DiscountA = Convert.ToDecimal(textBox_discA.Text);
                            db.DiscountB = Convert.ToDecimal(textBox_discB.Text);
                            db.FinalPrice = Convert.ToDecimal(textBox_finalprice.Text);
                            db.LineRemark = orderitem.TliLineRemark;
                            db.QtyFreeA = Convert.ToDecimal(textBox_qtyfA.Text);
                            db.QtyFreeB = Convert.ToDecimal(textBox_qtyfB.Text);
                        }
                        // This must run before discA and discB are blanked below, because
                        // Convert.ToDecimal throws on an empty string. Each box below is read
                        // before it is blanked. The final price is cleared only when it and both
                        // discounts are zero.
                        if (Convert.ToDecimal(textBox_discA.Text) == 0 && Convert.ToDecimal(textBox_discB.Text) == 0 && Convert.ToDecimal(textBox_finalprice.Text) == 0) textBox_finalprice.Text = string.Empty;
                        if (Convert.ToDecimal(textBox_unitprice.Text) == 0) textBox_unitprice.Text = string.Empty;
                        if (Convert.ToDecimal(textBox_unitsA.Text) == 0) textBox_unitsA.Text = string.Empty;
                        if (Convert.ToDecimal(textBox_unitsB.Text) == 0) textBox_unitsB.Text = string.Empty;
                        if (Convert.ToDecimal(textBox_qtyfA.Text) == 0) textBox_qtyfA.Text = string.Empty;
                        if (Convert.ToDecimal(textBox_qtyfB.Text) == 0) textBox_qtyfB.Text = string.Empty;
                        if (Convert.ToDecimal(textBox_discA.Text) == 0) textBox_discA.Text = string.Empty;
                        if (Convert.ToDecimal(textBox_discB.Text) == 0) textBox_discB.Text = string.Empty;
                        if (Convert.ToDecimal(textBox_totalprice.Text) == 0) textBox_totalprice.Text = string.Empty;
                    }
                    // The footer totals are rebuilt from every line in orderitemsList, not only
                    // from the edited one. The unit totals add free quantities to ordered ones.
                    // Each sum is read back from its text box and formatted again with two
                    // decimals; for example, lines of 7.50 and 10 give 17.50.
                    oitotalprice.Text = "0";
                    oiunitsA.Text = "0";
                    oiunitsB.Text = "0";
                    oifinalprice.Text = "0";
                    oicount.Text = orderitemsList.Count.ToString(); 
                    for (int i = 0; i < orderitemsList.Count; i++)
                    {
                        oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text) + orderitemsList[i].TliAjia).ToString("##0.00");
                        oiunitsA.Text = (Convert.ToDecimal(oiunitsA.Text) + orderitemsList[i].TliPosotitaA + orderitemsList[i].TliPosotitaFreeA).ToString("##0.00");
                        oiunitsB.Text = (Convert.ToDecimal(oiunitsB.Text) + orderitemsList[i].TliPosotitaB + orderitemsList[i].TliPosotitaFreeB).ToString("##0.00");
                        oifinalprice.Text = (Convert.ToDecimal(oifinalprice.Text) + orderitemsList[i].TliKAjia).ToString("##0.00");
                    }
                }
            }
        }

        /// <summary>
        /// Closes the other popups. If the remarks popup is open, it saves the remark first. It
        /// then opens CustomerItems with the customer code and order number joined by "^".
        /// </summary>
        private void Propose_Click(object sender, RoutedEventArgs e)
        {
            if (OrdItemsSortPopup.IsOpen) OrdItemsSortPopup.IsOpen = false;
            if (EkDtPopup.IsOpen) EkDtPopup.IsOpen = false;
            if (ParastPopup.IsOpen) ParastPopup.IsOpen = false;
            if (TropPlirPopup.IsOpen) TropPlirPopup.IsOpen = false;
            if (OrdRemarksPopup.IsOpen)
            { 
                if (MyOrder != null)
                {
                    // Apostrophes in the remark are stored as backticks, here and in
                    // OrdRemarksExitClicked alike.
                    MyOrder.ThrRemark = remarks.Text.Replace("'", "`");
                    this.orderitemsVM.UpdateOrderRemark(MyOrder);
                }
                OrdRemarksPopup.IsOpen = false;
            }
            this.Frame.Navigate(typeof(CustomerItems), cusCode + "^" + MyOrder.ThrAutonumber);
        }

        /// <summary>
        /// Fills the remarks box from the current order each time the popup loads. A null remark
        /// shows as empty text.
        /// </summary>
        private void OnOrdRemarksPopupLoaded(object sender, RoutedEventArgs e)
        {
            if (MyOrder != null)
            {
                if (MyOrder.ThrRemark == null) { remarks.Text = ""; }
                else { remarks.Text = MyOrder.ThrRemark; }
            }
        }
 
        private void OrdRemarksPopup_Opened(object sender, object e)
        {
            // Places the popup for a 700-pixel box. In a 1366 × 768 window the vertical offset is
            // 200 + 34 = 234, and the horizontal offset is 333.
            OrdRemarksPopup.VerticalOffset = 200 + (Window.Current.Bounds.Height - 700) / 2;
            OrdRemarksPopup.HorizontalOffset = (Window.Current.Bounds.Width - 700) / 2;
        }

        /// <summary>
        /// Only one popup is shown at a time: the others are closed before the remarks popup opens.
        /// </summary>
        private void Remarks_Click(object sender, RoutedEventArgs e)
        {
            if (OrdItemsSortPopup.IsOpen) OrdItemsSortPopup.IsOpen = false;
            if (EkDtPopup.IsOpen) EkDtPopup.IsOpen = false;
            if (ParastPopup.IsOpen) ParastPopup.IsOpen = false;
            if (TropPlirPopup.IsOpen) TropPlirPopup.IsOpen = false;
            if (!OrdRemarksPopup.IsOpen) OrdRemarksPopup.IsOpen = true;
        }

        /// <summary>
        /// Saves the remark in the same way as Propose_Click, then closes the popup.
        /// </summary>
        private void OrdRemarksExitClicked(object sender, RoutedEventArgs e)
        {
            if (MyOrder != null)
            {
                MyOrder.ThrRemark = remarks.Text.Replace("'", "`");
                this.orderitemsVM.UpdateOrderRemark(MyOrder);
            }
            if (OrdRemarksPopup.IsOpen) OrdRemarksPopup.IsOpen = false;
        }

        /// <summary>
        /// Closes every popup and resets the shared scroll offset to 0 before going back.
        /// CustCard_Click and History_Click instead store the list's current offset.
        /// </summary>
        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            if (OrdItemsSortPopup.IsOpen) OrdItemsSortPopup.IsOpen = false;
            if (EkDtPopup.IsOpen) EkDtPopup.IsOpen = false;
            if (ParastPopup.IsOpen) ParastPopup.IsOpen = false;
            if (TropPlirPopup.IsOpen) TropPlirPopup.IsOpen = false;
            if (OrdRemarksPopup.IsOpen) OrdRemarksPopup.IsOpen = false;
            App.scrollOffset = 0;
            this.Frame.GoBack();
        }

        /// <summary>
        /// Works only when a customer is loaded. The teardown steps are the same as in
        /// History_Click, and only the target page and its parameter differ.
        /// </summary>
        private void CustCard_Click(object sender, RoutedEventArgs e)
        {
            if (CustomerInfo != null)
            {
                cartflag = true;
                // Saves the list's scroll position in App.scrollOffset before leaving.
                scrollViewer = OrdItemsListView.GetFirstDescendantOfType<ScrollViewer>();
                if (scrollViewer != null) App.scrollOffset = scrollViewer.VerticalOffset;
                // A new delegate for the same method and target still matches the one that was
                // added, so these calls detach the Tapped handlers.
                this.textBox_ekdt.RemoveHandler(TextBox.TappedEvent, new TappedEventHandler(this.textBox_ekdt_Tapped));
                this.textBox_prs.RemoveHandler(TextBox.TappedEvent, new TappedEventHandler(this.textBox_prs_Tapped));
                this.textBox_tpl.RemoveHandler(TextBox.TappedEvent, new TappedEventHandler(this.textBox_tpl_Tapped));
                // Stopping the timer and removing the Tick and SizeChanged handlers keeps them
                // from calling into this page after it is left.
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                // Each view model is passed to its PutObject call before navigation.
                cusOP.PutObject(this.customersVM);
                ordOP.PutObject(this.ordersVM);
                iteOP.PutObject(this.itemsVM);
                ordiOP.PutObject(this.orderitemsVM);
                paraOP.PutObject(this.parastatikaVM);
                tropOP.PutObject(this.troppliromisVM);
                parOP.PutObject(this.parametersVM);
                qtydisOP.PutObject(this.qtydiscountsVM);
                sortOP.PutObject(this.sortingVM);
                wpsOP.PutObject(this.wpsettingsVM);
                // Clears the cached item, parameter and discount info, along with the grid and
                // scroll viewer references.
                ItemInfo = null;
                ParamInfo = null;
                QtyDiscountInfo = null;
                grid = null;
                scrollViewer = null;
                this.Frame.Navigate(typeof(CustomerTrans), CustomerInfo.CusCode);
            }
        }

        /// <summary>
        /// Opens ItemTrans for the item code held in the button's Tag. It needs both a loaded
        /// customer and a Tag.
        /// </summary>
        private void History_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            // The Tag is cast to string, so a Tag of any other type throws here.
            string ItemCode = ((String)button.Tag);
            if (CustomerInfo != null && ((String)button.Tag) != null)
            {
                cartflag = true;
                scrollViewer = OrdItemsListView.GetFirstDescendantOfType<ScrollViewer>();
                if (scrollViewer != null) App.scrollOffset = scrollViewer.VerticalOffset;
                this.textBox_ekdt.RemoveHandler(TextBox.TappedEvent, new TappedEventHandler(this.textBox_ekdt_Tapped));
                this.textBox_prs.RemoveHandler(TextBox.TappedEvent, new TappedEventHandler(this.textBox_prs_Tapped));
                this.textBox_tpl.RemoveHandler(TextBox.TappedEvent, new TappedEventHandler(this.textBox_tpl_Tapped));
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                cusOP.PutObject(this.customersVM);
                ordOP.PutObject(this.ordersVM);
                iteOP.PutObject(this.itemsVM);
                ordiOP.PutObject(this.orderitemsVM);
                paraOP.PutObject(this.parastatikaVM);
                tropOP.PutObject(this.troppliromisVM);
                parOP.PutObject(this.parametersVM);
                qtydisOP.PutObject(this.qtydiscountsVM);
                sortOP.PutObject(this.sortingVM);
                wpsOP.PutObject(this.wpsettingsVM);
                ItemInfo = null;
                ParamInfo = null;
                QtyDiscountInfo = null;
                grid = null;
                scrollViewer = null;
                // The navigation parameter is the customer code and item code joined by "^".
                this.Frame.Navigate(typeof(ItemTrans), CustomerInfo.CusCode + "^" + ItemCode);
            }
        }
    }
}
