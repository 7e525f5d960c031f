/*
 * These handlers serve the CustomerItems page: they restore the full item list in the order
 * App.sortItems selects, edit the order remark in a popup, close popups to go back, and leave for
 * the customer-transactions or item-transactions page. The two leaving handlers share a fixed
 * sequence: save the list's vertical scroll offset in App.scrollOffset, stop the timers and detach
 * the timer, size and scroll handlers, hand the view models and input timer to PutObject,
 * navigate, and then clear and null every list and ItemsSource the page holds.
 */
using System;
using System.Linq;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml;
using WinPOS.Views;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Shapes;
using Windows.Foundation;
using Windows.UI.Popups;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.System.Profile;
using Windows.Graphics.Display;
using Windows.Storage.Streams;

namespace WinPOS.Views
{
    public sealed partial class CustomerItems : Page
    {
        /// <summary>
        /// Drops any search text and category selection and shows every item again, sorted by
        /// App.sortItems.
        /// </summary>
        private void ShowItems_Click(object sender, RoutedEventArgs e)
        {
            SearchBox silbox = (SearchBox)this.FindName("ItemSearch");
            string text = silbox.QueryText;
            // The query text is written only when it is not already empty.
            if (text != "")
            {
                silbox.QueryText = "";
            }
            prevLen = 0;
            RefreshCategItemsView();
            if (itemsListCtg != null)
            {
                // Setting itemsListCtg to null is the category-view state cleared here; the
                // category list itself stays intact.
                itemsListCtg = null;
            }
            // From here until a sort block runs, itemsList and itemsListAll are the same list
            // object. If App.sortItems is not "1" to "6", they stay shared, so a later Clear on
            // itemsList also empties itemsListAll.
            itemsList = itemsListAll;
            // Each block tests the same single value, so at most one sort runs. For example, "5"
            // matches only the block below that sorts by StpIteCode in descending order, and
            // ToList then gives a new list separate from itemsListAll.
            if (App.sortItems == "1")
            {
                //sorting by Description
                itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList<ASTP>();
            }
            if (App.sortItems == "2")
            {
                //sorting by Code
                itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList<ASTP>();
            }
            if (App.sortItems == "3")
            {
                //sorting by Visibility
                itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList<ASTP>();
            }
            if (App.sortItems == "4")
            {
                //sorting by Description
                itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList<ASTP>();
            }
            if (App.sortItems == "5")
            {
                //sorting by Code
                itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList<ASTP>();
            }
            if (App.sortItems == "6")
            {
                //sorting by Visibility
                itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList<ASTP>();
            }
            // The ListView is rebound to the chosen list, which is either the sorted copy or the
            // shared full list.
            ItemsListView.ItemsSource = itemsList;
        }

        /// <summary>
        /// Fills the remarks box from the current order each time the popup loads. A null remark
        /// appears as an empty box, and nothing happens when no order is set.
        /// </summary>
        private void OnOrdRemarksPopupLoaded(object sender, RoutedEventArgs e)
        {
            if (MyOrder != null)
            {
                if (MyOrder.ThrRemark == null)
                {
                    remarks.Text = "";
                }
                else
                {
                    remarks.Text = MyOrder.ThrRemark;
                }
            }
        }

        /// <summary>
        /// Centres the popup as if it were 700 pixels square, then moves it 150 pixels lower. On a
        /// 1366x768 window, the horizontal offset is (1366-700)/2 = 333 and the vertical offset is
        /// 150 + (768-700)/2 = 184.
        /// </summary>
        private void OrdRemarksPopup_Opened(object sender, object e)
        {
            //Set popup position
            OrdRemarksPopup.VerticalOffset = 150 + (Window.Current.Bounds.Height -700 )/2;
            OrdRemarksPopup.HorizontalOffset = (Window.Current.Bounds.Width - 700)/2;
        }

        /// <summary>
        /// Closes the sort and category popups first, so the remarks popup is the only one of the
        /// three left open.
        /// </summary>
        private void Remarks_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }
            if (CategItemsPopup.IsOpen)
            {
                CategItemsPopup.IsOpen = false;
            }
            if (!OrdRemarksPopup.IsOpen)
            {
                OrdRemarksPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Saves the remark and closes the popup. Any typed text is written back even if it was not
        /// changed.
        /// </summary>
        private void OrdRemarksExitClicked(object sender, RoutedEventArgs e)
        {
            //save new records
            if (MyOrder != null)
            {
                // Every apostrophe is stored as a backtick, so a remark typed with ' is shown with
                // ` the next time the popup loads.
                MyOrder.ThrRemark = remarks.Text.Replace("'", "`");
                orderitemsVM.UpdateOrderRemark(MyOrder);
            }
            if (OrdRemarksPopup.IsOpen)
            {
                OrdRemarksPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes all three popups and goes back to the previous page.
        /// </summary>
        private void Return_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }
            if (CategItemsPopup.IsOpen)
            {
                CategItemsPopup.IsOpen = false;
            }
            if (OrdRemarksPopup.IsOpen)
            {
                OrdRemarksPopup.IsOpen = false;
            }
            // Resetting to 0 means the saved list position is not reused after this exit, unlike
            // the two handlers below, which store the current offset.
            App.scrollOffset = 0;
            this.Frame.GoBack();
        }

        /// <summary>
        /// Runs only when customer information is loaded. Otherwise the click does nothing.
        /// </summary>
        private void CustCard_Click(object sender, RoutedEventArgs e)
        {
            //GO to Customer Transactions
            if (CustInformation != null)
            {
                cartflag = true;
                // The offset is captured before the handlers are detached and scrollViewer is
                // cleared below, so the list can later be restored to this position.
                scrollViewer = ItemsListView.GetFirstDescendantOfType<ScrollViewer>();
                if (scrollViewer != null)
                {
                    App.scrollOffset = scrollViewer.VerticalOffset;
                }

                //similar to unloaded
                App.timer.Stop();
                // The handlers are removed before navigating, so this page's timer, resize and
                // scroll code stops running once the page is left.
                App.timer.Tick -= timer_Tick;
                InputTimer.Stop();
                InputTimer.Tick -= InputTimer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                if (scrollViewer != null)
                {
                    scrollViewer.ViewChanged -= scrollViewer_ViewChanged;
                }

                //uninitialize obj
                cusOP.PutObject(customersVM);
                ordOP.PutObject(ordersVM);
                iteOP.PutObject(itemsVM);
                ordiOP.PutObject(orderitemsVM);
                catiOP.PutObject(categitemsVM);
                sortOP.PutObject(sortingVM);
                InputTM.PutObject(InputTimer);
                wpsOP.PutObject(wpsettingsVM);
                //nulls
                grid = null;
                cit = null;
                scrollViewer = null;
                // CusCode is read here, before CustInformation is set to null at the end of this
                // block.
                this.Frame.Navigate(typeof(CustomerTrans), CustInformation.CusCode);
                //uninitialize
                if (itemsList != null) { itemsList.Clear(); }
                if (itemsListCtg != null) { itemsListCtg.Clear(); }
                if (itemsListAll != null) { itemsListAll.Clear(); }
                if (categitemsList != null) { categitemsList.Clear(); }
                if (categitemspopupList != null) { categitemspopupList.Clear(); }
                if (neworderitemsList != null) { neworderitemsList.Clear(); }
                if (sortingItems != null) { sortingItems.Clear(); } //sort list
                ItemsListView.ItemsSource = null;
                ItemsSortListView.ItemsSource = null;
                CategItemsListView.ItemsSource = null;
                CategItemsPopupListView.ItemsSource = null;
                itemsList = null;
                itemsListAll = null;
                itemsListCtg = null;
                categitemsList = null;
                categitemspopupList = null;
                neworderitemsList = null;
                sortingItems = null;
                CustInformation = null;
            }
        }

        /// <summary>
        /// Does the same clean-up and navigation as CustCard_Click, but opens the item-transactions
        /// page for the item whose code is stored in the clicked button's Tag.
        /// </summary>
        private void History_Click(object sender, RoutedEventArgs e)
        {
            //GO to Item Transactions
            Button but = (Button)sender;
            string Itcode = but.Tag.ToString();
            if (CustInformation != null && but.Tag.ToString() != null)
            {
                cartflag = true;
                scrollViewer = ItemsListView.GetFirstDescendantOfType<ScrollViewer>();
                if (scrollViewer != null)
                {
                    App.scrollOffset = scrollViewer.VerticalOffset;
                }

                //similar to unloaded
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                InputTimer.Stop();
                InputTimer.Tick -= InputTimer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                if (scrollViewer != null)
                {
                    scrollViewer.ViewChanged -= scrollViewer_ViewChanged;
                }

                //uninitialize obj
                cusOP.PutObject(customersVM);
                ordOP.PutObject(ordersVM);
                iteOP.PutObject(itemsVM);
                ordiOP.PutObject(orderitemsVM);
                catiOP.PutObject(categitemsVM);
                sortOP.PutObject(sortingVM);
                InputTM.PutObject(InputTimer);
                wpsOP.PutObject(wpsettingsVM);
                //nulls
                grid = null;
                cit = null;
                scrollViewer = null;
                // The navigation parameter is built from the customer code, the character '^' and
                // the item code, in that order.
                this.Frame.Navigate(typeof(ItemTrans), CustInformation.CusCode + '^' + Itcode);
                //uninitialize
                if (itemsList != null) { itemsList.Clear(); }
                if (itemsListCtg != null) { itemsListCtg.Clear(); }
                if (itemsListAll != null) { itemsListAll.Clear(); }
                if (categitemsList != null) { categitemsList.Clear(); }
                if (categitemspopupList != null) { categitemspopupList.Clear(); }
                if (neworderitemsList != null) { neworderitemsList.Clear(); }
                if (sortingItems != null) { sortingItems.Clear(); } //sort list
                ItemsListView.ItemsSource = null;
                ItemsSortListView.ItemsSource = null;
                CategItemsListView.ItemsSource = null;
                CategItemsPopupListView.ItemsSource = null;
                itemsList = null;
                itemsListAll = null;
                itemsListCtg = null;
                categitemsList = null;
                categitemspopupList = null;
                neworderitemsList = null;
                sortingItems = null;
                // Clearing CustInformation means that a repeated click on this page passes neither
                // guard and does nothing.
                CustInformation = null;
            }
        }
    }
}
