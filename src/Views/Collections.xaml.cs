/*
 * Shows a list of collections, either for the one customer whose code comes in as the navigation
 * parameter or for all customers when that parameter is null, with running totals split by whether
 * a collection already has a collection number. RefreshCollectionView loads the list and totals
 * from the view models. Sorting, the customer-info popup and the per-row copy, send, delete and
 * print buttons all work on the shared collectionsList and then rebind ColListView. Sending builds
 * a JSON body by hand, posts it with stored credentials and saves the collection number the server
 * returns, while printing writes an HTML receipt to local storage and opens it. View models are
 * taken from object pools in OnNavigatedTo and handed back, with the clock timer and size handler
 * unhooked, before the page is left; cartflag tells OnNavigatedFrom that CustCard_Click has
 * already done this.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Json;
using Windows.Storage;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Automation;
using Windows.UI.Xaml.Automation.Peers;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Windows.UI.ViewManagement;
using Windows.UI.Popups;
using Windows.System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using System.Linq;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using WinPOS.ViewModels;

namespace WinPOS.Views
{
    public sealed partial class Collections : Page
    {
        /// <summary>
        /// One pool per helper type, each given a factory lambda for its type; the instances are
        /// taken in OnNavigatedTo and put back in OnNavigatedFrom or in the handlers that navigate
        /// away themselves.
        /// </summary>
        private ObjectPool<InternetConnection> icOP = new ObjectPool<InternetConnection>(() => {return (new InternetConnection());});
        private ObjectPool<CustomersVM> cusOP = new ObjectPool<CustomersVM>(() => { return (new CustomersVM()); });
        private ObjectPool<CollectionsVM> colOP = new ObjectPool<CollectionsVM>(() => { return (new CollectionsVM()); });
        private ObjectPool<CollectionItemsVM> coliOP = new ObjectPool<CollectionItemsVM>(() => { return (new CollectionItemsVM()); });
        private ObjectPool<ParastatikaVM> prsOP = new ObjectPool<ParastatikaVM>(() => { return (new ParastatikaVM()); });
        private ObjectPool<ParametersVM> parOP = new ObjectPool<ParametersVM>(() => { return (new ParametersVM()); });
        private ObjectPool<BanksVM> bankOP = new ObjectPool<BanksVM>(() => { return (new BanksVM()); });
        private ObjectPool<SortingModel> sortOP = new ObjectPool<SortingModel>(() => { return (new SortingModel()); });

        /// <summary>
        /// Current instances taken from the pools above; they are only valid between OnNavigatedTo
        /// and the matching PutObject calls.
        /// </summary>
        private InternetConnection IC;
        private CustomersVM customersVM;
        private CollectionsVM collectionsVM;
        private CollectionItemsVM collectionitemsVM;
        private ParastatikaVM parastatikaVM;
        private ParametersVM parametersVM;
        private BanksVM banksVM;
        private SortingModel sortingVM;
        /// <summary>
        /// Rows bound to ColListView; sorting replaces it with a new ordered list, and copy, send
        /// and delete look rows up in it by ThrAutonumber.
        /// </summary>
        private List<ATHRX> collectionsList;
        /// <summary>
        /// Sort options for the sort popup, loaded for the current coltype so the button Tags line
        /// up with the keys used in ColSortAscClicked and ColSortDescClicked.
        /// </summary>
        private List<SortingModel> sortingCollections;
        private ScrollViewer scrollViewer;

        /// <summary>
        /// Customer code from the navigation parameter; null switches the page to the all-customers
        /// list and makes New Collection go back instead of creating a record.
        /// </summary>
        private string cusCode = String.Empty;
        /// <summary>
        /// Customer record shown in the header and info popup; send and print overwrite it with the
        /// customer of the collection they act on.
        /// </summary>
        private ACUS CustomerInfo;
        /// <summary>
        /// Company parameters read once per visit in OnNavigatedTo and used for the printed receipt
        /// header.
        /// </summary>
        private APAR ParamInfo;
        /// <summary>
        /// Either col_single (one customer) or col_multi (all customers); it decides which field
        /// each sort button Tag maps to.
        /// </summary>
        private string coltype = "col_single";
        /// <summary>
        /// Touch point where a manipulation began, compared in OnManipulationCompleted to detect a
        /// back swipe.
        /// </summary>
        private Point initialPosition;
        /// <summary>
        /// Item last clicked or selected in ColListView.
        /// </summary>
        private Object col;
        /// <summary>
        /// Set only by CustCard_Click so that the next OnNavigatedFrom skips the cleanup that
        /// handler has already done and keeps the saved scroll offset.
        /// </summary>
        private bool cartflag;


        /// <summary>
        /// XAML wires the handlers below; data is loaded in OnNavigatedTo, not here.
        /// </summary>
        public Collections()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Only the starting point is kept; the decision is made when the manipulation ends.
        /// </summary>
        private void OnManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            initialPosition = e.Position;
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            // A leftward swipe of at least 500 pixels that started within the top 180 pixels goes
            // back; for example a start at X 800, Y 100 ending at X 250 moves 550 and navigates,
            // while the same swipe starting at Y 300 does nothing.
            if ((initialPosition.X - e.Position.X >= 500) && (initialPosition.Y < 180))
            {
                // Clearing the shared offset means the next list page opened does not restore a
                // stale scroll position in its Page_Loaded.
                App.scrollOffset = 0;
                this.scrollViewer = null;
                this.Frame.GoBack();
            }
        }

        /// <summary>
        /// Runs once a second while the page is active and writes the current date and time,
        /// formatted by the app-wide formatters, into the header clock.
        /// </summary>
        private void timer_Tick(object sender, object e)
        {
            curdate.Text = App.dateFormater.Format(DateTime.Now) + "   " + App.timeFormater.Format(DateTime.Now);
        }


        /// <summary>
        /// Sets the page up on each arrival, including when coming back from another page, so
        /// everything cleared on the way out is loaded again here.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Reset so that the next departure does the normal cleanup unless CustCard_Click sets
            // it again.
            this.cartflag = false;
            // obj pooling
            IC = icOP.GetObject();
            // The order of these takes does not matter, but all must happen before RefreshView and
            // RefreshCollectionView use the view models.
            customersVM = cusOP.GetObject();
            collectionsVM = colOP.GetObject();
            collectionitemsVM = coliOP.GetObject();
            parastatikaVM = prsOP.GetObject();
            parametersVM = parOP.GetObject();
            sortingVM = sortOP.GetObject();
            banksVM = bankOP.GetObject();
            // Applies the visual state for the current orientation before anything is shown.
            RefreshView(Window.Current.CoreWindow.Bounds.Width);
            Window.Current.SizeChanged += Current_SizeChanged;
            // The timer is shared through App, so the handler is added here and removed on every
            // exit path to avoid duplicate ticks on later visits.
            App.timer.Tick += timer_Tick;
            App.timer.Interval = TimeSpan.FromSeconds(1);
            App.timer.Start();

            // The as cast leaves cusCode null when no string was passed, which selects the
            // all-customers mode in RefreshCollectionView.
            cusCode = e.Parameter as string;
            // Loaded before the list so the print handler always has company data for this visit.
            ParamInfo = parametersVM.GetParameters();
            RefreshCollectionView();

            // Slides the page content in from 1000 pixels to the left to its normal place over 0.2
            // seconds.
            Storyboard story = new Storyboard();
            DoubleAnimation anim = new DoubleAnimation { From = -1000, To = 0, Duration = TimeSpan.FromSeconds(.2) };
            Storyboard.SetTarget(anim, translate);
            Storyboard.SetTargetProperty(anim, "X");
            story.Children.Add(anim);
            story.Begin();
        }

        /// <summary>
        /// Restores the list's scroll position saved by CustCard_Click when returning from the
        /// customer card; an offset of 0 means nothing was saved.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // scrollviewer set offset
            scrollViewer = ColListView.GetFirstDescendantOfType<ScrollViewer>();
            if (scrollViewer != null && App.scrollOffset > 0)
            {
                // The final true argument disables the scroll animation, so the list appears
                // already at the saved place.
                scrollViewer.ChangeView(null, App.scrollOffset, null, true);
                scrollViewer.UpdateLayout();
            }
        }

        /// <summary>
        /// Leaving the page by back navigation or swipe comes through here; cleanup is skipped when
        /// CustCard_Click already did it, so the pooled objects are not put back twice.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // When the skip happens, App.scrollOffset keeps the value saved by CustCard_Click for
            // Page_Loaded on return.
            if (!cartflag)
            {
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                // obj pooling
                icOP.PutObject(IC);
                cusOP.PutObject(customersVM);
                colOP.PutObject(collectionsVM);
                coliOP.PutObject(collectionitemsVM);
                prsOP.PutObject(parastatikaVM);
                parOP.PutObject(parametersVM);
                sortOP.PutObject(sortingVM);
                bankOP.PutObject(banksVM);
                // The lists are emptied and unbound so the page holds no row data once it is no
                // longer shown.
                if (collectionsList != null)
                {
                    collectionsList.Clear();
                }
                if (sortingCollections != null)
                {
                    sortingCollections.Clear();
                }
                ColListView.ItemsSource = null;
                ColSortListView.ItemsSource = null;
                collectionsList = null;
                sortingCollections = null;
                CustomerInfo = null;
                ParamInfo = null;
                col = null;
                scrollViewer = null;
            }
        }

        /// <summary>
        /// Follows window resizes so the visual state and open popups are recomputed for the new
        /// size.
        /// </summary>
        private void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            var newWidth = e.Size.Width;
            RefreshView(newWidth);
        }

        /// <summary>
        /// The width argument is not read; the state name comes from the view orientation, for
        /// example Landscape or Portrait, and must match a visual state defined in the XAML.
        /// </summary>
        private void RefreshView(double width)
        {
            // ToString on the orientation enum gives the state name used by GoToState below.
            string viewState = ApplicationView.GetForCurrentView().Orientation.ToString();
            bool colopen = false;
            bool openinfo = false;
            // save popup state if open
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
                colopen = true;
            }
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false;
                openinfo = true;
            }
            // fix popup location
            VisualStateManager.GoToState(this, viewState, false);
            // Popups that were open are closed before the state change and reopened after it, so
            // their Opened handlers recompute offsets for the new window size.
            if (colopen && ColSortPopup.IsOpen == false) {
                ColSortPopup.IsOpen = true;
            }
            if (openinfo && CustInfoPopup.IsOpen == false) {
                CustInfoPopup.IsOpen = true;
            }
        }


        /// <summary>
        /// Creates an empty collection for the current customer, choosing its document code, series
        /// and number from earlier records, then opens it in CollectionItems.
        /// </summary>
        private void NewCollection_Click(object sender, RoutedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false;
            }
            // In the all-customers list there is no customer to attach a collection to, so the
            // button simply returns to the previous page.
            if (cusCode == null) // no Customer
            {
                App.scrollOffset = 0;
                this.scrollViewer = null;
                this.Frame.GoBack();
                return;
            }
            // Date is stored as dd/MM/yy and time as HH:mm; the print handler relies on the
            // two-digit year when it expands the date.
            string ldate = String.Empty;
            string ltime = String.Empty;
            ldate = String.Format("{0:dd/MM/yy}", DateTime.Now);
            ltime = String.Format("{0:HH:mm}", DateTime.Now);
            string nprscode = String.Empty;
            string nprsseira = String.Empty;
            Int32 nprsnumber = 0;
            // The document code is chosen in order: the customer's last collection if it has a
            // non-empty code, otherwise the record returned by GetLastOrder, otherwise the first
            // entry from GetFirstPrsEisp; if none exist the code and series stay empty and the
            // number stays 0.
            ATHRX lastcollection = collectionsVM.GetLastCustCollection(cusCode);
            if (lastcollection != null)
            {
                // An empty code on the last collection falls through to the wider lookups rather
                // than copying empty values.
                if (lastcollection.ThrPrsCode != "")
                {
                    nprscode = lastcollection.ThrPrsCode;
                    nprsseira = lastcollection.ThrPrsSeira;
                    nprsnumber = lastcollection.ThrPrsNumber;
                }
                else
                {
                    // Reached only when the customer has a previous collection without a document
                    // code.
                    ATHRX lastorder = collectionsVM.GetLastOrder();
                    if (lastorder != null)
                    {
                        nprscode = lastorder.ThrPrsCode;
                        nprsseira = lastorder.ThrPrsSeira;
                        nprsnumber = lastorder.ThrPrsNumber;
                    }
                    else
                    {
                        APRS param = parastatikaVM.GetFirstPrsEisp();
                        if (param != null)
                        {
                            nprscode = param.PrsCode;
                            nprsseira = param.PrsSeira;
                            nprsnumber = param.PrsNumber;
                        }
                    }
                }
            }
            else
            {
                // A customer with no previous collection goes straight to the default document
                // entry.
                APRS param = parastatikaVM.GetFirstPrsEisp();
                if (param != null)
                {
                    nprscode = param.PrsCode;
                    nprsseira = param.PrsSeira;
                    nprsnumber = param.PrsNumber;
                }
            }
            // A new record starts with a zero total and no lines; lines are added on the
            // CollectionItems page.
            ATHRX ncollection = new ATHRX();
            ncollection.ThrAutonumber = collectionsVM.GetNewCollectionId();
            // A null collection number marks the collection as not yet sent, which drives the row
            // buttons, the totals split and the send flow.
            ncollection.ThrCollectionNo = null;
            ncollection.ThrDate = ldate;
            ncollection.ThrPrsCode = nprscode;
            ncollection.ThrPrsSeira = nprsseira;
            ncollection.ThrPrsNumber = nprsnumber;
            ncollection.ThrTime = ltime;
            ncollection.ThrCusCode = cusCode;
            ncollection.ThrSynolo = 0;
            ncollection.ThrRemark = null;
            // Stored as the string 0, not as a boolean.
            ncollection.ThrIsGot = "0";
            // Combined date and time string, for example dd/MM/yy followed by a space and HH:mm.
            ncollection.ThrDateCmb = ldate + " " + ltime;
            ncollection.PrsDescription = parastatikaVM.GetParastDescr(nprscode);
            collectionsVM.CreateCollection(ncollection);
            // Cleanup is done before Navigate because the pooled objects and handlers belong to
            // this visit; the list is then cleared after navigation.
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;
            Window.Current.SizeChanged -= Current_SizeChanged;
            // obj pooling
            icOP.PutObject(IC);
            cusOP.PutObject(customersVM);
            colOP.PutObject(collectionsVM);
            coliOP.PutObject(collectionitemsVM);
            prsOP.PutObject(parastatikaVM);
            parOP.PutObject(parametersVM);
            sortOP.PutObject(sortingVM);
            bankOP.PutObject(banksVM);
            CustomerInfo = null;
            ParamInfo = null;
            col = null;
            scrollViewer = null;
            
            // The new record's number is passed as a string and must be parsed by CollectionItems
            // to load the collection.
            Frame.Navigate(typeof(CollectionItems), ncollection.ThrAutonumber.ToString());

            if (collectionsList != null)
            {
                collectionsList.Clear();
            }
            if (sortingCollections != null)
            {
                sortingCollections.Clear();
            }
            ColListView.ItemsSource = null;
            ColSortListView.ItemsSource = null;
            collectionsList = null;
            sortingCollections = null;
        }

        /// <summary>
        /// Only one popup is shown at a time, so the customer-info popup is closed before the sort
        /// popup opens.
        /// </summary>
        private void SortCollections_Click(object sender, RoutedEventArgs e)
        {
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false;
            }
            if (ColSortPopup.IsOpen == false)
            {
                ColSortPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Picking an entry in the sort list only closes the popup; the ordering itself is done by
        /// the asc and desc buttons inside each entry.
        /// </summary>
        private void ColSortListView_ItemClick(object sender, ItemClickEventArgs e) // sort selected
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Binds the sort options when the popup content loads; sortingCollections must already be
        /// set by RefreshCollectionView.
        /// </summary>
        private void OnCollectionsSortPopupLoaded(object sender, RoutedEventArgs e)
        {
            ColSortListView.ItemsSource = sortingCollections;
        }

        private void CollectionsSortPopup_Opened(object sender, object e)
        {
            // Centres a 550 by 450 popup with an extra 150 pixels down; in a 1920 by 1080 window
            // the vertical offset is 150 + (1080 - 450) / 2 = 465 and the horizontal offset is
            // (1920 - 550) / 2 = 685.
            ColSortPopup.VerticalOffset = 150 + (Window.Current.Bounds.Height - 450) / 2;
            ColSortPopup.HorizontalOffset = (Window.Current.Bounds.Width - 550) / 2;
        }

        /// <summary>
        /// Sorts the list ascending by the field picked by the clicked button's Tag and rebinds it.
        /// </summary>
        private void ColSortAscClicked(object sender, RoutedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            // --------------------
            Button btn = (Button)sender;
            // The Tag holds the option number as text; its meaning depends on coltype.
            string index = btn.Tag.ToString();
            // --------------------
            if (coltype == "col_single")
            {
                // For one customer: 1 is the local number ThrAutonumber, 2 the collection number,
                // 3 the total and 4 the document code; OrderBy is stable, so equal keys keep their
                // previous order.
                if (index == "1")
                {
                    collectionsList = collectionsList.OrderBy(c => c.ThrAutonumber).ToList();
                }
                if (index == "2")
                {
                    collectionsList = collectionsList.OrderBy(c => c.ThrCollectionNo).ToList();
                }
                if (index == "3")
                {
                    collectionsList = collectionsList.OrderBy(c => c.ThrSynolo).ToList();
                }
                if (index == "4")
                {
                    collectionsList = collectionsList.OrderBy(c => c.ThrPrsCode).ToList();
                }
            }
            // For all customers the customer code becomes option 1 and the other keys shift down
            // one, so Tag 5 is the document code; a Tag with no match leaves the list as it was.
            if (coltype == "col_multi")
            {
                if (index == "1")
                {
                    collectionsList = collectionsList.OrderBy(c => c.ThrCusCode).ToList();
                }
                if (index == "2")
                {
                    collectionsList = collectionsList.OrderBy(c => c.ThrAutonumber).ToList();
                }
                if (index == "3")
                {
                    collectionsList = collectionsList.OrderBy(c => c.ThrCollectionNo).ToList();
                }
                if (index == "4")
                {
                    collectionsList = collectionsList.OrderBy(c => c.ThrSynolo).ToList();
                }
                if (index == "5")
                {
                    collectionsList = collectionsList.OrderBy(c => c.ThrPrsCode).ToList();
                }
            }
            // Rebinding is needed because OrderBy and ToList produce a new list instance that the
            // ListView does not yet know about.
            ColListView.ItemsSource = collectionsList;
        }

        /// <summary>
        /// Same option mapping as ColSortAscClicked, ordered descending.
        /// </summary>
        private void ColSortDescClicked(object sender, RoutedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            // --------------------
            Button btn = (Button)sender;
            // Tag text picks the key exactly as in the ascending handler.
            string index = btn.Tag.ToString();
            // --------------------
            if (coltype == "col_single")
            {
                if (index == "1")
                {
                    collectionsList = collectionsList.OrderByDescending(c => c.ThrAutonumber).ToList();
                }
                if (index == "2")
                {
                    collectionsList = collectionsList.OrderByDescending(c => c.ThrCollectionNo).ToList();
                }
                if (index == "3")
                {
                    collectionsList = collectionsList.OrderByDescending(c => c.ThrSynolo).ToList();
                }
                if (index == "4")
                {
                    collectionsList = collectionsList.OrderByDescending(c => c.ThrPrsCode).ToList();
                }
            }
            if (coltype == "col_multi")
            {
                if (index == "1")
                {
                    collectionsList = collectionsList.OrderByDescending(c => c.ThrCusCode).ToList();
                }
                if (index == "2")
                {
                    collectionsList = collectionsList.OrderByDescending(c => c.ThrAutonumber).ToList();
                }
                if (index == "3")
                {
                    collectionsList = collectionsList.OrderByDescending(c => c.ThrCollectionNo).ToList();
                }
                if (index == "4")
                {
                    collectionsList = collectionsList.OrderByDescending(c => c.ThrSynolo).ToList();
                }
                if (index == "5")
                {
                    collectionsList = collectionsList.OrderByDescending(c => c.ThrPrsCode).ToList();
                }
            }
            // Rebinds the newly created list just as the ascending handler does.
            ColListView.ItemsSource = collectionsList;
        }

        /// <summary>
        /// Closes the sort popup without changing the order.
        /// </summary>
        private void ColSortExitClicked(object sender, RoutedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Opens the customer-info popup after closing the sort popup; CustInfoPopupLoaded fills
        /// its fields.
        /// </summary>
        private void CustInfo_Click(object sender, RoutedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            if (CustInfoPopup.IsOpen == false)
            {
                CustInfoPopup.IsOpen = true;
            }
        }

        /// <summary>
        /// Fills the popup from CustomerInfo; in all-customers mode CustomerInfo stays null until a
        /// send or print loads a customer, so the fields may stay empty.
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
                // The ##0.00 format always shows two decimals and at least one integer digit, so
                // 1234.5 shows as 1234.50 and 0 as 0.00.
                CIBal.Text = CustomerInfo.CusYpoloipo.ToString("##0.00");
                CIDisc.Text = CustomerInfo.CusEkptosiPerCent.ToString("##0.00");
                CIRem.Text = CustomerInfo.CusRemarks;
            }
        }

        /// <summary>
        /// Centres the customer popup; in a 1920 by 1080 window this gives a vertical offset of 90
        /// + (1080 - 740) / 2 = 260 and a horizontal offset of (1920 - 700) / 2 = 610.
        /// </summary>
        private void CustInfoPopup_Opened(object sender, object e)
        {
            CustInfoPopup.VerticalOffset = 90 + (Window.Current.Bounds.Height - 740) / 2;
            CustInfoPopup.HorizontalOffset = (Window.Current.Bounds.Width - 700) / 2;
        }

        /// <summary>
        /// Opens the customer list page, releasing this page's resources first in the same way as
        /// the other forward navigations.
        /// </summary>
        private void CustListClicked(object sender, RoutedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false;
            }
            
            // Timer and size handlers are unhooked before navigating so they do not keep calling
            // into this page.
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;
            Window.Current.SizeChanged -= Current_SizeChanged;
            // obj pooling
            icOP.PutObject(IC);
            cusOP.PutObject(customersVM);
            colOP.PutObject(collectionsVM);
            coliOP.PutObject(collectionitemsVM);
            prsOP.PutObject(parastatikaVM);
            parOP.PutObject(parametersVM);
            sortOP.PutObject(sortingVM);
            bankOP.PutObject(banksVM);
            CustomerInfo = null;
            ParamInfo = null;
            col = null;
            scrollViewer = null;
            
            // No parameter is passed, so the customer list starts without a preselected customer.
            Frame.Navigate(typeof(Customers));

            // Row data is cleared after Navigate has returned.
            if (collectionsList != null)
            {
                collectionsList.Clear();
            }
            if (sortingCollections != null)
            {
                sortingCollections.Clear();
            }
            ColListView.ItemsSource = null;
            ColSortListView.ItemsSource = null;
            collectionsList = null;
            sortingCollections = null;
        }

        /// <summary>
        /// Closes the customer-info popup only.
        /// </summary>
        private void CustInfoExitClicked(object sender, RoutedEventArgs e)
        {
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Opens the tapped collection in CollectionItems, keyed by its ThrAutonumber.
        /// </summary>
        private void ColListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            // The clicked item must be an ATHRX, since it is cast below to read its number.
            col = e.ClickedItem;
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;
            Window.Current.SizeChanged -= Current_SizeChanged;
            // obj pooling
            icOP.PutObject(IC);
            cusOP.PutObject(customersVM);
            colOP.PutObject(collectionsVM);
            coliOP.PutObject(collectionitemsVM);
            prsOP.PutObject(parastatikaVM);
            parOP.PutObject(parametersVM);
            sortOP.PutObject(sortingVM);
            bankOP.PutObject(banksVM);
            CustomerInfo = null;
            ParamInfo = null;
            scrollViewer = null;
            // The number is converted to text in the same way as in NewCollection_Click, so
            // CollectionItems receives one format from both callers.
            Frame.Navigate(typeof(CollectionItems), ((ATHRX)col).ThrAutonumber.ToString());

            if (collectionsList != null)
            {
                collectionsList.Clear();
            }
            if (sortingCollections != null)
            {
                sortingCollections.Clear();
            }
            ColListView.ItemsSource = null;
            ColSortListView.ItemsSource = null;
            collectionsList = null;
            sortingCollections = null;
            col = null;
        }

        /// <summary>
        /// Toggles the action buttons of the row whose selection changed, switching between the
        /// delete button and the copy, send and print buttons; only unsent rows, whose collection
        /// number is null, are affected.
        /// </summary>
        private void ColListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            SolidColorBrush transBrush = new SolidColorBrush(Colors.Transparent);
            // Light tint, ARGB 255, 245, 215, 255, marking a row whose delete button is showing.
            SolidColorBrush blueBrush = new SolidColorBrush(Colors.Transparent);
            blueBrush.Color = Windows.UI.Color.FromArgb(255, 245, 215, 255);
            // --------------------
            col = ColListView.SelectedItem;
            // The index is read but the logic works only from the item itself.
            Int32 icount = ColListView.SelectedIndex;
            // When the change is a deselection there is no selected item, so the last removed item
            // is used and the same row is toggled back.
            if (col == null)
            {
                foreach (var item in e.RemovedItems)
                {
                    col = item;
                }
            }
            Grid g = null;
            ATHRX bd = (ATHRX)col;
            // The row container is searched for the template's buttons, because the buttons live
            // inside the data template and are not fields of the page.
            ListViewItem lvitem = (ListViewItem)ColListView.ContainerFromItem(col);
            List<ContentPresenter> contents = FindChildren<ContentPresenter>(lvitem);
            if (contents != null && contents.Count > 0)
            {
                List<Button> buttons = FindChildren<Button>(contents[0]);
                if (buttons != null && buttons.Count > 0)
                {
                    for (Int32 i = 0; i < buttons.Count; i++)
                    {
                        Button button = buttons[i];

                        // The delete button is used only to find the grid that holds all four
                        // action buttons, which are then found by name.
                        if (button.Name == "DeleteCollection")
                        {
                            g = (Grid)button.Parent;
                            // Rows with a ThrAutonumber of 0 or less are left as they are.
                            if (g != null && bd.ThrAutonumber > 0)
                            {
                                Button btndel = (Button)g.FindName("DeleteCollection");
                                Button btncopy = (Button)g.FindName("CopyCollection");
                                Button btnsend = (Button)g.FindName("SendCollection");
                                Button btnprint = (Button)g.FindName("PrintCollection");
                                // Visible delete becomes visible copy, send and print on a clear
                                // background, and the handler returns at once so a row is toggled
                                // only once per change.
                                if (btndel.Visibility == Visibility.Visible && bd.ThrCollectionNo == null)
                                {
                                    btndel.Visibility = Visibility.Collapsed;
                                    btncopy.Visibility = Visibility.Visible;
                                    btnsend.Visibility = Visibility.Visible;
                                    btnprint.Visibility = Visibility.Visible;
                                    g.Background = transBrush;
                                    return;
                                }
                                // Collapsed delete becomes visible delete with the other three
                                // hidden and the tinted background.
                                if (btndel.Visibility == Visibility.Collapsed && bd.ThrCollectionNo == null)
                                {
                                    btndel.Visibility = Visibility.Visible;
                                    btncopy.Visibility = Visibility.Collapsed;
                                    btnsend.Visibility = Visibility.Collapsed;
                                    btnprint.Visibility = Visibility.Collapsed;
                                    g.Background = blueBrush;
                                    return;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first search of the visual tree that collects each descendant of the given type;
        /// the children of a matching element are not searched.
        /// </summary>
        private List<childItem> FindChildren<childItem>(DependencyObject parent) where childItem : DependencyObject
        {
            // A null parent gives null rather than an empty list, which is why callers check for
            // null before reading Count.
            if (parent == null) return null;
            List<childItem> _list = new List<childItem>();
            for (int _index = 0; _index < VisualTreeHelper.GetChildrenCount(parent); _index++)
            {
                var v = VisualTreeHelper.GetChild(parent, _index);
                // The matching test is a plain type check, so subclasses of childItem match too.
                if (v != null && v is childItem)
                {
                    _list.Add((childItem)v);
                }
                else
                {
                    // Non-matching children are searched recursively and their matches are
                    // appended in tree order, so contents[0] in ColListView_SelectionChanged is
                    // the first presenter found.
                    _list.AddRange(FindChildren<childItem>(v));
                }
            }
            return _list;
        }

        /// <summary>
        /// Asks the view model to copy a collection that has at least one line and reloads the list
        /// when it reports ok.
        /// </summary>
        private async void CollectionCopy_Click(object sender, RoutedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false;
            }
            Button btn = (Button)sender;
            Int32 thrAutonumber = Convert.ToInt32(btn.Tag.ToString());
            // Rows are found in the in-memory list by the number stored in the button's Tag.
            ATHRX collection = collectionsList.First(p => p.ThrAutonumber == thrAutonumber);
            if (collection != null)
            {
                // A collection with no lines cannot be copied; the user sees a message instead.
                List<ATLIX> litems = collectionitemsVM.GetCollectionItemsByCol(thrAutonumber);
                if (litems.Count == 0)
                {
                    var dialog = new MessageDialog("Η Αντιγραφή δεν μπορεί να γίνει, γιατί η Είσπραξη δεν έχει γραμμές ...");
                    await dialog.ShowAsync();
                }
                else
                {
                    // The view model returns the text ok on success or an error message, which is
                    // shown as is.
                    string result = collectionsVM.CopyCollection(collection);
                    if (result == "ok")
                    {
                        // RefreshCollectionView replaces collectionsList from the view model
                        // straight after this, so what the screen shows comes from that reload.
                        collectionsList.Add(collection);
                        RefreshCollectionView();
                    }
                    else
                    {
                        var dialog = new MessageDialog(result);
                        await dialog.ShowAsync();
                    }
                }
            }
        }

        /// <summary>
        /// Sends one collection with its lines to the server and, on a reply carrying a collection
        /// number, stores that number locally and marks the row as sent.
        /// </summary>
        private async void CollectionSend_Click(object sender, RoutedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false;
            }
            // Returns ok when a connection is available; any other text is a message shown to the
            // user before stopping.
            string result = IC.InternetConnectionCheck();
            if (result != "ok")
            {
                var dialog = new MessageDialog(result);
                await dialog.ShowAsync();
                return;
            }
            Windows.Storage.ApplicationDataContainer roamingSettings = Windows.Storage.ApplicationData.Current.RoamingSettings;
            // Url and UserId come from roaming settings and Password from local settings; if any
            // is missing the user must sign in again and nothing is sent.
            if (!roamingSettings.Values.ContainsKey("Url") || !roamingSettings.Values.ContainsKey("UserId") || !ApplicationData.Current.LocalSettings.Values.ContainsKey("Password"))
            {
                var dialog = new MessageDialog("Η Αποστολή απέτυχε. Ο Χρήστης έχει αποσυνδεθεί, πρέπει να εισάγετε πάλι Χρήστη και Κωδικό ...");
                await dialog.ShowAsync();
                return;
            }
            var client = new JsonWebClient();
            JsonDeserialization deserialization = new JsonDeserialization();
            Regex regex = new Regex(@"\\u([0-9A-Fa-f]{4})");
            Button btn = (Button)sender;
            // The grid holding the button also holds the row's colnumber TextBox, which receives
            // the returned number.
            Grid gr = (Grid)btn.Parent;
            TextBox tb = (TextBox)gr.FindName("colnumber");
            string collline = "";
            Int32 thrAutonumber = Convert.ToInt32(btn.Tag.ToString());
            // The collection is looked up by the number in the button's Tag.
            ATHRX collection = collectionsList.First(p => p.ThrAutonumber == thrAutonumber);
            if (collection == null)
            {
                var dialog = new MessageDialog("Η Αποστολή απέτυχε. Πιθανόν η τρέχουσα Είσπραξη έχει διαγραφεί ...");
                await dialog.ShowAsync();
            }
            else
            {
                // Sending is refused for customers whose IsActive flag is not the string 1.
                CustomerInfo = customersVM.GetCustomer(collection.ThrCusCode);
                if (CustomerInfo.IsActive != "1")
                {
                    var dialog = new MessageDialog("Η Αποστολή δεν μπορεί να γίνει, γιατί ο Πελάτης της Είσπραξηs δεν είναι Ενεργός ...");
                    await dialog.ShowAsync();
                    return;
                }
                // Remarks are cleaned before being placed in the JSON: & and line breaks become
                // spaces, backslashes become forward slashes and double quotes become backticks,
                // so the text cannot end the JSON string early or begin an escape.
                string remark = "";
                if (collection.ThrRemark != null)
                {
                    remark = collection.ThrRemark.Trim();
                }
                // The JSON is built by string concatenation; fields other than the remark are only
                // trimmed, so their values must not contain quote characters.
                string jathrvalues = "{\"ThrPrsCode\": \"" + collection.ThrPrsCode.Trim() + "\",\"ThrDate\": \"" + collection.ThrDate.Trim() +
                                    "\",\"ThrRemark\": \"" + remark.Replace("&", " ").Replace("\\", "/").Replace(Environment.NewLine, " ").Replace('\r', ' ').Replace('\n', ' ').Replace("\"", "`") + "\",\"ThrCusCode\": \"" + collection.ThrCusCode.Trim() + "\",\"ThrItems\": [";
                // Lines are read from the database rather than from the row, so the lines sent are
                // the stored ones.
                List<ATLIX> litems = collectionitemsVM.GetCollectionItemsByCol(thrAutonumber);
                if (litems.Count == 0)
                {
                    var dialog = new MessageDialog("Η Αποστολή δεν μπορεί να γίνει, γιατί η Είσπραξη δεν έχει γραμμές ...");
                    await dialog.ShowAsync();
                }
                else
                {
                    string type = "";
                    string checknumber = "";
                    string ekddate = "";
                    string expdate = ""; 
                    string vivlio = "";
                    string bankcode = "";
                    bool zeroline = false;
                    // One JSON object is built per line; check fields are filled only for lines of
                    // type ΕΠΙΤΑΓΗ and are sent as empty strings for all other types.
                    for (Int32 i = 0; i < litems.Count; i++)
                    {
                        // Reset for each line so check details from a previous line never carry
                        // over to a line of another type.
                        checknumber = ""; ekddate = ""; expdate = ""; vivlio = ""; bankcode = "";
                        type = litems[i].TliType.Trim();
                        // Null check number, city and bank code become empty strings; issue and
                        // expiry dates are trimmed directly and so must be present on these lines.
                        if (type == "ΕΠΙΤΑΓΗ")
                        {
                            if (litems[i].TliCheckNumber == null)
                            {
                                checknumber = "";
                            }
                            else
                            {
                                checknumber = litems[i].TliCheckNumber.Trim();
                            }
                            ekddate = litems[i].TliEkdDate.Trim();
                            expdate = litems[i].TliExpDate.Trim();
                            if (litems[i].TliCity == null)
                            {
                                vivlio = "";
                            }
                            else
                            {
                                vivlio = litems[i].TliCity.Trim();
                            }
                            if (litems[i].TliBankCode == null)
                            {
                                bankcode = "";
                            }
                            else
                            {
                                bankcode = litems[i].TliBankCode.Trim();
                            }
                        }
                        // Any line with a value of zero or less blocks the send; the check is
                        // noted here and acted on once the whole body is built.
                        if (litems[i].TliAjia <= 0)
                        {
                            zeroline = true;
                        }
                        // The first object opens with a brace and later ones with a comma and
                        // brace, giving a valid array such as [{...},{...}].
                        if (i == 0)
                        {
                            collline = "{";
                        }
                        else
                        {
                            collline = ",{";
                        }
                        // Amounts are converted with ToString and any comma is replaced with a
                        // dot, so under a culture that writes 12,50 the server still receives
                        // 12.50.
                        jathrvalues = jathrvalues + collline + "\"TliType\": \"" + litems[i].TliType.Trim() + "\",\"TliCheckNumber\": \"" + checknumber +
                                      "\",\"TliEkdDate\": \"" + ekddate + "\",\"TliExpDate\": \"" + expdate + "\",\"TliCity\": \"" + vivlio +
                                      "\",\"TliBankCode\": \"" + bankcode +
                                      "\",\"TliRemark\": \"" + (litems[i].TliRemark ?? "").Trim().Replace("&", " ").Replace("\\", "/").Replace(Environment.NewLine, " ").Replace('\r', ' ').Replace('\n', ' ').Replace("\"", "`") + "\",\"TliAjia\": \"" + litems[i].TliAjia.ToString().Replace(",", ".") + "\"}";
                    }
                    // Closes the items array and adds the total, the time and an empty ThrCollect,
                    // the field the server fills in its reply.
                    jathrvalues = jathrvalues + "],\"ThrSynolo\": \"" + collection.ThrSynolo.ToString().Replace(",", ".") + "\",\"ThrTime\": \"" + collection.ThrTime.Trim() + "\",\"ThrCollect\": \"\"}";
                    // The zero-value check happens after the body is built, so a blocked send
                    // still does no network call.
                    if (zeroline)
                    {
                        var dialog = new MessageDialog("Η Αποστολή δεν μπορεί να γίνει, γιατί η Είσπραξη περιέχει γραμμές με μηδενικές Αξίες ...");
                        await dialog.ShowAsync();
                        return;
                    }
                    string url = "http://" + roamingSettings.Values["Url"].ToString() + @"sendcollections.php";
                    // Each form value is escaped with Uri.EscapeDataString, so characters such as
                    // & or = in the password or JSON do not split the form fields.
                    string postData = "login=" + Uri.EscapeDataString(roamingSettings.Values["UserId"].ToString()) + "&password=" + Uri.EscapeDataString(ApplicationData.Current.LocalSettings.Values["Password"].ToString()) + "&jathr=" + Uri.EscapeDataString(jathrvalues);
                    string reply = await client.HttpRequestSend(url, postData);
                    // An empty JSON array reply means the server did not accept the collection.
                    if (reply.Trim() == "[]")
                    {
                        var dialog = new MessageDialog("Η Αποστολή απέτυχε ...\n" + reply);
                        await dialog.ShowAsync();
                    }
                    else
                    {
                        // Only replies longer than 12 characters are checked for the expected
                        // prefix.
                        if (reply.Length > 12)
                        {
                            // The first 12 characters must be the text {"ThrCollect, meaning the
                            // reply is an object carrying the collection number.
                            if (reply.Substring(0, 12) == "{\"ThrCollect")
                            {
                                reply = regex.Replace(reply, match => ((char)Int32.Parse(match.Value.Substring(2), System.Globalization.NumberStyles.HexNumber)).ToString());
                                // Skips the 15 leading characters {"ThrCollect":" and drops the
                                // last 3, then removes backslashes; a reply of 30 characters
                                // yields 12 characters from index 15, and an escaped \/ becomes /.
                                string colnumber = reply.Substring(15, reply.Length-18).Replace("\\", "");
                                // The number is written to the row's TextBox, the in-memory record
                                // and the database, in that order.
                                tb.Text = colnumber;
                                collection.ThrCollectionNo = colnumber;
                                collectionsVM.UpdateCollectionNo(thrAutonumber, colnumber);
                                // The send button is hidden and the row greyed so it shows as sent
                                // before the list reloads.
                                btn.Visibility = Visibility.Collapsed;
                                gr.Background = new SolidColorBrush(Windows.UI.Color.FromArgb(255, 230, 230, 230));
                                RefreshCollectionView();
                            }
                            else
                            {
                                var dialog = new MessageDialog("Η Αποστολή απέτυχε ...\n" + reply);
                                await dialog.ShowAsync();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a collection through the view model and reloads the list when it reports ok.
        /// </summary>
        private async void CollectionDelete_Click(object sender, RoutedEventArgs e)
        {
            // Selection is switched off while the delete runs and set back to Single at the end.
            ColListView.SelectionMode = ListViewSelectionMode.None;
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false;
            }
            Button btn = (Button)sender;
            Int32 thrAutonumber = Convert.ToInt32(btn.Tag.ToString());
            // The collection is looked up by the number in the button's Tag, as in copy and send.
            ATHRX collection = collectionsList.First(p => p.ThrAutonumber == thrAutonumber);
            if (collection != null)
            {
                // The view model returns ok or an error message that is shown to the user.
                string result = collectionsVM.DeleteCollection(collection);
                if (result == "ok")
                {
                    collectionsList.Remove(collection);
                    RefreshCollectionView();
                }
                else
                {
                    var dialog = new MessageDialog(result);
                    await dialog.ShowAsync();
                }
            }
            // Reached on both the success and error paths, so selection is always set back to
            // Single.
            ColListView.SelectionMode = ListViewSelectionMode.Single;
        }

        /// <summary>
        /// Reloads collectionsList and the sort options for the current mode, rebinds the list and
        /// recomputes the sent, unsent and overall counts and totals.
        /// </summary>
        public void RefreshCollectionView()
        {
            // With a customer code the header shows that customer and the card and info buttons
            // are shown; without one they are hidden.
            if (cusCode != null)
            {
                CustomerInfo = customersVM.GetCustomer(cusCode);
                textBlock_CustName.Text = CustomerInfo.CusDescription + "   ΑΦΜ: " + CustomerInfo.CusAfm;
                textBlock_CustAdr.Text = CustomerInfo.CusAddress + "   ΤΗΛ: " + CustomerInfo.CusTelefon;
                CustInfo.Visibility = Visibility.Visible;
                CustCard.Visibility = Visibility.Visible;
                // A single-customer list uses the col_single sort mapping.
                collectionsList = collectionsVM.GetCollectionsByCus(cusCode);
                coltype = "col_single";
                // Sort options are reloaded each time because the mode can differ from one visit
                // to the next.
                sortingCollections = sortingVM.getSorting(coltype);
            }
            else
            {
                CustInfo.Visibility = Visibility.Collapsed;
                CustCard.Visibility = Visibility.Collapsed;
                collectionsList = collectionsVM.GetCollections();
                coltype = "col_multi";
                sortingCollections = sortingVM.getSorting(coltype);
            }
            // The list is bound before the totals are computed, so rows appear even while the
            // totals are being filled in.
            ColListView.ItemsSource = collectionsList;
            // Refresh Number of Collections & Sum Values
            oscount.Text = "0";
            // Each counter is reset before the loop, since it accumulates through its own
            // displayed text.
            ossynolo.Text = "0.00";
            otcount.Text = "0";
            otsynolo.Text = "0.00";
            ocount.Text = collectionsList.Count.ToString();
            osynolo.Text = "0.00";
            // Example: one sent collection of 10.00 and one unsent of 5.50 give a sent count of 1
            // totalling 10.00, an unsent count of 1 totalling 5.50, and an overall total of 15.50.
            for (int i = 0; i < collectionsList.Count; i++)
            {
                // A collection counts as sent when its collection number is neither null nor
                // empty.
                if (collectionsList[i].ThrCollectionNo != "" && collectionsList[i].ThrCollectionNo != null)
                {
                    oscount.Text = (Convert.ToInt32(oscount.Text) + 1).ToString();
                    ossynolo.Text = (Convert.ToDecimal(ossynolo.Text) + collectionsList[i].ThrSynolo).ToString("##0.00");
                }
                else
                {
                    otcount.Text = (Convert.ToInt32(otcount.Text) + 1).ToString();
                    otsynolo.Text = (Convert.ToDecimal(otsynolo.Text) + collectionsList[i].ThrSynolo).ToString("##0.00");
                }
                // The overall total is recomputed from the two subtotals on each pass, so after
                // the last row it equals their sum.
                osynolo.Text = (Convert.ToDecimal(ossynolo.Text) + Convert.ToDecimal(otsynolo.Text)).ToString("##0.00");
            }
        }

        /// <summary>
        /// Builds an HTML receipt for a collection with lines and an active customer, saves it to
        /// the app's local folder and opens it with the default handler for HTML files.
        /// </summary>
        private async void CollectionPrint_Click(object sender, RoutedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false;
            }
            Button btn = (Button)sender;
            Int32 thrAutonumber = Convert.ToInt32(btn.Tag.ToString());
            ATHRX collection = collectionsList.First(p => p.ThrAutonumber == thrAutonumber);
            if (collection == null)
            {
                var dialog = new MessageDialog("Η Εκτύπωση απέτυχε. Πιθανόν η τρέχουσα Είσπραξη έχει διαγραφεί ...");
                await dialog.ShowAsync();
            }
            else
            {
                CustomerInfo = customersVM.GetCustomer(collection.ThrCusCode);
                if (CustomerInfo.IsActive != "1")
                {
                    var dialog = new MessageDialog("Η Εκτύπωση δεν μπορεί να γίνει, γιατί ο Πελάτης της Είσπραξηs δεν είναι Ενεργός ...");
                    await dialog.ShowAsync();
                    return;
                }
                List<ATLIX> litems = collectionitemsVM.GetCollectionItemsByCol(thrAutonumber);
                if (litems.Count == 0)
                {
                    var dialog = new MessageDialog("Η Εκτύπωση δεν μπορεί να γίνει, γιατί η Είσπραξη δεν έχει γραμμές ...");
                    await dialog.ShowAsync();
                }
                else
                {
                    // Phone and fax are combined into one header line only when there is something
                    // to show.
                    string phoneFax = "";
                    // The logo is read from the user's Pictures library, so the app needs access
                    // to that library for it to appear.
                    StorageFolder assetspace = Windows.Storage.KnownFolders.PicturesLibrary;

                    // dynamically generate an HTML page to print
                    StringBuilder sb = new StringBuilder();
                    // The saved-from-url comment is the mark-of-the-web line, which tells browsers
                    // that honour it to treat the local file as coming from localhost.
                    sb.Append("<!-- saved from url=(0016)http://localhost -->\r\n");
                    sb.Append("<!DOCTYPE html>\r\n"); // HTML 5
                    sb.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/>\r\n");
                    string customerCode = CustomerInfo.CusCode;
                    // Only the part before a ~ in the customer code is used in the file title, for
                    // example C100~2 becomes C100; a ~ at position 0 leaves the code whole.
                    if (CustomerInfo.CusCode.IndexOf("~") > 0) 
                    {
                        customerCode = CustomerInfo.CusCode.Substring(0, CustomerInfo.CusCode.IndexOf("~"));
                    }
                    // Slashes in the collection number become ~ so the title built from it
                    // contains no path separator.
                    string colnumber = collection.ThrCollectionNo;
                    if (colnumber != null) 
                    {
                        colnumber = colnumber.Replace("/", "~");
                    }
                    // The title is the customer code, the current date and time as ddMMyyyyHHmm,
                    // and the collection number, joined by hyphens.
                    string filename = customerCode + "-" + String.Format("{0:ddMMyyyy}", DateTime.Now) + String.Format("{0:HHmm}", DateTime.Now) + "-" + colnumber;
                    sb.Append("<head>\r\n");
                    sb.Append("<title>" + filename + "</title>\r\n");
                    // prevent print buttons when printing
                    sb.Append("<style type='text/css' media='print'>.printbutton {visibility: hidden; display: none;}</style>\r\n");
                    sb.Append("<style type=\"text/css\">\r\n");
                    sb.Append("body{font-family:\"Palatino Linotype\", \"Book Antiqua\", Palatino, serif;}\r\n");
                    sb.Append("#printablePage{ width:1000px; height:1300px; padding: 30px; position:relative; left:10px; top:10px; }\r\n");
                    sb.Append(".colA1{width:90%; text-align:center; font-family:\"Arial\"; font-size:24px; font-weight:bold;}\r\n");
                    sb.Append(".colA2{width:90%; text-align:center; font-family:\"Arial\"; font-size:20px; font-weight:bold;}\r\n");
                    sb.Append(".colA3{width:90%; text-align:center; font-family:\"Arial\"; font-size:16px; font-weight:bold;}\r\n");
                    sb.Append(".colA4{width:90%; text-align:center; font-family:\"Arial\"; font-size:16px; font-weight:bold;}\r\n");
                    sb.Append(".colB1{width:100%; text-align:center; font-family:\"Arial\"; font-size:16px; font-weight:bold;}\r\n");
                    sb.Append(".topBorder{border-top:1pt solid black;}\r\n");
                    sb.Append("</style>\r\n");
                    // javascript to trigger the browser's print command
                    sb.Append("<script>function printDiv() {\r\n");
                    sb.Append(" window.focus(); window.print(); } \r\n");
                    sb.Append("</script>\r\n");
                    sb.Append("</head>\r\n");
                    sb.Append("<body>\r\n");
                    // start of the content to print
                    sb.Append("<div id=\"printablePage\">\r\n");
                    // logo
                    sb.Append("<!-- my company logo -->\r\n");
                    // A missing or unreadable logo.png is ignored and the receipt is printed
                    // without a logo.
                    try
                    {
                        StorageFile file = await assetspace.GetFileAsync("logo.png");
                        sb.Append("<img src=\"file:///" + file.Path + "\">\r\n");
                    }
                    catch
                    {

                    }
                    // my company info section
                    sb.Append("<!-- my company info -->\r\n");
                    sb.Append("<table class=\"tableA\">\r\n");
                    // Company text is HTML-encoded so characters such as < or & show literally in
                    // the receipt.
                    sb.Append("<tr><td class=\"colA1\">" + WebUtility.HtmlEncode(ParamInfo.CmpName) + "</td></tr>\r\n");
                    sb.Append("<tr><td class=\"colA2\">" + WebUtility.HtmlEncode(ParamInfo.CmpProffesion) + "</td></tr>\r\n");
                    sb.Append("<tr><td class=\"colA3\">" + WebUtility.HtmlEncode(ParamInfo.CmpAdr) + "</td></tr>\r\n");
                    sb.Append("<tr><td class=\"colA4\">"+"Α.Φ.Μ.: " + WebUtility.HtmlEncode(ParamInfo.CmpAfm) + "</td></tr>\r\n");
                    // A fax number is added only when a phone number is present, so a fax alone is
                    // never printed.
                    if (ParamInfo.CmpTelefon != "")
                    {
                        phoneFax = "Τηλ.: " + ParamInfo.CmpTelefon;
                    }
                    // Builds the combined line, for example the phone part followed by four spaces
                    // and the fax part.
                    if (phoneFax != "" && ParamInfo.CmpFax != "")
                    {
                        phoneFax = phoneFax + "    Fax: " + ParamInfo.CmpFax;
                    }
                    if (phoneFax != "")
                    {
                        sb.Append("<tr><td class=\"colA4\">" + WebUtility.HtmlEncode(phoneFax) + "</td></tr>\r\n");
                    }
                    sb.Append("</table>\r\n");
                    
                    sb.Append("<p></p>\r\n");
                    
                    sb.Append("<table class=\"tableB\">\r\n");
                    sb.Append("<tr><td class=\"colB1\"><u>"+"ΑΠΟΔΕΙΞΗ ΕΙΣΠΡΑΞΗΣ ΑΞΙΟΓΡΑΦΩΝ - ΜΕΤΡΗΤΩΝ"+"</u></td></tr>\r\n");
                    sb.Append("</table>\r\n");
                    
                    sb.Append("<p></p>\r\n");
                    
                    // The stored dd/MM/yy date is shown with a four-digit year by keeping its
                    // first six characters and inserting 20 before the two-digit year, so dd/MM/yy
                    // becomes dd/MM/20yy.
                    sb.Append("<tr><td><span style=\"font-family:arial;\">" + "Αριθμός:" + "</span></td><td align=\"right\"><span style=\"font-weight:bold; font-family:arial; margin-left:10px;\">" + collection.ThrCollectionNo + "</span></td><td><span style=\"font-family:arial; margin-left:80px;\">"+"Ημερομηνία:"+"</span></td><td><span style=\"font-family:arial; margin-left:10px;\">" + collection.ThrDate.Substring(0,6)+"20"+collection.ThrDate.Substring(6,2)+"  " + collection.ThrTime + "</span></td></tr>\r\n");
                    
                    sb.Append("<p></p>\r\n");
                    
                    // my customer info section
                    sb.Append("<!-- my customer info -->\r\n");
                    sb.Append("<table class=\"tableC\">\r\n");
                    sb.Append("<tr><td align=\"right\"><span style=\"font-family:arial;\">" + "Κωδ. Πελάτη:" + "</span></td><td><span style=\"font-family:arial; margin-left:10px;\">" + WebUtility.HtmlEncode(CustomerInfo.CusCode) + "</span></td></tr>\r\n");
                    sb.Append("<tr><td align=\"right\"><span style=\"font-family:arial;\">" + "Επωνυμία:" + "</span></td><td><span style=\"font-family:arial; margin-left:10px;\">" + WebUtility.HtmlEncode(CustomerInfo.CusDescription) + "</span</td></tr>\r\n");
                    sb.Append("<tr><td align=\"right\"><span style=\"font-family:arial;\">" + "Διεύθυνση:" + "</span></td><td><span style=\"font-family:arial; margin-left:10px;\">" + WebUtility.HtmlEncode(CustomerInfo.CusAddress) + "</span</td></tr>\r\n");
                    sb.Append("<tr><td align=\"right\"><span style=\"font-family:arial;\">" + "ΑΦΜ:" + "</span></td><td><span style=\"font-family:arial; margin-left:10px;\">" + WebUtility.HtmlEncode(CustomerInfo.CusAfm) + "</span</td></tr>\r\n");
                    sb.Append("</table>\r\n");
                    
                    sb.Append("<p></p>\r\n");

                    // receipt lines
                    sb.Append("<!-- receipt lines -->\r\n");
                    sb.Append("<table class=\"tableD\" frame=\"box\">\r\n");
                    sb.Append("<tr><td><span style=\"font-weight:bold; font-family:arial;\"><u>" + "Αρ. Επιταγής" + "</u></span></td><td width=\"130\"><span style=\"font-weight:bold; font-family:arial; margin-left:5px;\"><u>"+"Τράπεζα"+"</u></span></td><td><span style=\"font-weight:bold; font-family:arial; margin-left:5px;\"><u>" + "Ημ. Λήξης" + "</u></span></td><td align=\"right\"><span style=\"font-weight:bold; font-family:arial; margin-left:5px;\"><u>"+"Αξία" + "</u></span></td></tr>\r\n");
                    // Lines of type ΕΠΙΤΑΓΗ print check number, bank and expiry date; all other
                    // lines print as a cash row with only the amount.
                    for (int i = 0; i < litems.Count; i++)
                    {
                        // The type is compared without trimming, unlike in the send handler.
                        if (litems[i].TliType == "ΕΠΙΤΑΓΗ")
                        {
                            // The bank name is cut to its first 13 characters to fit the 130-pixel
                            // column.
                            string bankdesc = banksVM.GetBankDescr(litems[i].TliBankCode);
                            if (bankdesc.Length > 13) 
                            {
                                bankdesc = bankdesc.Substring(0, 13);
                            }
                            // The #00.00 format pads to at least two integer digits, so 5.5 prints
                            // as 05.50 and 123 as 123.00.
                            sb.Append("<tr><td><span style=\"font-family:arial;\">" + WebUtility.HtmlEncode(litems[i].TliCheckNumber) + "</span></td><td width=\"130\"><span style=\"font-family:arial; margin-left:5px;\">" + WebUtility.HtmlEncode(bankdesc) + "</span></td><td><span style=\"font-family:arial; margin-left:5px;\">" + litems[i].TliExpDate + "</span></td><td align=\"right\"><span style=\"font-family:arial margin-left:5px;\">" + litems[i].TliAjia.ToString("#00.00") + "</span></td></tr>\r\n");
                        }
                        else
                        {
                            // Cash rows leave the bank and date cells empty so the amount stays in
                            // the last column.
                            sb.Append("<tr><td><span style=\"font-weight:bold; font-family:arial;\"><u>" + "Μετρητά:" + "</u></span></td><td width=\"130\"></td><td></td><td align=\"right\"><span style=\"font-family:arial; margin-left:5px;\">" + litems[i].TliAjia.ToString("#00.00") + "</span></td></tr>\r\n");
                        }
                    }
                    // The total row uses the stored ThrSynolo with a top border over every cell.
                    sb.Append("<tr><td class=\"topBorder\"><span style=\"font-weight:bold; font-family:arial;\">" + "ΣΥΝΟΛΟ" + "</span></td><td class=\"topBorder\" width=\"130\"></td><td class=\"topBorder\"></td><td class=\"topBorder\" align=\"right\"><span style=\"font-family:arial; margin-left:5px;\">" + collection.ThrSynolo.ToString("#00.00") + "</span></td></tr>\r\n");
                    sb.Append("</table>\r\n");
                    
                    sb.Append("<p></p>\r\n");

                    sb.Append("</div>\r\n");
                    // end of the content to print

                    // a button that would trigger the printing using javascript    
                    sb.Append("<input style = 'position:absolute; left:500px; top:100px; width: 150px; height:40px; font-size: 18px; font-weight: bold; z-index: 99;' type='button' class='printbutton' onClick='printDiv()' value='Εκτύπωση'/>\r\n");

                    sb.Append("<body>\r\n");
                    sb.Append("</body>\r\n");
                    sb.Append("</html>\r\n");

                    // The file name is fixed and existing files are replaced, so each print
                    // overwrites the previous receipt.
                    StorageFolder folder = ApplicationData.Current.LocalFolder;
                    StorageFile storageFile = await folder.CreateFileAsync("Collection.html", CreationCollisionOption.ReplaceExisting);
                    await FileIO.WriteTextAsync(storageFile, sb.ToString());
                    
                    // Opens the file in the default app for .html; printing is then done from the
                    // page's own button, which calls window.print and is hidden in print media.
                    await Launcher.LaunchFileAsync(storageFile);
                }
            }
        }

        /// <summary>
        /// Returns to the previous page; releasing the pooled objects and handlers is left to
        /// OnNavigatedFrom, since cartflag is false here.
        /// </summary>
        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            if (ColSortPopup.IsOpen)
            {
                ColSortPopup.IsOpen = false;
            }
            if (CustInfoPopup.IsOpen)
            {
                CustInfoPopup.IsOpen = false;
            }
            // Clearing the shared offset stops the previous page from restoring an old scroll
            // position.
            App.scrollOffset = 0;
            this.Frame.GoBack();
        }

        /// <summary>
        /// Opens the customer card for the shown customer, keeping the list's scroll position so it
        /// can be restored on return.
        /// </summary>
        private void CustCard_Click(object sender, RoutedEventArgs e)
        {
            if (CustomerInfo != null)
            {
                // Set before Navigate so OnNavigatedFrom skips its cleanup, which this handler
                // does itself, and leaves App.scrollOffset intact.
                cartflag = true;
                // The offset is read from the list's inner ScrollViewer and is restored by
                // Page_Loaded on return.
                scrollViewer = ColListView.GetFirstDescendantOfType<ScrollViewer>();
                if (scrollViewer != null)
                {
                    App.scrollOffset = scrollViewer.VerticalOffset;
                }
                // Same unhooking and pool returns as the other forward navigations, done here
                // because OnNavigatedFrom will skip them.
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                Window.Current.SizeChanged -= Current_SizeChanged;
                // obj pooling
                icOP.PutObject(IC);
                cusOP.PutObject(customersVM);
                colOP.PutObject(collectionsVM);
                coliOP.PutObject(collectionitemsVM);
                prsOP.PutObject(parastatikaVM);
                parOP.PutObject(parametersVM);
                sortOP.PutObject(sortingVM);
                bankOP.PutObject(banksVM);
                ParamInfo = null;
                col = null;
                scrollViewer = null;
                // CustomerInfo is still needed for the navigation parameter, so it is cleared only
                // after Navigate.
                Frame.Navigate(typeof(CustomerTrans), CustomerInfo.CusCode);

                // Row data is released after navigation; the list is loaded again in OnNavigatedTo
                // when the user comes back.
                if (collectionsList != null)
                {
                    collectionsList.Clear();
                }
                if (sortingCollections != null)
                {
                    sortingCollections.Clear();
                }
                ColListView.ItemsSource = null;
                ColSortListView.ItemsSource = null;
                collectionsList = null;
                sortingCollections = null;
                CustomerInfo = null;
            }
        }

    }
}
