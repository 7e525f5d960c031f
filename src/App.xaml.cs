using System;
using System.Collections.Generic;
using Windows.ApplicationModel;
using Windows.ApplicationModel.Activation;
using Windows.Globalization;
using Windows.Globalization.NumberFormatting;
using Windows.Globalization.DateTimeFormatting;
using Windows.Storage;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Navigation;
using WinPOS.DataAccessLayer;
using WinPOS.Models;
using SQLite;

// The Blank Application template is documented at http://go.microsoft.com/fwlink/?LinkId=402347&clcid=0x409

namespace WinPOS
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public sealed partial class App : Application
    {
        /// <summary>
        /// These formatters are shared statics, so every page formats dates and times with the same
        /// patterns.
        /// </summary>
        public static DateTimeFormatter dateFormater = new DateTimeFormatter("day dayofweek month year");
        public static DateTimeFormatter timeFormater = new DateTimeFormatter("hour minute second");

        /// <summary>
        /// One timer shared by the whole app; any page that starts it also shares its interval and
        /// handlers with every other page.
        /// </summary>
        public static DispatcherTimer timer = new DispatcherTimer();

        public static string sortItems = "";
        public static int thrAutonumber = 0;
        public static double scrollOffset = 0;
        public static bool setupItems = false;
        /// <summary>
        /// A process-wide list of ASTP rows that lives until the app is terminated, not tied to any
        /// one page.
        /// </summary>
        public static List<ASTP> itemsListAll = new List<ASTP>();

        /// <summary>
        /// Initializes the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
        {
            this.InitializeComponent();
            this.Suspending += OnSuspending;
            this.UnhandledException += OnUnhandledException;
        }

        /// <summary>
        /// Invoked when the application is launched normally by the end user.  Other entry points
        /// will be used when the application is launched to open a specific file, to display
        /// search results, and so forth.
        /// </summary>
        /// <param name="e">Details about the launch request and process.</param>
        protected override void OnLaunched(LaunchActivatedEventArgs e)
        {
            Frame rootFrame = Window.Current.Content as Frame;

            // Do not repeat app initialization when the Window already has content,
            // just ensure that the window is active
            if (rootFrame == null)
            {
                // Create a Frame to act as the navigation context and navigate to the first page
                rootFrame = new Frame();

                // Set the default language
                rootFrame.Language = ApplicationLanguages.Languages[0];

                rootFrame.NavigationFailed += OnNavigationFailed;

                // Each launch opens a short-lived connection to the database file and disposes it
                // before the first page is shown, so the tables exist before MainPage can query
                // them.
                using (var syncConn = new SQLiteConnection(SQLiteConnectionString.DBPath))
                {
                    // CreateTable creates a missing table and leaves an existing one with its rows
                    // in place, so running this on every launch does not wipe local data.
                    syncConn.CreateTable<USRTMP>();

                    syncConn.CreateTable<WPSET>();
                    syncConn.CreateTable<ACUS>();
                    syncConn.CreateTable<ASTP>();
                    syncConn.CreateTable<AMMO>();
                    syncConn.CreateTable<APRS>();
                    syncConn.CreateTable<ACCU>();
                    syncConn.CreateTable<ACIT>();
                    syncConn.CreateTable<APRI>();
                    syncConn.CreateTable<APEK>();
                    syncConn.CreateTable<APRT>();
                    syncConn.CreateTable<ADRO>();
                    syncConn.CreateTable<ATPL>();
                    syncConn.CreateTable<APAR>();
                    syncConn.CreateTable<ASCU>();
                    syncConn.CreateTable<AYPAR>();
                    syncConn.CreateTable<ATHR>();
                    syncConn.CreateTable<ATLI>();
                    syncConn.CreateTable<ACUK>();
                    syncConn.CreateTable<AITK>();
                    syncConn.CreateTable<CUSVIS>();
                    syncConn.CreateTable<ABANK>();
                    syncConn.CreateTable<ATHRX>();
                    syncConn.CreateTable<ATLIX>();
                    syncConn.CreateTable<ACUKI>();

                    // The sync log table is created last, after every table it may record against.
                    syncConn.CreateTable<SYNCLOG>();
                }

                // Place the frame in the current Window
                Window.Current.Content = rootFrame;
            }

            // Navigate only when the frame is empty, so reactivating a running app keeps the page
            // the user was on.
            if (rootFrame.Content == null)
            {
                rootFrame.Navigate(typeof(MainPage), e.Arguments);
            }

            // Ensure the current window is active
            Window.Current.Activate();
        }

        /// <summary>
        /// Invoked when Navigation to a certain page fails
        /// </summary>
        /// <param name="sender">The Frame which failed navigation</param>
        /// <param name="e">Details about the navigation failure</param>
        void OnNavigationFailed(object sender, NavigationFailedEventArgs e)
        {
            throw new Exception("Failed to load Page " + e.SourcePageType.FullName);
        }

        /// <summary>
        /// Invoked when application execution is being suspended.  Application state is saved
        /// without knowing whether the application will be terminated or resumed with the contents
        /// of memory still intact.
        /// </summary>
        /// <param name="sender">The source of the suspend request.</param>
        /// <param name="e">Details about the suspend request.</param>
        private void OnSuspending(object sender, SuspendingEventArgs e)
        {
            // Taking the deferral and completing it at once saves no state, so suspension finishes
            // without delay.
            var deferral = e.SuspendingOperation.GetDeferral();
            deferral.Complete();
        }

        private void OnUnhandledException(object sender, Windows.UI.Xaml.UnhandledExceptionEventArgs e)
        {
            // An unhandled exception, including the one thrown by OnNavigationFailed, is left
            // unhandled, so the app ends with the system's error report instead of running on in
            // a broken state.
            e.Handled = false;
        }

        public static new App Current
        {
            // Typed access to the running App instance, hiding the base Application.Current.
            get { return Application.Current as App; }
        }
    }
}
