/*
 * Runs the item-picking page of an order. On navigation it takes view models and a search timer
 * from object pools, reads the customer and order named in the '^'-separated navigation parameter,
 * copies the application's item list and sums the order's lines into totals. Each search keystroke
 * resets a tick counter and starts InputTimer; once the counter passes the configured delay,
 * InputTimer_Tick rebuilds the list from the category or full list, sorts it by App.sortItems and
 * filters it by the query. The scroll position is kept in App.scrollOffset so it can be restored
 * after rebinding, and window size changes pick the visual state by orientation. OnNavigatedFrom
 * unhooks events, returns pooled objects and drops the lists unless cartflag is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.Graphics.Display;
using Windows.Storage;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using WinPOS;
using WinPOS.DataAccessLayer;
using WinPOS.ViewModels;
using WinPOS.Models;
using Windows.UI.Core;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Navigation;

namespace WinPOS.Views
{
    public sealed partial class Items : Page
    {
        /// <summary>
        /// One pool per view model type; OnNavigatedTo takes one instance from each and
        /// OnNavigatedFrom puts it back, so the two must stay paired.
        /// </summary>
        ObjectPool<CustomersVM> cusOP = new ObjectPool<CustomersVM>(() => { return new CustomersVM(); });
        ObjectPool<OrdersVM> ordOP = new ObjectPool<OrdersVM>(() => { return new OrdersVM(); });
        ObjectPool<ItemsVM> iteOP = new ObjectPool<ItemsVM>(() => { return new ItemsVM(); });
        ObjectPool<OrderItemsVM> ordiOP = new ObjectPool<OrderItemsVM>(() => { return new OrderItemsVM(); });
        ObjectPool<CategItemsVM> catiOP = new ObjectPool<CategItemsVM>(() => { return new CategItemsVM(); });
        ObjectPool<ParametersVM> parOP = new ObjectPool<ParametersVM>(() => { return new ParametersVM(); });
        ObjectPool<QtyDiscountsVM> qtydisOP = new ObjectPool<QtyDiscountsVM>(() => { return new QtyDiscountsVM(); });
        ObjectPool<SortingModel> sortOP = new ObjectPool<SortingModel>(() => { return new SortingModel(); });

        /// <summary>
        /// The search-debounce timer is pooled like the view models and is hooked and unhooked on
        /// each navigation.
        /// </summary>
        ObjectPool<DispatcherTimer> InputTM = new ObjectPool<DispatcherTimer>(() => { return new DispatcherTimer(); });

        ObjectPool<WPSettingsVM> wpsOP = new ObjectPool<WPSettingsVM>(() => { return new WPSettingsVM(); });

        private CustomersVM customersVM;
        private OrdersVM ordersVM;
        private ItemsVM itemsVM;
        private OrderItemsVM orderitemsVM;
        private CategItemsVM categitemsVM;
        private ParametersVM parametersVM;
        private QtyDiscountsVM qtydiscountsVM;
        private SortingModel sortingVM;
        private WPSettingsVM wpsettingsVM;
        private DispatcherTimer InputTimer;

        /// <summary>
        /// itemsListAll is this page's copy of App.itemsListAll, itemsListCtg (when set) is a
        /// category subset, and itemsList is what ItemsListView shows after sorting and filtering.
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
        private ASTP ItemInfo;
        private APAR ParamInfo;
        private APEK QtyDiscountInfo;
        private WPSET WPSettingInfo;
        private Grid grid;
        private object cit;

        /// <summary>
        /// Milliseconds counted since the last search keystroke, in steps of 50 per InputTimer
        /// tick; compared against search_time_delay.
        /// </summary>
        private int TimerTick;
        private int search_time_delay;
        /// <summary>
        /// Length of the previous query, used to detect a shortened query.
        /// </summary>
        private int prevLen;
        private string Query_Text = string.Empty;
        /// <summary>
        /// When true, OnNavigatedFrom skips all cleanup, so the lists and hookups survive to the
        /// next navigation; OnNavigatedTo sets it back to false.
        /// </summary>
        private bool cartflag = false;
        /// <summary>
        /// Set when the list must be re-sorted and rebound; scrollViewer_ViewChanged does the work
        /// and clears it.
        /// </summary>
        private bool source_upd;
        private bool validating;
        private bool holding;
        private bool text_calc;
        /// <summary>
        /// Together with field_name and text_calc, these hold a pending textbox_Calculation call
        /// that scrollViewer_ViewChanged runs.
        /// </summary>
        private object sender_obj;
        private string field_name;
        private Point initialPosition;

        public Items()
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
        /// Driven by the shared App.timer once per second to refresh the date and time text.
        /// </summary>
        void timer_Tick(object sender, object e)
        {
            this.curdate.Text = App.timeFormater.Format(DateTime.Now);
        }

        /// <summary>
        /// Runs every 50 ms while InputTimer is started. Example with the default delay of 300: the
        /// counter goes 0, 50, ... 300, 350, and the filter runs on the tick that sees 350, about
        /// 400 ms after the last keystroke. A new keystroke resets the counter to 0 and so restarts
        /// the wait.
        /// </summary>
        void InputTimer_Tick(object sender, object e)
        {
            if (TimerTick > search_time_delay)
            {
                // Stopping here makes the filter run once per pause in typing; the search handlers
                // start the timer again.
                InputTimer.Stop();
                TimerTick = 0;
                // Each filter pass starts again from the category or full list, which is unsorted,
                // so sorting is reapplied. A sort code other than "1" to "6" leaves the order
                // unchanged.
                itemsList = itemsListCtg != null ? itemsListCtg : itemsListAll;
                if (App.sortItems == "1") { itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList(); }
                if (App.sortItems == "2") { itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList(); }
                if (App.sortItems == "3") { itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList(); }
                if (App.sortItems == "4") { itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList(); }
                if (App.sortItems == "5") { itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList(); }
                if (App.sortItems == "6") { itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList(); }
                 // The filter runs on the whole category or full list, so a changed query or a
                 // longer id finds items that an earlier query left out.
                 itemsList = itemsList.Where(c => (c.StpIteCode.ToLower().Contains(Query_Text.ToLower()) || c.StpIteDescription.ToLower().Contains(Query_Text.ToLower()) || c.CocTrId == Query_Text)).ToList();
                // Code and description match case-insensitively as substrings, while CocTrId must
                // equal the query exactly; an empty query is contained in every string, so it
                // shows every item.
                ItemsListView.ItemsSource = itemsList;
    }
            else
            {
                // Still waiting: typing within the delay keeps the counter from reaching the
                // limit.
                TimerTick = TimerTick + 50;
            }
        }

        /// <summary>
        /// The order of steps matters: pooled objects must be fetched before any view model is
        /// used, and the event hookups here must match the unhooking in OnNavigatedFrom or handlers
        /// will stack up on each visit.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            cartflag = false;
            customersVM= cusOP.GetObject(); ordersVM= ordOP.GetObject(); itemsVM= iteOP.GetObject(); orderitemsVM= ordiOP.GetObject(); categitemsVM= catiOP.GetObject(); parametersVM= parOP.GetObject();
            qtydiscountsVM= qtydisOP.GetObject(); sortingVM= sortOP.GetObject(); InputTimer=InputTM.GetObject(); wpsettingsVM= wpsOP.GetObject();

            Rect bounds = Windows.UI.Xaml.Window.Current.CoreWindow.Bounds;
            RefreshView(bounds.Width);
            Window.Current.SizeChanged += Current_SizeChanged;
            var ova = ApplicationView.GetForCurrentView().Orientation.ToString();
            // RefreshView already calls RefreshCategItemsView in landscape, so in that orientation
            // it runs twice on arrival.
            if (ova == "Landscape") { RefreshCategItemsView(); }

            // App.timer is shared application-wide; this page adds its handler and sets a
            // one-second interval, and removes the handler on leaving.
            App.timer.Tick += timer_Tick;
            App.timer.Interval = TimeSpan.FromSeconds(1);
            App.timer.Start();
            
            InputTimer.Tick += InputTimer_Tick;
            // The 50 ms interval must match the step added to TimerTick in InputTimer_Tick, or the
            // delay in milliseconds no longer holds.
            InputTimer.Interval = TimeSpan.FromMilliseconds(50);
            TimerTick = 0;

            prevLen = 0;

            ParamInfo = parametersVM.GetParameters();
            var param = e.Parameter as string;
            int i = 0;
            int id_ord = 0;
            string id_cus = "";
            // The parameter has the form "customerId^orderId"; parts after the second are ignored,
            // and without a second part the order id stays 0. A second part that is not a whole
            // number makes Convert.ToInt32 throw.
            string[] strs = param.Split('^');
            foreach (string s in strs)
            {
                if (i == 0) { id_cus = s; }
                if (i == 1) { id_ord = Convert.ToInt32(s); }
                i++;
            }

    WPSettingInfo = wpsettingsVM.GetWPSetting("1");
    // The search delay in milliseconds comes from settings record "1"; a value converting to 0
    // falls back to 300.
    search_time_delay = Convert.ToInt32(WPSettingInfo.SetValue1a);
            if (search_time_delay == 0) { search_time_delay = 300; }

    CustInformation = customersVM.GetCustomer(id_cus);
            textBlock_CustName.Text = CustInformation.CusDescription + "   ΑΦΜ: " + CustInformation.CusAfm;

            // Taking a new list means the Clear in OnNavigatedFrom empties only this copy and
            // leaves App.itemsListAll intact.
            itemsListAll = new List<ASTP>(App.itemsListAll);
            // itemsList is still set here only when a previous OnNavigatedFrom skipped cleanup
            // because cartflag was true; then the earlier filtered list is kept and re-sorted.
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
                // An empty sort code throws away the kept list and shows every item unsorted; any
                // other unknown code keeps it as it is.
                if (App.sortItems == "") { itemsList = itemsListAll; }
            }
            ItemsListView.ItemsSource = itemsList;

            MyOrder = ordersVM.GetOrder(id_ord);
            // The order lines are loaded by the order's ThrAutonumber, not by the id passed in the
            // parameter.
            neworderitemsList = orderitemsVM.GetOrderItemsByOrd(MyOrder.ThrAutonumber).ToList();
            // The totals are accumulated in the text fields themselves, so each must start at "0"
            // before the loop parses and adds to it.
            icount.Text = "0"; itotalprice.Text = "0"; iunitsA.Text = "0"; iunitsB.Text = "0"; ifinalprice.Text = "0";
            icount.Text = neworderitemsList.Count.ToString();
            for (i = 0; i < neworderitemsList.Count; i++)
            {
                // Each step parses the running text back with Convert.ToDecimal and formats it as
                // "##0.00"; for example 0 plus 12.5 gives "12.50", then plus 3 gives "15.50".
                itotalprice.Text = (Convert.ToDecimal(itotalprice.Text) + neworderitemsList[i].TliAjia).ToString("##0.00");
                // Unit totals include the free quantities of each line as well as the charged
                // ones.
                iunitsA.Text = (Convert.ToDecimal(iunitsA.Text) + neworderitemsList[i].TliPosotitaA + neworderitemsList[i].TliPosotitaFreeA).ToString("##0.00");
                iunitsB.Text = (Convert.ToDecimal(iunitsB.Text) + neworderitemsList[i].TliPosotitaB + neworderitemsList[i].TliPosotitaFreeB).ToString("##0.00");
                ifinalprice.Text = (Convert.ToDecimal(ifinalprice.Text) + neworderitemsList[i].TliKAjia).ToString("##0.00");
            }
    
            sortingItems = sortingVM.getSorting("ite");

            // Slides the element bound to translate in from 1000 pixels to the left over 0.2
            // seconds.
            Storyboard storyboard = new Storyboard();
            {
                DoubleAnimation animation = new DoubleAnimation();
                { 
                    animation.From = -1000;
                    animation.To = 0;
                    animation.Duration = TimeSpan.FromSeconds(0.2);
                    Storyboard.SetTarget(animation, translate);
                    Storyboard.SetTargetProperty(animation, "X");
                    storyboard.Children.Add(animation);
                }
            };
            storyboard.Begin();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            source_upd = false;
            // The ScrollViewer exists only after the list's template is applied, which is why it
            // is looked up on Loaded rather than in OnNavigatedTo.
            scrollViewer = ItemsListView.GetFirstDescendantOfType<ScrollViewer>();
            if(scrollViewer != null)
            {
                scrollViewer.ViewChanged += scrollViewer_ViewChanged;
            }
            if(scrollViewer != null && App.scrollOffset > 0)
            {
                // Restores the offset saved in App.scrollOffset, with animation disabled so the
                // list jumps straight to it.
                scrollViewer.ChangeView(null, App.scrollOffset, null, true);
                scrollViewer.UpdateLayout();
            }
        }
        /// <summary>
        /// Fires on every scroll change, so a pending calculation is run here and validating is
        /// cleared each time.
        /// </summary>
        private void scrollViewer_ViewChanged(object sender, ScrollViewerViewChangedEventArgs e)
        {
            if(text_calc && sender_obj != null && field_name != null) { textbox_Calculation(sender_obj, field_name); }
            validating = false;
            if(source_upd)
            {
                if(scrollViewer != null)
                {
                    // The offset is saved before rebinding because resetting ItemsSource moves the
                    // list back to the top.
                    App.scrollOffset = scrollViewer.VerticalOffset;
                }

                // Clearing ItemsSource first makes the ListView rebind even when the sort code is
                // not 1 to 6 and the same list instance is assigned again.
                ItemsListView.ItemsSource = null;
                if (App.sortItems == "1") { itemsList = itemsList.OrderBy(c => c.StpIteDescription).ToList(); }
                if (App.sortItems == "2") { itemsList = itemsList.OrderBy(c => c.StpIteCode).ToList(); }
                if (App.sortItems == "3") { itemsList = itemsList.OrderBy(c => c.HistoryVisibility).ToList(); }
                if (App.sortItems == "4") { itemsList = itemsList.OrderByDescending(c => c.StpIteDescription).ToList(); }
                if (App.sortItems == "5") { itemsList = itemsList.OrderByDescending(c => c.StpIteCode).ToList(); }
                if (App.sortItems == "6") { itemsList = itemsList.OrderByDescending(c => c.HistoryVisibility).ToList(); }
                ItemsListView.ItemsSource = itemsList;
                source_upd = false;
                if (App.scrollOffset > 0)
                {
                    scrollViewer.ChangeView(null, App.scrollOffset, null, true);
                    scrollViewer.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// With cartflag true nothing is unhooked or released, so the next OnNavigatedTo adds its
        /// handlers again on top of the old ones.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if(cartflag == false)
            {
                // App.timer is stopped for the whole application, not just for this page.
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                InputTimer.Stop();
                InputTimer.Tick -= InputTimer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                if (scrollViewer != null)
                { scrollViewer.ViewChanged -= scrollViewer_ViewChanged; }

                // Returns every object taken in OnNavigatedTo to its pool, including the
                // InputTimer after it is stopped and unhooked.
                cusOP.PutObject(customersVM); ordOP.PutObject(ordersVM); iteOP.PutObject(itemsVM); ordiOP.PutObject(orderitemsVM); catiOP.PutObject(categitemsVM);
                parOP.PutObject(parametersVM); qtydisOP.PutObject(qtydiscountsVM); sortOP.PutObject(sortingVM); InputTM.PutObject(InputTimer); wpsOP.PutObject(wpsettingsVM);

                // Lists are emptied before their references are dropped; itemsList may be the same
                // instance as itemsListAll or itemsListCtg, so clearing one can empty the others.
                if (itemsList != null) { itemsList.Clear(); }
                if (itemsListAll != null) { itemsListAll.Clear(); }
                if (itemsListCtg != null) { itemsListCtg.Clear(); }
                if (categitemsList != null) { categitemsList.Clear(); }
                if (categitemspopupList != null) { categitemspopupList.Clear(); }
                if (neworderitemsList != null) { neworderitemsList.Clear(); }
                if (sortingItems != null) { sortingItems.Clear(); }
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
                ItemInfo = null;
                ParamInfo = null;
                QtyDiscountInfo = null;
                WPSettingInfo = null;
                scrollViewer = null;
                grid = null;
                cit = null;
                MyOrder = null;
            }
        }

        void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            var width = e.Size.Width;
            RefreshView(width);
        }

        /// <summary>
        /// Called on arrival and on each window resize; the orientation name picks both the layout
        /// work and the visual state.
        /// </summary>
        void RefreshView(double width)
        {
            var ova = ApplicationView.GetForCurrentView().Orientation.ToString();
            // The category popup is always closed on a layout change and is not reopened.
            if (CategItemsPopup.IsOpen)
            {
                CategItemsPopup.IsOpen = false;
            }
            if (ova == "Landscape")
            {
                RefreshCategItemsView();
            }
            if (ova == "Portrait")
            {
                // In portrait the popup border fills the window height minus 185 pixels (35 plus
                // 150).
                CategItemsPopupBorder.Height = Window.Current.Bounds.Height- 35-150;
            }

            // The sort and remarks popups are closed before the visual state changes and reopened
            // afterwards, so they are placed again for the new layout.
            Boolean sortpopup = false;
            Boolean remarkspopup = false;
            if (ItemsSortPopup.IsOpen)
            {
                ItemsSortPopup.IsOpen = false;
                sortpopup = true;
            }
            if (OrdRemarksPopup.IsOpen)
            {
                OrdRemarksPopup.IsOpen = false;
                remarkspopup = true;
            }
            VisualStateManager.GoToState(this, ova, false);
            if (sortpopup == true && ItemsSortPopup.IsOpen == false) { ItemsSortPopup.IsOpen = true; }
            if (remarkspopup == true && OrdRemarksPopup.IsOpen == false) { OrdRemarksPopup.IsOpen = true; }
        }

        /// <summary>
        /// Every query change closes the open popups and restarts the debounce wait from zero.
        /// </summary>
        private void ItemSearchBox_QueryChanged(SearchBox sender, SearchBoxQueryChangedEventArgs args)
        {
            if(CategItemsPopup.IsOpen)
            { CategItemsPopup.IsOpen = false; }
            if(OrdRemarksPopup.IsOpen)
            { OrdRemarksPopup.IsOpen = false; }
            if(ItemsSortPopup.IsOpen)
            { ItemsSortPopup.IsOpen = false; }
            TimerTick = 0;
            // A shorter or empty query puts back the category or full list; InputTimer_Tick also
            // starts each filter pass from that list.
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
            // Starting an already running timer keeps it running; only the reset counter lengthens
            // the wait.
            InputTimer.Start();
            // Stored after the comparison above, so the next change compares with this query's
            // length.
            prevLen = args.QueryText.Length;
        }

        /// <summary>
        /// Submitting a query does the same as changing it: it restarts the wait rather than
        /// filtering at once.
        /// </summary>
        void ItemSearch_QuerySubmitted(SearchBox sender, SearchBoxQuerySubmittedEventArgs args)
        {
            if (CategItemsPopup.IsOpen)
            { CategItemsPopup.IsOpen = false; }
            if (OrdRemarksPopup.IsOpen)
            { OrdRemarksPopup.IsOpen = false; }
            if (ItemsSortPopup.IsOpen)
            { ItemsSortPopup.IsOpen = false; }
            TimerTick = 0;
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
            InputTimer.Start();
            prevLen = args.QueryText.Length;
        }
    }
}
