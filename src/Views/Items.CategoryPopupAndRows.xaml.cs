/*
 * Filters and sorts the page's item list when a category is picked in a popup, and expands or
 * collapses the extra input fields of an item row when that row is clicked. Both popup handlers
 * first clear the ItemSearch and CitPopupSearch texts, set prevLen to 0, show ShowItemCategs and
 * close CategItemsPopup. They then rebuild itemsList from itemsListAll, sort it by the code in
 * App.sortItems, keep only items whose StpIteCat equals the chosen category's CitCode, and bind
 * the result to ItemsListView. The row handler finds the clicked row's Grid through its unitsA
 * box, stores it in the grid field, and switches that Grid between a compact and an expanded
 * layout.
 */
using System.Collections.Generic;
using System.Linq;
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

namespace WinPOS.Views
{
    public sealed partial class Items : Page
    {
        private void CategItemsPopupListView_ItemClick(object sender, ItemClickEventArgs e)				//fyllte itemlistview analoga me kathe kathgoria
        {
            // Work is done only while the popup is open. The handler closes the popup itself, so a
            // second popup event for the same choice finds IsOpen false and does nothing.
            if (CategItemsPopup.IsOpen)
            {
                // The casts assume elements named ItemSearch and CitPopupSearch exist and are
                // SearchBox controls; if either lookup fails, the QueryText access throws.
                SearchBox popupsearch = (SearchBox)FindName("ItemSearch");
                // Both search texts are emptied so the new category list is not shown under an old
                // query.
                if (popupsearch.QueryText != "")
                    popupsearch.QueryText = "";
                SearchBox CitPopupSearch = (SearchBox)FindName("CitPopupSearch");
                if (CitPopupSearch.QueryText != "")
                    CitPopupSearch.QueryText = "";
                // prevLen is set back to 0 together with the cleared search texts.
                prevLen = 0;
                ShowItemCategs.Visibility = Visibility.Visible;
                CategItemsPopup.IsOpen = false;
                // The clicked item must be an ACIT, or this cast throws.
                ACIT citpopup = (ACIT)e.ClickedItem;
                // Each choice starts again from the full list, so picking a second category does
                // not filter the first category's result. Every OrderBy and Where below ends in
                // ToList, which builds a new list, so itemsListAll itself is never reordered or
                // shortened here.
                itemsList = itemsListAll;
                // Codes 1 to 3 sort ascending by description, code and HistoryVisibility, and
                // codes 4 to 6 sort descending by the same keys. At most one branch matches, and
                // any other value keeps itemsListAll's order. For example, with "4", the
                // descriptions Bread, Apple, Milk become Milk, Bread, Apple. OrderBy is stable, so
                // items with equal keys keep their earlier order.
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
                // The filter runs after the sort, and Where keeps the order of its input, so the
                // category list stays sorted. For example, sorted items A(cat 3), B(cat 1), C(cat
                // 3) filtered for CitCode 3 give A, C. A category with no items gives an empty
                // list and an empty view.
                itemsList = itemsList.Where(c => c.StpIteCat == citpopup.CitCode).ToList();
                // Searches start again from this category list.
                itemsListCtg = itemsList;
                // The view gets a new list object, so the displayed rows are replaced as a whole.
                ItemsListView.ItemsSource = itemsList;
            }
        }

        /// <summary>
        /// Does the same as the click handler, but takes the category from SelectedItem rather than
        /// from the event arguments.
        /// </summary>
        private void CategItemsPopupListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CategItemsPopup.IsOpen)
            {
                SearchBox popupsearch = (SearchBox)FindName("ItemSearch");
                if (popupsearch.QueryText != "")
                    popupsearch.QueryText = "";
                SearchBox CitPopupSearch = (SearchBox)FindName("CitPopupSearch");
                if (CitPopupSearch.QueryText != "")
                    CitPopupSearch.QueryText = "";
                prevLen = 0;
                ShowItemCategs.Visibility = Visibility.Visible;
                CategItemsPopup.IsOpen = false;

                // SelectedItem is an object and is null when the selection has been cleared; the
                // cast to ACIT is left to the filter below.
                var citpopup = CategItemsPopupListView.SelectedItem;
                // With no selection, every item is shown, sorted by the same codes, and the method
                // returns before any category filter is applied.
                if (citpopup == null)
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
                // The cast to ACIT runs once for every item inside the lambda, and it throws if
                // the selected item is of another type.
                itemsList = itemsList.Where(c => c.StpIteCat == ((ACIT)citpopup).CitCode).ToList();
                // Searches start again from this category list.
                itemsListCtg = itemsList;
                ItemsListView.ItemsSource = itemsList;
            }
        }

        /// <summary>
        /// Toggles the clicked row between two layouts. It expands when finalprice is collapsed and
        /// both unit boxes are empty, and collapses when finalprice is visible and both are empty.
        /// If either unit box holds text, neither branch runs and the row stays as it is.
        /// </summary>
        private void ItemsListView_ItemClick(object sender, ItemClickEventArgs e)                       //visibile ta textblock me ta texboxes 
        {
            var brush = new SolidColorBrush(Colors.Transparent);
            // ContainerFromItem gives the ListViewItem that displays the clicked item; the cast
            // assumes the container is a ListViewItem.
            var container = ItemsListView.ContainerFromItem(e.ClickedItem);
            ListViewItem lview = (ListViewItem)container;
            List<ContentPresenter> contentPresenters = this.FindChildren<ContentPresenter>(lview);
            // Only the first ContentPresenter found is searched for the unitsA box.
            if (contentPresenters != null && contentPresenters.Count > 0)
            {
                TextBox unitsA = FindChild<TextBox>(contentPresenters[0], "unitsA");
                // The grid field now points at the clicked row's Grid. Every later lookup goes
                // through it, so the named boxes found belong to this row's template copy rather
                // than to another row.
                grid = (Grid)unitsA.Parent;
                TextBox unitsB = (TextBox)grid.FindName("unitsB");
                TextBox lineremark = (TextBox)grid.FindName("lineremark");
                TextBox qtyfA = (TextBox)grid.FindName("qtyfA");
                TextBox qtyfB = (TextBox)grid.FindName("qtyfB");
                TextBox discA = (TextBox)grid.FindName("discA");
                TextBox discB = (TextBox)grid.FindName("discB");
                TextBox totalprice = (TextBox)grid.FindName("totalprice");
                TextBox finalprice = (TextBox)grid.FindName("finalprice");
                if (finalprice.Visibility == Visibility.Collapsed && unitsA.Text == "" && unitsB.Text == "")
                {
                    // Row heights act as markers. A row of height 1 becomes 23 and a row of height
                    // 0 becomes 37, while rows of other heights are left alone. The collapse
                    // branch maps 23 back to 1 and 37 back to 0. The two checks cannot both fire
                    // on one row, because neither new height equals the other marker.
                    foreach (var item in grid.RowDefinitions)
                    {
                        if (item.Height.Value == 1)
                        {
                            item.Height = new GridLength(23);
                        }

                        if (item.Height.Value == 0)
                        {
                            item.Height = new GridLength(37);
                        }
                    }

                    TextBlock textBlock_qtyfA = (TextBlock)grid.FindName("textBlock_qtyfA");
                    TextBlock textBlock_qtyfB = (TextBlock)grid.FindName("textBlock_qtyfB");
                    TextBlock textBlock_discA = (TextBlock)grid.FindName("textBlock_discA");
                    TextBlock textBlock_discB = (TextBlock)grid.FindName("textBlock_discB");
                    TextBlock textBlock_totalprice = (TextBlock)grid.FindName("textBlock_totalprice");
                    TextBlock textBlock_finalprice = (TextBlock)grid.FindName("textBlock_finalprice");

                    // The remark box is shown on every expand.
                    if (lineremark.Visibility == Visibility.Collapsed)
                    {
                        lineremark.Visibility = Visibility.Visible;
                    }
                    // The quantity label and box for side A appear only when unitsA itself is
                    // visible; side B follows unitsB the same way.
                    if (unitsA.Visibility == Visibility.Visible)
                    {
                        if (textBlock_qtyfA.Visibility == Visibility.Collapsed)
                        {
                            textBlock_qtyfA.Visibility = Visibility.Visible;
                        }
                        if (qtyfA.Visibility == Visibility.Collapsed)
                        {
                            qtyfA.Visibility = Visibility.Visible;
                        }
                    }
                    if (unitsB.Visibility == Visibility.Visible)
                    {
                        if (textBlock_qtyfB.Visibility == Visibility.Collapsed)
                        {
                            textBlock_qtyfB.Visibility = Visibility.Visible;
                        }
                        if (qtyfB.Visibility == Visibility.Collapsed)
                        {
                            qtyfB.Visibility = Visibility.Visible;
                        }
                    }
                    // The discount and price fields are shown on every expand, whatever the unit
                    // boxes' visibility.
                    if (textBlock_discA.Visibility == Visibility.Collapsed)
                    {
                        textBlock_discA.Visibility = Visibility.Visible;
                    }
                    if (discA.Visibility == Visibility.Collapsed)
                    {
                        discA.Visibility = Visibility.Visible;
                    }
                    if (textBlock_discB.Visibility == Visibility.Collapsed)
                    {
                        textBlock_discB.Visibility = Visibility.Visible;
                    }
                    if (discB.Visibility == Visibility.Collapsed)
                    {
                        discB.Visibility = Visibility.Visible;
                    }
                    if (textBlock_totalprice.Visibility == Visibility.Collapsed)
                    {
                        textBlock_totalprice.Visibility = Visibility.Visible;
                    }
                    if (totalprice.Visibility == Visibility.Collapsed)
                    {
                        totalprice.Visibility = Visibility.Visible;
                    }
                    if (textBlock_finalprice.Visibility == Visibility.Collapsed)
                    {
                        textBlock_finalprice.Visibility = Visibility.Visible;
                    }
                    if (finalprice.Visibility == Visibility.Collapsed)
                    {
                        finalprice.Visibility = Visibility.Visible;
                        return;
                    }
                }
                else
                {
                    // This branch is reached only when the expand test failed; it still needs both
                    // unit boxes empty, so a row with typed units is never collapsed.
                    if (finalprice.Visibility == Visibility.Visible && unitsA.Text == "" && unitsB.Text == "")
                    {
                        foreach (var item in grid.RowDefinitions)
                        {
                            if (item.Height.Value == 23)
                            {
                                item.Height = new GridLength(1);
                            }
                            if (item.Height.Value == 37)
                            {
                                item.Height = new GridLength(0);
                            }
                        }
                        // These lookups repeat the ones in the expand branch, because the
                        // variables there are scoped to that block.
                        TextBlock textBlock_qtyfA = (TextBlock)grid.FindName("textBlock_qtyfA");
                        TextBlock textBlock_qtyfB = (TextBlock)grid.FindName("textBlock_qtyfB");
                        TextBlock textBlock_discA = (TextBlock)grid.FindName("textBlock_discA");
                        TextBlock textBlock_discB = (TextBlock)grid.FindName("textBlock_discB");
                        TextBlock textBlock_totalprice = (TextBlock)grid.FindName("textBlock_totalprice");
                        TextBlock textBlock_finalprice = (TextBlock)grid.FindName("textBlock_finalprice");
                        // Collapsing hides the remark, both quantity pairs, both discount pairs
                        // and both price pairs, with no regard to unit visibility, so this branch
                        // leaves the row in the compact state whatever the expand branch showed.
                        if (lineremark.Visibility == Visibility.Visible)
                        {
                            lineremark.Visibility = Visibility.Collapsed;
                        }
                        if (textBlock_qtyfA.Visibility == Visibility.Visible)
                        {
                            textBlock_qtyfA.Visibility = Visibility.Collapsed;
                        }
                        if (qtyfA.Visibility == Visibility.Visible)
                        {
                            qtyfA.Visibility = Visibility.Collapsed;
                        }
                        if (textBlock_qtyfB.Visibility == Visibility.Visible)
                        {
                            textBlock_qtyfB.Visibility = Visibility.Collapsed;
                        }
                        if (qtyfB.Visibility == Visibility.Visible)
                        {
                            qtyfB.Visibility = Visibility.Collapsed;
                        }
                        if (textBlock_discA.Visibility == Visibility.Visible)
                        {
                            textBlock_discA.Visibility = Visibility.Collapsed;
                        }
                        if (discA.Visibility == Visibility.Visible)
                        {
                            discA.Visibility = Visibility.Collapsed;
                        }
                        if (textBlock_discB.Visibility == Visibility.Visible)
                        {
                            textBlock_discB.Visibility = Visibility.Collapsed;
                        }
                        if (discB.Visibility == Visibility.Visible)
                        {
                            discB.Visibility = Visibility.Collapsed;
                        }
                        if (textBlock_totalprice.Visibility == Visibility.Visible)
                        {
                            textBlock_totalprice.Visibility = Visibility.Collapsed;
                        }
                        if (totalprice.Visibility == Visibility.Visible)
                        {
                            totalprice.Visibility = Visibility.Collapsed;
                        }
                        if (textBlock_finalprice.Visibility == Visibility.Visible)
                        {
                            textBlock_finalprice.Visibility = Visibility.Collapsed;
                        }
                        if (finalprice.Visibility == Visibility.Visible)
                        {
                            // Collapsing finalprice last means the next click on this row meets
                            // the expand test again, provided the unit boxes are still empty.
                            finalprice.Visibility = Visibility.Collapsed;
                        }
                    }
                }
            }
        }
    }
}
