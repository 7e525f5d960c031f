/*
 * Shows and edits the lines (ATLIX) of one collection (ATHRX). The collection's integer id arrives
 * as the navigation parameter, and the page shows its lines with a count and a TliAjia total that
 * are recomputed from the in-memory list after every change. View models are taken from object
 * pools on arrival and passed back with PutObject on departure, and every data read and write goes
 * through them. Five popups (ColItemsSortPopup, ColRemarksPopup, ParastPopup, AddCheckPopup,
 * AddCashPopup) share the page, and most handlers close the others before opening their own.
 * col_mode and MyTliAutoNumber carry the add-or-edit choice from the button that opens the cheque
 * or cash popup to the exit button that saves it. Leaving for the customer page goes through
 * CustCard_Click, which saves the list's scroll offset in App.scrollOffset and does the cleanup
 * itself, setting cartflag so OnNavigatedFrom skips it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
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
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Controls.Maps;
using Windows.Globalization.DateTimeFormatting;
using Windows.UI.Xaml.Media.Animation;
using System.Text.RegularExpressions;
using Windows.Graphics.Printing;

namespace WinPOS.Views
{
    public sealed partial class CollectionItems : Page
    {
        /// <summary>
        /// Each pool hands out a view model in OnNavigatedTo, and the matching field below holds it
        /// until OnNavigatedFrom or CustCard_Click passes it back with PutObject, so those fields
        /// are only meant to be used between those two points.
        /// </summary>
        ObjectPool<CustomersVM> cusOP = new ObjectPool<ViewModels.CustomersVM>(() => { return new CustomersVM(); });
        ObjectPool<CollectionsVM> colOP = new ObjectPool<ViewModels.CollectionsVM>(() => { return new CollectionsVM(); });
        ObjectPool<CollectionItemsVM> coliOP = new ObjectPool<ViewModels.CollectionItemsVM>(() => { return new CollectionItemsVM(); });
        ObjectPool<ParastatikaVM> paraOP = new ObjectPool<ViewModels.ParastatikaVM>(() => { return new ParastatikaVM(); });
        ObjectPool<ParametersVM> parOP = new ObjectPool<ParametersVM>(() => { return new ParametersVM(); });
        ObjectPool<SortingModel> sortOP = new ObjectPool<SortingModel>(() => { return new SortingModel(); });
        ObjectPool<BanksVM> bankOP = new ObjectPool<ViewModels.BanksVM>(() => { return new BanksVM(); });

        /// <summary>
        /// View models taken from the pools above; all data loading, saving and deleting on this
        /// page goes through one of them.
        /// </summary>
        private CustomersVM customersVM;
        private CollectionsVM collectionsVM;
        private CollectionItemsVM collectionitemsVM;
        private ParastatikaVM parastatikaVM;
        private ParametersVM parametersVM;
        private SortingModel sortingVM;
        private BanksVM banksVM;

        /// <summary>
        /// In-memory copy of the collection's lines, bound to ColItemsListView; sorting replaces it
        /// with a reordered copy, add and copy append to it and delete removes from it after the
        /// matching view model call, and count and total are always recomputed from it.
        /// </summary>
        List<ATLIX> collectionitemsList = null;
        /// <summary>
        /// Sort options loaded with the "coli" key and bound to the list inside ColItemsSortPopup.
        /// </summary>
        List<SortingModel> sortingCollectionItems = null;

        /// <summary>
        /// Scroll viewer inside ColItemsListView, used to save the vertical offset into
        /// App.scrollOffset before leaving for the customer page and to restore it in Page_Loaded.
        /// </summary>
        ScrollViewer scrollViewer;
        /// <summary>
        /// Customer of the current collection; it is fetched again before each add, copy or save,
        /// so the IsActive check uses the current record, and CustCard_Click reads its CusCode.
        /// </summary>
        private ACUS CustomerInfo;
        /// <summary>
        /// Parameters loaded from parametersVM on arrival and cleared on leaving.
        /// </summary>
        private APAR ParamInfo;
        /// <summary>
        /// Collection whose lines are shown; a null ThrCollectionNo is this page's test for a
        /// collection that may still be edited, and its document and remark fields are changed in
        /// place before it is passed to collectionitemsVM.
        /// </summary>
        private ATHRX MyCollection;

        /// <summary>
        /// Pointer position recorded when a manipulation starts.
        /// </summary>
        private Point initialPosition;
        /// <summary>
        /// Grid that holds the row buttons of the last row toggled in
        /// ColItemsListView_SelectionChanged; null when no Delete button was found in the row.
        /// </summary>
        private Grid grid;
        /// <summary>
        /// Set by CustCard_Click just before it navigates away, so OnNavigatedFrom does not repeat
        /// the cleanup that method has already done; reset to false on every arrival.
        /// </summary>
        private bool cartflag = false;
        private string cusCode;
        /// <summary>
        /// Mode of the cheque and cash popups: "add" after AddChecks_Click or AddCash_Click, "edit"
        /// after CollectionItemEdit_Click, "" otherwise; the exit handlers save only in "add" or
        /// "edit".
        /// </summary>
        private string col_mode;
        /// <summary>
        /// TliAutoNumber of the line being edited; 0 in add mode, and both edit branches refuse to
        /// save while it is 0.
        /// </summary>
        private int MyTliAutoNumber = 0;

        public CollectionItems()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only stores the start position; the completed handler below has an empty body.
        /// </summary>
        private void OnManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            initialPosition = e.Position;
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
        }

        void timer_Tick(object sender, object e)
        {
            // We need to be on the UI Thread to set the date textbox on Interval Ticked time
            curdate.Text = App.dateFormater.Format(DateTime.Now) + "   " + App.timeFormater.Format(DateTime.Now);
        }

        /// <summary>
        /// Resets mode and flag, takes a fresh set of view models, then loads in a fixed order:
        /// parameters and sort options, the collection named by the parameter, and last the view,
        /// because RefreshCollectionItemsView needs MyCollection and customersVM to be set.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            col_mode = "";

            cartflag = false;

            customersVM = cusOP.GetObject();
            collectionsVM = colOP.GetObject();
            collectionitemsVM = coliOP.GetObject();
            parastatikaVM = paraOP.GetObject();
            parametersVM = parOP.GetObject();
            sortingVM = sortOP.GetObject();
            banksVM = bankOP.GetObject();

            // Applies the visual state for the current orientation at once, then follows every
            // window resize until the handler is removed on leaving.
            var bounds = Window.Current.CoreWindow.Bounds;
            RefreshView(bounds.Width);
            Window.Current.SizeChanged += Current_SizeChanged;

            // Timer Start
            App.timer.Tick += timer_Tick;
            // App.timer is shared with other pages, so the tick handler is attached here and
            // detached on leaving; with a one-second interval, curdate is rewritten once a second.
            App.timer.Interval = TimeSpan.FromSeconds(1);
            App.timer.Start();

            // Collection Editting Event Code
            textBox_prs.AddHandler(Windows.UI.Xaml.UIElement.TappedEvent, new TappedEventHandler(textBox_prs_Tapped), true);

            // The tap handler added above is registered with handledEventsToo set to true, so
            // textBox_prs_Tapped still runs for taps that the TextBox marks as handled itself.
            ParamInfo = parametersVM.GetParameters();
            sortingCollectionItems = sortingVM.getSorting("coli");

            // "as string" yields null when the parameter is not a string, and Convert.ToInt32 of a
            // null string returns 0, so the collection id asked for is then 0.
            var parameter = e.Parameter as string;
            MyCollection = collectionsVM.GetCollection(Convert.ToInt32(parameter));

            RefreshCollectionItemsView();

            var formatter = new DateTimeFormatter("shortdate");

            // Slides the page content in from the left: the X of the transform named translate
            // goes from -1000 to 0 over 0.2 seconds.
            Storyboard Story = new Storyboard();
            DoubleAnimation opacAniml = new DoubleAnimation();
            opacAniml.From = -1000;
            opacAniml.To = 0;
            opacAniml.Duration = TimeSpan.FromSeconds(0.2);
            //Adds it all to the storyboard and begins.
            Storyboard.SetTarget(opacAniml as Timeline, translate);
            Storyboard.SetTargetProperty(opacAniml as Timeline, "X");
            Story.Children.Add(opacAniml as Timeline);
            Story.Begin();
        }


        /// <summary>
        /// When returning from the customer page, scrolls the list back to the offset
        /// CustCard_Click stored; passing true as the last ChangeView argument turns off the scroll
        /// animation. GoBack_Click sets the offset to 0, so after leaving that way the next visit
        /// starts at the top.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            scrollViewer = ColItemsListView.GetFirstDescendantOfType<ScrollViewer>();
            if ((scrollViewer != null)&&(App.scrollOffset > 0))
            {
                scrollViewer.ChangeView(null, App.scrollOffset, null, true);
                scrollViewer.UpdateLayout();
            }
        }


        /// <summary>
        /// Releases what OnNavigatedTo took: the tap handler, the shared timer, the resize handler,
        /// the view models and the list bindings. It is skipped when cartflag is true, because
        /// CustCard_Click has already done all of this before navigating.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (cartflag == false)
            {
                // RemoveHandler matches delegates by target and method, so this new delegate
                // instance removes the one added on arrival.
                textBox_prs.RemoveHandler(Windows.UI.Xaml.UIElement.TappedEvent, new TappedEventHandler(textBox_prs_Tapped));

                // Timer Stop
                App.timer.Stop();
                // Detaching the tick handler stops the shared timer from writing to this page's
                // curdate once the page has been left.
                App.timer.Tick -= timer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;

                cusOP.PutObject(customersVM);
                colOP.PutObject(collectionsVM);
                coliOP.PutObject(collectionitemsVM);
                paraOP.PutObject(parastatikaVM);
                parOP.PutObject(parametersVM);
                sortOP.PutObject(sortingVM);
                bankOP.PutObject(banksVM);

                if (collectionitemsList != null)
                {
                    collectionitemsList.Clear();
                }
                if (sortingCollectionItems != null)
                {
                    sortingCollectionItems.Clear();
                }
                // Bindings are cleared before the lists are dropped, so the list views no longer
                // hold them.
                ColItemsListView.ItemsSource = null;
                ColItemsSortListView.ItemsSource = null;
                ParastListView.ItemsSource = null;
                collectionitemsList = null;
                sortingCollectionItems = null;
                CustomerInfo = null;
                ParamInfo = null;
                grid = null;
                col_mode = "";
                scrollViewer = null;
            }
        }

        private void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            double width = e.Size.Width;
            RefreshView(width);
        }

        /// <summary>
        /// Moves the page to the visual state named after the current orientation, as
        /// ApplicationViewOrientation.ToString() gives it (Landscape or Portrait). Any popup that
        /// was open is closed before the state change and reopened after it, so it comes back under
        /// the new layout and its Opened handler recomputes its centred offsets for the new window
        /// size.
        /// </summary>
        private void RefreshView(double width)
        {
            string state = ApplicationView.GetForCurrentView().Orientation.ToString();
            bool sortVisible = false;
            bool remarksVisible = false;
            bool parastVisible = false;
            bool addcheckVisible = false;
            bool addcashVisible = false;

            if (ColItemsSortPopup.IsOpen)
            {
                ColItemsSortPopup.IsOpen = false;
                sortVisible = true;
            }
            if (ColRemarksPopup.IsOpen)
            {
                ColRemarksPopup.IsOpen = false;
                remarksVisible = true;
            }
            if (ParastPopup.IsOpen)
            {
                ParastPopup.IsOpen = false;
                parastVisible = true;
            }
            if (AddCheckPopup.IsOpen)
            {
                AddCheckPopup.IsOpen = false;
                addcheckVisible = true;
            }
            if (AddCashPopup.IsOpen)
            {
                AddCashPopup.IsOpen = false;
                addcashVisible = true;
            }
            VisualStateManager.GoToState(this, state, false);
            if (sortVisible == true)
            {
                if (ColItemsSortPopup.IsOpen == false)
                {
                    ColItemsSortPopup.IsOpen = true;
                }
            }
            if (remarksVisible == true)
            {
                if (ColRemarksPopup.IsOpen == false)
                {
                    ColRemarksPopup.IsOpen = true;
                }
            }
            if (parastVisible == true)
            {
                if (ParastPopup.IsOpen == false)
                {
                    ParastPopup.IsOpen = true;
                }
            }
            if (addcheckVisible == true)
            {
                if (AddCheckPopup.IsOpen == false)
                {
                    AddCheckPopup.IsOpen = true;
                }
            }
            if (addcashVisible == true)
            {
                if (AddCashPopup.IsOpen == false)
                {
                    AddCashPopup.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Opens the sort popup after closing the other four.
        /// </summary>
        private void SortColItemList_Click(object sender, RoutedEventArgs e)
        {
            // Parastatitka Popup close
            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;
            }

            // Remarks Popup close
            if (ColRemarksPopup.IsOpen == true)
            {
                ColRemarksPopup.IsOpen = false;
            }

            if (AddCheckPopup.IsOpen == true)
            {
                AddCheckPopup.IsOpen = false;
            }
            if (AddCashPopup.IsOpen == true)
            {
                AddCashPopup.IsOpen = false;
            }

            // Sort Popup Open
            if (ColItemsSortPopup.IsOpen == false)
            {
                ColItemsSortPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Choosing an entry in the sort list only closes the popup; the ordering itself is done by
        /// the Asc and Desc button handlers.
        /// </summary>
        private void ColItemsSortListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Binds the sort options when the popup's content has loaded.
        /// </summary>
        private void OnCollectionItemsSortPopupLoaded(object sender, RoutedEventArgs e)
        {
            ColItemsSortListView.ItemsSource = sortingCollectionItems;
        }
        /// <summary>
        /// Centres a 550 by 700 popup: in a 1366 by 768 window the offsets are 34 vertically and
        /// 408 horizontally, and in a window shorter than 700 the vertical offset goes negative.
        /// </summary>
        private void CollectionItemsSortPopup_Opened(object sender, object e)
        {
            ColItemsSortPopup.VerticalOffset = (Window.Current.Bounds.Height - 700) / 2;
            ColItemsSortPopup.HorizontalOffset = (Window.Current.Bounds.Width - 550) / 2;
        }

        /// <summary>
        /// The button's Tag picks the key: "1" ThrAutonumber, "2" TliType, "3" TliAjia; any other
        /// Tag keeps the current order but still rebinds. OrderBy is stable, so lines with equal
        /// keys keep their relative order. The result replaces collectionitemsList, so later edits
        /// and totals use it, and the order lasts until RefreshCollectionItemsView reloads the
        /// list.
        /// </summary>
        private void ColItemsSortAscClicked(object sender, RoutedEventArgs e)
        {
            // Sort Close
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }
            var btn = (Button)sender;
            var action = btn.Tag.ToString();

            if (action == "1")
            {
                collectionitemsList = collectionitemsList.OrderBy(c => c.ThrAutonumber).ToList();
            }
            if (action == "2")
            {
                collectionitemsList = collectionitemsList.OrderBy(c => c.TliType).ToList();
            }
            if (action == "3")
            {
                collectionitemsList = collectionitemsList.OrderBy(c => c.TliAjia).ToList();
            }

            ColItemsListView.ItemsSource = collectionitemsList;
        }
        /// <summary>
        /// Uses the same Tag mapping as the ascending handler and sorts in descending order;
        /// OrderByDescending is also stable for equal keys.
        /// </summary>
        private void ColItemsSortDescClicked(object sender, RoutedEventArgs e)
        {
            // Sort Close
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }
            var btn = (Button)sender;
            var action = btn.Tag.ToString();

            if (action == "1")
            {
                collectionitemsList = collectionitemsList.OrderByDescending(c => c.ThrAutonumber).ToList();
            }
            if (action == "2")
            {
                collectionitemsList = collectionitemsList.OrderByDescending(c => c.TliType).ToList();
            }
            if (action == "3")
            {
                collectionitemsList = collectionitemsList.OrderByDescending(c => c.TliAjia).ToList();
            }

            ColItemsListView.ItemsSource = collectionitemsList;
        }
        private void ColItemsSortExitClicked(object sender, RoutedEventArgs e)
        {
            // Sort Popup Close
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes every popup, then toggles the action buttons of the tapped row. When the change
        /// only removed a selection, SelectedItem is null and the loop leaves the last entry of
        /// RemovedItems in selItem, so the row that lost the selection is toggled instead.
        /// </summary>
        private void ColItemsListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }

            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;
            }

            if (ColRemarksPopup.IsOpen == true)
            {
                ColRemarksPopup.IsOpen = false;
            }

            if (AddCheckPopup.IsOpen == true)
            {
                AddCheckPopup.IsOpen = false;
            }

            if (AddCashPopup.IsOpen == true)
            {
                AddCashPopup.IsOpen = false;
            }

            object selItem = ColItemsListView.SelectedItem;
            var startIndex = ColItemsListView.SelectedIndex;

            if (selItem == null)
            {
                foreach (var item in e.RemovedItems)
                {
                    selItem = item;
                }
            }

            // This local hides the MyTliAutoNumber field, so a selection change never alters the
            // line chosen for editing.
            int MyTliAutoNumber = 0;

            // Cleared first, so grid stays null when no Delete button is found in the row.
            grid = null;

            // get the container that holds the data item
            ListViewItem mylistviewitem = (ListViewItem)ColItemsListView.ContainerFromItem(selItem);

            // find the content presenter of the container
            List<ContentPresenter> cps = this.FindChildren<ContentPresenter>(mylistviewitem);

            // find a child button
            if (cps != null && cps.Count > 0)
            {
                // FindChildren does not search below an element that matches, so only buttons not
                // nested inside another button are found, and only under the row's first
                // ContentPresenter.
                List<Button> mybuttons = this.FindChildren<Button>(cps[0]);

                if (mybuttons != null && mybuttons.Count > 0)
                {
                    for (int i = 0; i < mybuttons.Count; i++)
                    {
                        Button btn = mybuttons[i];
                        // The Delete button is the anchor: its Tag holds the line's TliAutoNumber,
                        // and its parent Grid holds the Copy and Edit buttons that FindName
                        // locates.
                        if (btn.Name == "DeleteCollectionItem")
                        {
                            grid = (Grid)btn.Parent;
                            MyTliAutoNumber = Convert.ToInt32(btn.Tag.ToString());
                            // The Tag must match a line in collectionitemsList, because First
                            // throws InvalidOperationException when no element matches.
                            ATLIX tmpATLIX = collectionitemsList.First(p => p.TliAutoNumber == MyTliAutoNumber);

                            if (grid != null && tmpATLIX != null)
                            {
                                // Visibility ON Elements at the SelectionChanged grid
                                Button DeleteCollectionItem = (Button)grid.FindName("DeleteCollectionItem");
                                Button CopyCollectionItem = (Button)grid.FindName("CopyCollectionItem");
                                Button EditCollectionItem = (Button)grid.FindName("EditCollectionItem");


                                // Each toggle alternates two states: Delete shown with Copy and
                                // Edit hidden, or the reverse. When ThrCollectionNo is set neither
                                // branch runs, so rows of a closed collection keep the buttons
                                // they started with. The return ends the search after the first
                                // Delete button handled.
                                if ((DeleteCollectionItem.Visibility == Windows.UI.Xaml.Visibility.Visible) && (MyCollection.ThrCollectionNo == null))
                                {
                                    DeleteCollectionItem.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                                    CopyCollectionItem.Visibility = Windows.UI.Xaml.Visibility.Visible;
                                    EditCollectionItem.Visibility = Windows.UI.Xaml.Visibility.Visible;
                                    return;
                                }
                                else if ((DeleteCollectionItem.Visibility == Windows.UI.Xaml.Visibility.Collapsed) && (MyCollection.ThrCollectionNo == null))
                                {
                                    DeleteCollectionItem.Visibility = Windows.UI.Xaml.Visibility.Visible;
                                    CopyCollectionItem.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                                    EditCollectionItem.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                                    return;
                                }

                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Depth-first search of the visual tree below parent for elements of type childItem, in
        /// child order. A matching child is added and not searched further, and any other child is
        /// searched recursively. A null parent gives null, and no matches give an empty list.
        /// </summary>
        private List<childItem> FindChildren<childItem>(DependencyObject parent)
            where childItem : DependencyObject
        {
            if (parent == null) return null;
            List<childItem> list = new List<childItem>();
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child != null && child is childItem)
                    list.Add((childItem)child);
                else
                    list.AddRange(FindChildren<childItem>(child));
            }
            return list;
        }
        /// <summary>
        /// Duplicates the tapped line into the same collection as a new line, provided the
        /// collection's customer has IsActive "1"; otherwise a dialog says the line was not copied.
        /// The copy keeps the document, type, cheque details, amount and remark, and gets a fresh
        /// id, TliCollectionNo "0" and TliIsDeleted null.
        /// </summary>
        private async void CollectionItemCopy_Click(object sender, RoutedEventArgs e)
        {
            // Close Other Popups When Opens
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }
            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;
            }
            if (ColRemarksPopup.IsOpen == true)
            {
                ColRemarksPopup.IsOpen = false;
            }
            if (AddCheckPopup.IsOpen == true)
            {
                AddCheckPopup.IsOpen = false;
            }
            if (AddCashPopup.IsOpen == true)
            {
                AddCashPopup.IsOpen = false;
            }

            Button btn = (Button)sender;
            int tliAutoNumber = Convert.ToInt32(btn.Tag.ToString());
            ATLIX tmpATLIX = collectionitemsList.First(p => p.TliAutoNumber == tliAutoNumber);

            if (tmpATLIX != null)
            {
                // The customer is fetched again on every copy, so the active check uses the
                // current record and not the one read on arrival.
                CustomerInfo = customersVM.GetCustomer(MyCollection.ThrCusCode);
                if (CustomerInfo.IsActive == "1")
                {
                    ATLIX copyATLIX = new ATLIX();

                    copyATLIX.ThrAutonumber = MyCollection.ThrAutonumber;
                    copyATLIX.TliAutoNumber = collectionitemsVM.GetNewCollectionItemId();

                    copyATLIX.TliCollectionNo = "0";
                    // Parastatiko
                    copyATLIX.TliPrsCode = tmpATLIX.TliPrsCode;
                    copyATLIX.TliPrsSeira = tmpATLIX.TliPrsSeira;
                    copyATLIX.TliPrsNumber = tmpATLIX.TliPrsNumber;
                    copyATLIX.TliType = tmpATLIX.TliType;

                    copyATLIX.TliCheckNumber = tmpATLIX.TliCheckNumber;
                    copyATLIX.TliEkdDate = tmpATLIX.TliEkdDate;
                    copyATLIX.TliExpDate = tmpATLIX.TliExpDate;
                    copyATLIX.TliCity = tmpATLIX.TliCity;
                    copyATLIX.TliBankCode = tmpATLIX.TliBankCode;

                    copyATLIX.TliAjia = tmpATLIX.TliAjia;
                    copyATLIX.TliRemark = tmpATLIX.TliRemark;
                    copyATLIX.TliIsDeleted = null;

                    // The line is stored through the view model before it joins the in-memory
                    // list. ItemsSource is set to null and back because List<T> raises no change
                    // notifications, so assigning the same list again would not refresh the view.
                    collectionitemsVM.CreateCollectionItem(copyATLIX);
                    collectionitemsList.Add(copyATLIX);
                    ColItemsListView.ItemsSource = null;
                    ColItemsListView.ItemsSource = collectionitemsList;

                    // The running total is kept as text and parsed back at each step with
                    // Convert.ToDecimal in the current culture; for lines of 10.50 and 4.25 the
                    // text goes "0", then "10.50", then "14.75".
                    oicount.Text = collectionitemsList.Count.ToString();
                    oitotalprice.Text = "0";
                    for (int i = 0; i < collectionitemsList.Count; i++)
                    {
                        oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text) + collectionitemsList[i].TliAjia).ToString("##0.00");
                    }
                }
                else
                {
                    var dialog = new MessageDialog("Η γραμμή δεν θα αντιγραφεί γιατί ο Πελάτης της Είσπραξης δεν είναι Ενεργός ...");
                    await dialog.ShowAsync();
                }
            }
        }
        /// <summary>
        /// Deletes the tapped line through the view model and from the in-memory list, then rebinds
        /// and recomputes count and total. Selection is turned off while this runs and set back to
        /// Single at the end. Unlike most handlers, it closes only the sort, ParastPopup and
        /// remarks popups.
        /// </summary>
        private void CollectionItemDelete_Click(object sender, RoutedEventArgs e)
        {
            ColItemsListView.SelectionMode = ListViewSelectionMode.None;
            // Sort Close
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }

            // Parastatitka Popup close
            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;
            }

            // Remarks Popup close
            if (ColRemarksPopup.IsOpen == true)
            {
                ColRemarksPopup.IsOpen = false;
            }

            Button btn = (Button)sender;
            int tliAutoNumber = Convert.ToInt32(btn.Tag.ToString());
            ATLIX tmpATLIX = collectionitemsList.First(p => p.TliAutoNumber == tliAutoNumber);

            if (tmpATLIX != null)
            {
                collectionitemsVM.DeleteCollectionItem(tmpATLIX);
                collectionitemsList.Remove(tmpATLIX);
                ColItemsListView.ItemsSource = null;
                ColItemsListView.ItemsSource = collectionitemsList;

                oicount.Text = collectionitemsList.Count.ToString();
                oitotalprice.Text = "0";
                for (int i = 0; i < collectionitemsList.Count; i++)
                {
                    oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text) + collectionitemsList[i].TliAjia).ToString("##0.00");
                }
            }

            ColItemsListView.SelectionMode = ListViewSelectionMode.Single;
        }

        /// <summary>
        /// Fills the header and the list from MyCollection, so MyCollection must be loaded first.
        /// The customer is looked up by the collection's ThrCusCode, and its description, address
        /// and contact fields go into the two header lines. AddChecks, AddCash and Remarks are
        /// shown only while ThrCollectionNo is null.
        /// </summary>
        public void RefreshCollectionItemsView()
        {
            cusCode = MyCollection.ThrCusCode;
            CustomerInfo = customersVM.GetCustomer(cusCode);

            textBlock_CustName.Text = CustomerInfo.CusDescription + "   ΑΦΜ: " + CustomerInfo.CusAfm;
            textBlock_CustAdr.Text = CustomerInfo.CusAddress + "   ΤΗΛ: " + CustomerInfo.CusTelefon;

            if (MyCollection.ThrCollectionNo == null)
            {
                AddChecks.Visibility = Windows.UI.Xaml.Visibility.Visible;
                AddCash.Visibility = Windows.UI.Xaml.Visibility.Visible;
                Remarks.Visibility = Windows.UI.Xaml.Visibility.Visible;
            }
            else
            {
                AddChecks.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                AddCash.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
                Remarks.Visibility = Windows.UI.Xaml.Visibility.Collapsed;
            }

            // Date and time are joined with a space as stored, with no formatting.
            textBox_crdt.Text = MyCollection.ThrDate + " " + MyCollection.ThrTime;

            // With a null ThrPrsCode, or a document that is not found, textBox_prs keeps what it
            // held. When the code and description are both empty the text is ": ", which trims to
            // ":" and is cleared.
            if (MyCollection.ThrPrsCode != null)
            {
                APRS tmpAPRS = parastatikaVM.GetParastatiko(MyCollection.ThrPrsCode);
                if (tmpAPRS != null)
                {
                    textBox_prs.Text = tmpAPRS.PrsCode + ": " + tmpAPRS.PrsDescription;
                }
                if (textBox_prs.Text.Trim() == ":")
                {
                    textBox_prs.Text = "";
                }
            }

            // A null remark leaves textBox_remark unchanged.
            if (MyCollection.ThrRemark != null)
            {
                textBox_remark.Text = MyCollection.ThrRemark;
            }

            // Reloading replaces collectionitemsList, which drops any in-memory sort order. The
            // total starts from "0.00" here and from "0" elsewhere, and the sums come out the
            // same.
            collectionitemsList = collectionitemsVM.GetCollectionItemsByCol(MyCollection.ThrAutonumber).ToList();
            ColItemsListView.ItemsSource = collectionitemsList;

            oicount.Text = collectionitemsList.Count.ToString();
            oitotalprice.Text = "0.00";
            for (int i = 0; i < collectionitemsList.Count; i++)
            {
                oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text) + collectionitemsList[i].TliAjia).ToString("##0.00");
            }
        }

        /// <summary>
        /// Tapping the document box closes the other popups and opens ParastPopup only while the
        /// collection can still be edited (ThrCollectionNo null); on a closed collection the tap
        /// does nothing.
        /// </summary>
        private void textBox_prs_Tapped(object sender, TappedRoutedEventArgs e)
        {
            // Collection Editting 
            if (MyCollection.ThrCollectionNo == null)
            {
                // Close Other Popups When Opens
                if (ColItemsSortPopup.IsOpen == true)
                {
                    ColItemsSortPopup.IsOpen = false;
                }

                // Remarks Popup close
                if (ColRemarksPopup.IsOpen == true)
                {
                    ColRemarksPopup.IsOpen = false;
                }

                if (AddCheckPopup.IsOpen == true)
                {
                    AddCheckPopup.IsOpen = false;
                }

                if (AddCashPopup.IsOpen == true)
                {
                    AddCashPopup.IsOpen = false;
                }
                if (ParastPopup.IsOpen == false)
                {
                    ParastPopup.IsOpen = true;
                }
            }
        }

        /// <summary>
        /// Fills the document list from GetParastatikaEisp when the popup's content loads.
        /// </summary>
        private void OnParastPopupLoaded(object sender, RoutedEventArgs e)
        {
            ParastListView.ItemsSource = parastatikaVM.GetParastatikaEisp();
        }

        /// <summary>
        /// Centres a 400 by 450 popup; in a 1366 by 768 window the offsets are 159 vertically and
        /// 483 horizontally.
        /// </summary>
        private void ParastPopup_Opened(object sender, object e)
        {
            ParastPopup.VerticalOffset = (Window.Current.Bounds.Height - 450) / 2;
            ParastPopup.HorizontalOffset = (Window.Current.Bounds.Width - 400) / 2;
        }

        /// <summary>
        /// Acts only while the popup is open, so a click that arrives after it has closed is
        /// ignored. The chosen APRS becomes the collection's document: its code, seira and number
        /// are copied to MyCollection and to every loaded line, and UpdateCollectionPrs is called
        /// with the collection. Lines added later take the same values from MyCollection in the add
        /// handlers.
        /// </summary>
        private void ParastListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;

                object selItem = e.ClickedItem;

                if (selItem != null)
                {
                    textBox_prs.Text = ((APRS)selItem).PrsCode + ": " + ((APRS)selItem).PrsDescription;
                    MyCollection.ThrPrsCode = ((APRS)selItem).PrsCode;
                    MyCollection.ThrPrsSeira = ((APRS)selItem).PrsSeira;
                    MyCollection.ThrPrsNumber = ((APRS)selItem).PrsNumber;

                    for (int i = 0; i < collectionitemsList.Count; i++)
                    {
                        collectionitemsList[i].TliPrsCode = ((APRS)selItem).PrsCode;
                        collectionitemsList[i].TliPrsSeira = ((APRS)selItem).PrsSeira;
                        collectionitemsList[i].TliPrsNumber = ((APRS)selItem).PrsNumber;
                    }

                    collectionitemsVM.UpdateCollectionPrs(MyCollection);
                }
            }

        }

        /// <summary>
        /// Closes the document popup without changing anything.
        /// </summary>
        private void ParastExitClicked(object sender, RoutedEventArgs e)
        {
            // Parastatitka Popup close
            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;
            }
        }
        /// <summary>
        /// Opens the cheque popup in add mode with an empty form: both dates set to now, no bank
        /// chosen, and the bank list reloaded from banksVM. The combo box holds only descriptions,
        /// and the save handler turns the chosen one back into a code with GetBankCode.
        /// </summary>
        private void AddChecks_Click(object sender, RoutedEventArgs e)
        {
            // Sort Close
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }
            // Parastatitka Popup close
            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;
            }

            // Remarks Popup close
            if (ColRemarksPopup.IsOpen == true)
            {
                ColRemarksPopup.IsOpen = false;
            }

            if (AddCashPopup.IsOpen == true)
            {
                AddCashPopup.IsOpen = false;
            }

            if (AddCheckPopup.IsOpen == false)
            {
                AddCheckPopup.IsOpen = true;
            }

            col_mode = "add";
            // 0 marks add mode, so a line number left from an earlier edit is not carried over.
            MyTliAutoNumber = 0;

            comboBox_bank.Items.Clear();
            List<ABANK> myBanks = banksVM.GetBanks();
            foreach (ABANK abank in myBanks)
            {
                comboBox_bank.Items.Add(abank.BankDescription);
            }

            EkdDatePicker.Date = DateTime.Now;
            textBox_checknumber.Text = "";
            comboBox_bank.PlaceholderText = "Επιλέξτε μια Τράπεζα";
            ExpDatePicker.Date = DateTime.Now;
            textBox_city.Text = "";
            textBox_amount.Text = "";
            textBox_comment.Text = "";
        }
        private void AddCheckPopupLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Centres a 550 by 450 popup; in a 1366 by 768 window the offsets are 159 vertically and
        /// 408 horizontally.
        /// </summary>
        private void AddCheckPopup_Opened(object sender, object e)
        {
            AddCheckPopup.VerticalOffset = (Window.Current.Bounds.Height - 450) / 2;
            AddCheckPopup.HorizontalOffset = (Window.Current.Bounds.Width - 550) / 2;
        }

        /// <summary>
        /// The exit button both saves and closes. In "add" mode it creates a new "ΕΠΙΤΑΓΗ" line,
        /// and in "edit" mode it updates the line that MyTliAutoNumber names. When a mode's
        /// conditions are not met nothing is saved and no message is shown, and the popup closes in
        /// every case.
        /// </summary>
        private void AddCheckExitClicked(object sender, RoutedEventArgs e)
        {
            // Add New Cheuqe
            if (col_mode == "add")
            {
                ATLIX tmpATLIX;
                CustomerInfo = customersVM.GetCustomer(MyCollection.ThrCusCode);
                // Adding needs an active customer, a cheque number and an amount; bank, city and
                // comment may be empty.
                if ((CustomerInfo.IsActive == "1") && (textBox_checknumber.Text.Trim() != "") && (textBox_amount.Text.Trim() != ""))
                {
                    tmpATLIX = new ATLIX();
                    tmpATLIX.ThrAutonumber = MyCollection.ThrAutonumber;
                    tmpATLIX.TliAutoNumber = collectionitemsVM.GetNewCollectionItemId();

                    tmpATLIX.TliCollectionNo = "0";
                    // A new line takes the document code, seira and number currently set on
                    // MyCollection.
                    tmpATLIX.TliPrsCode = MyCollection.ThrPrsCode;
                    tmpATLIX.TliPrsSeira = MyCollection.ThrPrsSeira;
                    tmpATLIX.TliPrsNumber = MyCollection.ThrPrsNumber;
                    tmpATLIX.TliType = "ΕΠΙΤΑΓΗ";

                    tmpATLIX.TliCheckNumber = textBox_checknumber.Text.Trim();
                    // Dates are stored as "dd/MM/yyyy" text, the form CollectionItemEdit_Click
                    // parses back; in a custom format "/" stands for the current culture's date
                    // separator, both here and in ParseExact, so writing and reading agree while
                    // the culture stays the same.
                    tmpATLIX.TliEkdDate = EkdDatePicker.Date.ToString("dd/MM/yyyy");
                    tmpATLIX.TliExpDate = ExpDatePicker.Date.ToString("dd/MM/yyyy");
                    tmpATLIX.TliCity = textBox_city.Text.Trim();
                    if (comboBox_bank.SelectedItem == null)
                    {
                        // With no bank chosen, the bank code is stored as null.
                        tmpATLIX.TliBankCode = null;
                    }
                    else
                    {
                        tmpATLIX.TliBankCode = banksVM.GetBankCode(comboBox_bank.SelectedItem.ToString());
                    }

                    // Every "." is turned into "," before Convert.ToDecimal parses with the
                    // current culture, so "12.50" becomes "12,50", which reads as 12.50 where the
                    // comma is that culture's decimal separator.
                    tmpATLIX.TliAjia = Convert.ToDecimal((textBox_amount.Text.Trim()).Replace(".", ","));
                    tmpATLIX.TliRemark = textBox_comment.Text.Trim();

                    tmpATLIX.TliIsDeleted = null;

                    // Stored through the view model, then appended and rebound in the same way as
                    // a copied line.
                    collectionitemsVM.CreateCollectionItem(tmpATLIX);
                    collectionitemsList.Add(tmpATLIX);
                    ColItemsListView.ItemsSource = null;
                    ColItemsListView.ItemsSource = collectionitemsList;

                    oicount.Text = collectionitemsList.Count.ToString();
                    oitotalprice.Text = "0";
                    for (int i = 0; i < collectionitemsList.Count; i++)
                    {
                        oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text.Trim()) + collectionitemsList[i].TliAjia).ToString("##0.00");
                    }
                }
            }

            // Editting Cheuqe
            if (col_mode == "edit")
            {
                ATLIX tmpATLIX;
                CustomerInfo = customersVM.GetCustomer(MyCollection.ThrCusCode);
                // Editing needs an active customer, an amount and a chosen line; unlike adding, it
                // accepts an empty cheque number.
                if ((CustomerInfo.IsActive == "1") && (textBox_amount.Text.Trim() != "") && (MyTliAutoNumber != 0))
                {
                    // First throws if no line with that number remains in the list.
                    tmpATLIX = collectionitemsList.First(p => p.TliAutoNumber == MyTliAutoNumber);
                    if (tmpATLIX != null)
                    {
                        // The type is written again, so the saved line stays a cheque line.
                        tmpATLIX.TliType = "ΕΠΙΤΑΓΗ";
                        tmpATLIX.TliCheckNumber = textBox_checknumber.Text.Trim();
                        tmpATLIX.TliEkdDate = EkdDatePicker.Date.ToString("dd/MM/yyyy");
                        tmpATLIX.TliExpDate = ExpDatePicker.Date.ToString("dd/MM/yyyy");
                        tmpATLIX.TliCity = textBox_city.Text.Trim();
                        if (comboBox_bank.SelectedItem == null)
                        {
                            tmpATLIX.TliBankCode = null;
                        }
                        else
                        {
                            tmpATLIX.TliBankCode = banksVM.GetBankCode(comboBox_bank.SelectedItem.ToString());
                        }
                        tmpATLIX.TliAjia = Convert.ToDecimal((textBox_amount.Text.Trim()).Replace(".", ","));
                        tmpATLIX.TliRemark = textBox_comment.Text.Trim();

                        // The line object already in collectionitemsList is changed in place, so
                        // the list only needs rebinding; the view model receives the id and the
                        // updated object.
                        collectionitemsVM.UpdateCollectionItem(MyTliAutoNumber, tmpATLIX);
                        ColItemsListView.ItemsSource = null;
                        ColItemsListView.ItemsSource = collectionitemsList;


                        oicount.Text = collectionitemsList.Count.ToString();
                        oitotalprice.Text = "0";
                        for (int i = 0; i < collectionitemsList.Count; i++)
                        {
                            oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text.Trim()) + collectionitemsList[i].TliAjia).ToString("##0.00");
                        }

                    }
                }
            }

            if (AddCheckPopup.IsOpen == true)
            {
                AddCheckPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Opens the cash popup in add mode and empties the amount box.
        /// </summary>
        private void AddCash_Click(object sender, RoutedEventArgs e)
        {
            // Sort Close
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }
            // Parastatitka Popup close
            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;
            }

            // Remarks Popup close
            if (ColRemarksPopup.IsOpen == true)
            {
                ColRemarksPopup.IsOpen = false;
            }

            if (AddCheckPopup.IsOpen == true)
            {
                AddCheckPopup.IsOpen = false;
            }

            if (AddCashPopup.IsOpen == false)
            {
                AddCashPopup.IsOpen = true;
            }

            col_mode = "add";
            MyTliAutoNumber = 0;

            textBox_camount.Text = "";
        }

        private void AddCashPopupLoaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Centres a 550 by 250 popup; in a 1366 by 768 window the offsets are 259 vertically and
        /// 408 horizontally.
        /// </summary>
        private void AddCashPopup_Opened(object sender, object e)
        {
            AddCashPopup.VerticalOffset = (Window.Current.Bounds.Height - 250) / 2;
            AddCashPopup.HorizontalOffset = (Window.Current.Bounds.Width - 550) / 2;
        }

        /// <summary>
        /// Cash counterpart of AddCheckExitClicked. It needs an active customer and an amount,
        /// saves a "ΜΕΤΡΗΤΑ" line with every cheque field null, and closes the popup in every case.
        /// </summary>
        private void AddCashExitClicked(object sender, RoutedEventArgs e)
        {
            if (col_mode == "add")
            {
                ATLIX tmpATLIX;
                CustomerInfo = customersVM.GetCustomer(MyCollection.ThrCusCode);
                if ((CustomerInfo.IsActive == "1") && (textBox_camount.Text.Trim() != ""))
                {
                    tmpATLIX = new ATLIX();
                    tmpATLIX.ThrAutonumber = MyCollection.ThrAutonumber;
                    tmpATLIX.TliAutoNumber = collectionitemsVM.GetNewCollectionItemId();

                    tmpATLIX.TliCollectionNo = "0";
                    tmpATLIX.TliPrsCode = MyCollection.ThrPrsCode;
                    tmpATLIX.TliPrsSeira = MyCollection.ThrPrsSeira;
                    tmpATLIX.TliPrsNumber = MyCollection.ThrPrsNumber;
                    tmpATLIX.TliType = "ΜΕΤΡΗΤΑ";

                    tmpATLIX.TliCheckNumber = null;
                    tmpATLIX.TliEkdDate = null;
                    tmpATLIX.TliExpDate = null;
                    tmpATLIX.TliCity = null;
                    tmpATLIX.TliBankCode = null;

                    // The amount goes through the same "." to "," conversion as the cheque amount
                    // before it is parsed.
                    tmpATLIX.TliAjia = Convert.ToDecimal((textBox_camount.Text.Trim()).Replace(".", ","));
                    tmpATLIX.TliRemark = textBox_ccomment.Text.Trim();

                    tmpATLIX.TliIsDeleted = null;

                    collectionitemsVM.CreateCollectionItem(tmpATLIX);
                    collectionitemsList.Add(tmpATLIX);
                    ColItemsListView.ItemsSource = null;
                    ColItemsListView.ItemsSource = collectionitemsList;

                    oicount.Text = collectionitemsList.Count.ToString();
                    oitotalprice.Text = "0";
                    for (int i = 0; i < collectionitemsList.Count; i++)
                    {
                        oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text.Trim()) + collectionitemsList[i].TliAjia).ToString("##0.00");
                    }
                }
            }

            // Editting Cash
            if (col_mode == "edit")
            {
                ATLIX tmpATLIX;
                CustomerInfo = customersVM.GetCustomer(MyCollection.ThrCusCode);
                if ((CustomerInfo.IsActive == "1") && (textBox_camount.Text.Trim() != "") && (MyTliAutoNumber != 0))
                {
                    tmpATLIX = collectionitemsList.First(p => p.TliAutoNumber == MyTliAutoNumber);
                    if (tmpATLIX != null)
                    {
                        // Editing nulls the cheque fields as well, so a line saved here holds only
                        // the document, amount and remark.
                        tmpATLIX.TliType = "ΜΕΤΡΗΤΑ";
                        tmpATLIX.TliCheckNumber = null;
                        tmpATLIX.TliEkdDate = null;
                        tmpATLIX.TliExpDate = null;
                        tmpATLIX.TliCity = null;
                        tmpATLIX.TliBankCode = null;

                        tmpATLIX.TliAjia = Convert.ToDecimal((textBox_camount.Text.Trim()).Replace(".", ","));
                        tmpATLIX.TliRemark = textBox_ccomment.Text.Trim();

                        collectionitemsVM.UpdateCollectionItem(MyTliAutoNumber, tmpATLIX);
                        ColItemsListView.ItemsSource = null;
                        ColItemsListView.ItemsSource = collectionitemsList;

                        oicount.Text = collectionitemsList.Count.ToString();
                        oitotalprice.Text = "0";
                        for (int i = 0; i < collectionitemsList.Count; i++)
                        {
                            oitotalprice.Text = (Convert.ToDecimal(oitotalprice.Text.Trim()) + collectionitemsList[i].TliAjia).ToString("##0.00");
                        }
                    }
                }
            }

            if (AddCashPopup.IsOpen == true)
            {
                AddCashPopup.IsOpen = false;
            }
        }
        /// <summary>
        /// Fills the form that matches the tapped line's type and sets col_mode to "edit" and
        /// MyTliAutoNumber to the line's number: "ΕΠΙΤΑΓΗ" lines open the cheque popup and
        /// "ΜΕΤΡΗΤΑ" lines open the cash popup. A line of any other type opens nothing but still
        /// leaves col_mode at "edit".
        /// </summary>
        private void CollectionItemEdit_Click(object sender, RoutedEventArgs e)
        {
            // Sort Close
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }
            // Parastatitka Popup close
            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;
            }

            // Remarks Popup close
            if (ColRemarksPopup.IsOpen == true)
            {
                ColRemarksPopup.IsOpen = false;
            }

            col_mode = "edit";

            Button btn = (Button)sender;
            int tliAutoNumber = Convert.ToInt32(btn.Tag.ToString());
            ATLIX tmpATLIX = collectionitemsList.First(p => p.TliAutoNumber == tliAutoNumber);

            if (tmpATLIX != null)
            {
                if (tmpATLIX.TliType == "ΕΠΙΤΑΓΗ")
                {
                    if (AddCashPopup.IsOpen == true)
                    {
                        AddCashPopup.IsOpen = false;
                    }

                    if (AddCheckPopup.IsOpen == false)
                    {
                        AddCheckPopup.IsOpen = true;
                    }

                    // The bank list is reloaded before selecting, because SelectedItem is matched
                    // against the description strings in Items, and GetBankDescr turns the stored
                    // code back into such a description.
                    comboBox_bank.Items.Clear();
                    List<ABANK> myBanks = banksVM.GetBanks();
                    foreach (ABANK abank in myBanks)
                    {
                        comboBox_bank.Items.Add(abank.BankDescription);
                    }

                    MyTliAutoNumber = tmpATLIX.TliAutoNumber;
                    // A cheque line must hold its issue and expiry dates in the "dd/MM/yyyy" form
                    // written on save, or ParseExact throws.
                    EkdDatePicker.Date = DateTime.ParseExact(tmpATLIX.TliEkdDate, "dd/MM/yyyy", null);
                    ExpDatePicker.Date = DateTime.ParseExact(tmpATLIX.TliExpDate, "dd/MM/yyyy", null);
                    textBox_checknumber.Text = tmpATLIX.TliCheckNumber;
                    comboBox_bank.SelectedItem = banksVM.GetBankDescr(tmpATLIX.TliBankCode);
                    textBox_city.Text = tmpATLIX.TliCity;
                    // "##0.00" gives at least one integer digit and exactly two decimals, so 7.5
                    // shows as "7.50", with the current culture's decimal separator.
                    textBox_amount.Text = tmpATLIX.TliAjia.ToString("##0.00");
                    textBox_comment.Text = tmpATLIX.TliRemark;
                }

                if (tmpATLIX.TliType == "ΜΕΤΡΗΤΑ")
                {
                    if (AddCheckPopup.IsOpen == true)
                    {
                        AddCheckPopup.IsOpen = false;
                    }

                    if (AddCashPopup.IsOpen == false)
                    {
                        AddCashPopup.IsOpen = true;
                    }

                    MyTliAutoNumber = tmpATLIX.TliAutoNumber;
                    textBox_camount.Text = tmpATLIX.TliAjia.ToString("##0.00");
                    textBox_ccomment.Text = tmpATLIX.TliRemark;
                }
            }
        }

        /// <summary>
        /// Runs on each change to textBox_amount. A trailing "." turns every "." in the text into
        /// "," and puts the caret at the end, so typing "12." leaves "12,". If
        /// TextBoxValidation.ValidateNumeric rejects the text, the box turns red with white text
        /// while the dialog is awaited, then gets a white background with blue text and is emptied.
        /// Emptying raises this handler again with empty text, which the first check skips.
        /// </summary>
        private async void CheckAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            SolidColorBrush yellowBrush = new SolidColorBrush(Windows.UI.Colors.White);
            SolidColorBrush blueBrush = new SolidColorBrush(Windows.UI.Colors.Blue);

            SolidColorBrush redBrush = new SolidColorBrush(Windows.UI.Colors.Red);
            SolidColorBrush whiteBrush = new SolidColorBrush(Windows.UI.Colors.White);

            if (textBox_amount.Text != null && textBox_amount.Text != "")
            {
                if (textBox_amount.Text[textBox_amount.Text.Length - 1] == '.')
                {
                    textBox_amount.Text = textBox_amount.Text.Replace(".", ",");
                    textBox_amount.SelectionStart = textBox_amount.Text.Length;
                }
                if (!TextBoxValidation.ValidateNumeric(textBox_amount.Text))
                {
                    textBox_amount.Background = redBrush;
                    textBox_amount.Foreground = whiteBrush;

                    var dialog = new MessageDialog("Πρέπει να εισάγετε μόνο νούμερα ...");
                    await dialog.ShowAsync();

                    textBox_amount.Background = yellowBrush;
                    textBox_amount.Foreground = blueBrush;
                    if (textBox_amount.Text != "")
                    {
                        textBox_amount.Text = "";
                    }
                }
            }
        }
        /// <summary>
        /// Same handling as CheckAmount_TextChanged, applied to textBox_camount in the cash popup.
        /// </summary>
        private async void CashAmount_TextChanged(object sender, TextChangedEventArgs e)
        {
            SolidColorBrush yellowBrush = new SolidColorBrush(Windows.UI.Colors.White);
            SolidColorBrush blueBrush = new SolidColorBrush(Windows.UI.Colors.Blue);

            SolidColorBrush redBrush = new SolidColorBrush(Windows.UI.Colors.Red);
            SolidColorBrush whiteBrush = new SolidColorBrush(Windows.UI.Colors.White);

            if (textBox_camount.Text != null && textBox_camount.Text != "")
            {
                if (textBox_camount.Text[textBox_camount.Text.Length - 1] == '.')
                {
                    textBox_camount.Text = textBox_camount.Text.Replace(".", ",");
                    textBox_camount.SelectionStart = textBox_camount.Text.Length;
                }
                if (!TextBoxValidation.ValidateNumeric(textBox_camount.Text))
                {
                    textBox_camount.Background = redBrush;
                    textBox_camount.Foreground = whiteBrush;

                    var dialog = new MessageDialog("Πρέπει να εισάγετε μόνο νούμερα ...");
                    await dialog.ShowAsync();

                    textBox_camount.Background = yellowBrush;
                    textBox_camount.Foreground = blueBrush;
                    if (textBox_camount.Text != "")
                    {
                        textBox_camount.Text = "";
                    }
                }
            }
        }

        /// <summary>
        /// Fills the editor from ThrRemark when the popup's content loads; a null remark shows as
        /// empty.
        /// </summary>
        private void OnColRemarksPopupLoaded(object sender, RoutedEventArgs e)
        {
            if (MyCollection != null)
            {
                if (MyCollection.ThrRemark == null)
                {
                    remarks.Text = "";
                }
                else
                {
                    remarks.Text = MyCollection.ThrRemark;
                }
            }
        }

        /// <summary>
        /// Centres the 700 wide popup horizontally and places it 200 below the vertical position
        /// that would centre a 700 tall one; in a 1366 by 768 window the offsets are 234 vertically
        /// and 333 horizontally.
        /// </summary>
        private void ColRemarksPopup_Opened(object sender, object e)
        {
            ColRemarksPopup.VerticalOffset = 200 + (Window.Current.Bounds.Height - 700) / 2;
            ColRemarksPopup.HorizontalOffset = (Window.Current.Bounds.Width - 700) / 2;
        }
        /// <summary>
        /// Opens the remarks popup after closing the other four; the Remarks button is shown only
        /// while ThrCollectionNo is null.
        /// </summary>
        private void Remarks_Click(object sender, RoutedEventArgs e)
        {
            // Close Other Popups When Opens
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }
            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;
            }
            if (AddCheckPopup.IsOpen == true)
            {
                AddCheckPopup.IsOpen = false;
            }
            if (AddCashPopup.IsOpen == true)
            {
                AddCashPopup.IsOpen = false;
            }

            // Remarks Popup Open
            if (ColRemarksPopup.IsOpen == false)
            {
                ColRemarksPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Closing the popup always saves, even when nothing changed. Every apostrophe becomes a
        /// backtick, so "it's" is stored as "it`s"; the text is then set on MyCollection, passed to
        /// UpdateCollectionRemark and shown in textBox_remark.
        /// </summary>
        private void ColRemarksExitClicked(object sender, RoutedEventArgs e)
        {
            // Remarks Popup close
            if (MyCollection != null)
            {
                MyCollection.ThrRemark = remarks.Text.Replace("'", "`");
                collectionitemsVM.UpdateCollectionRemark(MyCollection);

                textBox_remark.Text = remarks.Text.Replace("'", "`");
            }
            if (ColRemarksPopup.IsOpen == true)
            {
                ColRemarksPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Closes every popup and sets App.scrollOffset to 0, so Page_Loaded restores nothing on
        /// the next visit, then goes back; OnNavigatedFrom does the cleanup because cartflag is
        /// false.
        /// </summary>
        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            // Close Other Popups When Opens
            if (ColItemsSortPopup.IsOpen == true)
            {
                ColItemsSortPopup.IsOpen = false;
            }
            if (ParastPopup.IsOpen == true)
            {
                ParastPopup.IsOpen = false;
            }
            if (ColRemarksPopup.IsOpen == true)
            {
                ColRemarksPopup.IsOpen = false;
            }
            if (AddCheckPopup.IsOpen == true)
            {
                AddCheckPopup.IsOpen = false;
            }
            if (AddCashPopup.IsOpen == true)
            {
                AddCashPopup.IsOpen = false;
            }

            App.scrollOffset = 0;
            this.Frame.GoBack();
        }

        /// <summary>
        /// Opens the customer page for the collection's customer. It sets cartflag, stores the
        /// list's scroll offset for Page_Loaded to restore on return, and does the cleanup here,
        /// because OnNavigatedFrom, raised during Navigate, sees cartflag and skips it.
        /// </summary>
        private void CustCard_Click(object sender, RoutedEventArgs e)
        {
            if (CustomerInfo != null)
            {
                cartflag = true;

                scrollViewer = ColItemsListView.GetFirstDescendantOfType<ScrollViewer>();
                if (scrollViewer != null)
                {
                    App.scrollOffset = scrollViewer.VerticalOffset;
                }

                textBox_prs.RemoveHandler(Windows.UI.Xaml.UIElement.TappedEvent, new TappedEventHandler(textBox_prs_Tapped));
                // Timer Stop
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;


                cusOP.PutObject(customersVM);
                colOP.PutObject(collectionsVM);
                coliOP.PutObject(collectionitemsVM);
                paraOP.PutObject(parastatikaVM);
                parOP.PutObject(parametersVM);
                sortOP.PutObject(sortingVM);
                bankOP.PutObject(banksVM);

                ParamInfo = null;
                grid = null;
                col_mode = "";
                scrollViewer = null;

                // CusCode is read here, before CustomerInfo is cleared below; the lists and
                // bindings are released after Navigate has returned.
                this.Frame.Navigate(typeof(CustomerTrans), CustomerInfo.CusCode);

                if (collectionitemsList != null)
                {
                    collectionitemsList.Clear();
                }
                if (sortingCollectionItems != null)
                {
                    sortingCollectionItems.Clear();
                }
                ColItemsListView.ItemsSource = null;
                ColItemsSortListView.ItemsSource = null;
                ParastListView.ItemsSource = null;
                collectionitemsList = null;
                sortingCollectionItems = null;
                CustomerInfo = null;
            }
        }
    }
}
