/*
 * Shows one customer's transaction history for one item. On arrival the page borrows three view
 * models from pools and splits the navigation parameter into customer and item codes. It then
 * fills the header fields and the list, starts a once-a-second clock on the shared app timer, and
 * follows window resizes. On leaving, it removes those handlers, returns the view models to their
 * pools and drops the loaded data, so each arrival starts from fresh lookups.
 */
using System;
using System.Collections.Generic;
using WinPOS.DataAccessLayer;
using WinPOS.ViewModels;
using WinPOS.Models;
using Windows.Foundation;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Input;
using Windows.UI.Core;
using Windows.UI.ViewManagement;

namespace WinPOS.Views
{
    public sealed partial class ItemTrans : Page
    {
        CustomersVM customersVM;
        ItemsVM itemsVM;
        ItemTransVM itemtransVM;

        List<AITK> itetransList;
        ACUS CustomerInfo;
        ASTP ItemInfo;

        /// <summary>
        /// Each pool hands out an instance in OnNavigatedTo and takes it back in OnNavigatedFrom,
        /// so the two overrides must stay paired.
        /// </summary>
        private ObjectPool<CustomersVM> cusOP = new ObjectPool<CustomersVM>(() => new CustomersVM());
        private ObjectPool<ItemsVM> iteOP = new ObjectPool<ItemsVM>(() => new ItemsVM());
        private ObjectPool<ItemTransVM> itetransOP = new ObjectPool<ItemTransVM>(() => new ItemTransVM());

        string cusCode = string.Empty;
        string iteCode = string.Empty;

        /// <summary>
        /// Recorded when a gesture starts and compared with the end point in
        /// OnManipulationCompleted.
        /// </summary>
        Point initialPosition;

        public ItemTrans()
        {
            this.InitializeComponent();
        }

        private void OnManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            this.initialPosition = e.Position;
        }

        private void OnManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            // A swipe counts when it moves left by at least 500 px and starts within 60 px of the
            // top. For example, a start of (700, 40) and an end of (150, 300) gives 550 >= 500 and
            // 40 < 60, so the page goes back.
            if ((this.initialPosition.X - e.Position.X) >= 500 && initialPosition.Y < 60)
            {
                this.Frame.GoBack();
            }
        }

        void timer_Tick(object sender, object e)
        {
            // Shows date and time separated by three spaces and is refreshed on each one-second
            // tick.
            this.curdate.Text = App.dateFormater.Format(DateTime.Now) + "   " + App.timeFormater.Format(DateTime.Now);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            customersVM = cusOP.GetObject();
            itemsVM = iteOP.GetObject();
            itemtransVM = itetransOP.GetObject();

            Rect windowBounds = Windows.UI.Xaml.Window.Current.CoreWindow.Bounds;
            var orientation = windowBounds.Width;
            this.RefreshView(orientation);

            // Removed again in OnNavigatedFrom, so each visit adds exactly one handler.
            Window.Current.SizeChanged += Current_SizeChanged;

            // App.timer is shared across the app, so the Tick handler is detached and the timer
            // stopped when this page is left.
            App.timer.Tick += timer_Tick;
            App.timer.Interval = TimeSpan.FromSeconds(1);
            App.timer.Start();

            // The parameter must be a string in the form "customer^item". For example, "C001^I42"
            // gives cusCode "C001" and iteCode "I42". Parts after the second are ignored.
            string custcode = e.Parameter as string;
            int i = 0;
            string[] parts = custcode.Split('^');
            foreach (string part in parts)
            {
                if (i == 0) cusCode = part;
                if (i == 1) iteCode = part;
                i = i + 1;
            }
            CustomerInfo = customersVM.GetCustomer(cusCode);

            // Only the text before the first '~' is shown, so "C001~2" displays "C001". A code
            // without '~', or one starting with '~', is shown whole.
            if (CustomerInfo.CusCode.IndexOf('~') > 0)
            {
                this.cuscode.Text = CustomerInfo.CusCode.Substring(0, CustomerInfo.CusCode.IndexOf('~'));
            }
            else
            {
                this.cuscode.Text = CustomerInfo.CusCode;
            }

            this.cusname.Text = CustomerInfo.CusDescription + "  (ΑΦΜ: " + CustomerInfo.CusAfm + ")";

            ItemInfo = itemsVM.GetItemInfo(iteCode);

            if (ItemInfo.StpIteCode.IndexOf('~') > 0)
            {
                this.itecode.Text = ItemInfo.StpIteCode.Substring(0, ItemInfo.StpIteCode.IndexOf('~'));
            }
            else
            {
                this.itecode.Text = ItemInfo.StpIteCode;
            }

            this.itename.Text = ItemInfo.StpIteDescription;
            this.qtyA_text.Text = ItemInfo.StpMonadaA;
            this.qtyB_text.Text = ItemInfo.StpMonadaB;

            // The list is held in a field so OnNavigatedFrom can clear it.
            itetransList = itemtransVM.GetItemTrans(cusCode, iteCode);
            this.IteTransListView.ItemsSource = itetransList;

            // Slides the content in from 1000 px to the left over 0.2 s by animating the X of the
            // translate transform.
            var storyboard = new Storyboard();
            var anim = new DoubleAnimation { From = -1000, To = 0, Duration = TimeSpan.FromSeconds(0.2) };
            Storyboard.SetTarget(anim, this.translate);
            Storyboard.SetTargetProperty(anim, "X");
            storyboard.Children.Add(anim);
            storyboard.Begin();
        }

        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;

            Window.Current.SizeChanged -= Current_SizeChanged;

            cusOP.PutObject(customersVM);
            iteOP.PutObject(itemsVM);
            itetransOP.PutObject(itemtransVM);

            // The list is null if it was never loaded.
            if (itetransList != null)
            {
                itetransList.Clear();
            }
            IteTransListView.ItemsSource = null;
            itetransList = null;
            CustomerInfo = null;
            ItemInfo = null;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            var orientation = e.Size.Width;
            this.RefreshView(orientation);
        }
        private void RefreshView(double width)
        {
            // The visual state name is the orientation enum text, "Landscape" or "Portrait".
            string curorientation = Windows.UI.ViewManagement.ApplicationView.GetForCurrentView().Orientation.ToString();
            VisualStateManager.GoToState(this, curorientation, false);
        }
        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            this.Frame.GoBack();
        }
    }
}
