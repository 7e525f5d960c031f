/*
 * Shows the lines of one order with running totals and lets the user edit the order header through
 * popups for delivery date, document type and payment method. Tapping a row finds that row's
 * buttons by walking the visual tree and swaps the delete button for the minus, plus and copy
 * buttons, or back again. Deleting a line removes it through orderitemsVM, rebinds the list,
 * recomputes the totals and zeroes the matching entry in App.itemsListAll. Header popups open only
 * while MyOrder.ThrOrderNo is null, and opening one closes the others; a choice is written to
 * MyOrder and saved through orderitemsVM. AddItems_Click copies each line's prices and quantities
 * into ASTP in one transaction, releases the page's handlers and view models, and navigates to
 * Items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;
using Windows.UI;
using Windows.Storage;
using System.Net.Http;
using Windows.Data.Json;
using SQLite;

namespace WinPOS.Views
{
    public sealed partial class OrderItems : Page
    {
        /// <summary>
        /// Each popup is closed first, so a row tap never leaves a header popup open over the list.
        /// </summary>
        private void OrdItemsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (OrdItemsSortPopup.IsOpen) OrdItemsSortPopup.IsOpen = false;
            if (EkDtPopup.IsOpen) EkDtPopup.IsOpen = false;
            if (ParastPopup.IsOpen) ParastPopup.IsOpen = false;
            if (TropPlirPopup.IsOpen) TropPlirPopup.IsOpen = false;
            if (OrdRemarksPopup.IsOpen) OrdRemarksPopup.IsOpen = false;

            var item = OrdItemsListView.SelectedItem;
            var itemindex = OrdItemsListView.SelectedIndex;

            // When the tap cleared the selection, SelectedItem is null, so the last removed item
            // is used instead; this lets the row that lost selection toggle its buttons too.
            if (item == null) foreach (var c in e.RemovedItems) item = c;
            int tliAutoNumber = 0;
            // grid is a shared field and is reset here so it only ever points at the grid of the
            // row handled by this call.
            grid = null;

            // If the row has no realized container, lvi is null, FindChildren returns null and the
            // method stops without changing anything.
            ListViewItem lvi = (ListViewItem)OrdItemsListView.ContainerFromItem(item);
            var pres = FindChildren<ContentPresenter>(lvi);
            if (pres == null || pres.Count <= 0) return;

            var buttons = FindChildren<Button>(pres[0]);
            if (buttons == null || buttons.Count <= 0) return;

            // The DeleteOrderItem button is the anchor: its Tag holds the line's TliAutoNumber and
            // its parent Grid holds the other three buttons, which are looked up by name.
            for (int i = 0; i < buttons.Count; i++)
            {
                var bt = buttons[i];
                if (bt.Name == "DeleteOrderItem")
                {
                    grid = (Grid)bt.Parent;
                    tliAutoNumber = Convert.ToInt32(bt.Tag.ToString());
                    // First throws if no line in orderitemsList carries this number, so the Tag
                    // and the list must stay in step.
                    ATLI tliOrderItem = orderitemsList.First(p => p.TliAutoNumber == tliAutoNumber);
                    if (grid != null && tliOrderItem != null)
                    {
                        Button btnDelete = (Button)grid.FindName("DeleteOrderItem");
                        Button btnMinus = (Button)grid.FindName("Minus");
                        Button btnPlus = (Button)grid.FindName("Plus");
                        Button btnCopy = (Button)grid.FindName("CopyOrderItem");

                        // Buttons toggle only while MyOrder.ThrOrderNo is null. The first tap
                        // shows minus, plus and copy and hides delete; the next tap on the same
                        // row shows delete and hides the other three.
                        if (btnDelete.Visibility == Visibility.Visible && MyOrder.ThrOrderNo == null)
                        {
                            btnDelete.Visibility = Visibility.Collapsed;
                            btnMinus.Visibility = Visibility.Visible;
                            btnPlus.Visibility = Visibility.Visible;
                            btnCopy.Visibility = Visibility.Visible;
                            return;
                        }
                        else if (btnDelete.Visibility == Visibility.Collapsed && MyOrder.ThrOrderNo == null)
                        {
                            btnDelete.Visibility = Visibility.Visible;
                            btnMinus.Visibility = Visibility.Collapsed;
                            btnPlus.Visibility = Visibility.Collapsed;
                            btnCopy.Visibility = Visibility.Collapsed;
                            return;
                        }
                    } 
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree in child order, so index 0 is the first match
        /// found. A matching child is added and its own children are not searched; a non-matching
        /// child is searched recursively. Returns an empty list when nothing matches and null only
        /// for a null parent.
        /// </summary>
        private List<childItem> FindChildren<childItem>(DependencyObject parent) where childItem : DependencyObject
        {
            if (parent == null) return null;
            List<childItem> childList = new List<childItem>();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child != null && child is childItem)
                    childList.Add((childItem)child);
                else
                    childList.AddRange(FindChildren<childItem>(child));
            }
            return childList;
        }

        private void OrderItemDelete_Click(object sender, RoutedEventArgs e)
        {
            // Selection is turned off while the line is removed and the list rebound, and set back
            // to Single at the end.
            OrdItemsListView.SelectionMode = ListViewSelectionMode.None;

            if (OrdItemsSortPopup.IsOpen) OrdItemsSortPopup.IsOpen = false;
            if (EkDtPopup.IsOpen) EkDtPopup.IsOpen = false;
            if (ParastPopup.IsOpen) ParastPopup.IsOpen = false;
            if (TropPlirPopup.IsOpen) TropPlirPopup.IsOpen = false;
            if (OrdRemarksPopup.IsOpen) OrdRemarksPopup.IsOpen = false;

            Button bt = (Button)sender;
            // The button's Tag carries the TliAutoNumber of the line to delete.
            int tliAutoNumber = Convert.ToInt32(bt.Tag.ToString());
            ATLI tliOrderItem = orderitemsList.First(p => p.TliAutoNumber == tliAutoNumber);
            if (tliOrderItem != null)
            {
                // The line is removed from storage through the view model first, then from the
                // in-memory list that feeds the ListView.
                orderitemsVM.DeleteOrderItem(tliOrderItem);
                orderitemsList.Remove(tliOrderItem);
                // orderitemsList is a plain List, which raises no change events, so the source is
                // cleared and set again to make the ListView rebuild its rows.
                OrdItemsListView.ItemsSource = null;
                OrdItemsListView.ItemsSource = orderitemsList;
                oicount.Text = orderitemsList.Count.ToString();
                oiunitsA.Text = "0";
                oiunitsB.Text = "0";
                oitotalprice.Text = "0";
                oifinalprice.Text = "0";

                // Totals are rebuilt by parsing the running text back to decimal each step. Units
                // include free quantities and prices do not: two lines with A quantities 2+1 free
                // and 3+0 give "3.00", then "6.00". Each step is formatted "##0.00", always with
                // two decimals.
                for (int i = 0; i < orderitemsList.Count; i++)
                {
                    oiunitsA.Text = (Convert.ToDecimal(oiunitsA.Text) + orderitemsList[i].TliPosotitaA + orderitemsList[i].TliPosotitaFreeA).ToString("##0.00");
                    oiunitsB.Text = (Convert.ToDecimal(oiunitsB.Text) + orderitemsList[i].TliPosotitaB + orderitemsList[i].TliPosotitaFreeB).ToString("##0.00");
                    oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text) + orderitemsList[i].TliAjia).ToString("##0.00");
                    oifinalprice.Text = (Convert.ToDecimal(oifinalprice.Text) + orderitemsList[i].TliKAjia).ToString("##0.00");
                }

                // The shared catalogue entry with the same item code gets its quantities, free
                // quantities and prices set to zero, so that list no longer carries the deleted
                // line's values.
                var itemsInfo = App.itemsListAll.FirstOrDefault(p => p.StpIteCode == tliOrderItem.TliIteCode);
                if (itemsInfo != null)
                {
                    itemsInfo.UnitsA = 0;
                    itemsInfo.UnitsB = 0;
                    itemsInfo.TotalPrice = 0;
                    itemsInfo.FinalPrice = 0;
                    itemsInfo.QtyFreeA = 0;
                    itemsInfo.QtyFreeB = 0;
                }
            }
            OrdItemsListView.SelectionMode = ListViewSelectionMode.Single;
        }

        /// <summary>
        /// Rebuilds the whole view from MyOrder. CustomerInfo is dereferenced at once, so the
        /// order's customer code must resolve to a customer.
        /// </summary>
        public void RefreshOrderItemsView()
        {
            cusCode = MyOrder.ThrCusCode;
            CustomerInfo = customersVM.GetCustomer(cusCode);
            textBlock_CustName.Text = CustomerInfo.CusDescription + "   " + "ΑΦΜ: " + CustomerInfo.CusAfm;
            textBlock_CustAdr.Text = CustomerInfo.CusAddress + "   " + "ΤΗΛ: " + CustomerInfo.CusTelefon;

            // The add, propose and remarks controls appear only while the order has no ThrOrderNo,
            // the same condition the header popups use.
            if (MyOrder.ThrOrderNo == null)
            {
                AddItems.Visibility = Visibility.Visible;
                Propose.Visibility = Visibility.Visible;
                Remarks.Visibility = Visibility.Visible;
            }
            else
            {
                AddItems.Visibility = Visibility.Collapsed;
                Propose.Visibility = Visibility.Collapsed;
                Remarks.Visibility = Visibility.Collapsed;
            }

            textBox_crdt.Text = MyOrder.ThrDate + " " + MyOrder.ThrTime;

            textBox_ekdt.Text = MyOrder.ThrDeliveryDate;

            if (MyOrder.ThrPrsCode != null)
            {
                var parastatiko = parastatikaVM.GetParastatiko(MyOrder.ThrPrsCode);
                if (parastatiko != null) textBox_prs.Text = parastatiko.PrsCode + ": " + parastatiko.PrsDescription;
                // A document with empty code and description would display as ":" and is blanked.
                // If no document is found, the box keeps whatever text it had.
                if (textBox_prs.Text.Trim() == ":") textBox_prs.Text = "";
            }
            ATPL troppliromis;
            // When the order has no payment method, the customer's CusMetrPist is shown.
            if (MyOrder.ThrTPl != null) troppliromis = troppliromisVM.GetTropPliromis(MyOrder.ThrTPl);
            else troppliromis = troppliromisVM.GetTropPliromis(CustomerInfo.CusMetrPist);
            // As with the document box, a result of just ":" is cleared, and a null lookup leaves
            // the old text.
            if (troppliromis != null) textBox_tpl.Text = troppliromis.TplCode + ": " + troppliromis.TplDescription;
            if (textBox_tpl.Text.Trim() == ":") textBox_tpl.Text = "";

            // Lines are reloaded from storage by ThrAutonumber, replacing the list object. With no
            // lines, units stay "0" and prices stay "0.00"; otherwise the loop gives every total
            // two decimals.
            orderitemsList = orderitemsVM.GetOrderItemsByOrd(MyOrder.ThrAutonumber).ToList();
            OrdItemsListView.ItemsSource = orderitemsList;
            oicount.Text = orderitemsList.Count.ToString();
            oiunitsA.Text = "0";
            oiunitsB.Text = "0";
            oitotalprice.Text = "0.00";
            oifinalprice.Text = "0.00";

            for (int i = 0; i < orderitemsList.Count; i++)
            {
                oiunitsA.Text = (Convert.ToDecimal(oiunitsA.Text) + orderitemsList[i].TliPosotitaA + orderitemsList[i].TliPosotitaFreeA).ToString("##0.00");
                oiunitsB.Text = (Convert.ToDecimal(oiunitsB.Text) + orderitemsList[i].TliPosotitaB + orderitemsList[i].TliPosotitaFreeB).ToString("##0.00");
                oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text) + orderitemsList[i].TliAjia).ToString("##0.00");
                oifinalprice.Text = (Convert.ToDecimal(oifinalprice.Text) + orderitemsList[i].TliKAjia).ToString("##0.00");
            }
        }
        /// <summary>
        /// Only opens while MyOrder.ThrOrderNo is null; the other popups are closed first so only
        /// one header popup shows.
        /// </summary>
        private void textBox_ekdt_Tapped(object sender, TappedRoutedEventArgs e)
        {
            if (MyOrder.ThrOrderNo == null)
            {
                if (OrdItemsSortPopup.IsOpen) OrdItemsSortPopup.IsOpen = false;
                if (ParastPopup.IsOpen) ParastPopup.IsOpen = false;
                if (TropPlirPopup.IsOpen) TropPlirPopup.IsOpen = false;
                if (OrdRemarksPopup.IsOpen) OrdRemarksPopup.IsOpen = false;

                if (!EkDtPopup.IsOpen)
                    EkDtPopup.IsOpen = true;
            }
        }

        private void OnEkDtPopupLoaded(object sender, RoutedEventArgs e)
        {
            // The box text must be exactly "dd/MM/yy"; ParseExact throws a FormatException on
            // anything else, including an empty box.
            EkDtPicker.Date = DateTime.ParseExact(textBox_ekdt.Text, "dd/MM/yy", null);
        }
        private void EkDtPopup_Opened(object sender, object e)
        {
        }

        private void EkDtExitClicked(object sender, RoutedEventArgs e)
        {
            // Written back in the same "dd/MM/yy" form that OnEkDtPopupLoaded parses, then saved
            // on the order.
            textBox_ekdt.Text = EkDtPicker.Date.ToString("dd/MM/yy");
            if (MyOrder != null)
            {
                MyOrder.ThrDeliveryDate = textBox_ekdt.Text;
                orderitemsVM.UpdateOrderDeliveryDate(MyOrder);
            }
            if (EkDtPopup.IsOpen)
                EkDtPopup.IsOpen = false;
        }

        private void textBox_prs_Tapped(object sender, TappedRoutedEventArgs e)
        {
            if (MyOrder.ThrOrderNo == null)
            {
                if (OrdItemsSortPopup.IsOpen) OrdItemsSortPopup.IsOpen = false;
                if (EkDtPopup.IsOpen) EkDtPopup.IsOpen = false;
                if (TropPlirPopup.IsOpen) TropPlirPopup.IsOpen = false;
                if (OrdRemarksPopup.IsOpen) OrdRemarksPopup.IsOpen = false;

                if (!ParastPopup.IsOpen)
                    ParastPopup.IsOpen = true;
            }
        }

        private void OnParastPopupLoaded(object sender, RoutedEventArgs e)
        {
            ParastListView.ItemsSource = parastatikaVM.GetParastatika();
        }

        private void ParastPopup_Opened(object sender, object e)
        {
            // Centres a popup assumed to be 400 wide and 450 high; a 1000-wide window gives a
            // horizontal offset of 300.
            ParastPopup.VerticalOffset = ((Window.Current.Bounds.Height - 450) / 2);
            ParastPopup.HorizontalOffset = ((Window.Current.Bounds.Width - 400) / 2);
        }
        /// <summary>
        /// Closing comes first, so a click while the popup is already closed does nothing.
        /// </summary>
        private void ParastListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (ParastPopup.IsOpen)
            {
                ParastPopup.IsOpen = false;

                var item = e.ClickedItem;
                if (item != null)
                {
                    // The clicked item is an APRS; its code, series and number go to the header
                    // and to every line in orderitemsList. Only the header is passed to
                    // UpdateOrderPrs, and the lines are changed in memory here.
                    textBox_prs.Text = ((APRS)item).PrsCode + ": " + ((APRS)item).PrsDescription;

                    MyOrder.ThrPrsCode = ((APRS)item).PrsCode;
                    MyOrder.ThrPrsSeira = ((APRS)item).PrsSeira;
                    MyOrder.ThrPrsNumber = ((APRS)item).PrsNumber;

                    for (int i = 0; i < orderitemsList.Count; i++)
                    {
                        orderitemsList[i].TliPrsCode = ((APRS)item).PrsCode;
                        orderitemsList[i].TliPrsSeira = ((APRS)item).PrsSeira;
                        orderitemsList[i].TliPrsNumber = ((APRS)item).PrsNumber;
                    }

                    orderitemsVM.UpdateOrderPrs(MyOrder);
                }
            }
        }
        private void ParastExitClicked(object sender, RoutedEventArgs e)
        {
            if (ParastPopup.IsOpen)
                ParastPopup.IsOpen = false;
        }
        private void textBox_tpl_Tapped(object sender, TappedRoutedEventArgs e)
        {
            if (MyOrder.ThrOrderNo == null)
            {
                if (OrdItemsSortPopup.IsOpen) OrdItemsSortPopup.IsOpen = false;
                if (EkDtPopup.IsOpen) EkDtPopup.IsOpen = false;
                if (ParastPopup.IsOpen) ParastPopup.IsOpen = false;
                if (OrdRemarksPopup.IsOpen) OrdRemarksPopup.IsOpen = false;

                if (!TropPlirPopup.IsOpen)
                    TropPlirPopup.IsOpen = true;
            }
        }

        private void OnTropPlirPopupLoaded(object sender, RoutedEventArgs e)
        {
            TropPlirListView.ItemsSource = troppliromisVM.GetTropPliromon();
        }

        private void TropPlirPopup_Opened(object sender, object e)
        {
            // Same centring as the document popup, for an assumed size of 340 by 500.
            TropPlirPopup.VerticalOffset = ((Window.Current.Bounds.Height - 500) / 2);
            TropPlirPopup.HorizontalOffset = ((Window.Current.Bounds.Width - 340) / 2);
        }

        private void TropPlirListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (TropPlirPopup.IsOpen)
            {
                TropPlirPopup.IsOpen = false;

                var item = e.ClickedItem;
                if (item != null)
                {
                    // Only the payment code is stored on the order; the description is shown in
                    // the box alone.
                    textBox_tpl.Text = ((ATPL)item).TplCode + ": " + ((ATPL)item).TplDescription;

                    MyOrder.ThrTPl = ((ATPL)item).TplCode;

                    orderitemsVM.UpdateOrderTpl(MyOrder);
                }
            }
        }
        private void TropPlirExitClicked(object sender, RoutedEventArgs e)
        {
            if (TropPlirPopup.IsOpen)
                TropPlirPopup.IsOpen = false;
        }
        private void AddItems_Click(object sender, RoutedEventArgs e)
        {
            if (OrdItemsSortPopup.IsOpen) OrdItemsSortPopup.IsOpen = false;
            if (EkDtPopup.IsOpen) EkDtPopup.IsOpen = false;
            if (ParastPopup.IsOpen) ParastPopup.IsOpen = false;
            if (TropPlirPopup.IsOpen) TropPlirPopup.IsOpen = false;

            // Remarks still open in their popup are saved before leaving, with each apostrophe
            // replaced by a backtick.
            if (OrdRemarksPopup.IsOpen)
            {
                if (MyOrder != null)
                {
                    MyOrder.ThrRemark = remarks.Text.Replace(@"'", "`");
                    orderitemsVM.UpdateOrderRemark(MyOrder);
                }
                OrdRemarksPopup.IsOpen = false;
            }
            // All line updates run in one transaction on a connection opened for this method and
            // disposed at the end of the block.
            using (SQLite.SQLiteConnection conn = new SQLiteConnection(SQLiteConnectionString.DBPath, false))
            {
                var qtyfa = "";
                var qtyfb = "";
                string line = "";
                conn.BeginTransaction();
                foreach (var item in orderitemsList)
                {
                    // A null free-quantity string is sent as "0".
                    if (item.TliMonadaFreeA == null) qtyfa = "0";
                    else qtyfa = item.TliMonadaFreeA;

                    if (item.TliMonadaFreeB == null) qtyfb = "0";
                    else qtyfb = item.TliMonadaFreeB;

                    // An empty remark is stored as null, while a null remark becomes an empty
                    // string.
                    if (item.TliLineRemark == "") line = null;
                    else line = item.TliLineRemark ?? "";

                    // Each ASTP row with the line's item code gets the line's price, quantities,
                    // discounts and totals. Numbers are built into the SQL text with any comma
                    // turned into a dot, so a value shown as 12,5 is written as 12.5; remark, free
                    // quantities and item code are bound as parameters.
                    conn.Execute("Update ASTP Set UnitPrice = IfNull(" + item.TliPrice.ToString().Replace(",", ".") + ", 0), UnitsA = IfNull(" + item.TliPosotitaA.ToString().Replace(",", ".") + ", 0), UnitsB = IfNull(" + item.TliPosotitaB.ToString().Replace(",", ".") + ", 0), TotalPrice = IfNull(" + item.TliAjia.ToString().Replace(",", ".") + ", 0), DiscountA = IfNull(" + item.TliEkptosiPerCent.ToString().Replace(",", ".") + ", 0), DiscountB = IfNull(" + item.TliEkptosi2.ToString().Replace(",", ".") + ", 0), FinalPrice = IfNull(" + item.TliKAjia.ToString().Replace(",", ".") + ", 0), LineRemark = ?, QtyFreeA = ?, QtyFreeB = ? Where StpIteCode = ?", line, qtyfa.ToString().Replace(",", "."), qtyfb.ToString().Replace(",", "."), item.TliIteCode);
                }
                conn.Commit();

                var sort = wpsettingsVM.GetSortString("10");
                // The active-item list is loaded, with the sort suffix from setting "10", only
                // when App.itemsListAll is null or empty; otherwise the existing list is kept.
                if (App.itemsListAll == null || App.itemsListAll.Count == 0) App.itemsListAll = conn.Query<ASTP>("Select * From ASTP Where IsActive = 1" + sort);
            }

            // App.sortItems is reset before moving to the Items page.
            App.sortItems = "";

            // Tap, timer and resize handlers are detached so this page's code does not keep
            // running after navigation.
            textBox_ekdt.RemoveHandler(TappedEvent, new TappedEventHandler(textBox_ekdt_Tapped));
            textBox_prs.RemoveHandler(TappedEvent, new TappedEventHandler(textBox_prs_Tapped));
            textBox_tpl.RemoveHandler(TappedEvent, new TappedEventHandler(textBox_tpl_Tapped));

            App.timer.Stop();
            App.timer.Tick -= timer_Tick;
            Window.Current.SizeChanged -= Current_SizeChanged;

            // Each view model is handed to the PutObject method of its matching holder field
            // before the page's references are dropped.
            cusOP.PutObject(customersVM);
            ordOP.PutObject(ordersVM);
            iteOP.PutObject(itemsVM);
            ordiOP.PutObject(orderitemsVM);
            paraOP.PutObject(parastatikaVM);
            tropOP.PutObject(troppliromisVM);
            parOP.PutObject(parametersVM);
            qtydisOP.PutObject(qtydiscountsVM);
            sortOP.PutObject(sortingVM);
            wpsOP.PutObject(wpsettingsVM);

            CustomerInfo = null;
            ItemInfo = null;
            ParamInfo = null;
            QtyDiscountInfo = null;
            grid = null;
            scrollViewer = null;

            // The Items page receives the customer code and the order's ThrAutonumber joined by
            // "^", for example "C1^17". MyOrder is read here, before the lists are cleared.
            Frame.Navigate(typeof(Items), cusCode + "^" + MyOrder.ThrAutonumber);

            // After navigating, the line and sort lists are emptied, every list is unbound and the
            // list fields are set to null.
            if (orderitemsList != null) orderitemsList.Clear();
            if (sortingOrderItems != null) sortingOrderItems.Clear();
            OrdItemsListView.ItemsSource = null;
            OrdItemsSortListView.ItemsSource = null;
            ParastListView.ItemsSource = null;
            TropPlirListView.ItemsSource = null;

            orderitemsList = null;
            sortingOrderItems = null;
        }
    }
}
