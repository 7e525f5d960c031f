/*
 * Filters and re-sorts the page's item grid by category. Picking a category in the side list
 * clears the item and category search boxes and resets prevLen. It then sorts the full list
 * itemsListAll by the App.sortItems code, keeps only items whose StpIteCat equals the category's
 * CitCode, and binds the result to ItemsListView. The show-categories button opens either a side
 * panel (landscape) or a popup (portrait). The popup loads its own category list from categitemsVM
 * and filters it by search text. The handlers share the page fields itemsList, itemsListAll,
 * itemsListCtg, cit and prevLen.
 */
using System;
using System.Linq;
using Windows.UI;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.Graphics.Display;
using Windows.ApplicationModel.DataTransfer;
using Windows.UI.Core;
using Windows.Networking.Connectivity;
using Windows.Storage;
using Windows.Storage.Streams;
using WinPOS.Models;
using WinPOS.ViewModels;
using Windows.Networking.Sockets;



namespace WinPOS.Views
{
    public sealed partial class Items : Page
    {

        /*--------------------------------------------------*/
        /*----------------CATEGORY ITEMS JOB----------------------------*/
        /*--------------------------------------------------*/

        private void CategItemsListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Both search boxes are emptied first so the grid reflects only the chosen category
            // rather than a text-filtered subset; the box is looked up by its XAML name and cast
            // to SearchBox.
            SearchBox ItemSearchBox = (SearchBox)this.FindName("ItemSearch");
            if (ItemSearchBox.QueryText != "")
            {
                ItemSearchBox.QueryText = "";
            }

            SearchBox CitSearchBox = (SearchBox)this.FindName("CitSearch");
            if (CitSearchBox.QueryText != "")
            {
                CitSearchBox.QueryText = "";
            }

            // prevLen is reset together with the search boxes it accompanies, since their text has
            // just been emptied.
            prevLen = 0;

 
            // This local cit shadows the page field of the same name, so a click leaves the field
            // untouched; only SelectionChanged updates it.
            var cit = e.ClickedItem;



            // Sorting always starts again from the full list. Codes "1" to "3" sort ascending by
            // description, item code and HistoryVisibility; "4" to "6" sort descending by the same
            // keys. The ifs test distinct values, so at most one applies, and any other code keeps
            // itemsListAll's order.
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

            // Filtering runs after sorting, and Where keeps the sorted order. Example: with code
            // "2" and a category whose CitCode is X, the grid shows only X's items by ascending
            // item code. The cast throws if the clicked item is not an ACIT.
            itemsList = itemsList.Where(c => c.StpIteCat == ((ACIT)cit).CitCode).ToList();

            ItemsListView.ItemsSource = itemsList;
        }

        /// <summary>
        /// Unlike ItemClick, this handler stores the selection in the page field cit, which
        /// ShowItemCategs_Click later reads to decide whether a category filter is active.
        /// </summary>
        private void CategItemsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SearchBox ItemSearchBox = (SearchBox)this.FindName("ItemSearch");
            if (ItemSearchBox.QueryText != "")
            {
                ItemSearchBox.QueryText = "";
            }

            SearchBox CitSearchBox = (SearchBox)this.FindName("CitSearch");
            if (CitSearchBox.QueryText != "")
            {
                CitSearchBox.QueryText = "";
            }

            prevLen = 0;



            // A null selection means no category is selected, so the full sorted list is shown and
            // the handler returns early, skipping the filter below.
            cit = CategItemsListView.SelectedItem;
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

                // itemsListCtg records the list shown for the current category choice; here that
                // is the whole sorted list.
                itemsListCtg = itemsList;

                ItemsListView.ItemsSource = itemsList;

                return;
            }

            // Same sort-then-filter sequence as ItemClick, but the filtered result is also kept in
            // itemsListCtg.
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



            itemsList = itemsList.Where(c => c.StpIteCat == ((ACIT)cit).CitCode).ToList();

            itemsListCtg = itemsList;


            ItemsListView.ItemsSource = itemsList;

        }

        /// <summary>
        /// Reopens category browsing. The button hides itself and itemsListCtg is cleared. The
        /// layout then depends on orientation: a docked panel in landscape, a popup in portrait.
        /// </summary>
        private void ShowItemCategs_Click(object sender, RoutedEventArgs e)
        {
            // The orientation enum is compared by its name; since it has only Landscape and
            // Portrait, exactly one of the two branches below runs.
            string sscreenOrientation = ApplicationView.GetForCurrentView().Orientation.ToString();

            ShowItemCategs.Visibility = Visibility.Collapsed;
            if (itemsListCtg != null) {
                itemsListCtg = null;
            }

            if (sscreenOrientation == "Landscape")
            {

                // In landscape the category panel and the splitter beside it become visible again.
                CategItemsPanel.Visibility = Visibility.Visible;
                SplitterPanel.Visibility = Visibility.Visible;

                

                // With no category stored in cit, the grid falls back to the full list under the
                // current sort code.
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
                else {
                    // When a category is stored and itemsList exists, the list already on screen
                    // is re-sorted in place, so any category filter stays applied; only the order
                    // follows App.sortItems.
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
                    } else {
                        // If itemsList is null despite a stored category, the full list is used
                        // instead, so the grid is never bound to null here.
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

            // In portrait the categories appear in a popup instead; it is opened only if not
            // already open, leaving the grid's contents unchanged.
            if (sscreenOrientation == "Portrait")
            {
                if (!CategItemsPopup.IsOpen)
                {
                    CategItemsPopup.IsOpen = true;
                }

            }
        }

        /// <summary>
        /// The popup's list is filled when the popup's content loads, not when the page loads.
        /// </summary>
        private void OnCategItemsPopupLoaded(object sender, RoutedEventArgs e)
        {
            RefreshCategItemsPopupView();
        }

        /// <summary>
        /// Replaces categitemspopupList with a fresh list from the view model; both popup search
        /// handlers filter this list, so it must be loaded before they run.
        /// </summary>
        public void RefreshCategItemsPopupView()
        {
            categitemspopupList = categitemsVM.GetCategItems();
            CategItemsPopupListView.ItemsSource = categitemspopupList;
        }

        /// <summary>
        /// Matches categories whose description contains the query, ignoring case under the current
        /// culture. An empty query matches every category, because IndexOf of an empty string
        /// returns 0. A null query leaves the displayed list as it is.
        /// </summary>
        private void CitPopupSearchBox_QueryChanged(SearchBox sender, SearchBoxQueryChangedEventArgs args)
        {
            if (args.QueryText != null)
            {
                CategItemsPopupListView.ItemsSource = categitemspopupList.Where(c => c.CitDescription.IndexOf(args.QueryText, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
            }
        }

        /// <summary>
        /// Submitting applies the same substring filter as typing, so pressing enter shows the same
        /// result as the last keystroke.
        /// </summary>
        private void CitPopupSearchBox_QuerySubmitted(SearchBox sender, SearchBoxQuerySubmittedEventArgs args)
        {
            if (args.QueryText != null)
            {
                CategItemsPopupListView.ItemsSource = categitemspopupList.Where(c => c.CitDescription.IndexOf(args.QueryText, StringComparison.CurrentCultureIgnoreCase) >= 0).ToList();
            }
        }


        /// <summary>
        /// Clears any category filter from the portrait popup. It empties the item search and the
        /// popup's own search box, resets prevLen, shows the button, closes the popup and binds the
        /// full sorted list. The cit and itemsListCtg fields are left as they were.
        /// </summary>
        private void ShowAllCatsP_Click(object sender, RoutedEventArgs e)
        {
            SearchBox ItemSearchBox = (SearchBox)this.FindName("ItemSearch");
            if (ItemSearchBox.QueryText != "")
            {
                ItemSearchBox.QueryText = "";
            }

            SearchBox CitSearchBox = (SearchBox)this.FindName("CitPopupSearch");
            if (CitSearchBox.QueryText != "")
            {
                CitSearchBox.QueryText = "";
            }

            prevLen = 0;

            ShowItemCategs.Visibility = Visibility.Visible;

            CategItemsPopup.IsOpen = false;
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
        /// Closes the popup without changing the grid, so any category filter already applied stays
        /// visible; the show-categories button is restored in every orientation, but the popup is
        /// closed only in portrait.
        /// </summary>
        private void CategItemsExitPClicked(object sender, RoutedEventArgs e)
        {
            string sscreenOrientation = ApplicationView.GetForCurrentView().Orientation.ToString();

            ShowItemCategs.Visibility = Visibility.Visible;

            if (sscreenOrientation == "Portrait")
            {
                if (CategItemsPopup.IsOpen)
                {
                    CategItemsPopup.IsOpen = false;
                }

            }
        }





    }

}
