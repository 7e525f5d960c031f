/*
 * Shows one customer's visits, or every visit when no customer code is passed, and lets the user
 * start a visit, edit its comments in a popup, close it with a timestamp and GPS position, and
 * send it to a web server. OnNavigatedTo takes the connection checker and both view models from
 * object pools, and OnNavigatedFrom returns them, so every handler relies on those fields being
 * set between the two. MyVisit is the visit being worked on, and it is shared by the popup
 * handlers. RefreshVisitView reloads visitsList from the local store after each save, finalize or
 * send, and rebinds the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.Serialization.Json;
using Windows.Foundation;
using Windows.Foundation.Metadata;
using Windows.Storage;
using Windows.System;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Interop;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Windows.Graphics.Display;
using WinPOS.ViewModels;
using WinPOS.Models;
using Windows.UI;
using Windows.Devices.Geolocation;
using WinPOS.DataAccessLayer;
using Windows.UI.ViewManagement;
using Windows.Storage.Pickers;
using Windows.UI.Popups;

namespace WinPOS.Views
{
    public sealed partial class CustomerVisits : Page
    {
        #region Πεδία..

        /// <summary>
        /// Connection checker taken from icOP on navigation; VisitSend_Click asks it whether the
        /// network can be reached before posting.
        /// </summary>
        private InternetConnection IC;

        /// <summary>
        /// Each pool builds a new instance only when it has none to give; objects taken in
        /// OnNavigatedTo go back in OnNavigatedFrom.
        /// </summary>
        private ObjectPool<InternetConnection> icOP = new ObjectPool<InternetConnection>(() => { return new InternetConnection(); });
        private ObjectPool<CustomersVM> cusOP = new ObjectPool<CustomersVM>(() => { return new CustomersVM(); });
        private ObjectPool<CustomerVisitsVM> cusvisOP = new ObjectPool<CustomerVisitsVM>(() => { return new CustomerVisitsVM(); });

        /// <summary>
        /// Valid only between OnNavigatedTo and OnNavigatedFrom, because they are pooled objects
        /// that are handed back when the page is left.
        /// </summary>
        private CustomersVM customersVM;
        private CustomerVisitsVM customervisitsVM;

        /// <summary>
        /// Items bound to VisListView; EndVisit_Click and VisitSend_Click look visits up here by
        /// the VisAutonumber carried in a button Tag.
        /// </summary>
        private List<CUSVIS> visitsList;
        private ACUS CustomerInfo;
        /// <summary>
        /// Visit currently open in the comments popup; a VisAutonumber of 0 means it has not been
        /// stored yet.
        /// </summary>
        private CUSVIS MyVisit;
        /// <summary>
        /// Touch position recorded when a manipulation starts.
        /// </summary>
        private Point initialPosition;

        /// <summary>
        /// Customer code passed as the navigation parameter; when it is null the page lists all
        /// visits and refuses to create new ones.
        /// </summary>
        private string cusCode = string.Empty;
        /// <summary>
        /// Last item clicked in the list.
        /// </summary>
        private object vis;

        #endregion

        #region Φόρτωση - Απελευθέρωση του Page..

        public CustomerVisits()
        {
            this.InitializeComponent();
        }

        private void OnManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            this.initialPosition = e.Position;
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            
        }

        void timer_Tick(object sender, object e)
        {
            // Called once a second by the shared App.timer to show the current date and time
            // through the app's formatters.
            curdate.Text = App.dateFormater.Format(DateTime.Now) + "   " + App.timeFormater.Format(DateTime.Now);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Ανάκτησε τα απαραίτητα αντικείμενα..
            this.IC = this.icOP.GetObject();
            // Pooled objects must be in place before RefreshVisitView below, which reads both view
            // models.
            this.customersVM = this.cusOP.GetObject();
            this.customervisitsVM = this.cusvisOP.GetObject();

            // Αρχικοποίησε τα δεδομένα..
            Rect bounds = Window.Current.CoreWindow.Bounds;
            // Applies the visual state for the current window width once, because SizeChanged only
            // fires on later resizes.
            this.RefreshView(bounds.Width);  // work around for "PageSizeChanged" problem!

            // Subscribe για αυτή την εργασία..
            Window.Current.SizeChanged += Current_SizeChanged;
            // App.timer is shared application-wide, so its Tick handler is added here and removed
            // again in OnNavigatedFrom.
            App.timer.Tick += timer_Tick;
            App.timer.Interval = TimeSpan.FromSeconds(1);
            App.timer.Start();

            // Άν καλέσθηκε ως έχει δεδομένα πελάτη..
            this.cusCode = e.Parameter as string;
            // A non-string or missing parameter gives null, which switches RefreshVisitView to the
            // all-visits list.
            this.RefreshVisitView();

            // Κάνε το enter του page με ωραίο τρόπο.. Είναι πολύ γρήγορο το Page, και δεν προλαβαίνει να κάνει draw
            Storyboard storyboard = new Storyboard();
            // Slides the page in by animating the translate transform's X from -1000 to 0 over 0.2
            // seconds.
            DoubleAnimation animation1 = new DoubleAnimation() { Duration = TimeSpan.FromSeconds(0.2), From = -1000, To = 0 };
            Storyboard.SetTarget(animation1, translate);
            Storyboard.SetTargetProperty(animation1, "X");
            storyboard.Children.Add(animation1);
            storyboard.Begin();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            // Unsubscribe από το event-τρόπο εργασίας.
            App.timer.Stop();
            // Handlers are removed so the shared timer and window do not keep calling into a page
            // that is no longer shown.
            App.timer.Tick -= timer_Tick;
            Window.Current.SizeChanged -= Current_SizeChanged;

            // Επέστρεψε τα αντικείμενα στο pool.
            this.icOP.PutObject(this.IC);
            // After this the page must not touch IC or the view models, since the pools may hand
            // them to another page.
            this.cusOP.PutObject(this.customersVM);
            this.cusvisOP.PutObject(this.customervisitsVM);

            // Απελευθέρωση της λίστας..
            if (this.visitsList != null)
            {
                // The list is cleared and unbound so the old visits do not show up when the page
                // is entered again.
                this.visitsList.Clear();
            }
            VisListView.ItemsSource = null;
            visitsList = null;
            CustomerInfo = null;
            vis = null;
        }

        private void Current_SizeChanged(object sender, Windows.UI.Core.WindowSizeChangedEventArgs e)
        {
            // work around for "PageSizeChanged" problem!
            this.RefreshView(e.Size.Width);
        }

        /// <summary>
        /// Switches the visual state to the name of the current orientation, for example
        /// "Landscape" or "Portrait", which must match states defined in the XAML.
        /// </summary>
        private void RefreshView(double width)
        {
            ApplicationView view = ApplicationView.GetForCurrentView();
            string viewState = view.Orientation.ToString();
            bool VisCommentsPopupIsOpen = false;

            // work around for "PageSizeChanged" problem!
            if (VisCommentsPopup.IsOpen == true)
            {
                // The popup is closed before the state change and reopened afterwards, so
                // VisCommentsPopup_Opened runs again and centres it in the new window size.
                VisCommentsPopup.IsOpen = false;
                VisCommentsPopupIsOpen = true;
            }

            VisualStateManager.GoToState(this, viewState, false);

            if ((VisCommentsPopupIsOpen == true) && (VisCommentsPopup.IsOpen == false))
            {
                VisCommentsPopup.IsOpen = true;
            }
        }

        private void NewVisit_Click(object sender, RoutedEventArgs e)
        {
            // Όταν δεν έχει περαστεί Πελάτης, τότε επέστρεψε πίσω..
            if (this.cusCode == null)
            {
                // A new visit always needs a customer code, so with no customer the page just
                // navigates back.
                this.Frame.GoBack();
                return;
            }

            // Βάλε ένα άδειο record..
            string startdate = string.Empty;
            string starttime = string.Empty;

            // Start stamp is stored as text in "dd/MM/yyyy HH:mm:ss" form, built from two
            // formatted parts joined by a space.
            startdate = String.Format("{0:dd/MM/yyyy}", DateTime.Now);
            starttime = String.Format("{0:HH:mm:ss}", DateTime.Now);

            // VisAutonumber 0 marks the record as unsaved, so the popup's exit handler inserts it
            // rather than updating it; VisitNo "0" marks it as not yet sent.
            this.MyVisit = new CUSVIS()
            {
                VisAutonumber = 0,
                CusCode = cusCode,
                StartDate = startdate + " " + starttime,
                EndDate = null,
                Comments = null,
                VisitNo = "0",
                Longitude = null,
                Latitude = null,
                Accuracy = null
            };

            // Άνοιξε το popup του σχολίου..
            if (this.VisCommentsPopup.IsOpen == false)
            {
                this.VisCommentsPopup.IsOpen = true;
            }
            // The editor is emptied because it may still hold the previous visit's text.
            this.comments.Text = "";
        }

        /// <summary>
        /// Reloads the customer header and the visit list from the view models, then rebinds the
        /// list so saved, finalized or sent changes show.
        /// </summary>
        public void RefreshVisitView()
        {
            // Καθάρισε το UI πριν ανασυνθέσεις και με το απαραίτητο object..
            if (cusCode != null)
            {
                // Header text is filled only when a customer code exists; with no code the header
                // keeps whatever it showed before.
                this.CustomerInfo = this.customersVM.GetCustomer(cusCode);
                this.textBlock_CustName.Text = this.CustomerInfo.CusDescription + "   ΑΦΜ: " + this.CustomerInfo.CusAfm;
                this.textBlock_CustAdr.Text = this.CustomerInfo.CusAddress + "   ΤΗΛ: " + this.CustomerInfo.CusTelefon;
                this.visitsList = this.customervisitsVM.GetVisitsByCus(cusCode);
            }
            else
            {
                // No customer: every stored visit is listed.
                this.visitsList = this.customervisitsVM.GetVisits();
            }

            // Bind τη δικιά μας ΛΙΣΤΑ..
            this.VisListView.ItemsSource = this.visitsList;
        }

        private void VisListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.vis = e.ClickedItem;
            // The visit is fetched again by its key instead of using the clicked item, so the
            // popup shows the comments as currently stored.
            this.MyVisit = this.customervisitsVM.GetCustomerVisit(((CUSVIS)vis).VisAutonumber);
            // Only visits whose VisitNo is still "0", meaning not yet sent, open for editing.
            if (this.MyVisit != null && this.MyVisit.VisitNo == "0")
            {
                // Άνοιξε το popup του σχολίου..
                if (this.VisCommentsPopup.IsOpen == false)
                {
                    this.VisCommentsPopup.IsOpen = true;
                }

                if (this.MyVisit.Comments == null)
                {
                    this.comments.Text = "";
                }
                else
                {
                    this.comments.Text = this.MyVisit.Comments;
                }
            }
        }

        private void startdate_GotFocus(object sender, RoutedEventArgs e)
        {
            // Expects the TextBox to sit directly in a Grid row template that also has a TextBlock
            // named visautonumber holding the visit's key.
            TextBox startdate = (TextBox)sender;
            Grid ThisItem = (Grid)startdate.Parent;
            TextBlock visautonumber = (TextBlock)ThisItem.FindName("visautonumber");

            // The row's key text is parsed as an integer and used to load the stored visit; a
            // non-numeric value makes Convert.ToInt32 throw.
            this.MyVisit = this.customervisitsVM.GetCustomerVisit(Convert.ToInt32(visautonumber.Text));
            if (this.MyVisit != null && this.MyVisit.VisitNo == "0")
            {
                // Άνοιξε το popup του σχολίου..
                if (this.VisCommentsPopup.IsOpen == false)
                {
                    this.VisCommentsPopup.IsOpen = true;
                }

                if (this.MyVisit.Comments == null)
                {
                    this.comments.Text = "";
                }
                else
                {
                    this.comments.Text = this.MyVisit.Comments;
                }
            }
        }

        private void enddate_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox enddate = (TextBox)sender;
            Grid ThisItem = (Grid)enddate.Parent;
            TextBlock visautonumber = (TextBlock)ThisItem.FindName("visautonumber");

            this.MyVisit = this.customervisitsVM.GetCustomerVisit(Convert.ToInt32(visautonumber.Text));
            if (this.MyVisit != null && this.MyVisit.VisitNo == "0")
            {
                // Άνοιξε το popup του σχολίου..
                if (this.VisCommentsPopup.IsOpen == false)
                {
                    this.VisCommentsPopup.IsOpen = true;
                }

                if (this.MyVisit.Comments == null)
                {
                    this.comments.Text = "";
                }
                else
                {
                    this.comments.Text = this.MyVisit.Comments;
                }
            }
        }

        private void comments_GotFocus(object sender, RoutedEventArgs e)
        {
            // The local comments is the row's TextBox, while this.comments below is the popup's
            // editor.
            TextBox comments = (TextBox)sender;
            Grid ThisItem = (Grid)comments.Parent;
            TextBlock visautonumber = (TextBlock)ThisItem.FindName("visautonumber");

            this.MyVisit = this.customervisitsVM.GetCustomerVisit(Convert.ToInt32(visautonumber.Text));
            if (this.MyVisit != null && this.MyVisit.VisitNo == "0")
            {
                // Άνοιξε το popup του σχολίου..
                if (this.VisCommentsPopup.IsOpen == false)
                {
                    this.VisCommentsPopup.IsOpen = true;
                }

                if (this.MyVisit.Comments == null)
                {
                    this.comments.Text = "";
                }
                else
                {
                    this.comments.Text = this.MyVisit.Comments;
                }
            }
        }

        private void OnVisCommentsPopupLoaded(object sender, RoutedEventArgs e)
        {
            
        }

        private void VisCommentsPopup_Opened(object sender, object e)
        {
            // Κεντράρισε το popup στο παράθυρο..
            this.VisCommentsPopup.VerticalOffset = 150 + (Window.Current.Bounds.Height - 750) / 2;
            // Centres the popup, taking it as 700 wide; for a 1920 by 1080 window the offsets are
            // 610 across and 150 + 165 = 315 down.
            this.VisCommentsPopup.HorizontalOffset = (Window.Current.Bounds.Width - 700) / 2;
        }

        /// <summary>
        /// Saves the popup text into MyVisit, closes the popup and reloads the list; with no
        /// current visit it does nothing.
        /// </summary>
        private void VisCommentsExitClicked(object sender, RoutedEventArgs e)
        {
            if (this.MyVisit != null)
            {
                // Single quotes are replaced by backticks before the text is stored.
                this.MyVisit.Comments = this.comments.Text.Replace("'", "`");
                // Unsaved visits (key 0) are inserted, others updated.
                if (this.MyVisit.VisAutonumber == 0)
                {
                    this.customervisitsVM.SaveCustomerVisit(this.MyVisit);
                }
                else
                {
                    this.customervisitsVM.UpdateCustomerVisit(this.MyVisit);
                }

                if (this.VisCommentsPopup.IsOpen == true)
                {
                    this.VisCommentsPopup.IsOpen = false;
                }
                this.RefreshVisitView();
            }
        }

        /// <summary>
        /// Ends the visit whose key is in the button Tag: saves any open popup text, reads a
        /// position, stamps the end time and finalizes the record.
        /// </summary>
        private async void EndVisit_Click(object sender, RoutedEventArgs e)
        {
            // Βρες το Visit και υλοποίησε το End της Επίσκεψης..
            Button EndVis = (Button)sender;
            int vis_autonumber = Convert.ToInt32(EndVis.Tag.ToString());

            // First throws when no visit matches, so the key must belong to a loaded visit.
            this.MyVisit = this.visitsList.First(p => p.VisAutonumber == vis_autonumber);
            if (this.MyVisit != null)
            {
                if (this.VisCommentsPopup.IsOpen == true)
                {
                    this.MyVisit.Comments = this.comments.Text.Replace("'", "`");
                }
                // A new visit is always inserted first; a stored one is updated only when the
                // popup was open, since only then could its comments have changed.
                if (this.MyVisit.VisAutonumber == 0)
                {
                    this.customervisitsVM.SaveCustomerVisit(this.MyVisit);
                }
                else if (this.VisCommentsPopup.IsOpen == true)
                {
                    this.customervisitsVM.UpdateCustomerVisit(this.MyVisit);
                }

                string Longitude = null;
                string Latitude = null;
                string Accuracy = null;
                string enddate = string.Empty;
                string endtime = string.Empty;

                // Παρέλαβε session location..
                Geolocator geolocator = new Geolocator();

                try
                {
                    // GetGeopositionAsync waits for a high-accuracy fix; if location access is
                    // denied, UnauthorizedAccessException is caught and the three position fields
                    // stay null.
                    geolocator.DesiredAccuracy = PositionAccuracy.High;

                    // await for coordinates..
                    Geoposition coord = await geolocator.GetGeopositionAsync();

                    // Παρέλαβε Συντεταγμένες και έχουν αποθηκευτεί..
                    Longitude = Convert.ToString(coord.Coordinate.Point.Position.Longitude);
                    Latitude = Convert.ToString(coord.Coordinate.Point.Position.Latitude);
                    Accuracy = Convert.ToString(coord.Coordinate.Accuracy);
                }
                catch (UnauthorizedAccessException)
                {

                }
                finally
                {
                    // Κλείσε την Επίσκεψη, και κάνε το Refresh από την τοπική βάση..
                    this.MyVisit.Longitude = Longitude;
                    // The finally block runs whether or not a position was read, so a visit is
                    // always closed, with null coordinates when none were obtained.
                    this.MyVisit.Latitude = Latitude;
                    this.MyVisit.Accuracy = Accuracy;

                    enddate = String.Format("{0:dd/MM/yyyy}", DateTime.Now);
                    endtime = String.Format("{0:HH:mm:ss}", DateTime.Now);
                    // End stamp uses the same "dd/MM/yyyy HH:mm:ss" text form as the start stamp.
                    this.MyVisit.EndDate = enddate + " " + endtime;

                    this.customervisitsVM.FinalizeCustomerVisit(this.MyVisit);

                    if (this.VisCommentsPopup.IsOpen == true)
                    {
                        this.VisCommentsPopup.IsOpen = false;
                    }
                    this.RefreshVisitView();
                }
            }
        }

        /// <summary>
        /// Posts one finished visit to the server and stores the visit number the server returns,
        /// which then makes the visit read-only in this page.
        /// </summary>
        private async void VisitSend_Click(object sender, RoutedEventArgs e)
        {
            if (this.VisCommentsPopup.IsOpen == true)
            {
                this.VisCommentsPopup.IsOpen = false;
            }

            // Any result other than "ok" is shown to the user as the message text and nothing is
            // sent.
            string IcSearch = this.IC.InternetConnectionCheck();

            if (IcSearch != "ok")
            {
                MessageDialog msgbox1 = new MessageDialog(IcSearch);
                await msgbox1.ShowAsync();
            }
            else
            {
                // Read the Roaming Settings..
                Windows.Storage.ApplicationDataContainer roamingSettings = Windows.Storage.ApplicationData.Current.RoamingSettings;
                // Url and UserId are read from roaming settings and Password from local settings;
                // if any is missing the user is told to log in again.
                if (!roamingSettings.Values.ContainsKey("Url") || !roamingSettings.Values.ContainsKey("UserId") || !ApplicationData.Current.LocalSettings.Values.ContainsKey("Password"))
                {
                    MessageDialog msgbox = new MessageDialog("Η Αποστολή απέτυχε. Ο Χρήστης έχει αποσυνδεθεί, πρέπει να εισάγετε πάλι Χρήστη και Κωδικό ...");
                    await msgbox.ShowAsync();
                    return;
                }

                // Created Json Web Client..
                JsonWebClient wc = new JsonWebClient();
                JsonDeserialization JsonModel = new JsonDeserialization();

                Regex regex = new Regex(@"\\u([0-9A-Fa-f]{4})");

                // Παρέλαβε το καθάριο visAutonumber από το object tag..
                Button EndVis = (Button)sender;
                // The send button's Tag holds the visit key as text.
                int vis_autonumber = Convert.ToInt32(EndVis.Tag.ToString());

                // Βρες το συγκεκριμένο Visit..
                CUSVIS SendVisit = this.visitsList.First(p => p.VisAutonumber == vis_autonumber);
                if (SendVisit == null)
                {
                    MessageDialog msgbox = new MessageDialog("Η Αποστολή απέτυχε. Πιθανόν η τρέχουσα Επίσκεψη έχει διαγραφεί ...");
                    await msgbox.ShowAsync();
                    return;
                }

                // Πρέπει το υπό εξέταση Visit να ανήκει ΜΟΝΟ σε Ενεργό Πελάτη..
                this.CustomerInfo = this.customersVM.GetCustomer(SendVisit.CusCode);
                // Only visits of customers whose IsActive is "1" may be sent.
                if (this.CustomerInfo.IsActive != "1")
                {
                    MessageDialog msgbox = new MessageDialog("Η Αποστολή δεν μπορεί να γίνει, γιατί ο Πελάτης της Επίσκεψης δεν είναι Ενεργός ...");
                    await msgbox.ShowAsync();
                    return;
                }

                // Στείλε Visit σαν object στον Web Server
                string jathrData = "{\"VisStartDate\": \"" + SendVisit.StartDate.Trim() + "\"," +
                                     "\"VisEndDate\": \"" + SendVisit.EndDate.Trim() + "\"," +
                                     "\"VisCusCode\": \"" + SendVisit.CusCode.Trim() + "\"," +
                                     "\"VisComments\": \"" + SendVisit.Comments.Replace("&", " ").Replace(@"\", "/").Replace(Environment.NewLine, " ").Replace('\r', ' ').Replace('\n', ' ').Replace(@"""", "`") + "\"," +
                                     "\"VisLongitude\": \"" + Convert.ToString(SendVisit.Longitude).Replace(",", ".") + "\"," +
                                     "\"VisLatitude\": \"" + Convert.ToString(SendVisit.Latitude).Replace(",", ".") + "\"," +
                                     "\"VisAccuracy\": \"" + Convert.ToString(SendVisit.Accuracy).Trim() + "\"," +
                                     "\"VisRefNo\": \"" + SendVisit.VisAutonumber.ToString().Trim() + "\"," +
                                     "\"VisVisit\": \"\"}";

                // The stored Url is joined straight to the script name, so it must already end
                // where "sendvisits.php" can follow.
                string url = "http://" + roamingSettings.Values["Url"].ToString() + "sendvisits.php";
                // Form-encoded body; each value is escaped with Uri.EscapeDataString so that
                // characters such as & or = in the password or the JSON cannot break the fields
                // apart.
                string postData = "login=" + Uri.EscapeDataString(roamingSettings.Values["UserId"].ToString()) +
                                  "&password=" + Uri.EscapeDataString(ApplicationData.Current.LocalSettings.Values["Password"].ToString()) +
                                  "&jathr=" + Uri.EscapeDataString(jathrData);

                // The server reply is handled as raw text, not parsed as JSON.
                string jsonString = await wc.HttpRequestSend(url, postData);

                // An empty JSON array from the server means the send was rejected.
                if (jsonString.Trim() == "[]")
                {
                    MessageDialog msgbox = new MessageDialog("Η Αποστολή απέτυχε ...\n" + jsonString);
                    await msgbox.ShowAsync();
                    return;
                }

                // A reply of 10 characters or fewer that is not "[]" leaves the visit unchanged
                // with no message.
                if (jsonString.Length > 10)
                {
                    if (jsonString.Substring(0, 10) == "{\"VisVisit")
                    {
                        // Κάνε remove τους special characters..
                        jsonString = regex.Replace(jsonString, match => ((char)int.Parse(match.Value.Substring(2), System.Globalization.NumberStyles.HexNumber)).ToString());
                        // After the escapes are decoded, the visit number is read from index 13
                        // with the last three characters dropped; for a 20-character reply that
                        // keeps 4 characters, and any backslashes are then removed.
                        string visit_no = jsonString.Substring(13, jsonString.Length - 16).Replace(@"\", "");
                        // A reply value of "true" is stored as visit number "1".
                        if (visit_no == "true")
                        {
                            visit_no = "1";
                        }

                        SendVisit.VisitNo = visit_no;
                        // Saves the new VisitNo locally; it is no longer "0", so the edit handlers
                        // will not open this visit again.
                        this.customervisitsVM.UpdateSendVisit(SendVisit, visit_no);
                        this.RefreshVisitView();
                    }
                    else
                    {
                        MessageDialog msgbox = new MessageDialog("Η Αποστολή απέτυχε ...\n" + jsonString);
                        await msgbox.ShowAsync();
                        return;
                    }
                }
            }
        }

        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            if (this.VisCommentsPopup.IsOpen == true)
            {
                this.VisCommentsPopup.IsOpen = false;
            }
            // Closes the popup first so it does not stay open over the previous page.
            this.Frame.GoBack();
        }
    }

    #endregion
}
