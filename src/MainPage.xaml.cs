/*
 * Login screen for the point-of-sale app. Start_Click checks the typed user and password. If both
 * end in "$", it logs in offline against the local USRTMP table. Otherwise it asks a web service;
 * known local credentials skip straight to Customers, and new ones run a Synchronize call for each
 * returned record before navigating. OnNavigatedTo takes helper objects from pools, starts the
 * shared App timer for the clock, slides the page in, shows sync status and seeds WPSET defaults
 * when it is empty. OnNavigatedFrom returns the helpers and detaches the timer handler.
 */
namespace WinPOS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Windows.UI.Xaml;
    using Windows.UI.Xaml.Controls;
    using Windows.UI.Xaml.Controls.Primitives;
    using Windows.UI.Xaml.Input;
    using Windows.UI.Xaml.Media.Animation;
    using Windows.UI.Xaml.Navigation;
    using Windows.UI.Popups;
    using Windows.Storage;
    using Windows.Networking;

    using JsonModels;
    using WinPOS.DataAccessLayer;
    using WinPOS.Models;
    using SQLite;
    using SQLiteConnectionString = WinPOS.DataAccessLayer.SQLiteConnectionString;

    public sealed partial class MainPage
    {
        //Singleton Pattern Εφαρμογή
        private ObjectPool<InternetConnection> icOP = new ObjectPool<InternetConnection>(() => { return new InternetConnection(); });
        /// <summary>
        /// Each pool is built with a lambda that creates a new instance of its type; the objects
        /// taken in OnNavigatedTo are returned to the same pools in OnNavigatedFrom.
        /// </summary>
        private ObjectPool<JsonWebClient> jwcOP = new ObjectPool<JsonWebClient>(() => { return new JsonWebClient(); });
        private ObjectPool<JsonDeserialization> jdOP = new ObjectPool<JsonDeserialization>(() => { return new JsonDeserialization(); });
        private ObjectPool<Synchronization> syncOP = new ObjectPool<Synchronization>(() => { return new Synchronization(); });

        /// <summary>
        /// These stay null until OnNavigatedTo runs, and Start_Click uses IC, JWC and SYNC, so the
        /// page must have been navigated to before Start can work.
        /// </summary>
        private InternetConnection IC;
        private JsonWebClient JWC;
        private JsonDeserialization JD;
        private Synchronization SYNC;

        //Μεταφορά με Δάκτυλο
        private Windows.Foundation.Point initialPosition;

        public MainPage()
        {
            // Builds the XAML elements (userid, password, translate, curdate and the rest) that
            // the handlers below look up or use directly.
            this.InitializeComponent();
        }

        // Εναλλαγή με Drag / Drop με το Δάκτυλο
        private void OnManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            // Keeps the touch start point so OnManipulationCompleted can measure horizontal
            // travel.
            initialPosition = e.Position;
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            // A swipe of at least 500 units exits: starting at X 700 and ending at X 150 is 550
            // leftward, so the app closes. The same distance rightward runs Start_Click, and at
            // most one of the two tests can be true.
            if (initialPosition.X - e.Position.X >= 500) Application.Current.Exit();

            if (e.Position.X - initialPosition.X >= 500) Start_Click(sender, e);
        }

        // Εισαγωγή Τρέχουσας Ημερομηνίας και Ώρας
        void timer_Tick(object sender, object e) // Το Timer_Tick αποτελεί Handler ο οποίος καλείται αυτόματα σε κάθε Tick
        {
            // Runs once a second because of the interval set in OnNavigatedTo, using the date and
            // time formatters held on App.
            curdate.Text = App.dateFormater.Format(DateTime.Now) + "   " + App.timeFormater.Format(DateTime.Now);
        }

        // Τοποθέτηση του Σημείου Εισαγωγής - Caret
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            // Puts the caret in the user field so typing can begin without a tap.
            var userid = (TextBox)FindName("userid");
            userid.Focus(FocusState.Programmatic);
        }

        // Έναρξη Handlers
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            //Singleton Pattern Εφαρμογή
            this.IC = icOP.GetObject();
            this.JWC = jwcOP.GetObject();
            this.JD = jdOP.GetObject();
            this.SYNC = syncOP.GetObject();

            // The handler joins a timer shared through App, so OnNavigatedFrom must remove it;
            // otherwise each return to this page would add one more handler.
            App.timer.Tick += timer_Tick;
            App.timer.Interval = TimeSpan.FromSeconds(1);
            App.timer.Start();

            Storyboard sb = new Storyboard();

            // Slides the element behind translate from X -1000 to 0 in 0.2 seconds.
            DoubleAnimation fa = new DoubleAnimation { From = -1000, To = 0, Duration = TimeSpan.FromSeconds(.2) };
            Storyboard.SetTarget(fa, translate);
            Storyboard.SetTargetProperty(fa, "X"); sb.Children.Add(fa);

            sb.Begin();

            using (var c = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // SingleOrDefault throws if USRTMP holds more than one row, so this code expects
                // at most one stored user.
                USRTMP us = c.Table<USRTMP>().SingleOrDefault();
                if (us != null)
                {
                    // AppIsInSync equal to 0 shows the needs-sync warning.
                    if (us.AppIsInSync == 0) syncmsg.Text = "ΧΡΕΙΑΖΕΤΑΙ  ΣΥΓΧΡΟΝΙΣΜΟΣ  !!!";
                    // Reorders a text in the form yyyy-MM-dd hh:mm:ss into dd/MM/yyyy hh:mm:ss by
                    // slicing positions 8, 5, 0 and everything from 11, so the stored string must
                    // be at least 11 characters long.
                    if (us.AppLastSyncDate != null)
                        syncmsg1.Text = "Τελευτ. Συγχρ.  " + us.AppLastSyncDate.Substring(8, 2) + "/" + us.AppLastSyncDate.Substring(5, 2) + "/" +
                            us.AppLastSyncDate.Substring(0, 4) + " " + us.AppLastSyncDate.Substring(11) + " ...";
                }

                // Seeding happens only when WPSET has no rows. Every insert supplies 11 values by
                // position, so the table's columns must match that count and order. Row 1 holds
                // the value 300; rows 9 to 16 each hold a number, a field name and a direction.
                var s = c.Table<WPSET>().FirstOrDefault();
                if (s == null)
                {
                    // The nine inserts sit between one BeginTransaction and one Commit, so they
                    // are committed together.
                    c.BeginTransaction();
                    c.Execute("Insert Into WPSET Values(" + "1" + "," + "'Χρονοκαθυστέρηση για την εκκίνηση αυτόματης Αναζήτησης μετά από πληκτρολόγηση κάθε χαρακτήρα στα πεδία Αναζήτησης'" + "," + "300" + "," + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ")");
                    c.Execute("Insert Into WPSET Values(" + "9" + "," + "'Λίστα Πελατών'" + "," + "'1'" + "," + "'Επωνυμία'" + ", " + "'Αύξουσα'" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ")");
                    c.Execute("Insert Into WPSET Values(" + "10" + "," + "'Λίστα Προϊόντων Αποθήκης'" + "," + "'1'" + "," + "'Περιγραφή Είδους'" + ", " + "'Αύξουσα'" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ")");
                    c.Execute("Insert Into WPSET Values(" + "11" + "," + "'Λίστα Παραγγελιών με Πελάτη επιλεγμένο'" + "," + "'2'" + "," + "'Αριθμό Παραγγελίας'" + ", " + "'Φθίνουσα'" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ")");
                    c.Execute("Insert Into WPSET Values(" + "12" + "," + "'Λίστα Παραγγελιών χωρίς Πελάτη επιλεγμένο'" + "," + "'3'" + "," + "'Αριθμό Παραγγελίας'" + ", " + "'Φθίνουσα'" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ")");
                    c.Execute("Insert Into WPSET Values(" + "13" + "," + "'Λίστα Προϊόντων Παραγγελίας'" + "," + "'1'" + "," + "'Σειρά Εισαγωγής'" + ", " + "'Αύξουσα'" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ")");
                    c.Execute("Insert Into WPSET Values(" + "14" + "," + "'Λίστα Εισπράξεων με Πελάτη επιλεγμένο'" + "," + "'2'" + "," + "'Αριθμό Παραστατικού'" + ", " + "'Φθίνουσα'" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ")");
                    c.Execute("Insert Into WPSET Values(" + "15" + "," + "'Λίστα Εισπράξεων χωρίς Πελάτη επιλεγμένο'" + "," + "'3'" + "," + "'Αριθμό Παραστατικού'" + ", " + "'Φθίνουσα'" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ")");
                    c.Execute("Insert Into WPSET Values(" + "16" + "," + "'Λίστα Γραμμών Είσπραξης'" + "," + "'1'" + "," + "'Σειρά Εισαγωγής'" + ", " + "'Αύξουσα'" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ", " + "''" + ")");
                    c.Commit();
                }
            }
        }

        // Έξοδος Handlers
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            //Singleton Pattern Εφαρμογή
            icOP.PutObject(this.IC);
            // Returning each helper lets the next visit's GetObject call hand it out again.
            jwcOP.PutObject(this.JWC);
            jdOP.PutObject(this.JD);
            syncOP.PutObject(this.SYNC);

            App.timer.Stop();
            App.timer.Tick -= timer_Tick; // Απενεργοποιώ το Tick Event Handler για να μη συνεχιστεί αν επιστρέψω στην Αρχικη Σελιδα η ΠΟΣ
        }

        // Έναρξη
        private async void Start_Click(object sender, RoutedEventArgs e)
        {
            // St1 holds the connectivity result, St2 the server reply and Temp its prefix; into
            // records whether an offline login or a synchronization succeeded.
            string St1 = string.Empty, St2 = string.Empty, Temp = string.Empty;
            bool into = false;

            //Έλεγχα Χρήστη & Κωδικού
            TextBox userid = (TextBox)FindName("userid");
            PasswordBox password = (PasswordBox)FindName("password");

            // These three checks guarantee that both fields are non-empty before the
            // last-character tests below take a Substring of length 1.
            if (userid.Text == "" && password.Password == "")
            {
                MessageDialog wrongData = new MessageDialog("Πρέπει να εισάγετε Χρήστη και Κωδικό ...");
                await wrongData.ShowAsync();
                userid.Focus(FocusState.Programmatic);
                return;
            }
            if (userid.Text == "")
            {
                MessageDialog wrongData = new MessageDialog("Πρέπει να εισάγετε Χρήστη ...");
                await wrongData.ShowAsync();
                userid.Focus(FocusState.Programmatic);
                return;
            }

            if (password.Password == "")
            {
                MessageDialog wrongData = new MessageDialog("Πρέπει να εισάγετε Κωδικό ...");
                await wrongData.ShowAsync();
                password.Focus(FocusState.Programmatic);
                return;
            }

            //Έλεγχα Connectivity
            St1 = IC.InternetConnectionCheck();

            //Έλεγχος Τοπικής Συγχρονισμένης Βάσης Δεδομένων
            if (userid.Text.Substring(userid.Text.Length - 1, 1) == "$")
            {
                // When both values end in "$", the "$" is stripped and the rest is matched against
                // USRTMP: "abc$" with "pw$" looks up "abc" with "pw". A failed match returns with
                // no message. If only the user ends in "$", control falls through to the online
                // path with the "$" still attached.
                if (password.Password.Substring(password.Password.Length - 1, 1) == "$")
                {
                    using (var c = new SQLiteConnection(SQLiteConnectionString.DBPath))
                    {
                        string usr = userid.Text.Substring(0, userid.Text.Length - 1);
                        string psw = password.Password.Substring(0, password.Password.Length - 1);

                        // Throws if more than one stored row matches the pair.
                        USRTMP s = c.Table<USRTMP>().Where(aa => aa.AppLogin == usr && aa.AppPassword == psw).SingleOrDefault();

                        if (s != null)
                        {
                            into = true;
                        }
                    }

                    if (into == true)
                    {
                        Frame.Navigate(typeof(Views.Customers));
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
            }

            // The online path needs the connectivity result to be exactly "ok"; any other text is
            // shown to the user as the message itself.
            if (St1 != "ok")
            {
                MessageDialog syncData = new MessageDialog(St1);
                await syncData.ShowAsync();
                return;
            }

            // Αποστολή Χρήστη & Κωδικού στο Json στην Τοποθεσία
            string url = "http://www.orders.example/webs/orders/getete.php?login=" + Uri.EscapeDataString(userid.Text) + "&password=" + Uri.EscapeDataString(password.Password);

            // The raw response body is kept, both for the error test and for deserialization.
            St2 = await JWC.HttpRequestGet(url);
            
            // The first five characters are compared so that a reply such as "Error: ..." still
            // matches "Error". Replies of four characters or fewer are compared whole, so "[]"
            // matches only when it is the entire reply.
            if (St2.Length > 4) Temp = St2.Substring(0, 5);
            else Temp = St2;

            if (Temp == "Error" || Temp == "[]")
            {
                MessageDialog wrongData = new MessageDialog("Μη έγκυρος συνδυασμός για Χρήστη και Κωδικό ...");
                await wrongData.ShowAsync();
                userid.Focus(FocusState.Programmatic);
                userid.SelectAll();
                return;
            }

            using (var c = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Credentials already stored locally skip synchronization entirely; the typed
                // values are compared exactly as entered.
                bool iknow = c.Table<USRTMP>().Where(aa => aa.AppLogin == userid.Text && aa.AppPassword == password.Password).SingleOrDefault() != null;

                if (iknow == true)
                {
                    Frame.Navigate(typeof(Views.Customers));
                    return;
                }
            }

            // Each InitJson record supplies the Url, Login and Password passed to Synchronize, and
            // its Url is also written to roaming settings.
            List<InitJson> wj = JD.DeserializeJSon<List<InitJson>>(St2);
            
            foreach (InitJson wd in wj)
            {
                var roamingSettings = Windows.Storage.ApplicationData.Current.RoamingSettings;
                roamingSettings.Values["Url"] = wd.Url;

                // Shows the progress ring and messages and hides Start while Synchronize runs,
                // then restores them after it.
                pring.IsActive = true;
                pringmsg.Visibility = Visibility.Visible;
                pringmsg1.Visibility = Visibility.Visible;
                Start.Visibility = Visibility.Collapsed;

                // into is overwritten on every pass, so only the last record's result decides the
                // outcome. An empty list leaves into false, which leads to the failure message.
                into = await SYNC.Synchronize(wd.Url, wd.Login, wd.Password, pringmsg1);
                
                Start.Visibility = Visibility.Visible;
                pring.IsActive = false;
                pringmsg.Visibility = Visibility.Collapsed;
                pringmsg1.Visibility = Visibility.Collapsed;
            }

            if (into == true)
            {
                // Before going to Customers after a fresh synchronization, this clears
                // App.itemsListAll and resets App.setupItems.
                App.itemsListAll.Clear();
                App.setupItems = false;
                Frame.Navigate(typeof(Views.Customers));
                return;
            }
            else
            {
                MessageDialog syncData = new MessageDialog("Ο Συγχρονισμός απέτυχε. Δοκιμάστε αργότερα ...");
                await syncData.ShowAsync();
                return;
            }
        }

        // Έλεγχα URL & Password Changing
        private void userid_TextChanged(object sender, TextChangedEventArgs e)
        {
            var roamingSettings = Windows.Storage.ApplicationData.Current.RoamingSettings;
            // Writes the user id to roaming settings on every keystroke, not only on Start.
            roamingSettings.Values["UserId"] = userid.Text;
        }

        // The password stays in this device's local settings; roaming settings would copy it to
        // the user's other devices.
        private void password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var localSettings = Windows.Storage.ApplicationData.Current.LocalSettings;
            // Saved to local settings on every change of the password box.
            localSettings.Values["Password"] = password.Password;
        }

        // Τέλος
        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Closes the app directly, the same call the leftward swipe makes.
            Application.Current.Exit();
        }
    }

}
