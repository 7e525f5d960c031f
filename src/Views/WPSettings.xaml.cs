/*
 * Runs a settings page. On arrival it takes view models from object pools, starts the shared
 * App.timer clock, fills the search-delay combo and loads the settings list for code "1". Clicking
 * or selecting a list item loads that setting into WPSettingPopup. There, three sort rows each
 * hold a sort number (a), a sort description (b) and a direction (c). SaveWPSettings writes the
 * popup back into the cached list and through wpsettingsVM when the popup is closed or on Return.
 * The sync log opens only after an access-code popup accepts the code, and OnNavigatedFrom undoes
 * the subscriptions and returns the pooled objects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using WinPOS.ViewModels;
using WinPOS.Models;
using WinPOS.DataAccessLayer;
using Windows.ApplicationModel.Core;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Core;
using Windows.UI.Popups;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Windows.Globalization.DateTimeFormatting;
using Windows.UI.ViewManagement;
using Windows.UI.Xaml.Input;

namespace WinPOS.Views
{
    public sealed partial class WPSettings : Page
    {
        /// <summary>
        /// The three view-model fields are taken from the pools below in OnNavigatedTo and handed
        /// back in OnNavigatedFrom, so they are only valid while the page is shown.
        /// </summary>
        private SortingModel sortingVM;
        private WPSettingsVM wpsettingsVM;
        private SyncLogVM synclogVM;
        /// <summary>
        /// Cached settings list bound to WPSettingsListView; SaveWPSettings edits its items in
        /// place, so the list and the view share the same WPSET objects.
        /// </summary>
        private List<WPSET> wpsettingsList;
        private List<SYNCLOG> synclogList;
        /// <summary>
        /// Holds whichever setting was loaded last, either the header setting "1" or the one shown
        /// in the popup.
        /// </summary>
        private WPSET WPSettingInfo;
        private Windows.Foundation.Point initialPosition;

        /// <summary>
        /// Last clicked or selected list item, kept as object and cast to WPSET when its SetCode is
        /// needed.
        /// </summary>
        private object wps;
        /// <summary>
        /// Each pool builds a new instance through its factory lambda when GetObject has nothing to
        /// hand out.
        /// </summary>
        private ObjectPool<SortingModel> sortOP = new ObjectPool<SortingModel>(() => { return new SortingModel(); });
        private ObjectPool<WPSettingsVM> wpsOP = new ObjectPool<WPSettingsVM>(() => { return new WPSettingsVM(); });
        private ObjectPool<SyncLogVM> slOP = new ObjectPool<SyncLogVM>(() => { return new SyncLogVM(); });

        public WPSettings()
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

        //method that is called every second to update the time of the clock
        private void timer_Tick(object sender, object e)
        {
            //show the date in long format
            curdate.Text = App.dateFormater.Format(DateTime.Now) + "   " +
                             App.timeFormater.Format(DateTime.Now);
        }

        //  The other methods

        //On page navigated
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            long delay;

            // Pooled objects must be in place before RefreshWPSettingItemsView below, which calls
            // wpsettingsVM.
            wpsettingsVM = wpsOP.GetObject();
            sortingVM = sortOP.GetObject();
            synclogVM = slOP.GetObject();

            // Get window size
            Rect windowSize = Window.Current.CoreWindow.Bounds;
            // Applies the visual state once at start, because the SizeChanged subscription below
            // only reacts to later resizes.
            RefreshView(windowSize.Width);
            Window.Current.SizeChanged += new WindowSizeChangedEventHandler(Current_SizeChanged);

            // Register for a notification when the timer ticks
            App.timer.Tick += timer_Tick;
            //start the clock...
            App.timer.Interval = TimeSpan.FromSeconds(1);
            // App.timer is shared by the whole app, so the Tick handler must be removed again in
            // OnNavigatedFrom.
            App.timer.Start();

            // The loop adds 50 before adding each item, so the list runs from 150 to 1400 in steps
            // of 50, giving 26 entries; 100 itself is never listed.
            delay = 100;
            // Clearing first stops entries from piling up when the page is visited again.
            comboBox_searchtimedelay.Items.Clear();
            while (delay <= 1350)
            {
                delay += 50;
                comboBox_searchtimedelay.Items.Add(delay.ToString());
            }

            /* Load the items into the popup lists */
            RefreshWPSettingItemsView();

            // The formatter is created here but not used further in this method.
            var shortdateFormatter = new DateTimeFormatter("shortdate");

            // Slides the element named translate along X from -1000 to 0 in 0.2 seconds, so the
            // content moves in from the left on each arrival.
            var translateBoardBottom = new Windows.UI.Xaml.Media.Animation.Storyboard();

            var translateAnimationBottom = new DoubleAnimation()
            {
                From = -1000,
                To = 0,
                Duration = TimeSpan.FromSeconds(0.2)
            };
            Windows.UI.Xaml.Media.Animation.Storyboard.SetTarget(translateAnimationBottom, translate);
            Windows.UI.Xaml.Media.Animation.Storyboard.SetTargetProperty(translateAnimationBottom, "X");

            translateBoardBottom.Children.Add(translateAnimationBottom);
            translateBoardBottom.Begin();
        }
        //On leaving the page
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            //Stop the clock
            App.timer.Stop();
            // Without these removals the shared timer and window would keep calling into this page
            // after it is left, and each return visit would add another handler.
            App.timer.Tick -= timer_Tick;

            Window.Current.SizeChanged -= Current_SizeChanged;
            // Returns the pooled view models; after this the fields must not be used until the
            // next OnNavigatedTo.
            wpsOP.PutObject(wpsettingsVM);
            sortOP.PutObject(sortingVM);
            slOP.PutObject(synclogVM);
            if (wpsettingsList != null)
                wpsettingsList.Clear();
            // Detaching ItemsSource before dropping the lists stops the list views from holding
            // the old data.
            WPSettingsListView.ItemsSource = null;
            wpsettingsList = null;

            SyncLogListView.ItemsSource = null;
            synclogList = null;
            wps = null;
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            // Get window size
            double width = e.Size.Width;

            // Update the view.
            this.RefreshView(width);
        }

        /// <summary>
        /// The width argument is not used; the visual state is chosen by the orientation name
        /// instead, so the page needs states named after the ApplicationViewOrientation values.
        /// </summary>
        private void RefreshView(double width)
        {
            string state = ApplicationView.GetForCurrentView().Orientation.ToString();
            VisualStateManager.GoToState(this, state, false);
        }
        /// <summary>
        /// Fills the header controls from setting "1": its code, its description, and the delay
        /// combo. SetValue1a must equal one of the string entries such as "300" to be selected.
        /// Then it binds the full list for code "1".
        /// </summary>
        public void RefreshWPSettingItemsView()
        {
            this.WPSettingInfo = wpsettingsVM.GetWPSetting("1");
            this.p_setcode1.Text = this.WPSettingInfo.SetCode.ToString();
            this.textBox_searchtimedelay.Text = this.WPSettingInfo.SetDescription;
            this.comboBox_searchtimedelay.SelectedItem = this.WPSettingInfo.SetValue1a.ToString();

            this.wpsettingsList = wpsettingsVM.GetWPSettings("1");
            this.WPSettingsListView.ItemsSource = wpsettingsList;
        }
        

        /// <summary>
        /// A click on an item loads it into the edit popup and closes the sync log so only one
        /// popup shows at a time.
        /// </summary>
        private void WPSListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            String setcode;

            if (this.SyncLogPopup.IsOpen)
                SyncLogPopup.IsOpen = false;
            this.wps = e.ClickedItem;
            setcode = ((WPSET)this.wps).SetCode.ToString();
            LoadDataToPopup(setcode);
        }

        /// <summary>
        /// Keyboard or programmatic selection takes the same path as a click.
        /// </summary>
        private void WPSListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String setcode;

            if (this.SyncLogPopup.IsOpen)
                SyncLogPopup.IsOpen = false;
            this.wps = this.WPSettingsListView.SelectedItem;
            // When the selection is cleared, SelectedItem is null, so the last item in
            // RemovedItems is used instead to keep the popup on the item just left.
            if (this.wps == null)
            {
                foreach (object wps in e.RemovedItems)
                {
                    this.wps = wps;
                }
            }
            setcode = ((WPSET)this.wps).SetCode.ToString();
            LoadDataToPopup(setcode);
        }

        /// <summary>
        /// Loads one setting into WPSettingPopup. Each b-combo gets the sort descriptions with
        /// their first five characters removed, plus an empty entry that stands for no sort. Each
        /// c-combo gets the two direction labels plus an empty entry. The stored b and c values are
        /// selected only if they match one of these strings exactly.
        /// </summary>
        private void LoadDataToPopup(String setcode)
        {
            // These two labels are also the texts saved into SetValue1c to SetValue3c.
            String asc = "Αύξουσα";
            String dsc = "Φθίνουσα";

            this.WPSettingInfo = wpsettingsVM.GetWPSetting(setcode);
            List<SortingModel> sortList = sortingVM.getSorting(setcode);
            this.p_setcode.Text = setcode;
            this.textBox_descr.Text = this.WPSettingInfo.SetDescription;
            this.p_setvalue1a.Text = this.WPSettingInfo.SetValue1a;
            this.comboBox_field1b.Items.Clear();
            foreach (SortingModel s in sortList)
            {
                // Substring(5) throws ArgumentOutOfRangeException for any SortDescr shorter than
                // five characters; the same trimming is used in the b-combo handlers to match
                // descriptions back.
                this.comboBox_field1b.Items.Add(s.SortDescr.Substring(5));
            }
            this.comboBox_field1b.Items.Add("");
            this.comboBox_field1b.SelectedItem = this.WPSettingInfo.SetValue1b;
            this.comboBox_field1c.Items.Clear();
            this.comboBox_field1c.Items.Add(asc);
            this.comboBox_field1c.Items.Add(dsc);
            this.comboBox_field1c.Items.Add("");
            this.comboBox_field1c.SelectedItem = this.WPSettingInfo.SetValue1c;
            this.p_setvalue2a.Text = this.WPSettingInfo.SetValue2a;
            this.comboBox_field2b.Items.Clear();
            foreach (SortingModel s in sortList)
            {
                this.comboBox_field2b.Items.Add(s.SortDescr.Substring(5));
            }
            this.comboBox_field2b.Items.Add("");
            this.comboBox_field2b.SelectedItem = this.WPSettingInfo.SetValue2b;
            this.comboBox_field2c.Items.Clear();
            this.comboBox_field2c.Items.Add(asc);
            this.comboBox_field2c.Items.Add(dsc);
            this.comboBox_field2c.Items.Add("");
            this.comboBox_field2c.SelectedItem = this.WPSettingInfo.SetValue2c;
            this.p_setvalue3a.Text = this.WPSettingInfo.SetValue3a;
            this.comboBox_field3b.Items.Clear();
            foreach (SortingModel s in sortList)
            {
                this.comboBox_field3b.Items.Add(s.SortDescr.Substring(5));
            }
            this.comboBox_field3b.Items.Add("");
            this.comboBox_field3b.SelectedItem = this.WPSettingInfo.SetValue3b;
            this.comboBox_field3c.Items.Clear();
            this.comboBox_field3c.Items.Add(asc);
            this.comboBox_field3c.Items.Add(dsc);
            this.comboBox_field3c.Items.Add("");
            this.comboBox_field3c.SelectedItem = this.WPSettingInfo.SetValue3c;

            // The popup is opened only after all fields are filled, and stays open if it already
            // was, so selecting another item just reloads its contents.
            if (!this.WPSettingPopup.IsOpen)
            {
                WPSettingPopup.IsOpen = true;
            }
        }

        private void WPSettingPopupLoaded(object sender, RoutedEventArgs e)
        {
        }

        private void WPSettingPopup_Opened(object sender, object e)
        {
            // Centres a 550 by 350 popup: for a 1366 by 768 window the offsets are (768-350)/2 =
            // 209 and (1366-550)/2 = 408.
            this.WPSettingPopup.VerticalOffset = (Window.Current.Bounds.Height - 350) / 2;
            this.WPSettingPopup.HorizontalOffset = (Window.Current.Bounds.Width - 550) / 2;
        }

        /// <summary>
        /// Maps the chosen description back to its SortNo by reloading the sort list for the
        /// popup's code and comparing trimmed descriptions. The a-field is cleared first, so
        /// choosing the empty entry, or having no selection, leaves it blank. The 2b and 3b
        /// handlers below do the same for their rows.
        /// </summary>
        private void comboBox_field1b_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<SortingModel> sortList = sortingVM.getSorting(this.p_setcode.Text);
            this.p_setvalue1a.Text = "";
            foreach (SortingModel s in sortList)
            {
                if ((this.comboBox_field1b.SelectedItem != null) &&
                    (s.SortDescr.Substring(5) == this.comboBox_field1b.SelectedItem.ToString()))
                {
                    this.p_setvalue1a.Text = s.SortNo;
                    break;
                }
            }
        }
        private void comboBox_field2b_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<SortingModel> sortList = sortingVM.getSorting(this.p_setcode.Text);
            this.p_setvalue2a.Text = "";
            foreach (SortingModel s in sortList)
            {
                if ((this.comboBox_field2b.SelectedItem != null) &&
                    (s.SortDescr.Substring(5) == this.comboBox_field2b.SelectedItem.ToString()))
                {
                    this.p_setvalue2a.Text = s.SortNo;
                    break;
                }
            }
        }
        private void comboBox_field3b_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<SortingModel> sortList = sortingVM.getSorting(this.p_setcode.Text);
            this.p_setvalue3a.Text = "";
            foreach (SortingModel s in sortList)
            {
                if ((this.comboBox_field3b.SelectedItem != null) &&
                    (s.SortDescr.Substring(5) == this.comboBox_field3b.SelectedItem.ToString()))
                {
                    this.p_setvalue3a.Text = s.SortNo;
                    break;
                }
            }
        }
        private void WPSettingExitClicked(object sender, RoutedEventArgs e)
        {
            this.SaveWPSettings();
            if (this.WPSettingPopup.IsOpen)
                this.WPSettingPopup.IsOpen = false;
            if (this.SyncLogPopup.IsOpen)
                SyncLogPopup.IsOpen = false;
            if (this.SyncLogPermPopup.IsOpen)
                SyncLogPermPopup.IsOpen = false;
        }

        /// <summary>
        /// Copies the popup fields into the matching WPSET in wpsettingsList and persists it
        /// through UpdateWPSettingItem. An empty p_setcode means no setting has been loaded, so
        /// nothing is saved. A combo with no selection is stored as an empty string.
        /// </summary>
        private void SaveWPSettings()
        {
            WPSET setInfo;

            if (this.p_setcode.Text != "")
            {
                // SetCode is compared as an integer, so p_setcode must hold digits and the code
                // must exist in the cached list; First throws InvalidOperationException when
                // nothing matches.
                setInfo = this.wpsettingsList.First(p => p.SetCode == Convert.ToInt32(this.p_setcode.Text));
                if (setInfo != null)
                {
                    setInfo.SetValue1a = this.p_setvalue1a.Text;
                    if (this.comboBox_field1b.SelectedItem == null)
                        setInfo.SetValue1b = "";
                    else
                        setInfo.SetValue1b = comboBox_field1b.SelectedItem.ToString();
                    if (this.comboBox_field1c.SelectedItem == null)
                        setInfo.SetValue1c = "";
                    else
                        setInfo.SetValue1c = this.comboBox_field1c.SelectedItem.ToString();
                    setInfo.SetValue2a = this.p_setvalue2a.Text;
                    if (this.comboBox_field2b.SelectedItem == null)
                        setInfo.SetValue2b = "";
                    else
                        setInfo.SetValue2b = comboBox_field2b.SelectedItem.ToString();
                    if (this.comboBox_field2c.SelectedItem == null)
                        setInfo.SetValue2c = "";
                    else
                        setInfo.SetValue2c = this.comboBox_field2c.SelectedItem.ToString();
                    setInfo.SetValue3a = this.p_setvalue3a.Text;
                    if (this.comboBox_field3b.SelectedItem == null)
                        setInfo.SetValue3b = "";
                    else
                        setInfo.SetValue3b = comboBox_field3b.SelectedItem.ToString();
                    if (this.comboBox_field3c.SelectedItem == null)
                        setInfo.SetValue3c = "";
                    else
                        setInfo.SetValue3c = this.comboBox_field3c.SelectedItem.ToString();
                    this.wpsettingsVM.UpdateWPSettingItem(this.p_setcode.Text, setInfo);
                    // List<T> raises no change notifications, so the ItemsSource is reset to make
                    // the list view show the edited values.
                    this.WPSettingsListView.ItemsSource = null;
                    this.WPSettingsListView.ItemsSource = this.wpsettingsList;
                }
            }
        }
        // Show the secure access if user wants to see sync log
        private void SyncLog_Click(object sender, RoutedEventArgs e)
        {
            if (this.WPSettingPopup.IsOpen)
                WPSettingPopup.IsOpen = false;
            // The access-code popup opens only when neither sync popup is already showing, so
            // repeated clicks do nothing.
            if (!SyncLogPopup.IsOpen && !SyncLogPermPopup.IsOpen)
            {
                SyncLogPermPopup.IsOpen = true;
                sl_password.Focus(FocusState.Programmatic);
            }
        }

        // if user has access code then sows sync log
        private async void sl_ok_Click(object sender, RoutedEventArgs e)
        {
            MessageDialog m;
            DateTime curdate;
            String pass;

            // Acts only while the access-code popup is up and the log is not yet shown.
            if (!SyncLogPopup.IsOpen && SyncLogPermPopup.IsOpen)
            {
                if (sl_password.Password == "")
                {
                    m = new MessageDialog("Πρέπει να εισάγετε Κωδικό Πρόσβασης ...");
                    await m.ShowAsync();
                    sl_password.Focus(FocusState.Programmatic);
                }
                else
                {
                    pass = sl_password.Password;
                    curdate = DateTime.Today;
                    // The expected code is built from a fixed prefix followed by today's month and
                    // day as unpadded numbers, so it changes each day.
                    if (pass != ("dy" + curdate.Month.ToString() + curdate.Day.ToString()))
                    {
                        m = new MessageDialog("Λάθος Κωδικός Πρόσβασης. Δοκιμάστε πάλι ...");
                        await m.ShowAsync();
                        sl_password.Password = "";
                        sl_password.Focus(FocusState.Programmatic);
                    }
                    else
                    {
                        // On success the entered code is cleared, the access popup is swapped for
                        // the log popup, and the log is loaded fresh each time.
                        this.sl_password.Password = "";
                        if (SyncLogPermPopup.IsOpen)
                            SyncLogPermPopup.IsOpen = false;
                        SyncLogPopup.IsOpen = true;
                        //Show sync list log items 
                        this.synclogList = synclogVM.GetSyncLog();
                        this.SyncLogListView.ItemsSource = synclogList;
                    }
                }
            }
        }

        // if access code is wrong then user abords procedure
        private void sl_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the box keeps the entered code from being shown again the next time the
            // popup opens.
            this.sl_password.Password = "";
            if (SyncLogPermPopup.IsOpen)
                SyncLogPermPopup.IsOpen = false;
        }

        // cancel procedure and return to main page
        private void SyncLogExitClicked(object sender, RoutedEventArgs e)
        {
            if (this.SyncLogPopup.IsOpen)
                SyncLogPopup.IsOpen = false;
        }

        // Returns to mainpage without any action
        private void Return_Click(object sender, RoutedEventArgs e)
        {
            if (this.SyncLogPopup.IsOpen)
                SyncLogPopup.IsOpen = false;
            if (this.SyncLogPermPopup.IsOpen)
                SyncLogPermPopup.IsOpen = false;
            // Any open setting is saved before leaving, as it is in WPSettingExitClicked.
            if (this.WPSettingPopup.IsOpen)
            {
                this.SaveWPSettings();
                this.WPSettingPopup.IsOpen = false;
            }
            // Saves the chosen search delay under the header code; this needs an entry selected in
            // comboBox_searchtimedelay, since SelectedItem.ToString() is called without a null
            // check.
            wpsettingsVM.UpdateWPSettingItem1(this.p_setcode1.Text, this.comboBox_searchtimedelay.SelectedItem.ToString());
            this.Frame.GoBack();
        }
    }
}
