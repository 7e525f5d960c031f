/*
 * Switches the item list between all items and a single category, and manages the category panel
 * in landscape and a category popup in portrait. Every handler that changes the item list rebuilds
 * itemsList from itemsListAll, orders it by the code in App.sortItems, optionally keeps one
 * category's items, and binds the result to ItemsListView. Category changes also clear both search
 * boxes and reset prevLen. The field cit holds the category last selected in CategItemsListView,
 * and itemsListCtg holds the list that selection produced; ShowItemCategs_Click reads cit and
 * itemsList to decide what to show when the panel reopens.
 */
using System;
using System.Linq;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Controls;
using WinPOS.Models;
using Windows.UI.ViewManagement;
using Windows.Graphics.Display;
using WinPOS.ViewModels;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Media.Imaging;

namespace WinPOS.Views
{
    public sealed partial class CustomerItems : Page
    {

        /// <summary>
        /// Leaves category browsing: clears both searches, shows the full item list in the current
        /// sort order, brings back the ShowItemCategs button and, in landscape, hides the category
        /// panel and its splitter.
        /// </summary>
        private void CategItemsExitClicked(object sender, RoutedEventArgs e)
        {
            // FindName returns null when no element has that name, so the cast and the QueryText
            // read assume both search boxes exist on the page.
            SearchBox searchItem = (SearchBox)FindName("ItemSearch");
            if (searchItem.QueryText != "")
            {
                searchItem.QueryText = "";
            }

            SearchBox searchCit = (SearchBox)FindName("CitSearch");

            if (searchCit.QueryText != "")
            {
                searchCit.QueryText = "";
            }
            // prevLen is reset together with the two queries, so every handler that changes the
            // category starts the next search from an empty query.
            prevLen = 0;

            RefreshCategItemsView();

            // Clearing itemsListCtg drops the list stored by the last category selection, so no
            // category filter is remembered after leaving.
            if (itemsListCtg != null)
            {
                itemsListCtg = null;
            }

            // This copies the reference, not the list. If App.sortItems matches none of "1" to
            // "6", itemsList stays the very same list object as itemsListAll, in its original
            // order.
            itemsList = itemsListAll;

            // Sort codes: 1, 2 and 3 order ascending by description, code and HistoryVisibility,
            // while 4, 5 and 6 order the same keys descending. For example, codes B, A, C come out
            // as A, B, C under "2" and as C, B, A under "5". OrderBy with ToList builds a new list
            // each time.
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

            // ToString on the orientation enum gives its member name, which is compared below with
            // "Landscape" and "Portrait".
            string appState = ApplicationView.GetForCurrentView().Orientation.ToString();

            ShowItemCategs.Visibility = Visibility.Visible;
            
            // In portrait the panel and splitter are left as they are; there the categories are
            // shown in CategItemsPopup instead.
            if (appState == "Landscape")
            { 
                    CategItemsPanel.Visibility = Visibility.Collapsed;
                    SplitterPanel.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Shows only the clicked category's items in the current sort order. Unlike
        /// SelectionChanged, it does not store the category in cit or the result in itemsListCtg.
        /// </summary>
        private void CategItemsListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            SearchBox searchItem = (SearchBox)FindName("ItemSearch");

            if (searchItem.QueryText != "")
            {
                searchItem.QueryText = "";
            }

            SearchBox searchCit = (SearchBox)FindName("CitSearch");

            if (searchCit.QueryText != "")
            {
                searchCit.QueryText = "";
            }
            prevLen = 0;


            // This local cit hides the field of the same name, so the field keeps whatever
            // SelectionChanged last stored.
            Object cit = e.ClickedItem;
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

            // Filtering after sorting is enough, because Where keeps the order of its source. An
            // item stays when its StpIteCat equals the category's CitCode. The cast throws
            // InvalidCastException if the clicked item is not an ACIT.
            itemsList = itemsList.Where(c => c.StpIteCat == ((ACIT)cit).CitCode).ToList();

            ItemsListView.ItemsSource = itemsList;
        }
        

        /// <summary>
        /// Runs when the category list's selection changes. It stores the selected category in the
        /// cit field and shows either all items, when nothing is selected, or that category's
        /// items, both in the current sort order.
        /// </summary>
        private void CategItemsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            SearchBox searchItem = (SearchBox)FindName("ItemSearch");
            if (searchItem.QueryText != "")
            {
                searchItem.QueryText = "";
            }

            SearchBox searchCit = (SearchBox)FindName("CitSearch");
            if (searchCit.QueryText != "")
            {
                searchCit.QueryText = "";
            }
            prevLen = 0;

            // The field cit is read later by ShowItemCategs_Click to decide whether a category
            // filter is still in effect.
            cit = CategItemsListView.SelectedItem;

            // SelectedItem is null when the selection is cleared; the full sorted list is shown
            // then, and the method returns early.
            if (cit == null)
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

                // Even with no category selected, itemsListCtg is set, here to the full sorted
                // list.
                itemsListCtg = itemsList;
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
            // Sorted first and filtered second, so the category's items keep the chosen order; the
            // cast fails unless the selected item is an ACIT.
            itemsList = itemsList.Where(c => c.StpIteCat == ((ACIT)cit).CitCode).ToList();


            itemsListCtg = itemsList;
            ItemsListView.ItemsSource = itemsList;

        }

        /// <summary>
        /// Reopens category browsing by hiding the ShowItemCategs button and forgetting
        /// itemsListCtg. In landscape it shows the panel and splitter and re-sorts the item list;
        /// in portrait it opens the popup and leaves the item list unchanged.
        /// </summary>
        private void ShowItemCategs_Click(object sender, RoutedEventArgs e)
        {
            string appState = ApplicationView.GetForCurrentView().Orientation.ToString();

            ShowItemCategs.Visibility = Visibility.Collapsed;

            if (itemsListCtg != null)
            {
                itemsListCtg = null;
            }

            if (appState == "Landscape")
            {
                CategItemsPanel.Visibility = Visibility.Visible;
                SplitterPanel.Visibility = Visibility.Visible;

                // With no category remembered in cit, the whole list is shown, sorted.
                if (cit == null)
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
                }
                else
                {
                    // With a category remembered, itemsList may still be that category's filtered
                    // list, so sorting it again keeps the filter and applies the current sort
                    // code.
                    if (itemsList != null)
                    {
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
                    else
                    {
                        // If itemsList is null, the code falls back to all items, sorted, even
                        // though a category is remembered in cit.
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

            // The IsOpen check only opens the popup when it is closed.
            if ((appState == "Portrait") && !CategItemsPopup.IsOpen)
            {
                    CategItemsPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Fills the popup's category list once the popup is loaded.
        /// </summary>
        private void OnCategItemsPopupLoaded(object sender, RoutedEventArgs e)
        {
            RefreshCategItemsPopupView();
        }

        /// <summary>
        /// The category list is fetched from categitemsVM and kept in categitemspopupList, which
        /// the search handlers below filter.
        /// </summary>
        public void RefreshCategItemsPopupView()
        {            
                categitemspopupList = categitemsVM.GetCategItems();
                CategItemsPopupListView.ItemsSource = categitemspopupList;
        }

        /// <summary>
        /// Each keystroke filters the full categitemspopupList again rather than the last result,
        /// so deleting characters widens the list. The match is a case-insensitive prefix test, so
        /// "dr" keeps "Drinks" but not "Soft drinks". An empty query matches every category.
        /// </summary>
        private void CitPopupSearchBox_QueryChanged(SearchBox sender, SearchBoxQueryChangedEventArgs args)
        {
                if (args.QueryText != null)
                {
                    // The popup's category list is filtered into the popup's own list.
                    CategItemsPopupListView.ItemsSource = categitemspopupList.Where(c => c.CitDescription.ToUpper().StartsWith(args.QueryText.ToUpper())).ToList();
                }
        }
        /// <summary>
        /// Submitting applies the same prefix filter as a query change, so pressing enter gives the
        /// same list the last keystroke showed.
        /// </summary>
        private void CitPopupSearchBox_QuerySubmitted(SearchBox sender, SearchBoxQuerySubmittedEventArgs args)
        {
           
                if (args.QueryText != null)
                {
                    CategItemsPopupListView.ItemsSource = categitemspopupList.Where(c => c.CitDescription.ToUpper().StartsWith(args.QueryText.ToUpper())).ToList();
                }
        }
    }
}
