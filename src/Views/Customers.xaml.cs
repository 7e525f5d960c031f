/*
 * Runs the customer list page of a point-of-sale app, where the user picks a customer before
 * moving on to orders, visits, collections or settings. On arrival the page takes its helper
 * objects from per-type pools, loads customers and sorting options, starts the shared clock timer
 * and listens for window resizes. Searches, category or route picks and sorts only change which
 * list the customer view shows. customersListOrg keeps the full load so the "All" actions can
 * bring it back. Picking a customer, by click or by a long left-to-right swipe, rewrites item
 * prices and discounts in ASTP for that customer and then navigates to Orders. Every exit path
 * stops the timer, detaches handlers, returns the pooled objects and releases the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using SQLite;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.Storage;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Media.Animation;

namespace WinPOS.Views
{
    public sealed partial class Customers : Windows.UI.Xaml.Controls.Page
    {
        /// <summary>
        /// Each pool gets a factory lambda for its type. OnNavigatedTo takes one instance from each
        /// pool into the matching field, and each path that leaves the page gives them back with
        /// PutObject. IC supplies the connection check used before synchronizing.
        /// </summary>
        private readonly ObjectPool<InternetConnection> icOP = new ObjectPool<InternetConnection>(() => new InternetConnection());
        private InternetConnection IC;
        /// <summary>
        /// SYNC is taken here on arrival, and taken and returned again around the Synchronize call
        /// in Synchronize_Click.
        /// </summary>
        private readonly ObjectPool<Synchronization> syncOP = new ObjectPool<Synchronization>(() => new Synchronization());
        private Synchronization SYNC;
        private readonly ObjectPool<CustomersVM> cusOP = new ObjectPool<CustomersVM>(() => new CustomersVM());
        private CustomersVM customersVM;
        private readonly ObjectPool<CategCustomersVM> catOP = new ObjectPool<CategCustomersVM>(() => new CategCustomersVM());
        private CategCustomersVM categcustomersVM;
        private readonly ObjectPool<DromCustomersVM> droOP = new ObjectPool<DromCustomersVM>(() => new DromCustomersVM());
        private DromCustomersVM dromcustomersVM;
        private readonly ObjectPool<ItemsVM> iteOP = new ObjectPool<ItemsVM>(() => new ItemsVM());
        private readonly ObjectPool<SortingModel> sortOP = new ObjectPool<SortingModel>(() => new SortingModel());
        private List<SortingModel> sortingCustomers;
        /// <summary>
        /// The list the customer view shows and the one that category picks, route picks and sorts
        /// replace. Those actions assign a new list rather than editing this one; search filters
        /// only change the view's ItemsSource and leave this field alone.
        /// </summary>
        private List<ACUS> customersList;
        /// <summary>
        /// After loading, this refers to the same list object as customersList, not a copy. Filters
        /// and sorts assign new lists to customersList, so this reference keeps the full load for
        /// CustList_Click and the two "All" handlers.
        /// </summary>
        private List<ACUS> customersListOrg;
        /// <summary>
        /// Categories and routes are filled only when their popups fire Loaded, so both stay null
        /// until then and their search handlers check for that.
        /// </summary>
        private List<ACCU> cusctgList;
        private List<ADRO> cusdroList;
        private SortingModel sortingVM;
        private ItemsVM itemsVM;
        /// <summary>
        /// Key passed to getSorting and checked by both sort handlers. Only the value "cus" lets
        /// the sort buttons reorder customers.
        /// </summary>
        string custype = "cus";
        /// <summary>
        /// Touch point recorded when a manipulation starts; OnManipulationCompleted measures the
        /// horizontal swipe distance from it.
        /// </summary>
        private Windows.Foundation.Point initialPosition;
        /// <summary>
        /// The chosen customer, set by an item click or by a selection change. It is cast to ACUS
        /// wherever it is read, and null means nothing is selected.
        /// </summary>
        private object cus;
        public Customers()
        {
            this.InitializeComponent();
        }
        private void OnManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            // Only the start point is kept; the end point arrives in the completed event.
            initialPosition = e.Position;
        }

        /// <summary>
        /// Classifies a finished manipulation by its horizontal distance alone; vertical movement
        /// is ignored. Both tests use 500 pixels and are opposite signs of the same difference, so
        /// at most one can pass; shorter swipes do nothing.
        /// </summary>
        private void OnManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            // Right to Left Swipe Detected
            if ((initialPosition.X - e.Position.X) >= 500)
            {
                // Go Back to Previous Page
                this.Frame.GoBack();
            }

            // Left to Right Swipe detected
            if ((e.Position.X - initialPosition.X) >= 500)
            {

                // check for item selected
                if (cus != null)
                {
                    // Update the Prices of the Items given the Customer           
                    using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath))
                    {
                        // t is the price-list code and c the customer code, both bound into the
                        // update below.
                        string t = "", c = "";
                        // A null or empty CusTimok is replaced by "-999999" so the price-list
                        // lookup is always bound to a non-empty value.
                        if (((ACUS)cus).CusTimok == null || ((ACUS)cus).CusTimok == "") 
                            t = "-999999";
                        else
                            t = ((ACUS)cus).CusTimok;
                        // Keeps only the part of the code before the first '~'. "C100~2" becomes
                        // "C100". A code with no '~' (IndexOf -1), or one that starts with '~'
                        // (IndexOf 0), is used whole because the test needs an index above 0.
                        if (((ACUS)cus).CusCode.IndexOf('~') > 0)
                            c = ((ACUS)cus).CusCode.Substring(0, ((ACUS)cus).CusCode.IndexOf('~'));
                        else
                            c = ((ACUS)cus).CusCode;

                        // The single UPDATE runs between BeginTransaction and Commit on a
                        // connection that the using block disposes.
                        db.BeginTransaction();
                        // For each active ASTP row, UnitPrice is the customer's own APRI price,
                        // else an APRI row whose Pelates list holds the code, else the APRT price
                        // for price list t, else StpPriceXond. Zero prices become NULL so the
                        // chain falls through. Discounts follow the same first two steps and
                        // default to 0. The quantity, total and line fields are zeroed.
                        db.Execute(@"Update ASTP Set " +
                                        "UnitPrice = IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = StpIteCode And PriCusCode = ?), IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0), IfNull((Select Case When PrtPriceXond = 0 Then Null Else PrtPriceXond End From APRT Where PrtIteCode = StpIteCode And PrtTimokCode = ?), StpPriceXond))), " +
                                        "UnitsA = 0, " +
                                        "UnitsB = 0, " +
                                        "TotalPrice = 0, " +
                                        "DiscountA = IfNull((Select PriEkptosi From APRI Where PriIteCode = StpIteCode And PriCusCode = ?),IfNull((Select PriEkptosi From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0),0)), " +
                                        "DiscountB = IfNull((Select PriEkptosi2 From APRI Where PriIteCode = StpIteCode And PriCusCode = ?),IfNull((Select PriEkptosi2 From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0),0)), " +
                                        "FinalPrice = 0, " +
                                        "TliAutoNumber = 0, " +
                                        "LineRemark = Null, " +
                                        "QtyFreeA = 0, " +
                                        "QtyFreeB = 0, " +
                                        "HistoryVisibility = Case When (Select Count(*) From AITK Where CUSCODE = ? And ITECODE = StpIteCode) > 0 Then 'Visible' Else 'Collapsed' End  " +
                                        "Where IsActive = 1", c, c, t, c, c, c, c, c);
                        // HistoryVisibility becomes 'Visible' only when AITK holds at least one
                        // row for this customer and item. When a scalar subquery finds several
                        // APRI rows, SQLite uses the first one it returns.
                        db.Commit();
                    }

                    // Close the Popups
                    if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
                    // Closing the popups first leaves none open over the page that comes next.
                    if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
                    if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

                    // Reset timer
                    App.timer.Stop();
                    // App.timer is shared across the app, so the Tick handler is removed as well
                    // as the timer stopped; otherwise ticks would keep writing to this page's
                    // clock.
                    App.timer.Tick -= timer_Tick;

                    // Dispose objects       
                    Window.Current.SizeChanged -= Current_SizeChanged;
                    // The pooled helpers go back before navigating. The Orders page then receives
                    // the full CusCode, including any '~' suffix, not the trimmed c used in the
                    // SQL.
                    this.icOP.PutObject(IC);
                    this.syncOP.PutObject(SYNC);
                    this.cusOP.PutObject(customersVM);
                    this.iteOP.PutObject(itemsVM);
                    this.catOP.PutObject(categcustomersVM);
                    this.droOP.PutObject(dromcustomersVM);
                    this.sortOP.PutObject(sortingVM);

                    // go to Items Page
                    this.Frame.Navigate(typeof(Orders), ((ACUS)cus).CusCode);

                    // release objects
                    if (customersList != null) customersList.Clear();
                    // The lists are emptied and then dropped, and every list view is detached, so
                    // the page keeps no customer data once it has moved on.
                    if (customersListOrg != null) customersListOrg.Clear();
                    if (cusctgList != null) cusctgList.Clear();
                    if (cusdroList != null) cusdroList.Clear();
                    if (customersList != null) customersList.Clear();
                    if (sortingCustomers != null) sortingCustomers.Clear();
                    CusListView.ItemsSource = null;
                    CusCtgListView.ItemsSource = null;
                    CusDroListView.ItemsSource = null;
                    CusListView.ItemsSource = null;
                    CusSortListView.ItemsSource = null;
                    customersList = null;
                    customersListOrg = null;
                    cusctgList = null;
                    cusdroList = null;
                    sortingCustomers = null;
                    // The selection is cleared last because cus was still needed for the
                    // navigation argument above.
                    cus = null;
                }
                else
                {
                    // Close the Popups
                    if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
                    // With no customer chosen, the same teardown runs, but Orders is opened with a
                    // null parameter and no prices are rewritten.
                    if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
                    if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

                    // Reset timer
                    App.timer.Stop();
                    App.timer.Tick -= timer_Tick;

                    // Dispose objects       
                    Window.Current.SizeChanged -= Current_SizeChanged;
                    // Each pooled instance goes back exactly as on the customer path above.
                    this.icOP.PutObject(IC);
                    this.syncOP.PutObject(SYNC);
                    this.cusOP.PutObject(customersVM);
                    this.iteOP.PutObject(itemsVM);
                    this.catOP.PutObject(categcustomersVM);
                    this.droOP.PutObject(dromcustomersVM);
                    this.sortOP.PutObject(sortingVM);

                    // Reset selected Customer
                    cus = null;

                    // Navigate without the Customer Code
                    this.Frame.Navigate(typeof(Orders), null);

                    // release objects
                    if (customersList != null) customersList.Clear();
                    // The release steps are the same as on the customer path.
                    if (customersListOrg != null) customersListOrg.Clear();
                    if (cusctgList != null) cusctgList.Clear();
                    if (cusdroList != null) cusdroList.Clear();
                    if (customersList != null) customersList.Clear();
                    if (sortingCustomers != null) sortingCustomers.Clear();
                    CusListView.ItemsSource = null;
                    CusCtgListView.ItemsSource = null;
                    CusDroListView.ItemsSource = null;
                    CusListView.ItemsSource = null;
                    CusSortListView.ItemsSource = null;
                    customersList = null;
                    customersListOrg = null;
                    cusctgList = null;
                    cusdroList = null;
                    sortingCustomers = null;
                }
            }
        }

        /// <summary>
        /// Sets up the page each time it is shown: take pooled helpers, match the visual state to
        /// the orientation, start the clock, load customers and sorting options, then slide the
        /// list in. The helpers must be taken before any handler that uses customersVM, IC or the
        /// view models can run.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Get objects
            this.IC = this.icOP.GetObject();
            // Every pooled field is filled here and emptied back into its pool on each exit path,
            // so the two lists of calls must stay matched.
            this.SYNC = this.syncOP.GetObject();
            this.customersVM = this.cusOP.GetObject();
            this.itemsVM = this.iteOP.GetObject();
            this.categcustomersVM = this.catOP.GetObject();
            this.dromcustomersVM = this.droOP.GetObject();
            this.sortingVM = this.sortOP.GetObject();

            // Refresh View
            var viewWidth = Window.Current.CoreWindow.Bounds.Width;
            // The view is refreshed once with the current width so the state is right before any
            // SizeChanged event arrives.
            RefreshView(viewWidth);
            // This subscription is removed on every exit path so that a page left behind does not
            // keep reacting to resizes.
            Window.Current.SizeChanged += Current_SizeChanged;

            // Start Clock
            App.timer.Tick += timer_Tick;
            // The shared timer's interval is set to one second here each time, whatever another
            // page left it at.
            App.timer.Interval = TimeSpan.FromSeconds(1);
            App.timer.Start();

            // Load the Customers
            customersList = customersVM.GetCustomers();
            // The full load is shown right away and its reference is kept below, not copied.
            CusListView.ItemsSource = customersList;
            // Both fields now name the same list object.
            customersListOrg = customersList;
            // The sorting options are loaded now but are bound to their list view only when the
            // sort popup fires Loaded.
            sortingCustomers = sortingVM.getSorting(custype);

            // Custom animation for List of Customers
            Storyboard sb = new Storyboard();
            // The list starts 1000 pixels to the left on the translate transform's X and reaches 0
            // in 0.2 seconds, so it slides in from the left.
            DoubleAnimation animLtoR = new DoubleAnimation { From = -1000, To = 0, Duration = TimeSpan.FromSeconds(.2) };
            Storyboard.SetTarget(animLtoR, translate);
            Storyboard.SetTargetProperty(animLtoR, "X");
            sb.Children.Add(animLtoR);
            sb.Begin();
        }
        /// <summary>
        /// Runs the same teardown as the buttons that navigate away, so leaving by any route (the
        /// back button, GoBack_Click or the swipe back) also stops the clock, detaches handlers,
        /// returns pooled objects and releases the lists.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Reset timer
            App.timer.Stop();
            // The shared timer keeps only handlers that remove themselves, so this removal must
            // stay paired with the += in OnNavigatedTo.
            App.timer.Tick -= timer_Tick;

            // Dispose objects          
            Window.Current.SizeChanged -= Current_SizeChanged;
            // The instances go back to the pools that OnNavigatedTo took them from.
            this.icOP.PutObject(IC);
            this.syncOP.PutObject(SYNC);
            this.cusOP.PutObject(customersVM);
            this.iteOP.PutObject(itemsVM);
            this.catOP.PutObject(categcustomersVM);
            this.droOP.PutObject(dromcustomersVM);
            this.sortOP.PutObject(sortingVM);

            // release objects
            if (customersList != null) customersList.Clear();
            // Lists are emptied before their references are set to null.
            if (customersListOrg != null) customersListOrg.Clear();
            if (cusctgList != null) cusctgList.Clear();
            if (cusdroList != null) cusdroList.Clear();
            if (customersList != null) customersList.Clear();
            if (sortingCustomers != null) sortingCustomers.Clear();
            CusListView.ItemsSource = null;
            CusCtgListView.ItemsSource = null;
            CusDroListView.ItemsSource = null;
            CusListView.ItemsSource = null;
            CusSortListView.ItemsSource = null;
            customersList = null;
            customersListOrg = null;
            cusctgList = null;
            cusdroList = null;
            sortingCustomers = null;
            cus = null;
        }
        /// <summary>
        /// Each tick writes the date and time, joined by three spaces, using the formatters held on
        /// App.
        /// </summary>
        private void timer_Tick(object sender, object e)
        {
            curdate.Text = App.dateFormater.Format(DateTime.Now) + "   " + App.timeFormater.Format(DateTime.Now);
        }

        // Change Orientation
        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            // Only the width is passed on; RefreshView takes the state from the view's
            // orientation.
            RefreshView(e.Size.Width);
        }
        /// <summary>
        /// The visual state name is the text of the current ApplicationViewOrientation value,
        /// "Landscape" or "Portrait", so the XAML states must carry those exact names. No
        /// transition is animated.
        /// </summary>
        private void RefreshView(double width)
        {
            // Toggle the orientation...
            var orientation = ApplicationView.GetForCurrentView().Orientation.ToString();

            // Goto the respective Orientation State
            VisualStateManager.GoToState(this, orientation, false);
        }
        /// <summary>
        /// Synchronizes the local database with a remote server once several gates pass: an
        /// available connection, stored credentials and the user's confirmation. The page's
        /// controls are hidden while the sync runs, and customers are reloaded only if the sync
        /// reports success.
        /// </summary>
        private async void Synchronize_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Internet connection avalaible?
            string strResult = string.Empty;
            // The check returns "ok" when a connection is available; any other string is itself
            // the message shown to the user.
            strResult = this.IC.InternetConnectionCheck();
            if (strResult != "ok")
            {
                var dialog = new MessageDialog(strResult);
                await dialog.ShowAsync();
            }
            else
            {
                // Get remote database settings
                ApplicationDataContainer roamingSettings = Windows.Storage.ApplicationData.Current.RoamingSettings;
                // All three keys (the password is in local settings) must exist before their values
                // are read below; otherwise the indexers would throw.
                if (!roamingSettings.Values.ContainsKey("Url") || !roamingSettings.Values.ContainsKey("UserId") || !ApplicationData.Current.LocalSettings.Values.ContainsKey("Password"))
                {
                    // Missing keys lead to a prompt to return to the sign-in screen and enter the
                    // user and password again.
                    MessageDialog mge = new MessageDialog("Πρέπει να επιστρέψτε στην οθόνη εισαγωγής και να εισάγετε πάλι Χρήστη και Κωδικό ...");
                    await mge.ShowAsync();
                }
                else if (roamingSettings.Values["Url"].ToString() == "/*...*/" || roamingSettings.Values["Url"].ToString() == "" || roamingSettings.Values["UserId"].ToString() == "" || ApplicationData.Current.LocalSettings.Values["Password"].ToString() == "")
                {
                    // Keys that exist but hold empty strings, or a Url equal to the literal
                    // compared above, get the same prompt.
                    MessageDialog mge = new MessageDialog("Πρέπει να επιστρέψτε στην οθόνη εισαγωγής και να εισάγετε πάλι Χρήστη και Κωδικό ...");
                    await mge.ShowAsync();
                }
                else
                {
                    // The confirmation dialog has two commands.
                    MessageDialog dialog = new MessageDialog("Επιλέξατε Συγχρονισμό. Eπιβεβαιώστε:");
                    UICommand synccom = new UICommand("Συγχρονισμός ...");
                    UICommand cancelcom = new UICommand("Άκυρο ...");
                    dialog.Commands.Add(synccom);
                    dialog.Commands.Add(cancelcom);
                    // Index 0 makes Synchronize the default command and index 1 makes Cancel the
                    // escape command.
                    dialog.DefaultCommandIndex = 0;
                    dialog.CancelCommandIndex = 1;
                    IUICommand command = await dialog.ShowAsync();

                    var commandLabel = command;
                    // ShowAsync returns the command object that was chosen, so comparing it with
                    // cancelcom by reference is enough. Choosing cancel does nothing.
                    if (commandLabel == cancelcom)
                    { }
                    else
                    {
                        // The list is detached before syncing. It is reattached only on success,
                        // so after a failed sync the list view stays empty until customers are
                        // loaded again.
                        CusListView.ItemsSource = null;

                        // Syncronize Flag
                        bool syncflag = false;

                        // Show the ProgresRing and Messages
                        pring.IsActive = true;
                        // While the sync runs, only the progress ring and its two messages stay
                        // visible; every button, search box and the list are collapsed so nothing
                        // else can be started.
                        pringmsg.Visibility = Visibility.Visible;
                        pringmsg1.Visibility = Visibility.Visible;
                        Synchronize.Visibility = Visibility.Collapsed;
                        CustCats.Visibility = Visibility.Collapsed;
                        CustDrom.Visibility = Visibility.Collapsed;
                        SortCustomers.Visibility = Visibility.Collapsed;
                        WPSettings.Visibility = Visibility.Collapsed;
                        textBlock_Search.Visibility = Visibility.Collapsed;
                        CustSearch.Visibility = Visibility.Collapsed;
                        textBlock_Afm.Visibility = Visibility.Collapsed;
                        CusListView.Visibility = Visibility.Collapsed;
                        CustList.Visibility = Visibility.Collapsed;
                        VisList.Visibility = Visibility.Collapsed;
                        ColList.Visibility = Visibility.Collapsed;
                        OrdList.Visibility = Visibility.Collapsed;

                        // Synchronize
                        this.SYNC = this.syncOP.GetObject();
                        // SYNC is taken from its pool again for this call and returned right
                        // after. The pringmsg1 text block is handed to Synchronize along with the
                        // Url, user id and password from settings.
                        syncflag = await this.SYNC.Synchronize(roamingSettings.Values["Url"].ToString(), roamingSettings.Values["UserId"].ToString(), ApplicationData.Current.LocalSettings.Values["Password"].ToString(), pringmsg1);
                        this.syncOP.PutObject(this.SYNC);

                        // Hide the Progress Ring and Messages
                        pring.IsActive = false;
                        // The controls come back whether the sync succeeded or failed.
                        pringmsg.Visibility = Visibility.Collapsed;
                        pringmsg1.Visibility = Visibility.Collapsed;
                        Synchronize.Visibility = Visibility.Visible;
                        CustCats.Visibility = Visibility.Visible;
                        CustDrom.Visibility = Visibility.Visible;
                        SortCustomers.Visibility = Visibility.Visible;
                        WPSettings.Visibility = Visibility.Visible;
                        textBlock_Search.Visibility = Visibility.Visible;
                        CustSearch.Visibility = Visibility.Visible;
                        textBlock_Afm.Visibility = Visibility.Visible;
                        CusListView.Visibility = Visibility.Visible;
                        CustList.Visibility = Visibility.Visible;
                        VisList.Visibility = Visibility.Visible;
                        ColList.Visibility = Visibility.Visible;
                        OrdList.Visibility = Visibility.Visible;

                        // Reload Customers
                        if (syncflag)
                        {
                            // The cached items came from the replaced tables
                            App.itemsListAll.Clear();
                            App.setupItems = false;

                            // Load the requested Customers
                            customersList = customersVM.GetCustomers();
                            // The new full list is shown and stored again as customersListOrg,
                            // because the previous lists were loaded before the sync.
                            CusListView.ItemsSource = customersList;
                            customersListOrg = customersList;
                        }
                        else
                        {
                            // Failure only shows a message asking the user to retry later; nothing
                            // is reloaded.
                            MessageDialog mge2 = new MessageDialog("Ο Συγχρονισμός απέτυχε. Δοκιμάστε αργότερα ...");
                            await mge2.ShowAsync();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Filters the current customersList, which may already be a category or route subset. Only
        /// the list view's ItemsSource changes, so a later sort or "All" works from the unfiltered
        /// list.
        /// </summary>
        private void CusSearchBox_QueryChanged(SearchBox sender, SearchBoxQueryChangedEventArgs args)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Bring the filtered results
            if (args.QueryText != null && customersList != null)
            {
                // The query is split on single spaces and every part must appear in the customer's
                // CusDescriptionAfmAddress, both passed through TextSearch.RemoveTonous. The query
                // "nik 123" keeps customers whose text contains both "nik" and "123". An empty
                // query, or a double space, yields an empty part that every string contains.
                CusListView.ItemsSource = customersList.Where(x =>
                    TextSearch.RemoveTonous(args.QueryText, true)
                    .Split(' ')
                    .All(TextSearch.RemoveTonous(x.CusDescriptionAfmAddress, true).Contains))
                    .ToList();
            }
        }
        /// <summary>
        /// Submitting applies the same filter as typing, so pressing Enter gives the same list that
        /// was already shown.
        /// </summary>
        private void CusSearchBox_QuerySubmitted(SearchBox sender, SearchBoxQuerySubmittedEventArgs args)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Bring the filtered results
            if (args.QueryText != null && customersList != null)
            {
                // The matching rule is the same as in CusSearchBox_QueryChanged.
                CusListView.ItemsSource = customersList.Where(x =>
                    TextSearch.RemoveTonous(args.QueryText, true)
                    .Split(' ')
                    .All(TextSearch.RemoveTonous(x.CusDescriptionAfmAddress, true).Contains))
                    .ToList();
            }
        }

        // Customers
        private void CusListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            // A clicked customer immediately gets the same price rewrite and navigation as the
            // left-to-right swipe on a selected customer.
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Select the Customer
            cus = e.ClickedItem;

            // Update the Prices of the Items given the Customer           
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // t and c are derived exactly as in OnManipulationCompleted: "-999999" for an
                // empty price list, and the code up to the first '~' after index 0.
                string t = "", c = "";
                if (((ACUS)cus).CusTimok == null || ((ACUS)cus).CusTimok == "")
                    t = "-999999";
                else
                    t = ((ACUS)cus).CusTimok;
                // The trim affects only the SQL arguments; the navigation below still passes the
                // full CusCode.
                if (((ACUS)cus).CusCode.IndexOf('~') > 0)
                    c = ((ACUS)cus).CusCode.Substring(0, ((ACUS)cus).CusCode.IndexOf('~'));
                else
                    c = ((ACUS)cus).CusCode;

                // The UPDATE text and the argument order c, c, t, c, c, c, c, c must stay
                // identical to the one in OnManipulationCompleted, or the two entry paths will
                // price items differently.
                db.BeginTransaction();
                // ASTP rows with IsActive other than 1 keep their previous values.
                db.Execute(@"Update ASTP Set " +
                                "UnitPrice = IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = StpIteCode And PriCusCode = ?), IfNull((Select Case When PriPriceXond = 0 Then Null Else PriPriceXond End From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0), IfNull((Select Case When PrtPriceXond = 0 Then Null Else PrtPriceXond End From APRT Where PrtIteCode = StpIteCode And PrtTimokCode = ?), StpPriceXond))), " +
                                "UnitsA = 0, " +
                                "UnitsB = 0, " +
                                "TotalPrice = 0, " +
                                "DiscountA = IfNull((Select PriEkptosi From APRI Where PriIteCode = StpIteCode And PriCusCode = ?),IfNull((Select PriEkptosi From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0),0)), " +
                                "DiscountB = IfNull((Select PriEkptosi2 From APRI Where PriIteCode = StpIteCode And PriCusCode = ?),IfNull((Select PriEkptosi2 From APRI Where PriIteCode = StpIteCode And Instr(Pelates, ',' || ? || ',') > 0),0)), " +
                                "FinalPrice = 0, " +
                                "TliAutoNumber = 0, " +
                                "LineRemark = Null, " +
                                "QtyFreeA = 0, " +
                                "QtyFreeB = 0, " +
                                "HistoryVisibility = Case When (Select Count(*) From AITK Where CUSCODE = ? And ITECODE = StpIteCode) > 0 Then 'Visible' Else 'Collapsed' End  " +
                                "Where IsActive = 1", c, c, t, c, c, c, c, c);
                // The commit finishes before the page tears down, so Orders reads the rewritten
                // prices.
                db.Commit();
            }

            // Reset timer
            App.timer.Stop();
            // Removing the handler keeps the shared timer from writing to this page after it is
            // left.
            App.timer.Tick -= timer_Tick;

            // Dispose objects       
            Window.Current.SizeChanged -= Current_SizeChanged;
            // The pooled helpers are returned before navigating to Orders.
            this.icOP.PutObject(IC);
            this.syncOP.PutObject(SYNC);
            this.cusOP.PutObject(customersVM);
            this.iteOP.PutObject(itemsVM);
            this.catOP.PutObject(categcustomersVM);
            this.droOP.PutObject(dromcustomersVM);
            this.sortOP.PutObject(sortingVM);

            // go to Items Page
            this.Frame.Navigate(typeof(Orders), ((ACUS)cus).CusCode);

            // release objects
            if (customersList != null) customersList.Clear();
            // The views are detached and the lists dropped; cus is cleared last, after its code
            // has been passed to Orders.
            if (customersListOrg != null) customersListOrg.Clear();
            if (cusctgList != null) cusctgList.Clear();
            if (cusdroList != null) cusdroList.Clear();
            if (customersList != null) customersList.Clear();
            if (sortingCustomers != null) sortingCustomers.Clear();
            CusListView.ItemsSource = null;
            CusCtgListView.ItemsSource = null;
            CusDroListView.ItemsSource = null;
            CusListView.ItemsSource = null;
            CusSortListView.ItemsSource = null;
            customersList = null;
            customersListOrg = null;
            cusctgList = null;
            cusdroList = null;
            sortingCustomers = null;
            cus = null;
        }
        /// <summary>
        /// Only records the selection for a later swipe; no prices change until a swipe or click
        /// commits to the customer. A cleared selection sets cus to null, and a swipe then opens
        /// Orders without a customer.
        /// </summary>
        private void CusListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Select the Customer
            cus = CusListView.SelectedItem;
        }

        /// <summary>
        /// Opens CustomerVisits for the customer whose code is stored in the clicked button's Tag.
        /// A null Tag passes null, the same as VisList_Click.
        /// </summary>
        private void Visit_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Open the Customers Visitations
            var btn = (sender as Button);
            // The Tag is read before teardown, which clears the lists the button's item came from.
            string cuscode = null;
            if (btn.Tag != null) cuscode = btn.Tag.ToString();

            // Reset timer
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;

            // Dispose objects       
            Window.Current.SizeChanged -= Current_SizeChanged;
            this.icOP.PutObject(IC);
            this.syncOP.PutObject(SYNC);
            this.cusOP.PutObject(customersVM);
            this.iteOP.PutObject(itemsVM);
            this.catOP.PutObject(categcustomersVM);
            this.droOP.PutObject(dromcustomersVM);
            this.sortOP.PutObject(sortingVM);

            // Reset selected Customer
            cus = null;

            // Navigate with the Customer Code
            this.Frame.Navigate(typeof(CustomerVisits), cuscode);

            // release objects
            if (customersList != null) customersList.Clear();
            // The release steps are the same as on the other exit paths.
            if (customersListOrg != null) customersListOrg.Clear();
            if (cusctgList != null) cusctgList.Clear();
            if (cusdroList != null) cusdroList.Clear();
            if (customersList != null) customersList.Clear();
            if (sortingCustomers != null) sortingCustomers.Clear();
            CusListView.ItemsSource = null;
            CusCtgListView.ItemsSource = null;
            CusDroListView.ItemsSource = null;
            CusListView.ItemsSource = null;
            CusSortListView.ItemsSource = null;
            customersList = null;
            customersListOrg = null;
            cusctgList = null;
            cusdroList = null;
            sortingCustomers = null;
        }
        /// <summary>
        /// Opens Collections for the customer code held in the button's Tag, or with null when
        /// there is none; the teardown matches Visit_Click.
        /// </summary>
        private void Collection_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Open the Customers Collections
            var btn = (sender as Button);
            string cuscode = null;
            // The Tag is converted with ToString, so any object stored there becomes its string
            // form.
            if (btn.Tag != null) cuscode = btn.Tag.ToString();

            // Reset timer
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;

            // Dispose objects       
            Window.Current.SizeChanged -= Current_SizeChanged;
            this.icOP.PutObject(IC);
            this.syncOP.PutObject(SYNC);
            this.cusOP.PutObject(customersVM);
            this.iteOP.PutObject(itemsVM);
            this.catOP.PutObject(categcustomersVM);
            this.droOP.PutObject(dromcustomersVM);
            this.sortOP.PutObject(sortingVM);

            // Reset selected Customer
            cus = null;

            // Navigate with the Customer Code
            this.Frame.Navigate(typeof(Collections), cuscode);

            // release objects
            if (customersList != null) customersList.Clear();
            // The lists and views are released after the navigation call, as on every exit path.
            if (customersListOrg != null) customersListOrg.Clear();
            if (cusctgList != null) cusctgList.Clear();
            if (cusdroList != null) cusdroList.Clear();
            if (customersList != null) customersList.Clear();
            if (sortingCustomers != null) sortingCustomers.Clear();
            CusListView.ItemsSource = null;
            CusCtgListView.ItemsSource = null;
            CusDroListView.ItemsSource = null;
            CusListView.ItemsSource = null;
            CusSortListView.ItemsSource = null;
            customersList = null;
            customersListOrg = null;
            cusctgList = null;
            cusdroList = null;
            sortingCustomers = null;
        }
        /// <summary>
        /// Only one popup is open at a time: the route and sort popups close before the categories
        /// popup opens.
        /// </summary>
        private void CustCats_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;
            if (!CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = true;
        }

        /// <summary>
        /// Acts only while the categories popup is open. It brings back the full load kept in
        /// customersListOrg and drops any category, route or sort result.
        /// </summary>
        private void CustCatsAllClicked(object sender, RoutedEventArgs e)
        {
            if (CustCatsPopup.IsOpen)
            {
                // Close the Popup
                CustCatsPopup.IsOpen = false;

                // Reload all Customers
                customersList = customersListOrg;
                CusListView.ItemsSource = customersList;
            }
        }

        // Cathegories View
        private void OnCustCatsPopupLoaded(object sender, RoutedEventArgs e)
        {
            // Load the Cathegories
            cusctgList = categcustomersVM.GetCategCustomers();
            // Categories are loaded again each time the popup raises Loaded, replacing any earlier
            // list and its search filter.
            CusCtgListView.ItemsSource = cusctgList;
        }
        /// <summary>
        /// Replaces customersList with the customers of the clicked category. customersListOrg is
        /// left alone, so "All" can still restore the full set.
        /// </summary>
        private void CusCtgListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (CustCatsPopup.IsOpen)
            {
                // Close the Popup
                CustCatsPopup.IsOpen = false;

                // Identify the selected Cathegory and get the Customers
                var selcus = e.ClickedItem;
                // The clicked item is cast to ACCU, and its CcuCode selects the customers.
                customersList = customersVM.GetCategoryCustomers(((ACCU)selcus).CcuCode);
                CusListView.ItemsSource = customersList;
            }
        }
        /// <summary>
        /// Filters the category list only while its popup is open, with the same word-by-word rule
        /// as the customer search.
        /// </summary>
        private void CcuSearchBox_QueryChanged(SearchBox sender, SearchBoxQueryChangedEventArgs args)
        {
            if (CustCatsPopup.IsOpen)
            {
                // Bring the filtered results
                if (args.QueryText != null && cusctgList != null)
                {
                    // Code and description are joined without a separator, so code "01" with
                    // description "Retail" is searched as "01Retail" and the part "1R" also
                    // matches.
                    CusCtgListView.ItemsSource = cusctgList.Where(x =>
                        TextSearch.RemoveTonous(args.QueryText, true)
                        .Split(' ')
                        .All(TextSearch.RemoveTonous(x.CcuCode + x.CcuDescription, true).Contains))
                        .ToList();
                }
            }
        }

        /// <summary>
        /// Opens the routes popup after closing the category and sort popups.
        /// </summary>
        private void CustDrom_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;
            if (!CustDromPopup.IsOpen) CustDromPopup.IsOpen = true;
        }

        /// <summary>
        /// Restores the full customer list from customersListOrg, as CustCatsAllClicked does, but
        /// only while the route popup is open.
        /// </summary>
        private void CustDromAllClicked(object sender, RoutedEventArgs e)
        {
            if (CustDromPopup.IsOpen)
            {
                // Close the Popup
                CustDromPopup.IsOpen = false;

                // Reload all Customers
                customersList = customersListOrg;
                CusListView.ItemsSource = customersList;
            }
        }

        // Routes View
        private void OnCustDromPopupLoaded(object sender, RoutedEventArgs e)
        {
            // Load the Routes
            cusdroList = dromcustomersVM.GetDromCustomers();
            // Routes are reloaded each time the popup raises Loaded.
            CusDroListView.ItemsSource = cusdroList;
        }

        /// <summary>
        /// Shows only the customers of the clicked route; customersListOrg stays the full set.
        /// </summary>
        private void CusDroListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (CustDromPopup.IsOpen)
            {
                // Close the Popup
                CustDromPopup.IsOpen = false;

                // Identify the selected Route and get the Customers
                var selcus = e.ClickedItem;
                // The clicked item is cast to ADRO, and its DroCode selects the customers.
                customersList = customersVM.GetDromologioCustomers(((ADRO)selcus).DroCode);
                CusListView.ItemsSource = customersList;
            }
        }
        /// <summary>
        /// Filters routes only while their popup is open, using the same rule as the category
        /// search.
        /// </summary>
        private void DroSearchBox_QueryChanged(SearchBox sender, SearchBoxQueryChangedEventArgs args)
        {
            if (CustDromPopup.IsOpen)
            {
                // Bring the filtered results
                if (args.QueryText != null && cusdroList != null)
                {
                    // DroCode and DroDescription are joined without a separator before matching.
                    CusDroListView.ItemsSource = cusdroList.Where(x =>
                        TextSearch.RemoveTonous(args.QueryText, true)
                        .Split(' ')
                        .All(TextSearch.RemoveTonous(x.DroCode + x.DroDescription, true).Contains))
                        .ToList();
                }
            }
        }

        /// <summary>
        /// Shows the full load again without leaving the page, dropping category, route, sort and
        /// search results.
        /// </summary>
        private void CustList_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Reload all Customers
            customersList = customersListOrg;
            CusListView.ItemsSource = customersList;
        }

        /// <summary>
        /// Opens CustomerVisits with no customer code after the usual teardown.
        /// </summary>
        private void VisList_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Reset timer
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;

            // Dispose objects       
            Window.Current.SizeChanged -= Current_SizeChanged;
            this.icOP.PutObject(IC);
            this.syncOP.PutObject(SYNC);
            this.cusOP.PutObject(customersVM);
            this.iteOP.PutObject(itemsVM);
            this.catOP.PutObject(categcustomersVM);
            this.droOP.PutObject(dromcustomersVM);
            this.sortOP.PutObject(sortingVM);

            // Reset selected Customer
            cus = null;

            // Navigate without the Customer Code
            this.Frame.Navigate(typeof(CustomerVisits), null);

            // release objects
            if (customersList != null) customersList.Clear();
            if (customersListOrg != null) customersListOrg.Clear();
            if (cusctgList != null) cusctgList.Clear();
            if (cusdroList != null) cusdroList.Clear();
            if (customersList != null) customersList.Clear();
            if (sortingCustomers != null) sortingCustomers.Clear();
            CusListView.ItemsSource = null;
            CusCtgListView.ItemsSource = null;
            CusDroListView.ItemsSource = null;
            CusListView.ItemsSource = null;
            CusSortListView.ItemsSource = null;
            customersList = null;
            customersListOrg = null;
            cusctgList = null;
            cusdroList = null;
            sortingCustomers = null;
        }

        /// <summary>
        /// Opens Collections with no customer code after the usual teardown.
        /// </summary>
        private void ColList_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Reset timer
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;

            // Dispose objects       
            Window.Current.SizeChanged -= Current_SizeChanged;
            this.icOP.PutObject(IC);
            this.syncOP.PutObject(SYNC);
            this.cusOP.PutObject(customersVM);
            this.iteOP.PutObject(itemsVM);
            this.catOP.PutObject(categcustomersVM);
            this.droOP.PutObject(dromcustomersVM);
            this.sortOP.PutObject(sortingVM);

            // Reset selected Customer
            cus = null;

            // Navigate without the Customer Code
            this.Frame.Navigate(typeof(Collections), null);

            // release objects
            if (customersList != null) customersList.Clear();
            if (customersListOrg != null) customersListOrg.Clear();
            if (cusctgList != null) cusctgList.Clear();
            if (cusdroList != null) cusdroList.Clear();
            if (customersList != null) customersList.Clear();
            if (sortingCustomers != null) sortingCustomers.Clear();
            CusListView.ItemsSource = null;
            CusCtgListView.ItemsSource = null;
            CusDroListView.ItemsSource = null;
            CusListView.ItemsSource = null;
            CusSortListView.ItemsSource = null;
            customersList = null;
            customersListOrg = null;
            cusctgList = null;
            cusdroList = null;
            sortingCustomers = null;
        }

        /// <summary>
        /// Opens Orders with no customer and rewrites no prices, unlike the click and swipe paths.
        /// </summary>
        private void OrdList_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Reset timer
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;

            // Dispose objects       
            Window.Current.SizeChanged -= Current_SizeChanged;
            this.icOP.PutObject(IC);
            this.syncOP.PutObject(SYNC);
            this.cusOP.PutObject(customersVM);
            this.iteOP.PutObject(itemsVM);
            this.catOP.PutObject(categcustomersVM);
            this.droOP.PutObject(dromcustomersVM);
            this.sortOP.PutObject(sortingVM);

            // Reset selected Customer
            cus = null;

            // Navigate without the Customer Code
            this.Frame.Navigate(typeof(Orders), null);

            // release objects
            if (customersList != null) customersList.Clear();
            if (customersListOrg != null) customersListOrg.Clear();
            if (cusctgList != null) cusctgList.Clear();
            if (cusdroList != null) cusdroList.Clear();
            if (customersList != null) customersList.Clear();
            if (sortingCustomers != null) sortingCustomers.Clear();
            CusListView.ItemsSource = null;
            CusCtgListView.ItemsSource = null;
            CusDroListView.ItemsSource = null;
            CusListView.ItemsSource = null;
            CusSortListView.ItemsSource = null;
            customersList = null;
            customersListOrg = null;
            cusctgList = null;
            cusdroList = null;
            sortingCustomers = null;
        }
        /// <summary>
        /// Closes the categories popup without changing the customer list.
        /// </summary>
        private void CustCatsExitClicked(object sender, RoutedEventArgs e)
        {
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
        }
        /// <summary>
        /// Closes the routes popup without changing the customer list.
        /// </summary>
        private void CustDromExitClicked(object sender, RoutedEventArgs e)
        {
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
        }
        /// <summary>
        /// Opens the sort popup after closing the other two.
        /// </summary>
        private void SortCustomers_Click(object sender, RoutedEventArgs e)
        {
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (!CusSortPopup.IsOpen) CusSortPopup.IsOpen = true;
        }

        // Sorting View
        private void CusSortListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Choosing a sort option only closes the popup; the sorting itself is done by the
            // ascending and descending buttons.
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;
        }
        private void OnCustomersSortPopupLoaded(object sender, RoutedEventArgs e)
        {
            // Binds the options that OnNavigatedTo loaded with getSorting.
            CusSortListView.ItemsSource = sortingCustomers;
        }
        /// <summary>
        /// Positions the popup from the window bounds each time it opens. With a 1366 by 768
        /// window, the offsets are 150 + (768 − 450) / 2 = 309 from the top and (1366 − 550) / 2 =
        /// 408 from the left.
        /// </summary>
        private void CustomersSortPopup_Opened(object sender, object e)
        {
            // Find the center of the page and set the position of the popup
            this.CusSortPopup.VerticalOffset = 150 + (Window.Current.Bounds.Height - 450) / 2;
            this.CusSortPopup.HorizontalOffset = (Window.Current.Bounds.Width - 550) / 2;
        }

        /// <summary>
        /// Sorts customersList in ascending order by the field that the button's Tag names, then
        /// rebinds the view; any search filter on the view is dropped.
        /// </summary>
        private void CusSortAscClicked(object sender, RoutedEventArgs e)
        {
            // Close the Popup
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Take Tag of Button
            var btn = (sender as Button);
            // The Tag selects the key: "1" description, "2" code, "3" Afm. Any other value leaves
            // the order as it was.
            var btntag = btn.Tag.ToString();

            // Sort ascending according to the field and order customers
            if (custype == "cus")
            {
                // Each branch builds a new list, so customersListOrg keeps its original order for
                // the "All" actions.
                if (btntag == "1") customersList = customersList.OrderBy(c => c.CusDescription).ToList();
                if (btntag == "2") customersList = customersList.OrderBy(c => c.CusCode).ToList();
                if (btntag == "3") customersList = customersList.OrderBy(c => c.CusAfm).ToList();
            }

            // Reload all Customers
            CusListView.ItemsSource = customersList;
        }
        /// <summary>
        /// Mirrors CusSortAscClicked with descending order for the same Tag values.
        /// </summary>
        private void CusSortDescClicked(object sender, RoutedEventArgs e)
        {
            // Close the Popup
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Take Tag of Button
            var btn = (sender as Button);
            var btntag = btn.Tag.ToString();

            // Sort descending according to the field and order customers
            if (custype == "cus")
            {
                // OrderByDescending builds a new list, leaving customersListOrg in its loaded
                // order.
                if (btntag == "1") customersList = customersList.OrderByDescending(c => c.CusDescription).ToList();
                if (btntag == "2") customersList = customersList.OrderByDescending(c => c.CusCode).ToList();
                if (btntag == "3") customersList = customersList.OrderByDescending(c => c.CusAfm).ToList();
            }

            // Reload all Customers
            CusListView.ItemsSource = customersList;
        }

        /// <summary>
        /// Closes the sort popup without reordering.
        /// </summary>
        private void CusSortExitClicked(object sender, RoutedEventArgs e)
        {
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;
        }

        /// <summary>
        /// Opens the WPSettings page with no parameter after the same teardown as the other exit
        /// buttons.
        /// </summary>
        private void WPSettings_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Reset timer
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;

            // Dispose objects       
            Window.Current.SizeChanged -= Current_SizeChanged;
            this.icOP.PutObject(IC);
            this.syncOP.PutObject(SYNC);
            this.cusOP.PutObject(customersVM);
            this.iteOP.PutObject(itemsVM);
            this.catOP.PutObject(categcustomersVM);
            this.droOP.PutObject(dromcustomersVM);
            this.sortOP.PutObject(sortingVM);

            // Reset selected Customer
            cus = null;

            // Navigate without the Customer Code
            this.Frame.Navigate(typeof(WPSettings), null);

            // release objects
            if (customersList != null) customersList.Clear();
            if (customersListOrg != null) customersListOrg.Clear();
            if (cusctgList != null) cusctgList.Clear();
            if (cusdroList != null) cusdroList.Clear();
            if (customersList != null) customersList.Clear();
            if (sortingCustomers != null) sortingCustomers.Clear();
            CusListView.ItemsSource = null;
            CusCtgListView.ItemsSource = null;
            CusDroListView.ItemsSource = null;
            CusListView.ItemsSource = null;
            CusSortListView.ItemsSource = null;
            customersList = null;
            customersListOrg = null;
            cusctgList = null;
            cusdroList = null;
            sortingCustomers = null;
        }

        /// <summary>
        /// Only closes the popups and goes back; the timer, handlers, pooled objects and lists are
        /// released by OnNavigatedFrom when the frame leaves this page.
        /// </summary>
        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            // Close the Popups
            if (CustCatsPopup.IsOpen) CustCatsPopup.IsOpen = false;
            if (CustDromPopup.IsOpen) CustDromPopup.IsOpen = false;
            if (CusSortPopup.IsOpen) CusSortPopup.IsOpen = false;

            // Go to Previous page
            this.Frame.GoBack();
        }
    }
}
