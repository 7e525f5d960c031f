/*
 * Handles the category popup and the item checkboxes on the customer items page. The category
 * handlers clear both search boxes, reset prevLen and close CategItemsPopup. They then rebuild
 * itemsList from itemsListAll in the order chosen by App.sortItems, optionally filter it by the
 * chosen ACIT's CitCode, and rebind ItemsListView. The check handlers build ATLI order lines from
 * the ASTP items in itemsList, keep them in neworderitemsList, and persist them through
 * orderitemsVM and itemsVM; the uncheck handlers remove them the same way. Because each add first
 * looks up the item code in neworderitemsList, these handlers never add a second line for a code
 * that already has one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using WinPOS.Models;
using WinPOS.ViewModels;

namespace WinPOS.Views
{
    public sealed partial class CustomerItems : Page
    {
        /// <summary>
        /// Returns the list to every item without a category filter. It clears the searches, closes
        /// the popup and rebinds the full, re-sorted list; itemsListCtg is left as it was.
        /// </summary>
        private void ShowAllCatsP_Click(object sender, RoutedEventArgs e)
        {
            // Both search boxes must exist under these names, because the cast result is used
            // without a null check.
            var itemsearch = (SearchBox)this.FindName("ItemSearch");
            if (itemsearch.QueryText != "")
            {
                itemsearch.QueryText = "";
            }
            var citpsearch = (SearchBox)this.FindName("CitPopupSearch");
            if (citpsearch.QueryText != "")
            {
                citpsearch.QueryText = "";
            }
            // Reset together with the cleared queries, so the page's search state starts again
            // from empty text.
            prevLen = 0;


            ShowItemCategs.Visibility = Visibility.Visible;
            CategItemsPopup.IsOpen = false;
            // From here itemsList is the same list object as itemsListAll. Only a matching sort
            // branch below replaces it with a new list, so an unmatched sort code leaves the two
            // sharing one instance.
            itemsList = itemsListAll;


            // Codes 1 to 3 sort ascending by description, item code and HistoryVisibility, and
            // codes 4 to 6 sort descending by the same keys. Since sortItems equals at most one of
            // these strings, at most one branch runs, and any other value keeps the itemsListAll
            // order.
            if (App.sortItems == "1")
            {
                itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList();
            }
            if (App.sortItems == "2")
            {
                itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList();
            }
            if (App.sortItems == "3")
            {
                itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList();
            }

            if (App.sortItems == "4")
            {
                itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList();
            }
            if (App.sortItems == "5")
            {
                itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList();
            }
            if (App.sortItems == "6")
            {
                itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList();
            }
            // Rebinding is what makes the reset visible; the steps above only change the field.
            ItemsListView.ItemsSource = itemsList;
        }

        /// <summary>
        /// Always shows ShowItemCategs, but closes the popup only when the current view reports
        /// Portrait orientation. In landscape the popup's open state is left unchanged.
        /// </summary>
        private void CategItemsExitPClicked(object sender, RoutedEventArgs e)
        {

            string currentView = Windows.UI.ViewManagement.ApplicationView.GetForCurrentView().Orientation.ToString();
            ShowItemCategs.Visibility = Visibility.Visible;
            // The orientation enum is compared through its ToString text, so the check depends on
            // the exact name Portrait.
            if (currentView == "Portrait")
            {//check current orientation
             //Portait Mode
                if (CategItemsPopup.IsOpen)
                {
                    CategItemsPopup.IsOpen = false;
                }
            }
      
        }

        /// <summary>
        /// Filters the item list to the clicked category. The IsOpen guard ignores clicks once the
        /// popup is closed; if SelectionChanged also fires for the same tap, whichever handler runs
        /// first closes the popup and the other does nothing.
        /// </summary>
        private void CategItemsPopupListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (CategItemsPopup.IsOpen)
            {
                var itemsearch = (SearchBox)this.FindName("ItemSearch");
                if (itemsearch.QueryText != "")
                {
                    itemsearch.QueryText = "";
                }
                var citpsearch = (SearchBox)this.FindName("CitPopupSearch");
                if (citpsearch.QueryText != "")
                {
                    citpsearch.QueryText = "";
                }
                prevLen = 0;
                ShowItemCategs.Visibility = Visibility.Visible;
                CategItemsPopup.IsOpen = false;
                // Cast to ACIT inside the filter below, so each popup entry must be an ACIT.
                var citpopup = e.ClickedItem;
                itemsList = itemsListAll;


                if (App.sortItems == "1")
                {
                    itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList();
                }
                if (App.sortItems == "2")
                {
                    itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList();
                }
                if (App.sortItems == "3")
                {
                    itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList();
                }

                if (App.sortItems == "4")
                {
                    itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList();
                }
                if (App.sortItems == "5")
                {
                    itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList();
                }
                if (App.sortItems == "6")
                {
                    itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList();
                }
                // Filtering after sorting keeps the sort order, because Where preserves sequence
                // order. For example, with sortItems "2" and category items coded B01 and A02, the
                // view shows A02 then B01.
                itemsList = itemsList.Where(c => c.StpIteCat == ((ACIT)citpopup).CitCode).ToList();
                // Searches start again from this category list.
                itemsListCtg = itemsList;
                ItemsListView.ItemsSource = itemsList;
            }
        }


        /// <summary>
        /// Does the same work as the item click, but reads the category from SelectedItem.
        /// SelectedItem can be null when the selection is cleared, which needs its own branch.
        /// </summary>
        private void CategItemsPopupListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (CategItemsPopup.IsOpen)
            {
                var itemsearch = (SearchBox)this.FindName("ItemSearch");
                if (itemsearch.QueryText != "")
                {
                    itemsearch.QueryText = "";
                }
                var citpsearch = (SearchBox)this.FindName("CitPopupSearch");
                if (citpsearch.QueryText != "")
                {
                    citpsearch.QueryText = "";
                }

                prevLen = 0;
                ShowItemCategs.Visibility = Visibility.Visible;
                CategItemsPopup.IsOpen = false;
                var citpopup = CategItemsPopupListView.SelectedItem;
                // A cleared selection behaves like the show-all button: the sorted full list is
                // bound, and the early return leaves itemsListCtg untouched.
                if(citpopup == null)
                {
                    itemsList = itemsListAll;


                    if (App.sortItems == "1")
                    {
                        itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList();
                    }
                    if (App.sortItems == "2")
                    {
                        itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList();
                    }
                    if (App.sortItems == "3")
                    {
                        itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList();
                    }

                    if (App.sortItems == "4")
                    {
                        itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList();
                    }
                    if (App.sortItems == "5")
                    {
                        itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList();
                    }
                    if (App.sortItems == "6")
                    {
                        itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList();
                    }
                    ItemsListView.ItemsSource = itemsList;
                    return;
                }
                itemsList = itemsListAll;
               

                if (App.sortItems == "1")
                {
                    itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList();
                }
                if (App.sortItems == "2")
                {
                    itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList();
                }
                if (App.sortItems == "3")
                {
                    itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList();
                }

                if (App.sortItems == "4")
                {
                    itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList();
                }
                if (App.sortItems == "5")
                {
                    itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList();
                }
                if (App.sortItems == "6")
                {
                    itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList();
                }
                // Same category filter as in the click handler, so both ways of choosing a
                // category produce the same list and the same itemsListCtg.
                itemsList = itemsList.Where(c => c.StpIteCat == ((ACIT)citpopup).CitCode).ToList();
                // Searches start again from this category list.
                itemsListCtg = itemsList;
                ItemsListView.ItemsSource = itemsList;
            }
        }

        /// <summary>
        /// Works only on the items currently in itemsList, so with a category or search active only
        /// those visible items are selected. Each item without an order line gets one created and
        /// persisted.
        /// </summary>
        void Check_SelectAll(object sender, RoutedEventArgs e)
        {

            foreach (var listItem in itemsList)
            {
                // Selected is a string flag, set to the text True and not to a bool.
                listItem.Selected = "True";
                // Looks up by code in the same list, so it finds listItem itself unless an earlier
                // item shares its code, in which case that first item is used.
                var item = itemsList.First(p => p.StpIteCode == listItem.StpIteCode);
                var orderline = neworderitemsList.FirstOrDefault(n => n.TliIteCode == item.StpIteCode);
                if (orderline == null)
                {//i update only items not already added
                    ATLI newline = new ATLI();
                    newline.ThrAutonumber = MyOrder.ThrAutonumber;
                    // A fresh id is requested for each new line, so a select-all over n new items
                    // asks orderitemsVM for n ids.
                    newline.TliAutoNumber = orderitemsVM.GetNewOrderItemId();
                    newline.TliOrderNo = "0";
                    newline.TliPrsCode = MyOrder.ThrPrsCode;
                    newline.TliPrsSeira = MyOrder.ThrPrsSeira;
                    newline.TliPrsNumber = MyOrder.ThrPrsNumber;
                    newline.TliIteCode = item.StpIteCode;
                    newline.TliPosotitaA = item.UnitsA;
                    newline.TliPrice = item.UnitPrice;
                    newline.TliAjia = item.TotalPrice;
                    newline.TliEkptosiPerCent = item.DiscountA; //discount prc
                    // The discount amount is gross minus net; for example, TotalPrice 50 and
                    // FinalPrice 45 give 5.
                    newline.TliEkptosi = item.TotalPrice - item.FinalPrice; //discount αξία
                    newline.TliKAjia = item.FinalPrice; //ακαθάριστη αξία
                    newline.TliPosotitaB = item.UnitsB;
                    // VAT is charged on the net value. For example, FinalPrice 45 at StpVatPerCent
                    // 24 gives 10.8. Math.Round to two digits rounds exact midpoints to even.
                    newline.TliFpa = Math.Round(((item.FinalPrice) * (item.StpVatPerCent / 100)), 2); //fpa = final price craft
                    newline.TliEkptosi2 = item.DiscountB;
                    newline.TliLineRemark = item.LineRemark;
                    newline.TliPosotitaFreeA = item.QtyFreeA;
                    newline.TliPosotitaFreeB = item.QtyFreeB;
                    newline.TliIsDeleted = null;
                    newline.TliYpoloipoA = item.StpYpoloipoA;
                    newline.TliYpoloipoB = item.StpYpoloipoB;
                    newline.TliMonadaA = item.StpMonadaA;
                    newline.TliMonadaB = item.StpMonadaB;
                    newline.IteDescription = item.StpIteDescription;
                    // Each change string is the prefix 0^ followed by the item value's ToString
                    // text.
                    newline.PriceChangeStr = "0^" + item.PriceChange.ToString();
                    newline.DiscountChangeStr = "0^" + item.DiscountChange.ToString();
                    newline.Discount2ChangeStr = "0^" + item.Discount2Change.ToString();
                    newline.MinusKey = item.MinusKey;
                    newline.PlusKey = item.PlusKey;
                    newline.UnitAVisibility = item.UnitAVisibility;
                    newline.UnitBVisibility = item.UnitBVisibility;
                    newline.HistoryVisibility = item.HistoryVisibility;
                    // The line is added to neworderitemsList before the next item is checked, so
                    // the FirstOrDefault lookup sees it. The same line is then persisted and the
                    // item is marked selected in storage.
                    neworderitemsList.Add(newline);
                    orderitemsVM.CreateOrderItem(newline);
                    itemsVM.UpdateItemSelected(item.StpIteCode, "True");
                }
            }
            // Clearing ItemsSource before assigning the same list forces the ListView to rebuild
            // its rows, so the changed Selected flags show; reassigning the same reference alone
            // would not rebind.
            ItemsListView.ItemsSource = null;
            ItemsListView.ItemsSource = itemsList;
        }


        /// <summary>
        /// Mirrors select-all for the visible items only. Every item is marked False, but only
        /// items that have an order line cause a delete and a storage update.
        /// </summary>
        void Uncheck_SelectAll(object sender, RoutedEventArgs e)
        {
            foreach (var listItem in itemsList)
            {
                listItem.Selected = "False";
                var item = itemsList.First(p => p.StpIteCode == listItem.StpIteCode);
                var itemnew = neworderitemsList.FirstOrDefault(n => n.TliIteCode == item.StpIteCode);
                if (itemnew != null)
                {//i remove only items already added
                    neworderitemsList.Remove(itemnew);
                    orderitemsVM.DeleteOrderItem(itemnew);
                    itemsVM.UpdateItemSelected(item.StpIteCode, "False");
                }
            }
            ItemsListView.ItemsSource = null;
            ItemsListView.ItemsSource = itemsList;
        }

        /// <summary>
        /// Handles one row's checkbox. It tints the row light blue (ARGB 255, 215, 240, 250) and
        /// adds an order line for the item whose code is in the checkbox Tag.
        /// </summary>
        void Check_Select(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            var color = new SolidColorBrush(Colors.Transparent);
            color.Color = Color.FromArgb(255, 215, 240, 250);
            // The checkbox's direct parent must be a Grid, or this cast throws.
            var parentofcheckbox = (Grid)checkBox.Parent;
            parentofcheckbox.Background = color;
            string appCode = null;
            if (checkBox.Tag != null)
            {
                appCode = checkBox.Tag.ToString();
            }

            if (appCode != null)
            {
                // The Tag must hold a code found in the current itemsList; First throws when
                // nothing matches.
                ASTP item = itemsList.First(p => p.StpIteCode == appCode);
                if (item != null)
                {
                    ATLI orderline = neworderitemsList.FirstOrDefault(n => n.TliIteCode == item.StpIteCode);
                    // A line already in neworderitemsList, for example from select-all, is not
                    // added again, so repeated check events cannot create duplicate lines.
                    if (orderline == null)
                    {
                        ATLI newline = new ATLI();
                        newline.ThrAutonumber = MyOrder.ThrAutonumber;
                        newline.TliAutoNumber = orderitemsVM.GetNewOrderItemId();
                        newline.TliOrderNo = "0";
                        newline.TliPrsCode = MyOrder.ThrPrsCode;
                        newline.TliPrsSeira = MyOrder.ThrPrsSeira;
                        newline.TliPrsNumber = MyOrder.ThrPrsNumber;
                        newline.TliIteCode = item.StpIteCode;
                        newline.TliPosotitaA = item.UnitsA;
                        newline.TliPrice = item.UnitPrice;
                        newline.TliAjia = item.TotalPrice;
                        newline.TliEkptosiPerCent = item.DiscountA; //discount prc
                        newline.TliEkptosi = item.TotalPrice - item.FinalPrice; //discount αξία
                        newline.TliKAjia = item.FinalPrice; //ακαθάριστη αξία
                        newline.TliPosotitaB = item.UnitsB;
                        newline.TliFpa = Math.Round(((item.FinalPrice) * (item.StpVatPerCent / 100)), 2); //fpa = final price craft
                        newline.TliEkptosi2 = item.DiscountB;
                        newline.TliLineRemark = item.LineRemark;
                        newline.TliPosotitaFreeA = item.QtyFreeA;
                        newline.TliPosotitaFreeB = item.QtyFreeB;
                        newline.TliIsDeleted = null;
                        newline.TliYpoloipoA = item.StpYpoloipoA;
                        newline.TliYpoloipoB = item.StpYpoloipoB;
                        newline.TliMonadaA = item.StpMonadaA;
                        newline.TliMonadaB = item.StpMonadaB;
                        newline.IteDescription = item.StpIteDescription;
                        newline.PriceChangeStr = "0^" + item.PriceChange.ToString();
                        newline.DiscountChangeStr = "0^" + item.DiscountChange.ToString();
                        newline.Discount2ChangeStr = "0^" + item.Discount2Change.ToString();
                        newline.MinusKey = item.MinusKey;
                        newline.PlusKey = item.PlusKey;
                        newline.UnitAVisibility = item.UnitAVisibility;
                        newline.UnitBVisibility = item.UnitBVisibility;
                        newline.HistoryVisibility = item.HistoryVisibility;
                        // Same three steps in the same order as in select-all: add to memory,
                        // persist, then mark the item selected.
                        neworderitemsList.Add(newline);
                        orderitemsVM.CreateOrderItem(newline);
                        itemsVM.UpdateItemSelected(item.StpIteCode, "True");
                    }
                }
            }
        }

        /// <summary>
        /// Reverses Check_Select for one row. The row background goes back to transparent, and the
        /// item's order line, if any, is removed from memory and storage.
        /// </summary>
        void Uncheck_Select(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = (CheckBox)sender;
            var color = new SolidColorBrush(Colors.Transparent);
            var parentofcheckbox = (Grid)checkBox.Parent;
            parentofcheckbox.Background = color;
            string appCode = null;
            if (checkBox.Tag != null)
            {
                appCode = checkBox.Tag.ToString();
            }
            if (appCode != null)
            {
                // Same precondition as in Check_Select: the Tag code must be present in itemsList.
                ASTP item = itemsList.First(p => p.StpIteCode == appCode);
                if (item != null)
                {
                    ATLI orderline = neworderitemsList.FirstOrDefault(n => n.TliIteCode == item.StpIteCode);
                    // Nothing is deleted when the item has no line, so unchecking a row that never
                    // got a line only clears its background.
                    if (orderline != null)
                    {
                        neworderitemsList.Remove(orderline);
                        orderitemsVM.DeleteOrderItem(orderline);
                        itemsVM.UpdateItemSelected(item.StpIteCode, "False");
                    }
                }
            }
        }
    }

}
