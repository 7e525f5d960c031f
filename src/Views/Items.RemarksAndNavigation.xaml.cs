/*
 * Runs the item page's toolbar actions. ShowItems_Click resets the catalog to the full item list
 * in the stored sort order. The remarks handlers load, place and save the order remark in a popup.
 * Return_Click closes the popups and goes back. CustCard_Click and History_Click leave the page
 * using the same sequence: save the list's scroll offset, stop timers and unhook handlers, pass
 * the page's fields to the PutObject holders, navigate, and then empty and null every list and
 * list view source.
 */
using System;
using System.Linq;
using WinPOS.Models;
using WinPOS.DataAccessLayer;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Core;
using Windows.ApplicationModel.Resources;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Documents;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.UI.ViewManagement;
using System.Linq.Expressions;
using Windows.Devices.Enumeration;
using Windows.ApplicationModel.Store;
using Windows.System;

namespace WinPOS.Views
{
    public sealed partial class Items : Page
    {
        #region Product Catalog Button

        /// <summary>
        /// Clears the search text, resets prevLen and refreshes the category view. It then drops
        /// the category list and reapplies App.sortItems to the full list. For example, sortItems
        /// "4" sorts by description in descending order, and any value other than "1" to "6" keeps
        /// itemsListAll's own order.
        /// </summary>
        private void ShowItems_Click(object sender, RoutedEventArgs e)
        {
            SearchBox tb = (SearchBox)this.FindName("ItemSearch");
            if (tb.QueryText != "") { tb.QueryText = ""; }
            prevLen = 0;
            RefreshCategItemsView();

            if (itemsListCtg != null)
            {
                itemsListCtg = null;
            }

            // Until a sort branch below builds a new list with ToList, itemsList is the same
            // object as itemsListAll, so a change to one shows in the other.
            itemsList = itemsListAll;

            if (App.sortItems == "1")
            { itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList(); }
            if (App.sortItems == "2")
            { itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList(); }
            if (App.sortItems == "3")
            { itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList(); }
            if (App.sortItems == "4")
            { itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList(); }
            if (App.sortItems == "5")
            { itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList(); }
            if (App.sortItems == "6")
            { itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList(); }

            // Rebinding the list view is what makes the reset or re-sorted list visible.
            ItemsListView.ItemsSource = itemsList;

        }

        #endregion

        #region Order Remarks Flyout Button


        /// <summary>
        /// Copies the order's remark into the text box and shows an empty box for a null remark.
        /// With no order, the box keeps whatever text it held before.
        /// </summary>
        private void OnOrdRemarksPopupLoaded(object sender, RoutedEventArgs e)
        {
            if (MyOrder != null)
            { if (MyOrder.ThrRemark == null)
                { remarks.Text = ""; }
                else
                { remarks.Text = MyOrder.ThrRemark; }

            }
        }

        private void OrdRemarksPopup_Opened(object sender, object e)
        {
            // Treats the popup as 700 units square, centers it horizontally and moves it 150 units
            // down from vertical center. For example, in a 1366 by 768 window the horizontal
            // offset is (1366-700)/2 = 333 and the vertical offset is 150 + 34 = 184.
            OrdRemarksPopup.VerticalOffset = 150 + (Window.Current.Bounds.Height - 700) / 2;
            OrdRemarksPopup.HorizontalOffset = (Window.Current.Bounds.Width - 700) / 2; 


        }
        #endregion
        #region Exit Button

        /// <summary>
        /// Closes the sort and category popups first, so the remarks popup is the only one open.
        /// </summary>
        private void Remarks_Click(object sender, RoutedEventArgs e)
        {
            if (ItemsSortPopup.IsOpen == true)
            {
                ItemsSortPopup.IsOpen = false;
            }

            if (CategItemsPopup.IsOpen == true)
            {
                CategItemsPopup.IsOpen = false;
            }


            if (OrdRemarksPopup.IsOpen == false)
            {
                OrdRemarksPopup.IsOpen = true;

            }
        }


        /// <summary>
        /// Writes the edited remark back with each single quote replaced by a backtick before
        /// UpdateOrderRemark stores it, so "Joe's" becomes "Joe`s". With no order, the text is
        /// discarded and the popup just closes.
        /// </summary>
        private void OrdRemarksExitClicked(object sender, RoutedEventArgs e)
        {
            if (MyOrder != null)
            {
                MyOrder.ThrRemark = remarks.Text.Replace("'", "`");
                orderitemsVM.UpdateOrderRemark(MyOrder);
            }

            if (OrdRemarksPopup.IsOpen == true)
            { OrdRemarksPopup.IsOpen = false; }
        }

        #endregion

        #region Return Button

        /// <summary>
        /// Closes all three popups before leaving and resets App.scrollOffset to 0, so no scroll
        /// position saved by this page remains.
        /// </summary>
        private void Return_Click(object sender, RoutedEventArgs e)
        {

            if (ItemsSortPopup.IsOpen == true)
            {
                ItemsSortPopup.IsOpen = false;
            }

            if (CategItemsPopup.IsOpen == true)
            {
                CategItemsPopup.IsOpen = false;
            }

            if (OrdRemarksPopup.IsOpen == true)
            {
                OrdRemarksPopup.IsOpen = false;
            }


            App.scrollOffset = 0;
            this.Frame.GoBack(); // Click returns to the previous page

        }
        #endregion

        #region Customer Card Button

        /// <summary>
        /// Does nothing unless a customer is loaded, because the navigation parameter comes from
        /// CustInformation.CusCode.
        /// </summary>
        private void CustCard_Click(object sender, RoutedEventArgs e)
        {
            if (CustInformation != null)
            {
                cartflag = true;
                // Records how far the item list is scrolled in App.scrollOffset. The list view may
                // have no ScrollViewer yet, which is why both uses check for null.
                scrollViewer = ItemsListView.GetFirstDescendantOfType<ScrollViewer>();
                if (scrollViewer != null)
                { App.scrollOffset = scrollViewer.VerticalOffset; }

                // Stops the shared timer and the input timer and removes this page's tick, size
                // and scroll handlers, so they no longer call into the page after it is left.
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                InputTimer.Stop();
                InputTimer.Tick -= InputTimer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                if (scrollViewer != null) { scrollViewer.ViewChanged -= scrollViewer_ViewChanged; }
                // Passes each data field and the input timer to its PutObject holder before the
                // page's own references are dropped.
                cusOP.PutObject(customersVM);
                ordOP.PutObject(ordersVM);
                iteOP.PutObject(itemsVM);
                ordiOP.PutObject(orderitemsVM);
                catiOP.PutObject(categitemsVM);
                parOP.PutObject(parametersVM);
                qtydisOP.PutObject(qtydiscountsVM);
                sortOP.PutObject(sortingVM);
                InputTM.PutObject(InputTimer);
                wpsOP.PutObject(wpsettingsVM);

                ItemInfo = null;
                ParamInfo = null;
                QtyDiscountInfo = null;
                WPSettingInfo = null;
                scrollViewer = null;
                grid = null;
                cit = null;
                MyOrder = null;
                // Navigates while CustInformation is still set. The lists and bindings are cleared
                // only after Navigate returns, and the customer is cleared last.
                this.Frame.Navigate(typeof(CustomerTrans), CustInformation.CusCode); // Click goes to the customer transactions page

                // Empties each list before nulling it. Because itemsList can be the same object as
                // itemsListAll, clearing one may already have emptied the other.
                if (itemsList != null)
                { itemsList.Clear(); }
                if (itemsListAll != null)
                { itemsListAll.Clear(); }
                if (itemsListCtg != null)
                { itemsListCtg.Clear(); }

                if (categitemsList != null)
                { categitemsList.Clear(); }
                if (categitemspopupList != null)
                { categitemspopupList.Clear(); }
                if (neworderitemsList != null)
                { neworderitemsList.Clear(); }
                if (sortingItems != null)
                { sortingItems.Clear(); }

                // Unbinds all four list views so they stop showing the lists that were just
                // emptied.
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
        #endregion

        #region Customer Purchase History Button

        /// <summary>
        /// Follows the same leave sequence as CustCard_Click, but goes to ItemTrans and also sends
        /// the clicked button's Tag.
        /// </summary>
        private void History_Click(object sender, RoutedEventArgs e)
        {
            Button button = (Button)sender;
            // The Tag is read before the customer check, so a button without a Tag fails here
            // whether or not a customer is loaded.
            string notes = button.Tag.ToString();

            if ((CustInformation != null) && (button.Tag.ToString() != null))
            {
                cartflag = true;
                scrollViewer = ItemsListView.GetFirstDescendantOfType<ScrollViewer>();
                if (scrollViewer != null)
                { App.scrollOffset = scrollViewer.VerticalOffset; }

                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                InputTimer.Stop();
                InputTimer.Tick -= InputTimer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                if (scrollViewer != null) { scrollViewer.ViewChanged -= scrollViewer_ViewChanged; }
                cusOP.PutObject(customersVM);
                ordOP.PutObject(ordersVM);
                iteOP.PutObject(itemsVM);
                ordiOP.PutObject(orderitemsVM);
                catiOP.PutObject(categitemsVM);
                parOP.PutObject(parametersVM);
                qtydisOP.PutObject(qtydiscountsVM);
                sortOP.PutObject(sortingVM);
                InputTM.PutObject(InputTimer);
                wpsOP.PutObject(wpsettingsVM);

                ItemInfo = null;
                ParamInfo = null;
                QtyDiscountInfo = null;
                WPSettingInfo = null;
                scrollViewer = null;
                grid = null;
                cit = null;
                MyOrder = null;
                // Joins the customer code and the Tag text with '^'. For example, code "C01" and
                // tag "7" give "C01^7".
                this.Frame.Navigate(typeof(ItemTrans), CustInformation.CusCode + '^' + notes); // Click goes to Item Transfer page

                if (itemsList != null)
                { itemsList.Clear(); }
                if (itemsListAll != null)
                { itemsListAll.Clear(); }
                if (itemsListCtg != null)
                { itemsListCtg.Clear(); }

                if (categitemsList != null)
                { categitemsList.Clear(); }
                if (categitemspopupList != null)
                { categitemspopupList.Clear(); }
                if (neworderitemsList != null)
                { neworderitemsList.Clear(); }
                if (sortingItems != null)
                { sortingItems.Clear(); }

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


                // Clears the customer only after the parameter string has been built and
                // navigation has started.
                CustInformation = null;

            }

        }
        #endregion
    }
}
