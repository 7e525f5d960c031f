/*
 * Shows a customer's items for one order, marks the items already on that order, and lets the user
 * search, sort and browse them by category. OnNavigatedTo reads the customer and order code from
 * the navigation parameter, takes view models from pools, loads the items and order lines, and
 * fills in the totals. OnNavigatedFrom returns the view models to the pools and drops the lists,
 * unless cartflag is set. Search input is debounced: each query change restarts a 50 ms timer, and
 * its tick handler filters once the configured delay has passed. The sort code in App.sortItems
 * and the scroll offset in App.scrollOffset are shared with the rest of the app and applied again
 * whenever the list is rebound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization.Json;
using Windows.Foundation;
using Windows.Storage.Streams;
using Windows.Graphics.Printing;
using Windows.UI;
using Windows.UI.ViewManagement;
using Windows.UI.Notifications;
using Windows.Data.Xml.Dom;
using Windows.ApplicationModel.Resources;
using Windows.UI.Popups;
using Windows.Storage;
using Windows.Networking.BackgroundTransfer;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using WinPOS.ViewModels;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using Windows.UI.Input;
using Windows.System.Profile;
using Windows.UI.Xaml.Media.Animation;
using Windows.ApplicationModel.Activation;
using Windows.UI.Xaml.Navigation;

namespace WinPOS.Views
{
    public sealed partial class CustomerItems : Page
    {
        /// <summary>
        /// Each view model and the search timer come from a pool in OnNavigatedTo and go back to it
        /// in OnNavigatedFrom, so a later visit can reuse the same instances.
        /// </summary>
        private ObjectPool<CustomersVM> cusOP = new ObjectPool<CustomersVM>(() => { return new CustomersVM(); });
        private ObjectPool<OrdersVM> ordOP = new ObjectPool<OrdersVM>(() => { return new OrdersVM(); });
        private ObjectPool<ItemsVM> iteOP = new ObjectPool<ItemsVM>(() => { return new ItemsVM(); });
        private ObjectPool<OrderItemsVM> ordiOP = new ObjectPool<OrderItemsVM>(() => { return new OrderItemsVM(); });
        private ObjectPool<CategItemsVM> catiOP = new ObjectPool<CategItemsVM>(() => { return new CategItemsVM(); });
        private ObjectPool<SortingModel> sortOP = new ObjectPool<SortingModel>(() => { return new SortingModel(); });
        private ObjectPool<DispatcherTimer> InputTM = new ObjectPool<DispatcherTimer>(() => { return new DispatcherTimer(); });
        private ObjectPool<WPSettingsVM> wpsOP = new ObjectPool<WPSettingsVM>(() => { return new WPSettingsVM(); });

        private CustomersVM customersVM;
        private OrdersVM ordersVM;
        private ItemsVM itemsVM;
        private OrderItemsVM orderitemsVM;
        private CategItemsVM categitemsVM;
        private SortingModel sortingVM;
        private WPSettingsVM wpsettingsVM;
        private DispatcherTimer InputTimer;

        /// <summary>
        /// itemsListAll holds all of the customer's items, itemsListCtg holds a category subset or
        /// null, and itemsList is the list bound to ItemsListView. Two of these can refer to the
        /// same list object.
        /// </summary>
        List<ASTP> itemsList;
        List<ASTP> itemsListAll;
        List<ASTP> itemsListCtg;
        List<ACIT> categitemsList;
        List<ACIT> categitemspopupList;
        List<ATLI> neworderitemsList;
        List<SortingModel> sortingItems;
        ScrollViewer scrollViewer;
        private ATHR MyOrder;
        private ACUS CustInformation;
        private WPSET WPSettingInfo;
        private Grid grid;
        private object cit;

        /// <summary>
        /// TimerTick counts the milliseconds since the last query change, in 50 ms steps.
        /// search_time_delay is how long typing must pause before a filter pass runs.
        /// </summary>
        private int TimerTick;
        private int search_time_delay;
        /// <summary>
        /// Length of the previous query, used to tell when the user has deleted characters.
        /// </summary>
        private int prevLen;
        /// <summary>
        /// Temporary count of selected items, used only inside OnNavigatedTo and reset to 0 there.
        /// </summary>
        private int icnt = 0;
        private string Query_Text = string.Empty;
        /// <summary>
        /// When true, OnNavigatedFrom skips all cleanup, so the handlers, pooled objects and lists
        /// stay as they are.
        /// </summary>
        private bool cartflag = false;
        private bool source_upd;
        private bool holding;
        private Point initialPosition;

        public CustomerItems()
        {
            this.InitializeComponent();
        }

        private void OnManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            initialPosition = e.Position;
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
        }


        /// <summary>
        /// Runs once a second on the shared App.timer to keep the clock text current.
        /// </summary>
        private void timer_Tick(object sender, object e)
        {
            curdate.Text = App.timeFormater.Format(DateTime.Now);
        }

        /// <summary>
        /// With the default delay of 300, TimerTick goes 0, 50, …, 300 over seven ticks and then
        /// reaches 350. On the eighth tick 350 &gt; 300 holds, so the filter runs about 400 ms
        /// after the last keystroke. A new keystroke sets TimerTick back to 0.
        /// </summary>
        private void InputTimer_Tick(object sender, object e)
        {
            if (TimerTick > search_time_delay)
            {
                // Stopping the timer first makes each pause in typing cause exactly one filter
                // pass, until the query changes again.
                InputTimer.Stop();
                TimerTick = 0;
                // Each filter pass starts again from the category or full list. Sort codes "1"
                // to "3" sort ascending by description, code or HistoryVisibility, and "4" to "6"
                // sort descending by the same keys. Any other value leaves the order as it is.
                itemsList = itemsListCtg != null ? itemsListCtg : itemsListAll;
                if (App.sortItems == "1") { itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList(); }
                if (App.sortItems == "2") { itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList(); }
                if (App.sortItems == "3") { itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList(); }
                if (App.sortItems == "4") { itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList(); }
                if (App.sortItems == "5") { itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList(); }
                if (App.sortItems == "6") { itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList(); }
                // Filtering runs on the whole category or full list, so a changed query finds
                // items that an earlier query left out.
                itemsList = itemsList.Where(p => ((Query_Text == "" || Query_Text == null) || 
                            ((p.AuxilliaryNames != "" && ComputeLevenshteinDistance(p.AuxilliaryNames, Query_Text) <= 4) ||
                            p.StpIteDescription.IndexOf(Query_Text, StringComparison.OrdinalIgnoreCase) >= 0 || p.StpIteCode.Contains(Query_Text)))).ToList();

                ItemsListView.ItemsSource = itemsList;
                return;
            }
            TimerTick = TimerTick + 50;
        }


        /// <summary>
        /// The edit distance between two texts: the fewest inserted, deleted or changed characters
        /// that turn one into the other, for example 1 for "καφες" and "καφος".
        /// </summary>
        private static int ComputeLevenshteinDistance(string s, string t)
        {
            s = s ?? "";
            t = t ?? "";
            // Only two rows of the distance table are kept. previous[j] holds the distance from
            // the first i-1 characters of s to the first j characters of t. Example "ab" against
            // "b": previous starts as [0,1], becomes [1,1] after 'a' and [2,1] after 'b', so the
            // result is 1.
            int[] previous = new int[t.Length + 1];
            int[] current = new int[t.Length + 1];
            for (int j = 0; j <= t.Length; j++)
            {
                previous[j] = j;
            }
            for (int i = 1; i <= s.Length; i++)
            {
                current[0] = i;
                for (int j = 1; j <= t.Length; j++)
                {
                    int cost = s[i - 1] == t[j - 1] ? 0 : 1;
                    // These are the three choices: insert a character (left), delete one (above),
                    // or keep or replace one (diagonal, adding cost).
                    current[j] = Math.Min(Math.Min(current[j - 1] + 1, previous[j] + 1), previous[j - 1] + cost);
                }
                // Swapping the two arrays instead of allocating new ones reuses the old row as
                // scratch space for the next one.
                int[] swap = previous;
                previous = current;
                current = swap;
            }
            // After the last swap, previous holds the final row, so its last cell is the distance
            // over both full strings.
            return previous[t.Length];
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            cartflag = false;

            customersVM = cusOP.GetObject() as CustomersVM;
            ordersVM = ordOP.GetObject() as OrdersVM;
            itemsVM = iteOP.GetObject() as ItemsVM;
            orderitemsVM = ordiOP.GetObject() as OrderItemsVM;
            categitemsVM = catiOP.GetObject() as CategItemsVM;
            sortingVM = sortOP.GetObject() as SortingModel;
            InputTimer = InputTM.GetObject() as DispatcherTimer;
            wpsettingsVM = wpsOP.GetObject() as WPSettingsVM;

            Rect windowBounds = Windows.UI.Xaml.Window.Current.CoreWindow.Bounds;
            RefreshView(windowBounds.Width);
            // Subscribed on every arrival and removed in OnNavigatedFrom, so the handler stays
            // attached only once per visit.
            Window.Current.SizeChanged += Current_SizeChanged;

            string xOri = Windows.UI.ViewManagement.ApplicationView.GetForCurrentView().Orientation.ToString();
            if (xOri == "Landscape")
            {
                RefreshCategItemsView();
            }

            App.timer.Tick += timer_Tick;
            App.timer.Interval = TimeSpan.FromSeconds(1.0);
            App.timer.Start();

            InputTimer.Tick += InputTimer_Tick;
            InputTimer.Interval = TimeSpan.FromMilliseconds(50);
            TimerTick = 0;
            prevLen = 0;

            // The parameter has the form "customer^ordercode", for example "C01^15". Parts after
            // the second are ignored, and if there is no second part xCode stays 0.
            string cusPar = e.Parameter as string;
            int x = 0;
            var xCode = 0;
            var Cus = "";
            string[] text = cusPar.Split('^');
            foreach (string str in text)
            {
                if (x == 0)
                {
                    Cus = str;
                }
                if (x == 1)
                {
                    xCode = Convert.ToInt32(str);
                }
                x++;
            }

            // The debounce delay comes from setting "1". A stored 0 is replaced by 300 ms.
            WPSettingInfo = wpsettingsVM.GetWPSetting("1");
            search_time_delay = Convert.ToInt32(WPSettingInfo.SetValue1a);
            if (search_time_delay == 0) search_time_delay = 300;

            CustInformation = customersVM.GetCustomer(Cus);

            textBlock_CustName.Text = CustInformation.CusDescription + "   ΑΦΜ: " + CustInformation.CusAfm;
            itemsListAll = itemsVM.GetItemsByCus(Cus);
            // itemsList is null on a fresh visit because OnNavigatedFrom sets it to null. If it
            // survived, it is sorted again, and a sort code of "" resets it to all of the
            // customer's items.
            if (itemsList == null)
            {
                itemsList = itemsListAll;
            }
            else
            {
                if (App.sortItems == "1") { itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList(); }
                if (App.sortItems == "2") { itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList(); }
                if (App.sortItems == "3") { itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList(); }
                if (App.sortItems == "4") { itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList(); }
                if (App.sortItems == "5") { itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList(); }
                if (App.sortItems == "6") { itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList(); }
                if (App.sortItems == "") { itemsList = itemsListAll; }
            }
            MyOrder = ordersVM.GetOrder(xCode);
            neworderitemsList = orderitemsVM.GetOrderItemsByOrd(MyOrder.ThrAutonumber).ToList();


            // Marks each item as selected exactly when the order already has a line with its code,
            // stores that flag through UpdateItemSelected, and counts the selected items in icnt.
            foreach (var listItem in itemsList)
            {

                var item = itemsList.First(p => p.StpIteCode == listItem.StpIteCode);
                ATLI neworderitemselected = neworderitemsList.FirstOrDefault(n => n.TliIteCode == item.StpIteCode);
                if (neworderitemselected != null)
                {
                    listItem.Selected = "True";
                    itemsVM.UpdateItemSelected(item.StpIteCode, "True");
                    icnt = icnt + 1;

                }
                else
                {
                    listItem.Selected = "False";
                    itemsVM.UpdateItemSelected(item.StpIteCode, "False");
                }

            }

            ItemsListView.ItemsSource = itemsList;
            // If every listed item is already on the order, the select-all box starts checked.
            if (this.ItemsListView.Items.Count == icnt)
            {
                this.checkselectall.IsChecked = true;
            }
            icnt = 0;

            icount.Text = "0";
            itotalprice.Text = "0";
            iunitsA.Text = "0";
            iunitsB.Text = "0";
            ifinalprice.Text = "0";

            // Each total is kept as text and parsed back before each addition. For example, two
            // lines with TliAjia 1.50 and 2.25 give "1.50" and then "3.75". The unit totals
            // include free units.
            icount.Text = neworderitemsList.Count.ToString();
            for (x = 0; x < neworderitemsList.Count; x++)
            {
                itotalprice.Text = (Convert.ToDecimal(itotalprice.Text) + neworderitemsList[x].TliAjia).ToString("##0.00");
                iunitsA.Text = (Convert.ToDecimal(iunitsA.Text) + neworderitemsList[x].TliPosotitaA + neworderitemsList[x].TliPosotitaFreeA).ToString("##0.00");
                iunitsB.Text = (Convert.ToDecimal(iunitsB.Text) + neworderitemsList[x].TliPosotitaB + neworderitemsList[x].TliPosotitaFreeB).ToString("##0.00");
                ifinalprice.Text = (Convert.ToDecimal(ifinalprice.Text) + neworderitemsList[x].TliKAjia).ToString("##0.00");
            }

            sortingItems = sortingVM.getSorting("ite");

            // Slides the page content in from 1000 units to the left over 0.2 seconds.
            var anim = new Storyboard();
            var t = new DoubleAnimation();

            t.From = -1000;
            t.To = 0;
            t.Duration = TimeSpan.FromSeconds(0.2);
            Storyboard.SetTarget(t, translate);
            Storyboard.SetTargetProperty(t, "X");
            anim.Children.Add(t);
            anim.Begin();
        }


        private void Page_Loaded(object sender, RoutedEventArgs e)
        {

            source_upd = false;
            // The ScrollViewer inside the list view is found only once the page has loaded, so the
            // saved scroll offset can be restored here without animation.
            scrollViewer = ItemsListView.GetFirstDescendantOfType<ScrollViewer>();
            if (scrollViewer != null)
            {
                scrollViewer.ViewChanged += scrollViewer_ViewChanged;
            }
            if (scrollViewer != null && App.scrollOffset > 0)
            {
                scrollViewer.ChangeView(null, App.scrollOffset, null, true);
                scrollViewer.UpdateLayout();
            }
        }

        private void scrollViewer_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
        {
            // Does nothing unless source_upd is true. In that case it saves the current offset,
            // rebinds the list in the current sort order and scrolls back to the saved offset.
            if (source_upd == true)
            {
                if (scrollViewer != null)
                {
                    App.scrollOffset = scrollViewer.VerticalOffset;
                }

                // Clearing ItemsSource first makes the list view rebuild from the newly sorted
                // list.
                ItemsListView.ItemsSource = null;

                if (App.sortItems == "1") { itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList(); }
                if (App.sortItems == "2") { itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList(); }
                if (App.sortItems == "3") { itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList(); }
                if (App.sortItems == "4") { itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList(); }
                if (App.sortItems == "5") { itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList(); }
                if (App.sortItems == "6") { itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList(); }

                ItemsListView.ItemsSource = itemsList;
                // The flag is cleared before ChangeView, because ChangeView raises ViewChanged
                // again and that call must return without rebinding.
                source_upd = false;
                if (App.scrollOffset > 0)
                {
                    scrollViewer.ChangeView(null, App.scrollOffset, null, true);
                    scrollViewer.UpdateLayout();
                }
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Cleanup unhooks every handler that OnNavigatedTo attached, so the next visit does
            // not subscribe them twice. It then returns the view models to their pools and empties
            // and releases the lists.
            if (cartflag == false)
            {
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                InputTimer.Stop();
                InputTimer.Tick -= InputTimer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                if (scrollViewer != null)
                {
                    scrollViewer.ViewChanged -= scrollViewer_ViewChanged;
                }
                cusOP.PutObject(customersVM);
                ordOP.PutObject(ordersVM);
                iteOP.PutObject(itemsVM);
                ordiOP.PutObject(orderitemsVM);
                catiOP.PutObject(categitemsVM);
                sortOP.PutObject(sortingVM);
                InputTM.PutObject(InputTimer);
                wpsOP.PutObject(wpsettingsVM);
                if (itemsList != null)
                {
                    // Clear empties the shared list object, so if itemsList refers to
                    // itemsListAll, both become empty at this point.
                    itemsList.Clear();
                }
                if (itemsListCtg != null)
                {
                    itemsListCtg.Clear();
                }
                if (itemsListAll != null)
                {
                    itemsListAll.Clear();
                }
                if (categitemsList != null)
                {
                    categitemsList.Clear();
                }
                if (categitemspopupList != null)
                {
                    categitemspopupList.Clear();
                }
                if (neworderitemsList != null)
                {
                    neworderitemsList.Clear();
                }
                if (sortingItems != null)
                {
                    sortingItems.Clear();
                }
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
                grid = null;
                cit = null;
                scrollViewer = null;
            }
        }

        private void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            RefreshView(e.Size.Width);
        }

        private void RefreshView(double width)
        {
            // The visual state names used below are the orientation names, "Landscape" or
            // "Portrait".
            string ori = Windows.UI.ViewManagement.ApplicationView.GetForCurrentView().Orientation.ToString();
            if (CategItemsPopup.IsOpen == true)
            {
                CategItemsPopup.IsOpen = false;
            }

            if (ori == "Landscape")
            {
                RefreshCategItemsView();
            }

            if (ori == "Portrait")
            {
                // In portrait the category popup fills the window height less 185.
                CategItemsPopupBorder.Height = Window.Current.Bounds.Height - 185;
            }

            bool sortpopup = false;
            bool remarkspopup = false;

            // The sort and remarks popups are closed before the state change and reopened after
            // it, but only if they were open to begin with.
            if (ItemsSortPopup.IsOpen == true)
            {
                ItemsSortPopup.IsOpen = false;
                sortpopup = true;
            }

            if (OrdRemarksPopup.IsOpen == true)
            {
                OrdRemarksPopup.IsOpen = false;
                remarkspopup = true;
            }

            VisualStateManager.GoToState(this, ori, false);

            if ((sortpopup == true) && (!ItemsSortPopup.IsOpen))
            {
                ItemsSortPopup.IsOpen = true;
            }

            if ((remarkspopup == true) && (!OrdRemarksPopup.IsOpen))
            {
                OrdRemarksPopup.IsOpen = true;
            }
        }

        private void ItemSearchBox_QueryChanged(SearchBox sender, SearchBoxQueryChangedEventArgs args)
        {

            if (CategItemsPopup.IsOpen == true)
            {
                CategItemsPopup.IsOpen = false;
            }
            if (OrdRemarksPopup.IsOpen == true)
            {
                OrdRemarksPopup.IsOpen = false;
            }
            if (ItemsSortPopup.IsOpen == true)
            {
                ItemsSortPopup.IsOpen = false;
            }

            // Setting the count back to 0 pushes the filter pass out by a full delay after each
            // keystroke.
            TimerTick = 0;


            // A shorter or empty query puts back the category list if one is set, else all of the
            // customer's items; InputTimer_Tick also starts each filter pass from that list.
            if ((args.QueryText.Length < prevLen) || (args.QueryText.Length == 0))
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
            Query_Text = args.QueryText;
            // Starting a timer that is already running keeps it running, and the tick handler
            // stops it after the filter pass.
            InputTimer.Start();
            prevLen = args.QueryText.Length;
        }
    }
}
