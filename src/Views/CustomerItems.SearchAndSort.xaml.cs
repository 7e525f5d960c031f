/*
 * Handles searching, sorting and balance display for the customer items page's item list, and
 * filtering of its category list. A submitted item search first decides whether itemsList returns
 * to the category subset (itemsListCtg) or the full list (itemsListAll), then passes the query to
 * InputTimer. Clearing the search or showing all categories rebuilds itemsList and reapplies the
 * sort code kept in App.sortItems. The sort popup's ascending and descending buttons map their Tag
 * 1–3 to codes 1–3 or 4–6 and sort the list currently shown. Holding the list swaps each row's
 * unit boxes to stock balances until the hold ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using WinPOS.Models;
using Windows.UI.Text;
using WinPOS.DataAccessLayer;
using WinPOS.ViewModels;
using Windows.UI;

namespace WinPOS.Views
{
    public sealed partial class CustomerItems : Page
    {
        /// <summary>
        /// Closes any open popup so none covers the results, picks the list the next filter starts
        /// from, and then starts InputTimer with the query.
        /// </summary>
        private void ItemSearch_QuerySubmitted(SearchBox sender, SearchBoxQuerySubmittedEventArgs args)
        {
            if (CategItemsPopup.IsOpen)
            {
                CategItemsPopup.IsOpen = false;
            }

            if (OrdRemarksPopup.IsOpen)
            {
                OrdRemarksPopup.IsOpen = false;
            }

            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }

            // The tick counter goes back to zero for every submitted query before InputTimer
            // starts again.
            TimerTick = 0;
            // A shorter query than the last one, or an empty one, puts back the category subset
            // when one is chosen, otherwise every item; InputTimer_Tick also starts each filter
            // pass from that list.
            if (args.QueryText.Length < prevLen || args.QueryText.Length == 0)
            {
                if (itemsListCtg != null)
                {
                    itemsList = itemsListCtg;
                }
                else
                {
                    itemsList = itemsListAll;
                }

            }

            Query_Text = args.QueryText.ToString();
            InputTimer.Start();
            // prevLen is written only after the comparison above, so the comparison always uses
            // the previous query's length. For example, going from "lamp" (4) to "lam" (3) gives 3
            // < 4 and restores the base list, while going from "lamp" to "lamps" leaves itemsList
            // as it was.
            prevLen = args.QueryText.Length;
        }

        /// <summary>
        /// Clears the search box and shows the base list again, re-sorted by the stored sort code
        /// so the order chosen earlier survives the reset.
        /// </summary>
        private void ItemSearch_DoubleTapped(object sender, DoubleTappedRoutedEventArgs e)
        {

            SearchBox itmSearch = (SearchBox)FindName("ItemSearch");

            if (itmSearch.QueryText != "")
            {
                itmSearch.QueryText = "";
            }

            // The cleared search shows the whole category or full list again.
            prevLen = 0;
            itemsList = itemsListCtg != null ? itemsListCtg : itemsListAll;
            // Codes 1–3 sort ascending by description, code and HistoryVisibility, and 4–6 sort
            // descending by the same keys. Any other value leaves the list in its source order.
            // ToList builds a new list, so itemsListAll and itemsListCtg keep their own order.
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


            // The ListView is rebound because itemsList now refers to a different list object.
            ItemsListView.ItemsSource = itemsList;
        }

        /// <summary>
        /// Does the same reset as the double tap, but from the clear button. It also returns
        /// keyboard focus to the search box so a new query can be typed straight away.
        /// </summary>
        private void ClearSearchBox_Click(object sender, RoutedEventArgs e)
        {
            SearchBox itmSearch = (SearchBox)FindName("ItemSearch");

            if (itmSearch.QueryText != "")
            {
                itmSearch.QueryText = "";
            }

            prevLen = 0;
            itemsList = itemsListCtg != null ? itemsListCtg : itemsListAll;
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
            itmSearch.Focus(FocusState.Keyboard);
        }

        /// <summary>
        /// Opens the sort popup after closing the remarks popup. It doesn't toggle, so a second
        /// click leaves the popup open.
        /// </summary>
        private void SortItemList_Click(object sender, RoutedEventArgs e)
        {
            if (OrdRemarksPopup.IsOpen)
            {
                OrdRemarksPopup.IsOpen = false;
            }

            if (ItemsSortPopup.IsOpen == false)
            {
                ItemsSortPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Picking an entry only closes the popup. The sorting itself happens in
        /// ItemsSortAscClicked and ItemsSortDescClicked.
        /// </summary>
        private void ItemsSortListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }
        }

        private void OnItemsSortPopupLoaded(Object sender, RoutedEventArgs e)
        {
            ItemsSortListView.ItemsSource = sortingItems;
        }

        /// <summary>
        /// Centres the popup using 480 as the width and 600 as the height, then shifts it 150 down
        /// and 90 left. In a 1366×768 window the vertical offset is 150 + (768 − 600) / 2 = 234 and
        /// the horizontal offset is (1366 − 480) / 2 − 90 = 353.
        /// </summary>
        private void ItemsSortPopup_Opened(object sender, object e)
        {
            ItemsSortPopup.VerticalOffset = 150 + ((Window.Current.Bounds.Height - 600) / 2);
            ItemsSortPopup.HorizontalOffset = ((Window.Current.Bounds.Width - 480) / 2) - 90;
        }


        /// <summary>
        /// Sorts the list currently shown, which may already be filtered, ascending by the key the
        /// button's Tag selects. It records codes 1–3 in App.sortItems so later resets sort the
        /// same way. A tag other than 1–3 changes nothing but still rebinds the list.
        /// </summary>
        private void ItemsSortAscClicked(object sender, RoutedEventArgs e)
        {

            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }

            Button btn = (Button)sender;

            string tag = btn.Tag.ToString();

            if (tag == "1")
            {
                itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList();
                App.sortItems = "1";

            }

            if (tag == "2")
            {
                itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList();
                App.sortItems = "2";
            }

            if (tag == "3")
            {
                itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList();
                App.sortItems = "3";
            }

            ItemsListView.ItemsSource = itemsList;
        }

        /// <summary>
        /// Descending counterpart of the ascending handler: Tags 1–3 pick the same keys but store
        /// codes 4–6. For example, Tag "2" sorts by code descending and stores "5".
        /// </summary>
        private void ItemsSortDescClicked(object sender, RoutedEventArgs e)
        {
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }

            Button btn = (Button)sender;

            string tag = btn.Tag.ToString();

            if (tag == "1")
            {
                itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList();
                App.sortItems = "4";
            }

            if (tag == "2")
            {
                itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList();
                App.sortItems = "5";
            }

            if (tag == "3")
            {
                itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList();
                App.sortItems = "6";
            }

            ItemsListView.ItemsSource = itemsList;
        }

        /// <summary>
        /// Closes the sort popup and leaves the current order as it is.
        /// </summary>
        private void ItemsSortExitClicked(object sender, RoutedEventArgs e)
        {
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// While a hold is starting, each row's unit boxes show the item's A and B balances in
        /// bold, green above zero and red at zero or below. Any other holding state puts back the
        /// entered units in blue with normal weight and clears holding.
        /// </summary>
        private void ShowBalances_Holding(object sender, HoldingRoutedEventArgs e)
        {
            if (e.HoldingState == Windows.UI.Input.HoldingState.Started)
            {
                holding = true;
                if (ItemsSortPopup.IsOpen)
                {
                    ItemsSortPopup.IsOpen = false;
                }

                // Each row is matched to its item through the TextBox Tag, which holds the item
                // code, looked up in itemsList. If ContainerFromItem gives no container,
                // FindChildren returns null and that row is skipped.
                foreach (object item in ItemsListView.Items)
                {
                    ListViewItem listViewItem = (ListViewItem)ItemsListView.ContainerFromItem(item);

                    var cp = FindChildren<ContentPresenter>(listViewItem);
                    if (cp != null && cp.Count > 0)
                    {
                        // Only the first ContentPresenter found in the row is searched for the
                        // unitsA box. Its parent Grid is then used to reach the sibling unitsB
                        // box.
                        TextBox tB = FindChild<TextBox>(cp[0], "unitsA");
                        grid = (Grid)tB.Parent;

                        string iteCode = tB.Tag.ToString();
                        ASTP itm = itemsList.First(p => p.StpIteCode == iteCode);

                        if (grid != null && itm != null)
                        {
                            tB.Text = itm.StpYpoloipoA.ToString();
                            if (itm.StpYpoloipoA > 0)
                            {
                                tB.Foreground = new SolidColorBrush(Colors.Green);
                            }
                            else
                            {
                                tB.Foreground = new SolidColorBrush(Colors.Red);
                            }
                            tB.FontWeight = FontWeights.Bold;

                            // unitsB is resolved through the same Grid, so both boxes belong to
                            // the same row and item.
                            TextBox tvb = (TextBox)grid.FindName("unitsB");
                            tvb.Text = itm.StpYpoloipoB.ToString();
                            if (itm.StpYpoloipoB > 0)
                            {
                                tvb.Foreground = new SolidColorBrush(Colors.Green);
                            }
                            else
                            {
                                tvb.Foreground = new SolidColorBrush(Colors.Red);
                            }
                            tvb.FontWeight = FontWeights.Bold;
                        }
                    }

                }
            }
            else
            {
                foreach (object item in ItemsListView.Items)
                {
                    ListViewItem listViewItem = (ListViewItem)ItemsListView.ContainerFromItem(item);

                    var cp = FindChildren<ContentPresenter>(listViewItem);
                    if (cp != null && cp.Count > 0)
                    {
                        TextBox tB = FindChild<TextBox>(cp[0], "unitsA");
                        grid = (Grid)tB.Parent;

                        string iteCode = tB.Tag.ToString();
                        ASTP itm = itemsList.First(p => p.StpIteCode == iteCode);
                        if (grid != null && itm != null)
                        {
                            // A zero unit count is shown as an empty box rather than "0", matching
                            // how rows look before any units are entered.
                            if (itm.UnitsA == 0)
                            {
                                tB.Text = "";
                            }
                            else
                            {
                                tB.Text = itm.UnitsA.ToString();
                            }
                            tB.Foreground = new SolidColorBrush(Colors.Blue);
                            tB.FontWeight = FontWeights.Normal;

                            TextBox tvb = (TextBox)grid.FindName("unitsB");
                            if (itm.UnitsB == 0)
                            {
                                tvb.Text = "";
                            }
                            else
                            {
                                tvb.Text = itm.UnitsB.ToString();
                            }
                            tvb.Foreground = new SolidColorBrush(Colors.Blue);
                            tvb.FontWeight = FontWeights.Normal;
                        }
                    }
                }
                // holding is set back to false only after every row has been restored.
                holding = false;
            }

        }

        /// <summary>
        /// Collects descendants of type childItem depth-first, in visual-tree order. When a child
        /// matches, its own subtree is not searched, so matches nested under another match are not
        /// returned. A null parent gives null, and a parent with no children gives an empty list.
        /// </summary>
        private List<childItem> FindChildren<childItem>(DependencyObject parent) where childItem : DependencyObject
        {
            if (parent == null) return null;

            List<childItem> childrenList = new List<childItem>();

            for (var i = 0; i <= VisualTreeHelper.GetChildrenCount(parent) - 1; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child != null && child is childItem)
                    childrenList.Add((childItem)child);
                else
                    childrenList.AddRange(FindChildren<childItem>(child));
            }
            return childrenList;
        }

        /// <summary>
        /// Reloads the category list from categitemsVM and binds it, which drops any filter applied
        /// by the category search box.
        /// </summary>
        public void RefreshCategItemsView()
        {
            categitemsList = categitemsVM.GetCategItems();
            CategItemsListView.ItemsSource = categitemsList;
        }

        /// <summary>
        /// Filters categories by a case-insensitive substring match in the current culture. It
        /// always starts from the full categitemsList, so deleting characters widens the result
        /// again. An empty query matches every category because IndexOf of an empty string returns
        /// 0.
        /// </summary>
        private void CitSearchBox_QueryChanged(SearchBox sender, SearchBoxQueryChangedEventArgs args)
        {
            if (args.QueryText != null)
            {
                CategItemsListView.ItemsSource = categitemsList.Where(c => c.CitDescription.IndexOf(args.QueryText, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
            }
        }

        /// <summary>
        /// Applies the same filter on submit, so the submitted result matches what typing already
        /// showed.
        /// </summary>
        private void CitSearchBox_QuerySubmitted(SearchBox sender, SearchBoxQuerySubmittedEventArgs args)
        {
            if (args.QueryText != null)
            {
                CategItemsListView.ItemsSource = categitemsList.Where(c => c.CitDescription.IndexOf(args.QueryText, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
            }
        }
        /// <summary>
        /// Resets both searches and leaves category mode. Clearing itemsListCtg makes later search
        /// resets fall back to itemsListAll, and the stored sort code is then applied to the full
        /// list.
        /// </summary>
        private void ShowAllCats_Click(object sender, RoutedEventArgs e)
        {
            SearchBox itmSearch = (SearchBox)FindName("ItemSearch");

            if (itmSearch.QueryText != "")
            {
                itmSearch.QueryText = "";
            }

            SearchBox citSearch = (SearchBox)FindName("CitSearch");

            if (citSearch.QueryText != "")
            {
                citSearch.QueryText = "";
            }

            // prevLen goes back to zero so the next submitted query isn't measured against the old
            // query's length.
            prevLen = 0;
            RefreshCategItemsView();

            if (itemsListCtg != null)
            {
                itemsListCtg = null;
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

            ItemsListView.ItemsSource = itemsList;
        }

    }
}
