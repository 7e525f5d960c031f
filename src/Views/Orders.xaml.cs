/*
 * Shows a list of orders, either one customer's orders or all orders, and lets the user sort,
 * copy, delete and send them, or open one in the OrderItems page. OnNavigatedTo takes each view
 * model from its own ObjectPool, starts the shared App.timer clock and loads the list through
 * RefreshOrderView. The handlers that leave the page, and OnNavigatedFrom when cartflag is false,
 * stop the timer, unhook the event handlers, hand the view models back with PutObject and drop the
 * lists. Before an order is opened, the ASTP item table is repriced for that order's customer
 * once, guarded by App.setupItems. The field ord carries the chosen order between handlers, and
 * cusCode selects single-customer or all-orders mode.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Windows.ApplicationModel.DataTransfer;
using Windows.Devices.Input;
using Windows.Storage;
using Windows.UI;
using Windows.UI.ViewManagement;
using Windows.UI.Input;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Navigation;
using Windows.Networking.Connectivity;
using Windows.Security.ExchangeActiveSyncProvisioning;
using SQLite;

using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;

namespace WinPOS.Views
{
    public sealed partial class Orders : Page
    {
        /// <summary>
        /// Each view model has a pool built with a factory lambda. The matching field below holds
        /// the instance taken in OnNavigatedTo, and every exit path returns it with PutObject
        /// before the page is left.
        /// </summary>
        private ObjectPool<InternetConnection> icOP = new ObjectPool<InternetConnection>(() => { return new InternetConnection(); });
        private InternetConnection IC;
        private ObjectPool<CustomersVM> cusOP = new ObjectPool<CustomersVM>(() => { return new CustomersVM(); });
        private CustomersVM customersVM;
        private ObjectPool<OrdersVM> ordOP = new ObjectPool<OrdersVM>(() => { return new OrdersVM(); });
        private OrdersVM ordersVM;
        private ObjectPool<ItemsVM> iteOP = new ObjectPool<ItemsVM>(() => { return new ItemsVM(); });
        private ItemsVM itemsVM;
        private ObjectPool<OrderItemsVM> ordiOP = new ObjectPool<OrderItemsVM>(() => { return new OrderItemsVM(); });
        private OrderItemsVM orderitemsVM;
        private ObjectPool<ParastatikaVM> prsOP = new ObjectPool<ParastatikaVM>(() => { return new ParastatikaVM(); });
        private ParastatikaVM parastatikaVM;
        private ObjectPool<TropPliromisVM> tropOP = new ObjectPool<TropPliromisVM>(() => { return new TropPliromisVM(); });
        private TropPliromisVM troppliromisVM;
        private ObjectPool<SortingModel> sortOP = new ObjectPool<SortingModel>(() => { return new SortingModel(); });
        private SortingModel sortingVM;

        /// <summary>
        /// Orders currently bound to OrdListView. RefreshOrderView replaces this list, the sort
        /// handlers replace it with a sorted copy, and the exit paths clear it and set it to null.
        /// </summary>
        List<ATHR> ordersList;
        /// <summary>
        /// Sort options for the current ordtype, loaded by RefreshOrderView and bound to
        /// OrdSortListView when the sort popup loads.
        /// </summary>
        List<SortingModel> sortingOrders;
        /// <summary>
        /// ScrollViewer inside OrdListView, used to save and restore the vertical offset through
        /// App.scrollOffset across a visit to the customer card page.
        /// </summary>
        ScrollViewer scrollViewer;
        /// <summary>
        /// Customer of the page in single-customer mode (set by RefreshOrderView), or of the order
        /// being opened or sent. It is read by the SQL repricing and the customer info popup, and
        /// cleared on most exits.
        /// </summary>
        ACUS CustomerInfo;
        ASTP ItemInfo;

        /// <summary>
        /// Customer code passed as the navigation parameter. Null means all-orders mode; that null
        /// is also what makes NewOrder_Click go back instead of creating an order.
        /// </summary>
        string cusCode = string.Empty;
        /// <summary>
        /// Either "ord_single" or "ord_multi". The sort handlers use it to map button tags to
        /// columns, and RefreshOrderView uses it to pick the sort options.
        /// </summary>
        string ordtype = "ord_single";

        /// <summary>
        /// Pointer position when a manipulation starts, compared with the end position in
        /// OnManipulationCompleted to detect a swipe.
        /// </summary>
        Windows.Foundation.Point initialPosition;
        /// <summary>
        /// Last order chosen through selection or item click, stored as object and cast to ATHR
        /// where used. A right swipe opens it only while it is non-null.
        /// </summary>
        object ord;

        /// <summary>
        /// Set only by CustCard_Click and reset in OnNavigatedTo. While it is true, OnNavigatedFrom
        /// skips its release block, because CustCard_Click has already done that work.
        /// </summary>
        public bool cartflag;

        public Orders()
        {
            this.InitializeComponent();
        }

        private void OnManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            initialPosition = e.Position;
        }
        private void OnManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            // A left swipe of at least 500 pixels that starts within the top 180 pixels goes back.
            // For example, a start at (900, 100) and an end at (350, 120) gives 550 ≥ 500 with Y
            // 100 < 180, so the page resets the saved scroll offset and the setup flag and calls
            // GoBack.
            if (initialPosition.X - e.Position.X >= 500 && initialPosition.Y < 180)
            {
               App.scrollOffset = 0;
               scrollViewer = null;
               App.setupItems = false;
               this.Frame.GoBack();
            }

            // A right swipe of at least 500 pixels opens the remembered order in OrderItems. This
            // check does not depend on the first one, and it does nothing until a selection or
            // click has set ord.
            if (e.Position.X - initialPosition.X >= 500 && ord != null)
            {
                // Set Parastatika Assets
                if (!App.setupItems)
                {
                    // CustomerInfo may already hold the page's customer from RefreshOrderView.
                    // Otherwise it is loaded from the selected order's customer code so the
                    // repricing has a customer to work with.
                    if (CustomerInfo == null) { CustomerInfo = customersVM.GetCustomer(((ATHR)ord).ThrCusCode); }
                    using (var _db = new SQLiteConnection(SQLiteConnectionString.DBPath, false))
                    {
                        string custimok = "";
                        string custcode = "";
                        // An empty or null timok is replaced by the fixed value "-999999" before
                        // it is bound to the APRT lookup parameter.
                        if (CustomerInfo.CusTimok == null || CustomerInfo.CusTimok == "") { custimok = "-999999"; }
                        else { custimok = CustomerInfo.CusTimok; }
                        // Only the part of the code before the first '~' is kept, and only when
                        // '~' is not the first character. For example, "C100~2" gives IndexOf 4,
                        // so custcode becomes "C100". "~X" and "C100" are kept whole.
                        if (CustomerInfo.CusCode.IndexOf('~') > 0) { custcode = CustomerInfo.CusCode.Substring(0, CustomerInfo.CusCode.IndexOf('~')); }
                        else { custcode = CustomerInfo.CusCode; }
                        // One UPDATE over every active ASTP row. UnitPrice is the first non-null
                        // value of: the customer's own APRI price, then an APRI price whose
                        // Pelates list contains the code wrapped in commas (",C100," inside
                        // ",C090,C100,"), then the APRT price for the timok, then StpPriceXond. A
                        // stored price of 0 counts as missing at each level. DiscountA and
                        // DiscountB use the same first two APRI levels and fall back to 0.
                        // Quantities, totals and line fields are reset. HistoryVisibility becomes
                        // 'Visible' only when AITK has a row for that customer and item. The eight
                        // arguments fill the ? placeholders in order.
                        _db.BeginTransaction();
                        _db.Execute("Update ASTP Set " +
                                    "UnitPrice = IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = StpIteCode And PriCusCode = ?), " +
                                                       "IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0), " +
                                                               "IfNull((Select Case When PrtPriceXond = 0 Then Null Else PrtPriceXond End From APRT Where PrtIteCode = StpIteCode And PrtTimokCode = ?), " +
                                                                       "StpPriceXond" +
                                                               "))), " +
                                    "UnitsA = 0, " +
                                    "UnitsB = 0, " +
                                    "TotalPrice = 0, " +
                                    "DiscountA = IfNull((Select PriEkptosi From APRI Where PriIteCode = StpIteCode And PriCusCode = ?)," +
                                                      "IfNull((Select PriEkptosi From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0)," +
                                                              "0)), " +
                                    "DiscountB = IfNull((Select PriEkptosi2 From APRI Where PriIteCode = StpIteCode And PriCusCode = ?)," +
                                                      "IfNull((Select PriEkptosi2 From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0)," +
                                                              "0)), " +
                                    "FinalPrice = 0, " +
                                    "TliAutoNumber = 0, " +
                                    "LineRemark = Null, " +
                                    "QtyFreeA = 0, " +
                                    "QtyFreeB = 0, " +
                                    "HistoryVisibility = Case When (Select Count(*) From AITK Where CUSCODE = ? And ITECODE = StpIteCode) > 0 Then 'Visible' Else 'Collapsed' End " +
                                    "Where IsActive = 1",
                                    custcode, custcode, custimok, custcode, custcode, custcode, custcode, custcode);
                        _db.Commit();
                    }
                    // The flag keeps the later swipe, click or new-order paths from repricing
                    // again. It is reset to false only by the paths that leave toward another
                    // customer (go back, or the customer list).
                    App.setupItems = true;
                }

                // Navigate to OrderItems Page
                if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
                if (CustInfoPopup.IsOpen) { CustInfoPopup.IsOpen = false; }
                // The page stops the shared timer and unhooks its handlers before navigating, so
                // the next page does not get this page's clock updates or resize handling.
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                icOP.PutObject(IC);
                cusOP.PutObject(customersVM);
                ordOP.PutObject(ordersVM);
                iteOP.PutObject(itemsVM);
                ordiOP.PutObject(orderitemsVM);
                prsOP.PutObject(parastatikaVM);
                tropOP.PutObject(troppliromisVM);
                sortOP.PutObject(sortingVM);
                CustomerInfo = null;
                ItemInfo = null;
                scrollViewer = null;
                // The order's ThrAutonumber, as a string, is the navigation parameter for
                // OrderItems. The cast needs ord to still be set here, so ord is cleared only
                // after this call.
                this.Frame.Navigate(typeof(OrderItems), ((ATHR)ord).ThrAutonumber.ToString());
                if (ordersList != null) { ordersList.Clear(); }
                if (sortingOrders != null) { sortingOrders.Clear(); }
                OrdListView.ItemsSource = null;
                OrdSortListView.ItemsSource = null;
                ordersList = null;
                sortingOrders = null;
                ord = null;
            }
        }

        private void timer_Tick(object sender, object e)
        {
            // Called once per second while this page owns App.timer, writing the current date and
            // time with the app-wide formatters.
            curdate.Text = App.dateFormater.Format(DateTime.Now) + "   " + App.timeFormater.Format(DateTime.Now);
        }
        /// <summary>
        /// Resets cartflag, takes one instance from each pool, applies the visual state for the
        /// window, hooks resize and the shared timer, reads the customer code, loads the orders and
        /// slides the content in.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            cartflag = false;

            IC = icOP.GetObject();
            customersVM = cusOP.GetObject();
            ordersVM = ordOP.GetObject();
            itemsVM = iteOP.GetObject();
            orderitemsVM = ordiOP.GetObject();
            parastatikaVM = prsOP.GetObject();
            troppliromisVM = tropOP.GetObject();
            sortingVM = sortOP.GetObject();

            var bounds = Window.Current.CoreWindow.Bounds;
            // Applies the orientation visual state once at entry. Current_SizeChanged keeps it in
            // step after that.
            RefreshView(bounds.Width);

            Window.Current.SizeChanged += Current_SizeChanged;
            App.timer.Tick += timer_Tick;
            App.timer.Interval = TimeSpan.FromSeconds(1);
            App.timer.Start();

            // "as" gives null for any parameter that is not a string, and a null cusCode puts the
            // page in all-orders mode.
            cusCode = e.Parameter as string;

            RefreshOrderView();

            // Animates the X property of the translate element from -1000 to 0 over 0.2 seconds,
            // so the content slides in from the left.
            var storyboard = new Storyboard();
            var animation = new DoubleAnimation();
            animation.From = -1000;
            animation.To = 0;
            animation.Duration = TimeSpan.FromSeconds(0.2);
            Storyboard.SetTarget(animation, translate);
            Storyboard.SetTargetProperty(animation, "X");
            storyboard.Children.Add(animation);

            storyboard.Begin();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Restores the offset that CustCard_Click saved before visiting the customer card. The
            // true argument jumps straight there without animating, and an offset of 0 skips the
            // restore.
            scrollViewer = OrdListView.GetFirstDescendantOfType<ScrollViewer>();
            if (scrollViewer != null && App.scrollOffset > 0)
            {
                scrollViewer.ChangeView(null, App.scrollOffset, null, true);
                scrollViewer.UpdateLayout();
            }
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // When cartflag is true, CustCard_Click has already returned the pooled objects and
            // cleared the lists, so this block is skipped. In every other case it does the same
            // cleanup as the click handlers.
            if (!cartflag)
            {
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                icOP.PutObject(IC);
                cusOP.PutObject(customersVM);
                ordOP.PutObject(ordersVM);
                iteOP.PutObject(itemsVM);
                ordiOP.PutObject(orderitemsVM);
                prsOP.PutObject(parastatikaVM);
                tropOP.PutObject(troppliromisVM);
                sortOP.PutObject(sortingVM);
                if (ordersList != null) { ordersList.Clear(); }
                if (sortingOrders != null) { sortingOrders.Clear(); }
                OrdListView.ItemsSource = null;
                OrdSortListView.ItemsSource = null;
                ordersList = null;
                sortingOrders = null;
                CustomerInfo = null;
                ItemInfo = null;
                ord = null;
                scrollViewer = null;
            }
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            var newWidth = e.Size.Width;
            RefreshView(newWidth);
        }

        private void RefreshView(double width)
        {
            // The orientation name of the current view is used directly as the visual state name.
            var visualState = ApplicationView.GetForCurrentView().Orientation.ToString();
            bool sortpopup = false;
            bool custinfopopup = false;

            // Any open popup is closed before the state change and reopened after it. Reopening
            // raises its Opened handler again, which recomputes its offsets for the new window
            // size.
            if (OrdSortPopup.IsOpen)
            {
                OrdSortPopup.IsOpen = false; sortpopup = true;
            }
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false; custinfopopup = true;
            }

            VisualStateManager.GoToState(this, visualState, false);

            if (sortpopup && !OrdSortPopup.IsOpen)
            {
                OrdSortPopup.IsOpen = true;
            }
            if (custinfopopup && !CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Creates a new, unsent order for the page's customer and opens it in OrderItems. In
        /// all-orders mode it only goes back.
        /// </summary>
        private void NewOrder_Click(object sender, RoutedEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
            if (CustInfoPopup.IsOpen) { CustInfoPopup.IsOpen = false; }

            //This is CustomerTrans Route
            if (cusCode == null)
            {
                // Navigate to OrdersMulti Page
                App.scrollOffset = 0;
                scrollViewer = null;
                App.setupItems = false;
                this.Frame.GoBack();
                return;
            }

            //This is CustomerOrders Route
            string date = string.Empty;
            string time = string.Empty;
            // Date and time are formatted as dd/MM/yy and HH:mm. For example, 5 March 2024 at
            // 14:07 gives "05/03/24" and "14:07", and ThrDateCmb joins them with a space.
            date = String.Format("{0:dd/MM/yy}", DateTime.Now);
            time = String.Format("{0:HH:mm}", DateTime.Now);
            string prscode = string.Empty;
            string prseira = string.Empty;
            string tpl = string.Empty;
            int prsnumber = 0;
            // The document type (prs code, series and number) is inherited in this order: the
            // customer's last order if its ThrPrsCode is non-empty, then the last order of any
            // customer, then the first APRS record. If all of them are missing, the values stay
            // empty and 0.
            ATHR lastOrd = ordersVM.GetLastCustOrder(cusCode);
            if (lastOrd != null)
            {
                if (lastOrd.ThrPrsCode != "")
                {
                    //Last Customer Order / Prs
                    prscode = lastOrd.ThrPrsCode;
                    prseira = lastOrd.ThrPrsSeira;
                    prsnumber = lastOrd.ThrPrsNumber;
                }
                else
                {
                    ATHR thisord = ordersVM.GetLastOrder();
                    if (thisord != null)
                    {
                        //Last Order / Prs
                        prscode = thisord.ThrPrsCode;
                        prseira = thisord.ThrPrsSeira;
                        prsnumber = thisord.ThrPrsNumber;
                    }
                    else
                    {
                        //First APRS / Prs
                        APRS firstprs = parastatikaVM.GetFirstPrs();
                        if (firstprs != null)
                        {
                            prscode = firstprs.PrsCode;
                            prseira = firstprs.PrsSeira;
                            prsnumber = firstprs.PrsNumber;
                        }
                    }
                }
                // The payment type comes from the customer's last order if it is non-empty.
                // Otherwise it is looked up from CustomerInfo.CusMetrPist, which RefreshOrderView
                // has loaded because cusCode is non-null on this path, and after that the first
                // ATPL record is used.
                if (lastOrd.ThrTPl != "")
                {
                    //Last Order TPl
                    tpl = lastOrd.ThrTPl;
                }
                else
                {
                    ATPL troppliromisid = troppliromisVM.GetTropPliromis(CustomerInfo.CusMetrPist);
                    if (troppliromisid != null)
                    {
                        tpl = troppliromisid.TplCode;
                    }
                    else
                    {
                        ATPL thisatpl = troppliromisVM.GetFirstTpl();
                        if (thisatpl != null)
                        {
                            //Firt Atpl
                            tpl = thisatpl.TplCode;
                        }
                    }
                }
            }
            else
            {
                //First APRS / Prs
                APRS firstprs = parastatikaVM.GetFirstPrs();
                if (firstprs != null)
                {
                    prscode = firstprs.PrsCode;
                    prseira = firstprs.PrsSeira;
                    prsnumber = firstprs.PrsNumber;
                }
                //Firt Atpl
                ATPL thisatpl = troppliromisVM.GetFirstTpl();
                if (thisatpl != null)
                {
                    tpl = thisatpl.TplCode;
                }
            }
            // ThrOrderNo null and ThrIsGot "0" mark the order as not yet sent. RefreshOrderView
            // counts it among the pending orders, and the selection toggle and send button act on
            // it. The amounts start at 0, the delivery date equals today's date, and
            // PrsDescription is looked up from the chosen prs code.
            ATHR newOrder = new ATHR
            {
                ThrAutonumber = ordersVM.GetNewOrderId(),
                ThrOrderNo = null,
                ThrDate = date,
                ThrPrsCode = prscode,
                ThrPrsSeira = prseira,
                ThrPrsNumber = prsnumber,
                ThrTime = time,
                ThrCusCode = cusCode,
                ThrCusTrigCode = null,
                ThrSynolo = 0,
                ThrEkptosi = 0,
                ThrKAjia = 0,
                ThrRemark = null,
                ThrCusMetrPist = null,
                ThrDeliveryDate = date,
                ThrDromologio = null,
                ThrIsGot = "0",
                ThrRest = null,
                ThrTPl = tpl,
                ThrFpa = 0,
                ThrDateCmb = date + ' ' + time,
                PrsDescription = parastatikaVM.GetParastDescr(prscode)
            };
            // The order is stored before the repricing and navigation, so OrderItems can load it
            // by the ThrAutonumber passed below.
            ordersVM.CreateOrder(newOrder);

            // Set Parastatika Assets
            if (!App.setupItems)
            {
                // This is the same repricing statement as in the swipe and item-click handlers,
                // here keyed on the page's own customer. Any change to the pricing rules must be
                // made in all of these copies.
                if (CustomerInfo == null) { CustomerInfo = customersVM.GetCustomer(cusCode); }
                using (var _db = new SQLiteConnection(SQLiteConnectionString.DBPath, false))
                {
                    string custimok = "";
                    string custcode = "";
                    if (CustomerInfo.CusTimok == null || CustomerInfo.CusTimok == "") { custimok = "-999999"; }
                    else { custimok = CustomerInfo.CusTimok; }
                    if (CustomerInfo.CusCode.IndexOf('~') > 0) { custcode = CustomerInfo.CusCode.Substring(0, CustomerInfo.CusCode.IndexOf('~')); }
                    else { custcode = CustomerInfo.CusCode; }
                    _db.BeginTransaction();
                    _db.Execute("Update ASTP Set " +
                                "UnitPrice = IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = StpIteCode And PriCusCode = ?), " +
                                                   "IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0), " +
                                                           "IfNull((Select Case When PrtPriceXond = 0 Then Null Else PrtPriceXond End From APRT Where PrtIteCode = StpIteCode And PrtTimokCode = ?), " +
                                                                   "StpPriceXond" +
                                                           "))), " +
                                "UnitsA = 0, " +
                                "UnitsB = 0, " +
                                "TotalPrice = 0, " +
                                "DiscountA = IfNull((Select PriEkptosi From APRI Where PriIteCode = StpIteCode And PriCusCode = ?)," +
                                                  "IfNull((Select PriEkptosi From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0)," +
                                                          "0)), " +
                                "DiscountB = IfNull((Select PriEkptosi2 From APRI Where PriIteCode = StpIteCode And PriCusCode = ?)," +
                                                  "IfNull((Select PriEkptosi2 From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0)," +
                                                          "0)), " +
                                "FinalPrice = 0, " +
                                "TliAutoNumber = 0, " +
                                "LineRemark = Null, " +
                                "QtyFreeA = 0, " +
                                "QtyFreeB = 0, " +
                                "HistoryVisibility = Case When (Select Count(*) From AITK Where CUSCODE = ? And ITECODE = StpIteCode) > 0 Then 'Visible' Else 'Collapsed' End " +
                                "Where IsActive = 1",
                                custcode, custcode, custimok, custcode, custcode, custcode, custcode, custcode);
                    _db.Commit();
                }
                App.setupItems = true;
            }

            // Navigate to OrderItems Page
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;
            Window.Current.SizeChanged -= Current_SizeChanged;
            icOP.PutObject(IC);
            cusOP.PutObject(customersVM);
            ordOP.PutObject(ordersVM);
            iteOP.PutObject(itemsVM);
            ordiOP.PutObject(orderitemsVM);
            prsOP.PutObject(parastatikaVM);
            tropOP.PutObject(troppliromisVM);
            sortOP.PutObject(sortingVM);
            CustomerInfo = null;
            ItemInfo = null;
            ord = null;
            scrollViewer = null;
            // The new order's number is the parameter. The lists are cleared and unbound only
            // after the Navigate call.
            this.Frame.Navigate(typeof(OrderItems), newOrder.ThrAutonumber.ToString());
            if (ordersList != null) { ordersList.Clear(); }
            if (sortingOrders != null) { sortingOrders.Clear(); }
            OrdListView.ItemsSource = null;
            OrdSortListView.ItemsSource = null;
            ordersList = null;
            sortingOrders = null;
        }

        private void SortOrders_Click(object sender, RoutedEventArgs e)
        {
            if (CustInfoPopup.IsOpen) { CustInfoPopup.IsOpen = false; }
            // Opening the sort popup first closes the customer info popup, so only one popup is
            // shown at a time.
            if (!OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = true; }
        }

        private void OrdSortListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
        }
        /// <summary>
        /// The sort options are bound when the popup loads, using whatever sortingOrders list
        /// RefreshOrderView last produced.
        /// </summary>
        private void OnOrdersSortPopupLoaded(object sender, RoutedEventArgs e)
        {
            OrdSortListView.ItemsSource = sortingOrders;
        }
        private void OrdersSortPopup_Opened(object sender, object e)
        {
            // Centers a popup of about 550 by 450, shifted 150 pixels lower. For a 1366 by 900
            // window this gives a vertical offset of 150 + (900 − 450) / 2 = 375 and a horizontal
            // offset of (1366 − 550) / 2 = 408.
            OrdSortPopup.VerticalOffset = 150 + ((Window.Current.Bounds.Height - 450) / 2);
            OrdSortPopup.HorizontalOffset = (Window.Current.Bounds.Width - 550) / 2;
        }

        /// <summary>
        /// The button's Tag selects the sort column. In single-customer mode tags 1–4 are
        /// autonumber, order number, total and prs code. All-orders mode puts customer code first,
        /// so tags 1–5 are shifted by one. An unknown tag leaves the order as it is but still
        /// rebinds the list.
        /// </summary>
        private void OrdSortAscClicked(object sender, RoutedEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }

            // The result is a new sorted list, so ordersList points to it and the ListView is
            // rebound to it. Later copy, send and delete lookups search this sorted list.
            var item = (Button)sender;
            string tag = item.Tag.ToString();

            if (ordtype == "ord_single")
            {
                if (tag == "1") { ordersList = ordersList.OrderBy(c => c.ThrAutonumber).ToList(); }
                if (tag == "2") { ordersList = ordersList.OrderBy(c => c.ThrOrderNo).ToList(); }
                if (tag == "3") { ordersList = ordersList.OrderBy(c => c.ThrSynolo).ToList(); }
                if (tag == "4") { ordersList = ordersList.OrderBy(c => c.ThrPrsCode).ToList(); }
            }
            if (ordtype == "ord_multi")
            {
                if (tag == "1") { ordersList = ordersList.OrderBy(c => c.ThrCusCode).ToList(); }
                if (tag == "2") { ordersList = ordersList.OrderBy(c => c.ThrAutonumber).ToList(); }
                if (tag == "3") { ordersList = ordersList.OrderBy(c => c.ThrOrderNo).ToList(); }
                if (tag == "4") { ordersList = ordersList.OrderBy(c => c.ThrSynolo).ToList(); }
                if (tag == "5") { ordersList = ordersList.OrderBy(c => c.ThrPrsCode).ToList(); }
            }
            OrdListView.ItemsSource = ordersList;
        }
        /// <summary>
        /// Same tag mapping as OrdSortAscClicked, in descending order.
        /// </summary>
        private void OrdSortDescClicked(object sender, RoutedEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }

            var item = (Button)sender;
            string tag = item.Tag.ToString();

            if (ordtype == "ord_single")
            {
                if (tag == "1") { ordersList = ordersList.OrderByDescending(c => c.ThrAutonumber).ToList(); }
                if (tag == "2") { ordersList = ordersList.OrderByDescending(c => c.ThrOrderNo).ToList(); }
                if (tag == "3") { ordersList = ordersList.OrderByDescending(c => c.ThrSynolo).ToList(); }
                if (tag == "4") { ordersList = ordersList.OrderByDescending(c => c.ThrPrsCode).ToList(); }
            }
            if (ordtype == "ord_multi")
            {
                if (tag == "1") { ordersList = ordersList.OrderByDescending(c => c.ThrCusCode).ToList(); }
                if (tag == "2") { ordersList = ordersList.OrderByDescending(c => c.ThrAutonumber).ToList(); }
                if (tag == "3") { ordersList = ordersList.OrderByDescending(c => c.ThrOrderNo).ToList(); }
                if (tag == "4") { ordersList = ordersList.OrderByDescending(c => c.ThrSynolo).ToList(); }
                if (tag == "5") { ordersList = ordersList.OrderByDescending(c => c.ThrPrsCode).ToList(); }
            }
            OrdListView.ItemsSource = ordersList;
        }

        private void OrdSortExitClicked(object sender, RoutedEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
        }

        private void CustInfo_Click(object sender, RoutedEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
            if (!CustInfoPopup.IsOpen) { CustInfoPopup.IsOpen = true; }
        }
        /// <summary>
        /// Fills the popup only when CustomerInfo is set. Balance and discount use "##0.00", so 5
        /// shows as "5.00" and 1234.5 as "1234.50".
        /// </summary>
        private void CustInfoPopupLoaded(object sender, RoutedEventArgs e)
        {
            if (CustomerInfo != null)
            {
                CIName.Text = CustomerInfo.CusDescription;
                CIProf.Text = CustomerInfo.CusProfesion;
                CIAddr.Text = CustomerInfo.CusAddress;
                CIPhone.Text = CustomerInfo.CusTelefon;
                CIAfm.Text = CustomerInfo.CusAfm;
                CIDoy.Text = CustomerInfo.CusDoy;
                CIBal.Text = CustomerInfo.CusYpoloipo.ToString("##0.00");
                CIDisc.Text = CustomerInfo.CusEkptosiPerCent.ToString("##0.00");
                CIRem.Text = CustomerInfo.CusRemarks;
            }
        }
        private void CustInfoPopup_Opened(object sender, object e)
        {
            // Centers a popup of about 700 by 740, shifted 90 pixels lower. A 1366 by 900 window
            // gives 90 + (900 − 740) / 2 = 170 vertically and (1366 − 700) / 2 = 333 horizontally.
            CustInfoPopup.VerticalOffset = 90 + ((Window.Current.Bounds.Height - 740) / 2);
            CustInfoPopup.HorizontalOffset = (Window.Current.Bounds.Width - 700) / 2;
        }

        /// <summary>
        /// Leaving for the customer list resets App.setupItems, so the next customer's items are
        /// repriced when one of their orders is opened.
        /// </summary>
        private void CustListClicked(object sender, RoutedEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
            if (CustInfoPopup.IsOpen) { CustInfoPopup.IsOpen = false; }
            App.setupItems = false;
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;
            Window.Current.SizeChanged -= Current_SizeChanged;
            icOP.PutObject(IC);
            cusOP.PutObject(customersVM);
            ordOP.PutObject(ordersVM);
            iteOP.PutObject(itemsVM);
            ordiOP.PutObject(orderitemsVM);
            prsOP.PutObject(parastatikaVM);
            tropOP.PutObject(troppliromisVM);
            sortOP.PutObject(sortingVM);
            CustomerInfo = null;
            ItemInfo = null;
            ord = null;
            scrollViewer = null;
            this.Frame.Navigate(typeof(Customers));
            if (ordersList != null) { ordersList.Clear(); }
            if (sortingOrders != null) { sortingOrders.Clear(); }
            OrdListView.ItemsSource = null;
            OrdSortListView.ItemsSource = null;
            ordersList = null;
            sortingOrders = null;
        }

        private void CustInfoExitClicked(object sender, RoutedEventArgs e)
        {
            if(CustInfoPopup.IsOpen) { CustInfoPopup.IsOpen = false; }
        }

        /// <summary>
        /// Opens the clicked order. The click item is stored in ord first, because both the
        /// repricing fallback and the navigation parameter read it.
        /// </summary>
        private void OrdListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
            ord = e.ClickedItem;
            // Set Parastatika Assets
            if (!App.setupItems)
            {
                // This is the same repricing as in OnManipulationCompleted. In all-orders mode
                // CustomerInfo is usually null here, so the clicked order's customer is loaded.
                if (CustomerInfo == null) { CustomerInfo = customersVM.GetCustomer(((ATHR)ord).ThrCusCode); }
                using (var _db = new SQLiteConnection(SQLiteConnectionString.DBPath, false))
                {
                    string custimok = "";
                    string custcode = "";
                    if (CustomerInfo.CusTimok == null || CustomerInfo.CusTimok == "") { custimok = "-999999"; }
                    else { custimok = CustomerInfo.CusTimok; }
                    if (CustomerInfo.CusCode.IndexOf('~') > 0) { custcode = CustomerInfo.CusCode.Substring(0, CustomerInfo.CusCode.IndexOf('~')); }
                    else { custcode = CustomerInfo.CusCode; }
                    _db.BeginTransaction();
                    _db.Execute("Update ASTP Set " +
                                "UnitPrice = IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = StpIteCode And PriCusCode = ?), " +
                                                   "IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0), " +
                                                           "IfNull((Select Case When PrtPriceXond = 0 Then Null Else PrtPriceXond End From APRT Where PrtIteCode = StpIteCode And PrtTimokCode = ?), " +
                                                                   "StpPriceXond" +
                                                           "))), " +
                                "UnitsA = 0, " +
                                "UnitsB = 0, " +
                                "TotalPrice = 0, " +
                                "DiscountA = IfNull((Select PriEkptosi From APRI Where PriIteCode = StpIteCode And PriCusCode = ?)," +
                                                  "IfNull((Select PriEkptosi From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0)," +
                                                          "0)), " +
                                "DiscountB = IfNull((Select PriEkptosi2 From APRI Where PriIteCode = StpIteCode And PriCusCode = ?)," +
                                                  "IfNull((Select PriEkptosi2 From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0)," +
                                                          "0)), " +
                                "FinalPrice = 0, " +
                                "TliAutoNumber = 0, " +
                                "LineRemark = Null, " +
                                "QtyFreeA = 0, " +
                                "QtyFreeB = 0, " +
                                "HistoryVisibility = Case When (Select Count(*) From AITK Where CUSCODE = ? And ITECODE = StpIteCode) > 0 Then 'Visible' Else 'Collapsed' End " +
                                "Where IsActive = 1",
                                custcode, custcode, custimok, custcode, custcode, custcode, custcode, custcode);
                    _db.Commit();
                }
                App.setupItems = true;
            }
            // Navigate to OrderItems Page
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;
            Window.Current.SizeChanged -= Current_SizeChanged;
            icOP.PutObject(IC);
            cusOP.PutObject(customersVM);
            ordOP.PutObject(ordersVM);
            iteOP.PutObject(itemsVM);
            ordiOP.PutObject(orderitemsVM);
            prsOP.PutObject(parastatikaVM);
            tropOP.PutObject(troppliromisVM);
            sortOP.PutObject(sortingVM);
            CustomerInfo = null;
            ItemInfo = null;
            scrollViewer = null;
            this.Frame.Navigate(typeof(OrderItems), ((ATHR)ord).ThrAutonumber.ToString());
            if (ordersList != null) { ordersList.Clear(); }
            if (sortingOrders != null) { sortingOrders.Clear(); }
            OrdListView.ItemsSource = null;
            OrdSortListView.ItemsSource = null;
            ordersList = null;
            sortingOrders = null;
            ord = null;
        }
        /// <summary>
        /// Toggles the action buttons in the selected row's header. An unsent order (ThrOrderNo
        /// null, ThrAutonumber &gt; 0) switches between two looks. In the first, Delete is shown on
        /// a lavender background. In the second, Copy and Send are shown on a transparent
        /// background. Sent orders are left unchanged.
        /// </summary>
        private void OrdListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
            Grid currentPaneGrid = null;
            SolidColorBrush Transparent = new SolidColorBrush(Colors.Transparent);
            SolidColorBrush CustomLavender = new SolidColorBrush(Colors.Transparent);
            CustomLavender.Color = Color.FromArgb(255, 245, 215, 255);
            // When the selection is cleared, SelectedItem is null. The handler then falls back to
            // the last item in RemovedItems, so that clicking a row again toggles it back.
            ord = OrdListView.SelectedItem;
            if (ord == null)
            {
                foreach (var itemToAdd in (IList<object>)e.RemovedItems)
                {
                    ord = itemToAdd;
                }
            }
            ATHR thisord = (ATHR)ord;
            // Walks the row container's visual tree. The ContentPresenters are collected first,
            // then the Buttons in the first one, and the Button named DeleteOrder is used to reach
            // the Grid that holds all three action buttons.
            var listViewitem = (ListViewItem)OrdListView.ContainerFromItem(ord);
            var columns = this.FindChildren<ContentPresenter>(listViewitem);
            if (columns != null && columns.Count > 0)
            {
                var expander = this.FindChildren<Button>(columns[0]);
                if (expander != null && expander.Count > 0)
                {
                    for (int i = 0; i < expander.Count; i++)
                    {
                        var cell = expander[i];
                        if (cell.Name == "DeleteOrder")
                        {   // getting header of current clicked listview item
                            currentPaneGrid = (Grid)cell.Parent;
                            // The three buttons are found by name inside that Grid. Because both
                            // branches return right away, only the first DeleteOrder match is
                            // handled.
                            if (currentPaneGrid != null && thisord.ThrAutonumber > 0)
                            {   // getting header buttons of current clicked listviewitem
                                var btnDel = (Button)currentPaneGrid.FindName("DeleteOrder");
                                var btnCpy = (Button)currentPaneGrid.FindName("CopyOrder");
                                var btnSnd = (Button)currentPaneGrid.FindName("SendOrder");
                                if (btnDel.Visibility == Visibility.Visible && thisord.ThrOrderNo == null)
                                {
                                    btnDel.Visibility = Visibility.Collapsed;
                                    btnCpy.Visibility = Visibility.Visible;
                                    btnSnd.Visibility = Visibility.Visible;
                                    currentPaneGrid.Background = Transparent;
                                    return;
                                }
                                else if (btnDel.Visibility == Visibility.Collapsed && thisord.ThrOrderNo == null)
                                {
                                    btnDel.Visibility = Visibility.Visible;
                                    btnCpy.Visibility = Visibility.Collapsed;
                                    btnSnd.Visibility = Visibility.Collapsed;
                                    currentPaneGrid.Background = CustomLavender;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree for every descendant of type childItem. When a
        /// child matches, its own subtree is not searched. A null parent gives null, not an empty
        /// list.
        /// </summary>
        private List<childItem> FindChildren<childItem>(DependencyObject parent) where childItem : DependencyObject
        {
            if (parent == null) return null;
            List<childItem> childrenList = new List<childItem>();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child != null && child is childItem)
                    childrenList.Add((childItem)child);
                else childrenList.AddRange(FindChildren<childItem>(child));
            }

            return childrenList;
        }

        /// <summary>
        /// Copies an order through ordersVM.CopyOrder, looked up by the autonumber stored in the
        /// button's Tag. An order with no lines is refused with a dialog. A result other than "ok"
        /// is shown to the user as the message.
        /// </summary>
        private async void OrderCopy_Click(object sender, RoutedEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
            if (CustInfoPopup.IsOpen) { CustInfoPopup.IsOpen = false; }
            var item = (Button)sender;
            int thrAutonumber = Convert.ToInt32(item.Tag.ToString());
            ATHR thisord = ordersList.First(p => p.ThrAutonumber == thrAutonumber);
            if (thisord == null)
            {
                return;
            }
            List<ATLI> lines = orderitemsVM.GetOrderItemsByOrd(thrAutonumber);
            if (lines.Count == 0)
            {
                var errDialog = new MessageDialog("Η Αντιγραφή δεν μπορεί να γίνει, γιατί η Παραγγελία δεν έχει γραμμές ...");
                await errDialog.ShowAsync();
                return;
            }
            string copyStatus = ordersVM.CopyOrder(thisord);
            if (copyStatus == "ok")
            {
                // RefreshOrderView reloads ordersList from the database right after this, so the
                // list shown afterward comes from that reload.
                ordersList.Add(thisord);
                RefreshOrderView();
                return;
            }
            var message = new MessageDialog(copyStatus);
            await message.ShowAsync();
            return;
        }

        /// <summary>
        /// Sends one order to the server. It checks connectivity and stored credentials, builds the
        /// order JSON by string concatenation, refuses orders with inactive items or lines without
        /// quantities, posts the JSON, and on success stores the server's order number.
        /// </summary>
        private async void OrderSend_Click(object sender, RoutedEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
            if (CustInfoPopup.IsOpen) { CustInfoPopup.IsOpen = false; }

            string Status = IC.InternetConnectionCheck();
            if (Status != "ok")
            {
                var messageDialog = new MessageDialog(Status);
                await messageDialog.ShowAsync();
                return;
            }

            var roamingSettings = ApplicationData.Current.RoamingSettings;
            // Url and UserId are read from roaming settings and Password from local settings. If
            // any one of them is missing, the send is refused before anything is built.
            if (!roamingSettings.Values.ContainsKey("Url") || !roamingSettings.Values.ContainsKey("UserId") || !ApplicationData.Current.LocalSettings.Values.ContainsKey("Password"))
            {
                var errDialog = new MessageDialog("Η Αποστολή απέτυχε. Ο Χρήστης έχει αποσυνδεθεί, πρέπει να εισάγετε πάλι Χρήστη και Κωδικό ...");
                await errDialog.ShowAsync();
                return;
            }

            var jsonClient = new JsonWebClient();
            var jsonDeserializer = new JsonDeserialization();
            var regex = new System.Text.RegularExpressions.Regex(@"\\u([0-9A-Fa-f]{4})");
            string newOrderNumber = "";

            var item = (Button)sender;
            // The send button's parent Grid holds the row's "ordnumber" TextBox, which receives
            // the new order number on success.
            Grid CurPane = (Grid)item.Parent;
            TextBox ordnumber = (TextBox)CurPane.FindName("ordnumber");

            // This are called from OrderCustomers List View
            int thrAutonumber = Convert.ToInt32(item.Tag.ToString());
            ATHR thisord = ordersList.First(p => p.ThrAutonumber == thrAutonumber);
            if (thisord == null)
            {
                var errDialog = new MessageDialog("Η Αποστολή απέτυχε. Πιθανόν η τρέχουσα Παραγγελία έχει διαγραφεί ...");
                await errDialog.ShowAsync();
                return;
            }
            // The customer is reloaded for this order, and the send is refused unless its IsActive
            // is "1".
            CustomerInfo = customersVM.GetCustomer(thisord.ThrCusCode);
            if (CustomerInfo.IsActive != "1")
            {
                var errDialog = new MessageDialog("Η Αποστολή δεν μπορεί να γίνει, γιατί ο Πελάτης της Παραγγελίας δεν είναι Ενεργός ...");
                await errDialog.ShowAsync();
                return;
            }
            string thisord_placeid = "";
            string thisord_warnings = "";
            if (thisord.ThrCusTrigCode != null) { thisord_placeid = (thisord.ThrCusTrigCode).Trim(); }
            if (thisord.ThrRemark != null) { thisord_warnings = (thisord.ThrRemark).Trim(); }
            // Every value goes out as a JSON string. Decimals have "," replaced by "." so that a
            // comma-decimal culture's "12,50" becomes "12.50". In the remark, "&" and newlines
            // become spaces, "\" becomes "/" and double quotes become backticks, so the text
            // cannot break the quoted JSON string.
            string header = "{\"ThrDeliveryDate\": \"" + (thisord.ThrDeliveryDate).Trim() + "\",\"ThrEkptosi\": \"" + ((thisord.ThrEkptosi).ToString()).Replace(",", ".") + "\",\"ThrPrsCode\": \"" + (thisord.ThrPrsCode).Trim() + "\",\"ThrCusTrigCode\": \"" + thisord_placeid + "\",\"ThrDate\": \"" + (thisord.ThrDate).Trim() + "\",\"ThrRemark\": \"" + (((thisord_warnings.Replace("&", " ")).Replace("\\", "/")).Replace(System.Environment.NewLine, " ").Replace('\r', ' ').Replace('\n', ' ')).Replace("\"", "`") + "\",\"ThrKAjia\": \"" + ((thisord.ThrKAjia).ToString()).Replace(",", ".") + "\",\"ThrCusCode\": \"" + (thisord.ThrCusCode).Trim() + "\",\"ThrTpl\": \"" + (thisord.ThrTPl).Trim() + "\",\"ThrItems\": [";
            string item_str = "";
            int items_no = 0;
            string items_noActive = "";
            // This are called from OrderItems List View
            List<ATLI> thisord_lines = orderitemsVM.GetOrderItemsByOrd(thrAutonumber);
            if (thisord_lines.Count == 0)
            {
                var errDialog = new MessageDialog("Η Αποστολή δεν μπορεί να γίνει, γιατί η Παραγγελία δεν έχει γραμμές ...");
                await errDialog.ShowAsync();
                return;
            }
            bool thisord_zeroItems = false;
            // For each line the item is looked up, and the codes of inactive items are gathered
            // into a comma-separated list. A line is flagged when both quantity A and quantity B
            // are ≤ 0. The first line's object is opened with "{" and each later one with ",{",
            // which keeps the array well formed.
            for (int i = 0; i < thisord_lines.Count; i++)
            {
                ItemInfo = itemsVM.GetItemInfo(thisord_lines[i].TliIteCode);
                if (ItemInfo.IsActive == "1") { items_no = items_no + 1; }
                else
                {
                    if(items_noActive == "") { items_noActive = thisord_lines[i].TliIteCode; }
                    else { items_noActive = items_noActive + ", " + thisord_lines[i].TliIteCode; }
                }
                if (thisord_lines[i].TliPosotitaA <= 0 && thisord_lines[i].TliPosotitaB <= 0) { thisord_zeroItems = true; }
                if (i == 0) { item_str = "{"; } else { item_str = ",{"; }
                // TliEkptosi2 goes out under the key TliEkptosiPerCent2, and the free quantities
                // go out as DiscPoso and DiscPoso2. The line remark is cleaned like the header
                // remark, and a null remark becomes empty.
                header = header + item_str + "\"TliEkptosi\": \"" + ((thisord_lines[i].TliEkptosi).ToString()).Replace(",", ".") + "\",\"TliEkptosiPerCent\": \"" + ((thisord_lines[i].TliEkptosiPerCent).ToString()).Replace(",", ".") + "\",\"TliKAjia\": \"" + ((thisord_lines[i].TliKAjia).ToString()).Replace(",", ".") + "\",\"TliPosotitaB\": \"" + ((thisord_lines[i].TliPosotitaB).ToString()).Replace(",", ".") + "\",\"TliEkptosiPerCent2\": \"" + ((thisord_lines[i].TliEkptosi2).ToString()).Replace(",", ".") + "\",\"TliIteCode\": \"" + (thisord_lines[i].TliIteCode).Trim() + "\",\"TliPosotitaA\": \"" + ((thisord_lines[i].TliPosotitaA).ToString()).Replace(",", ".") + "\",\"TliAjia\": \"" + ((thisord_lines[i].TliAjia).ToString()).Replace(",", ".") + "\",\"TliPrice\": \"" + ((thisord_lines[i].TliPrice).ToString()).Replace(",", ".") + "\",\"DiscPoso\": \"" + ((thisord_lines[i].TliPosotitaFreeA).ToString()).Replace(",", ".") + "\",\"DiscPoso2\": \"" + ((thisord_lines[i].TliPosotitaFreeB).ToString()).Replace(",", ".") + "\",\"LineRemark\": \"" + ((((((thisord_lines[i].TliLineRemark ?? "").Replace("&", " ")).Replace("\\", "/")).Replace(System.Environment.NewLine, " ").Replace('\r', ' ').Replace('\n', ' ')).Replace("\"", "`"))) + "\"}";
            }
            // The footer closes the item array and adds the total, the time and an empty ThrParag
            // field.
            string footer = "],\"ThrSynolo\": \"" + ((thisord.ThrSynolo).ToString()).Replace(",", ".") + "\",\"ThrTime\": \"" + (thisord.ThrTime).Trim() + "\",\"ThrParag\": \"\"}";
            string OrderString = header + footer;
            // KAPOIO EIDOS DEN EINAI ENERGO
            if (items_noActive != "")
            {
                var errDialog = new MessageDialog("Η Αποστολή δεν μπορεί να γίνει, γιατί η Παραγγελία περιέχει μη ενεργά Είδη: " + items_noActive + ".");
                await errDialog.ShowAsync();
                return;
            }
            // ULIKOI EIDOUS ME MIDENIKES POSOTITES
            if (thisord_zeroItems)
            {
                var errDialog = new MessageDialog("Η Αποστολή δεν μπορεί να γίνει, γιατί η Παραγγελία περιέχει Είδη με μηδενικές Ποσότητες ...");
                await errDialog.ShowAsync();
                return;
            }

            string orderCreateURI = "http://" + roamingSettings.Values["Url"].ToString() + "sendorders.php";

            // The body is form-encoded. Each value goes through Uri.EscapeDataString, so
            // characters such as "&" or "=" in the password or the JSON cannot split the fields.
            string orderCreatePostData = "login=" + Uri.EscapeDataString(roamingSettings.Values["UserId"].ToString()) +
                                  "&password=" + Uri.EscapeDataString(ApplicationData.Current.LocalSettings.Values["Password"].ToString()) +
                                  "&jathr=" + Uri.EscapeDataString(OrderString);

            string jsondataCleared = await jsonClient.HttpRequestSend(orderCreateURI, orderCreatePostData);
            // A bare "[]" response counts as failure. A response of 10 characters or fewer passes
            // both checks below without a dialog or any change.
            if (jsondataCleared.Trim() == "[]")
            {
                var errDialog = new MessageDialog("Η Αποστολή απέτυχε ...\n" + jsondataCleared);
                await errDialog.ShowAsync();
                return;
            }
            if (jsondataCleared.Length > 10)
            {
                // Success is recognized by the response starting with {"ThrParag. After
                // unescaping, Substring(13, Length − 16) drops the first 13 characters and the
                // last 3. For a 20-character response this takes the 4 characters at indexes
                // 13–16. Any remaining backslashes are then removed.
                if (jsondataCleared.Substring(0, 10) == "{\"ThrParag")
                {
                    jsondataCleared = regex.Replace(jsondataCleared, match => ((char)Int32.Parse(match.Value.Substring(2), System.Globalization.NumberStyles.HexNumber)).ToString());
                    newOrderNumber = (jsondataCleared.Substring(13, jsondataCleared.Length - 16)).Replace("\\", "");
                    ordnumber.Text = newOrderNumber;
                    // The number is written to the TextBox, the in-memory order and the database.
                    // The send button is then hidden, the row is greyed, and the list is reloaded
                    // so the sent and pending totals change.
                    thisord.ThrOrderNo = newOrderNumber;
                    ordersVM.UpdateOrderNo(thrAutonumber, newOrderNumber);
                    item.Visibility = Visibility.Collapsed;
                    CurPane.Background = new SolidColorBrush(Color.FromArgb(255, 230, 230, 230));
                    RefreshOrderView();
                }
                else
                {
                    var errDialog = new MessageDialog("Η Αποστολή απέτυχε ...\n" + jsondataCleared);
                    await errDialog.ShowAsync();
                    return;
                }
            }
        }

        /// <summary>
        /// Deletes an order through ordersVM.DeleteOrder. Selection is switched off while the
        /// handler runs and set back to Single at the end, whatever the outcome. A status other
        /// than "ok" is shown as a dialog.
        /// </summary>
        private async void OrderDelete_Click(object sender, RoutedEventArgs e)
        {
            OrdListView.SelectionMode = ListViewSelectionMode.None;
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
            if (CustInfoPopup.IsOpen) { CustInfoPopup.IsOpen = false; }
            var item = (Button)sender;
            int thrAutonumber = Convert.ToInt32(item.Tag.ToString());
            ATHR thisord = ordersList.First(p => p.ThrAutonumber == thrAutonumber);
            if(thisord != null)
            {
                string deleteStatus = ordersVM.DeleteOrder(thisord);
                if(deleteStatus == "ok")
                {
                    ordersList.Remove(thisord);
                    RefreshOrderView();
                }
                else
                {
                    var message = new MessageDialog(deleteStatus);
                    await message.ShowAsync();
                }
            }
            OrdListView.SelectionMode = ListViewSelectionMode.Single;
        }
        /// <summary>
        /// Reloads the list for the current mode and recomputes the summary. In single-customer
        /// mode it also loads CustomerInfo, fills the header and shows the customer buttons. In
        /// all-orders mode those buttons are hidden.
        /// </summary>
        public void RefreshOrderView()
        {
            if (cusCode != null)
            {
                CustomerInfo = customersVM.GetCustomer(cusCode);
                textBlock_CustName.Text = CustomerInfo.CusDescription + "   ΑΦΜ: " + CustomerInfo.CusAfm;
                textBlock_CustAdr.Text = CustomerInfo.CusAddress + "   ΤΗΛ: " + CustomerInfo.CusTelefon;
                CustInfo.Visibility = Visibility.Visible;
                CustCard.Visibility = Visibility.Visible;
                ordersList = ordersVM.GetOrdersByCus(cusCode);
                ordtype = "ord_single";
                sortingOrders = sortingVM.getSorting(ordtype);
            }
            else
            {
                CustInfo.Visibility = Visibility.Collapsed;
                CustCard.Visibility = Visibility.Collapsed;
                ordersList = ordersVM.GetOrders();
                ordtype = "ord_multi";
                sortingOrders = sortingVM.getSorting(ordtype);
            }
            OrdListView.ItemsSource = ordersList;
            oscount.Text = "0";
            ossynolo.Text = "0.00";
            otcount.Text = "0";
            otsynolo.Text = "0.00";
            ocount.Text = ordersList.Count.ToString();
            osynolo.Text = "0.00";
            // The totals are kept as text and parsed back on each pass, using the same culture for
            // formatting and parsing. An order with a non-empty ThrOrderNo counts as sent, and any
            // other order as pending. For example, a sent order of 10.5 and a pending one of 4
            // give counts 1 and 1 and sums 10.5 and 4. The grand total is recomputed as their sum
            // after every order, here 14.5.
            for (int i = 0; i < ordersList.Count; i++)
            {
                if (ordersList[i].ThrOrderNo != "" && ordersList[i].ThrOrderNo != null)
                {   // ORDERS PLACED..
                    oscount.Text = (Convert.ToInt32(oscount.Text) + 1).ToString();
                    ossynolo.Text = (Convert.ToDecimal(ossynolo.Text) + ordersList[i].ThrSynolo).ToString();
                }
                else
                {   // ORDERS NOT PLACED YET..
                    otcount.Text = (Convert.ToInt32(otcount.Text) + 1).ToString();
                    otsynolo.Text = (Convert.ToDecimal(otsynolo.Text) + ordersList[i].ThrSynolo).ToString();
                }
                    osynolo.Text = (Convert.ToDecimal(ossynolo.Text) + Convert.ToDecimal(otsynolo.Text)).ToString();
            }
        }

        /// <summary>
        /// Resets the saved scroll offset and the setup flag before going back. The pooled objects
        /// are released by OnNavigatedFrom, because cartflag is false on this path.
        /// </summary>
        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            if (OrdSortPopup.IsOpen) { OrdSortPopup.IsOpen = false; }
            if (CustInfoPopup.IsOpen) { CustInfoPopup.IsOpen = false; }

            App.scrollOffset = 0;
            App.setupItems = false;
            this.Frame.GoBack();
        }

        /// <summary>
        /// Opens the customer card page with CustomerInfo.CusCode. The list's scroll offset is
        /// saved in App.scrollOffset for Page_Loaded to restore on return, and cartflag is set so
        /// OnNavigatedFrom does not repeat this cleanup. CustomerInfo is read by the Navigate call
        /// below, so it is not cleared before it.
        /// </summary>
        private void CustCard_Click(object sender, RoutedEventArgs e)
        {
            if (CustomerInfo != null)
            {
                cartflag = true;
                scrollViewer = OrdListView.GetFirstDescendantOfType<ScrollViewer>();
                if (scrollViewer != null)
                { App.scrollOffset = scrollViewer.VerticalOffset; }
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                icOP.PutObject(IC);
                cusOP.PutObject(customersVM);
                ordOP.PutObject(ordersVM);
                iteOP.PutObject(itemsVM);
                ordiOP.PutObject(orderitemsVM);
                prsOP.PutObject(parastatikaVM);
                tropOP.PutObject(troppliromisVM);
                sortOP.PutObject(sortingVM);
                ItemInfo = null;
                scrollViewer = null;
                this.Frame.Navigate(typeof(CustomerTrans), CustomerInfo.CusCode);
                if (ordersList != null) { ordersList.Clear(); }
                if (sortingOrders != null) { sortingOrders.Clear(); }
                OrdListView.ItemsSource = null;
                OrdSortListView.ItemsSource = null;
                ordersList = null;
                sortingOrders = null;
            }
        }
    }
}
