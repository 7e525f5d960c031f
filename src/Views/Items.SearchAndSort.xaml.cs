/*
 * Implements the search, sort and category-filter handlers of the Items page, all working on the
 * shared lists itemsList (what ItemsListView shows), itemsListCtg (the selected category's items,
 * or null) and itemsListAll (every item). The chosen sort is kept in App.sortItems as a code from
 * "1" to "6": "1" to "3" sort ascending by description, code or HistoryVisibility, and "4" to "6"
 * sort descending by the same keys. Each reset handler rebuilds itemsList from its source list,
 * reapplies that stored sort, and then rebinds ItemsListView. A press-and-hold gesture temporarily
 * swaps the per-row unit fields for stock balances and restores them on release. The category list
 * has its own text filter.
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
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Core;
using Windows.UI.Input;
using Windows.UI.Text;
using Windows.UI.ViewManagement;
using WinPOS.Models;


namespace WinPOS.Views
{
    public sealed partial class Items : Page
    {
        /// <summary>
        /// Clearing the search by double tap does not undo a filter step by step. It rebuilds the
        /// view from the category list when a category is selected, or from the full list
        /// otherwise, and then applies the stored sort again.
        /// </summary>
        private void ItemSearch_DoubleTapped(object sender, Windows.UI.Xaml.Input.DoubleTappedRoutedEventArgs e)
        {
            var itmSearch = (SearchBox)this.FindName("ItemSearch");
            if (itmSearch.QueryText != "")
            {
                itmSearch.QueryText = "";
            }
            // prevLen is reset together with the query text, so it matches the now-empty search,
            // and the whole category or full list is shown again.
            prevLen = 0;
            // A non-null itemsListCtg means a category is currently selected, so the reset stays
            // inside that category rather than showing every item.
            itemsList = itemsListCtg != null ? itemsListCtg : itemsListAll;
            // At most one of these branches runs, because App.sortItems holds a single code. For
            // example, "5" sorts by StpIteCode descending. Any other value, including null, leaves
            // the source list in its stored order.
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
            // Each ToList creates a new list instance, so ItemsSource must be assigned again for
            // the ListView to show the new order.
            ItemsListView.ItemsSource = itemsList;
        }

        /// <summary>
        /// Does the same reset as a double tap on the search box, then sends keyboard focus back to
        /// the box so the user can type a new query straight away.
        /// </summary>
        private void ClearSearchBox_Click(object sender, RoutedEventArgs e)
        {
            var itmSearch = (SearchBox)this.FindName("ItemSearch");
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
        /// Closes the remarks popup before opening the sort popup, so the two never show at once.
        /// </summary>
        private void SortItemList_Click(object sender, RoutedEventArgs e)
        {
            if (OrdRemarksPopup.IsOpen)
            {
                OrdRemarksPopup.IsOpen = false;
            }
            if (!ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = true;
            }
        }
        /// <summary>
        /// Picking an entry in the sort list only closes the popup. The ordering itself is applied
        /// by the Asc and Desc button handlers.
        /// </summary>
        private void ItemsSortListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }
        }
        /// <summary>
        /// Binds the sort popup's list to sortingItems when the popup loads.
        /// </summary>
        private void OnItemsSortPopupLoaded(object sender, RoutedEventArgs e)
        {
            ItemsSortListView.ItemsSource = sortingItems;
        }

        /// <summary>
        /// Roughly centres the popup on the window each time it opens. For a 1366x768 window:
        /// VerticalOffset = 150 + (768 - 600) / 2 = 234, and HorizontalOffset = (1366 - 480) / 2 -
        /// 90 = 353.
        /// </summary>
        private void ItemsSortPopup_Opened(object sender, object e)
        {
            ItemsSortPopup.VerticalOffset = 150 + (Window.Current.Bounds.Height - 600) / 2;
            ItemsSortPopup.HorizontalOffset = (Window.Current.Bounds.Width - 480) / 2 - 90;
        }

        /// <summary>
        /// Sorts the list currently shown rather than a source list, so an active search or
        /// category filter is kept. The button's Tag picks the key: "1" description, "2" code, "3"
        /// HistoryVisibility. The matching ascending code is stored so that later resets apply the
        /// same order.
        /// </summary>
        private void ItemsSortAscClicked(object sender, RoutedEventArgs e)
        {
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }
            var btn = (Button)sender;
            string tag = btn.Tag.ToString();
            // A tag outside "1" to "3" leaves both the order and App.sortItems unchanged, though
            // ItemsSource is still rebound below.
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
        /// Uses the same Tag values as the ascending handler but stores the descending codes. For
        /// example, Tag "2" sorts by code in descending order and stores "5".
        /// </summary>
        private void ItemsSortDescClicked(object sender, RoutedEventArgs e)
        {
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }
            var btn = (Button)sender;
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
        /// Closes the sort popup without changing the list or the stored sort.
        /// </summary>
        private void ItemsSortExitClicked(object sender, RoutedEventArgs e)
        {
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// While a hold is in its Started state, every row's unitsA and unitsB boxes show the
        /// item's StpYpoloipoA and StpYpoloipoB values in bold. Any other holding state puts back
        /// the entered UnitsA and UnitsB values in normal blue text.
        /// </summary>
        private void ShowBalances_Holding(object sender, HoldingRoutedEventArgs e)
        {
            ListViewItem listViewItem;
            if (e.HoldingState == Windows.UI.Input.HoldingState.Started)
            {
                // holding stays true from the start of the gesture until the restore branch below
                // sets it back to false.
                holding = true;
                if (ItemsSortPopup.IsOpen)
                {
                    ItemsSortPopup.IsOpen = false;
                }
                foreach (Object obj in ItemsListView.Items)
                {
                    // Rows whose containers have not been created give a null container.
                    // FindChildren then returns null, and the list check below skips that row.
                    listViewItem = (ListViewItem)ItemsListView.ContainerFromItem(obj);

                                List<ContentPresenter> list = this.FindChildren<ContentPresenter>(listViewItem);

                                if (list != null && list.Count > 0)
                                {
                                    var tva = FindChild<TextBox>(list[0], "unitsA");
                                    grid = (Grid)tva.Parent;
                                    // The unitsA box's Tag carries the item code, which links the
                                    // visual row back to its entry in itemsList.
                                    string iteCode = tva.Tag.ToString();
                                    var item = itemsList.First(p => p.StpIteCode == iteCode);


                                    if (grid != null && item != null)
                                    {
                                        tva.Text = item.StpYpoloipoA.ToString();
                                        // Only a positive balance is shown in green. A zero or
                                        // negative balance is shown in red.
                                        if (item.StpYpoloipoA > 0)
                                        {
                                            tva.Foreground = new SolidColorBrush(Colors.Green);
                                        }
                                        else
                                        {
                                            tva.Foreground = new SolidColorBrush(Colors.Red);
                                        }
                                        tva.FontWeight = FontWeights.Bold;
                                        var tvb = (TextBox)grid.FindName("unitsB");
                                        tvb.Text = item.StpYpoloipoB.ToString();
                                        if (item.StpYpoloipoB > 0)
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
                // Reached for every holding state other than Started, so the entered units come
                // back when the press ends.
                foreach (Object obj in ItemsListView.Items)
                {
                    listViewItem = (ListViewItem)ItemsListView.ContainerFromItem(obj);

                                List<ContentPresenter> list = this.FindChildren<ContentPresenter>(listViewItem);

                                if (list != null && list.Count > 0)
                                {
                                    var tva = FindChild<TextBox>(list[0], "unitsA");
                                    grid = (Grid)tva.Parent;
                                    string iteCode = tva.Tag.ToString();
                                    var item = itemsList.First(p => p.StpIteCode == iteCode);              

                                    if (grid != null && item != null)
                                    {
                                        // A unit count of zero is shown as an empty box rather
                                        // than "0", in the same way as the normal row display.
                                        if (item.UnitsA == 0)
                                        {
                                            tva.Text = "";
                                        }
                                        else
                                        {
                                            tva.Text = item.UnitsA.ToString();
                                        }
                                        tva.Foreground = new SolidColorBrush(Colors.Blue);
                                        tva.FontWeight = FontWeights.Normal;
                                        var tvb = (TextBox)grid.FindName("unitsB");
                                        if (item.UnitsB == 0)
                                        {
                                            tvb.Text = "";
                                        }
                                        else
                                        {
                                            tvb.Text = item.UnitsB.ToString();
                                        }
                                        tvb.Foreground = new SolidColorBrush(Colors.Blue);
                                        tvb.FontWeight = FontWeights.Normal;
                                    }
                                }
                }
                holding = false;
            }
        }

        /// <summary>
        /// Walks the visual tree below parent depth first and collects the elements of type
        /// childItem in tree order. It does not look inside an element that already matches, so
        /// matches nested in a match are not returned. It returns null only for a null parent, and
        /// an empty list when nothing matches.
        /// </summary>
        private List<childItem> FindChildren<childItem>(DependencyObject parent)
        where childItem : DependencyObject {
            if (parent == null)
                return null;
            List<childItem> foundChildren = new List<childItem>();

            var children = Windows.UI.Xaml.Media.VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < children; i++)
            {
                var child = Windows.UI.Xaml.Media.VisualTreeHelper.GetChild(parent, i);

                if ((child != null) && (child is childItem))
                {

                    foundChildren.Add((childItem)child);
                }
                else
                {
                    // A null from the recursion can only come from a null child, and it is
                    // skipped.
                    var childOfChildren = FindChildren<childItem>(child);

                    if (childOfChildren != null)
                        foundChildren.AddRange(childOfChildren);
                }
            }
            return foundChildren;
        }
        /// <summary>
        /// Reloads the category list from categitemsVM and rebinds it. This drops any text filter
        /// that was applied to CategItemsListView.
        /// </summary>
        public void RefreshCategItemsView()
        {
            categitemsList = categitemsVM.GetCategItems();
            CategItemsListView.ItemsSource = categitemsList;
        }
        /// <summary>
        /// Filters from the full categitemsList each time rather than from the shown results, so
        /// deleting characters widens the match again. Case is ignored by lowering both sides. For
        /// example, "dri" matches "Drinks". A null query leaves the current view as it is.
        /// </summary>
        private void CitSearchBox_QueryChanged(SearchBox sender, SearchBoxQueryChangedEventArgs args)
        {
            if (args.QueryText != null)
            {
                CategItemsListView.ItemsSource = categitemsList
                        .Where(itm => itm.CitDescription.ToLower().Contains(args.QueryText.ToLower())).ToList();
            }
        }
        /// <summary>
        /// Submitting runs the same case-insensitive filter as typing does, so pressing Enter gives
        /// the same result that is already shown.
        /// </summary>
        private void CitSearchBox_QuerySubmitted(SearchBox sender, SearchBoxQuerySubmittedEventArgs args)
        {

            if (args.QueryText != null)
            {
                CategItemsListView.ItemsSource = categitemsList
                       .Where(itm => itm.CitDescription.ToLower().Contains(args.QueryText.ToLower())).ToList();
            }
        }
        /// <summary>
        /// Clears both search boxes, reloads the category list and drops the selected category. It
        /// then rebuilds the item view from the full list with the stored sort applied.
        /// </summary>
        private void ShowAllCats_Click(object sender, RoutedEventArgs e)
        {
            var itmSearch = (SearchBox)this.FindName("ItemSearch");
            if (itmSearch.QueryText != "")
            {
                itmSearch.QueryText = "";
            }
            var citSearch = (SearchBox)this.FindName("CitSearch");
            if (citSearch.QueryText != "")
            {
                citSearch.QueryText = "";
            }
            prevLen = 0;
            RefreshCategItemsView();
            if (itemsListCtg != null)
            {
                // Setting itemsListCtg to null means later search resets fall back to the full
                // list instead of the old category.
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

        /// <summary>
        /// Does the same full reset as ShowAllCats_Click and also makes the ShowItemCategs control
        /// visible again.
        /// </summary>
        private void CategItemsExitClicked(object sender, RoutedEventArgs e)
        {
            var itmSearch = (SearchBox)this.FindName("ItemSearch");
            if (itmSearch.QueryText != "")
            {
                itmSearch.QueryText = "";
            }
            var citSearch = (SearchBox)this.FindName("CitSearch");
            if (citSearch.QueryText != "")
            {
                citSearch.QueryText = "";
            }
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
            // The orientation enum is compared through its name. In portrait, the category and
            // splitter panels keep their current visibility, and only in landscape are both
            // collapsed.
            string orient = ApplicationView.GetForCurrentView().Orientation.ToString();
            ShowItemCategs.Visibility = Windows.UI.Xaml.Visibility.Visible;
            if (orient == "Landscape")
            {
                CategItemsPanel.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                SplitterPanel.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            }
        }
    }
}
