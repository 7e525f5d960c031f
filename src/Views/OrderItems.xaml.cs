/*
 * Shows the line items of one order, chosen by the navigation parameter, and handles sorting them
 * and temporarily showing remaining amounts. OnNavigatedTo takes view models from per-page pools,
 * subscribes to window resizing and a shared application timer that drives a clock, loads
 * parameters, sort options and the order, and slides the content in. OnNavigatedFrom undoes that
 * work only while cartflag is false: it returns the view models, detaches handlers and drops list
 * references. Resizing switches the visual state by orientation, closing and reopening any open
 * popups around the switch. The sort popup reorders the in-memory item list by a field picked
 * through a button tag and rebinds the list view. A press-and-hold on the list swaps each row's
 * two quantity boxes to the remaining amounts, and releasing the press restores the ordered
 * quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Xaml.Data;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using WinPOS.DataAccessLayer;
using WinPOS.ViewModels;
using WinPOS.Models;
using Windows.UI.Popups;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media.Animation;
using Windows.Devices.Enumeration;

// The Blank Page item template is documented at http://go.microsoft.com/fwlink/?LinkId=234238
namespace WinPOS.Views
{
    public sealed partial class OrderItems : Page
    {
        /// <summary>
        /// Each pool creates its view model through the given parameterless factory. Instances are
        /// taken out in OnNavigatedTo and put back in OnNavigatedFrom, so the view-model fields
        /// below are meant to be used only between those two calls.
        /// </summary>
        ObjectPool<CustomersVM> cusOP = new ObjectPool<CustomersVM>(() => { return new CustomersVM(); });
        ObjectPool<OrdersVM> ordOP = new ObjectPool<OrdersVM>(() => { return new OrdersVM(); });
        ObjectPool<ItemsVM> iteOP = new ObjectPool<ItemsVM>(() => { return new ItemsVM(); });
        ObjectPool<OrderItemsVM> ordiOP = new ObjectPool<OrderItemsVM>(() => { return new OrderItemsVM(); });
        ObjectPool<ParastatikaVM> paraOP = new ObjectPool<ParastatikaVM>(() => { return new ParastatikaVM(); });
        ObjectPool<TropPliromisVM> tropOP = new ObjectPool<TropPliromisVM>(() => { return new TropPliromisVM(); });
        ObjectPool<ParametersVM> parOP = new ObjectPool<ParametersVM>(() => { return new ParametersVM(); });
        ObjectPool<QtyDiscountsVM> qtydisOP = new ObjectPool<QtyDiscountsVM>(() => { return new QtyDiscountsVM(); });
        ObjectPool<SortingModel> sortOP = new ObjectPool<SortingModel>(() => { return new SortingModel(); });
        ObjectPool<WPSettingsVM> wpsOP = new ObjectPool<WPSettingsVM>(() => { return new WPSettingsVM(); });

        private CustomersVM customersVM;
        private OrdersVM ordersVM;
        private ItemsVM itemsVM;
        private OrderItemsVM orderitemsVM;
        private ParastatikaVM parastatikaVM;
        private TropPliromisVM troppliromisVM;
        private ParametersVM parametersVM;
        private QtyDiscountsVM qtydiscountsVM;
        private SortingModel sortingVM;
        private WPSettingsVM wpsettingsVM;

        /// <summary>
        /// orderitemsList holds the rows behind OrdItemsListView. The sort handlers replace it with
        /// a newly ordered copy, and the holding handler looks rows up in it by TliAutoNumber, so
        /// it must contain every row that is on screen.
        /// </summary>
        List<ATLI> orderitemsList = null;
        /// <summary>
        /// Sort choices loaded under the "ordi" key and bound to the sort popup's list when that
        /// popup loads.
        /// </summary>
        List<SortingModel> sortingOrderItems = null;

        /// <summary>
        /// Found inside the list view's visual tree at load time so that the saved App.scrollOffset
        /// can be applied.
        /// </summary>
        ScrollViewer scrollViewer;
        private ATHR MyOrder;
        private ACUS CustomerInfo;
        private ASTP ItemInfo;
        private APAR ParamInfo;
        private APEK QtyDiscountInfo;

        /// <summary>
        /// Set to the pointer position each time a manipulation starts.
        /// </summary>
        private Windows.Foundation.Point initialPosition;
        /// <summary>
        /// Holds the parent panel of the row whose unitsA box is being updated, so that the row's
        /// unitsB box can be found by name in the same panel.
        /// </summary>
        private Grid grid;
        /// <summary>
        /// When true, OnNavigatedFrom skips all of its cleanup. OnNavigatedTo resets it to false on
        /// every visit.
        /// </summary>
        private bool cartflag = false;
        /// <summary>
        /// True from the start of a press-and-hold until its end or cancel is handled.
        /// </summary>
        private bool holding = false;
        private string cusCode;

        public OrderItems()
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
        /// Runs on each tick of the shared App.timer, which OnNavigatedTo sets to a one-second
        /// interval. Writes the date and the time with the app-wide formatters, separated by three
        /// spaces.
        /// </summary>
        void timer_Tick(object sender, object e)
        {
            curdate.Text = App.dateFormater.Format(DateTime.Now) + "   " + App.timeFormater.Format(DateTime.Now);
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // Cleared on each arrival so that leaving the page runs the full cleanup unless the
            // flag is set again before navigating away.
            cartflag = false;

            // Each view model is taken from its pool here and put back in OnNavigatedFrom.
            customersVM = cusOP.GetObject();
            ordersVM = ordOP.GetObject();
            itemsVM = iteOP.GetObject();
            orderitemsVM = ordiOP.GetObject();
            parastatikaVM = paraOP.GetObject();
            troppliromisVM = tropOP.GetObject();
            parametersVM = parOP.GetObject();
            qtydiscountsVM = qtydisOP.GetObject();
            sortingVM = sortOP.GetObject();
            wpsettingsVM = wpsOP.GetObject();

            // Applies the visual state once for the current window before subscribing, so the
            // layout is right without waiting for the first resize.
            var bounds = Window.Current.CoreWindow.Bounds;
            RefreshView(bounds.Width);
            Window.Current.SizeChanged += Current_SizeChanged;

            // Timer Start
            App.timer.Tick += timer_Tick;
            // App.timer is shared across the application, so this page attaches its own tick
            // handler here and detaches it in OnNavigatedFrom.
            App.timer.Interval = TimeSpan.FromSeconds(1);
            App.timer.Start();

            // Order Editting Event Code
            textBox_ekdt.AddHandler(TappedEvent, new TappedEventHandler(textBox_ekdt_Tapped), true);
            textBox_prs.AddHandler(TappedEvent, new TappedEventHandler(textBox_prs_Tapped), true);
            textBox_tpl.AddHandler(TappedEvent, new TappedEventHandler(textBox_tpl_Tapped), true);

            // Parameters and the "ordi" sort choices are loaded before the order, so both are in
            // place when the items view is refreshed.
            ParamInfo = parametersVM.GetParameters();
            sortingOrderItems = sortingVM.getSorting("ordi");

            // The navigation parameter is the order's ThrAutonumber as a string.
            MyOrder = ordersVM.GetOrder(Convert.ToInt32(e.Parameter as string));

            RefreshOrderItemsView();

            // Animates the X of the translate transform from -1000 to 0 over 0.2 seconds, which
            // slides the content in from the left.
            Storyboard Story = new Storyboard();
            DoubleAnimation opacAniml = new DoubleAnimation();
            opacAniml.From = -1000;
            opacAniml.To = 0;
            opacAniml.Duration = TimeSpan.FromSeconds(0.2);
            Storyboard.SetTarget(opacAniml as Timeline, translate);
            Storyboard.SetTargetProperty(opacAniml as Timeline, "X");
            Story.Children.Add(opacAniml as Timeline);
            Story.Begin();
        }

        /// <summary>
        /// Restores the list's vertical scroll position from App.scrollOffset. An offset of 0 or
        /// less, or a list with no ScrollViewer, leaves the list at the top. The last argument of
        /// ChangeView turns off the scroll animation.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            scrollViewer = OrdItemsListView.GetFirstDescendantOfType<ScrollViewer>();
            if ((scrollViewer != null) && (App.scrollOffset > 0))
            {
                scrollViewer.ChangeView(null, App.scrollOffset, null, true);
                scrollViewer.UpdateLayout();
            }
        }

        /// <summary>
        /// Mirrors OnNavigatedTo step by step, but only when cartflag is false. Otherwise the
        /// pooled view models, handlers and lists stay attached to the page.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            if (this.cartflag == false) // if the new page is diferent from the shopping cart page
            {
                // A new delegate for the same instance method compares equal to the one added in
                // OnNavigatedTo, so these calls detach the tap handlers that were added there.
                textBox_ekdt.RemoveHandler(TappedEvent, new TappedEventHandler(textBox_ekdt_Tapped));
                textBox_prs.RemoveHandler(TappedEvent, new TappedEventHandler(textBox_prs_Tapped));
                textBox_tpl.RemoveHandler(TappedEvent, new TappedEventHandler(textBox_tpl_Tapped));
                // Stopping the timer
                App.timer.Stop();
                App.timer.Tick -= timer_Tick;
                Window.Current.SizeChanged -= this.Current_SizeChanged;

                // put VMs back to pool
                this.cusOP.PutObject(this.customersVM);
                this.ordOP.PutObject(this.ordersVM);
                this.iteOP.PutObject(this.itemsVM);
                this.ordiOP.PutObject(this.orderitemsVM);
                this.paraOP.PutObject(this.parastatikaVM);
                this.tropOP.PutObject(this.troppliromisVM);
                this.parOP.PutObject(this.parametersVM);
                this.qtydisOP.PutObject(this.qtydiscountsVM);
                this.sortOP.PutObject(this.sortingVM);
                this.wpsOP.PutObject(this.wpsettingsVM);

                // Empty external lists
                if (this.orderitemsList != null) this.orderitemsList.Clear();
                if (this.sortingOrderItems != null) this.sortingOrderItems.Clear();

                // Remove reference from contols
                this.OrdItemsListView.ItemsSource = null;
                this.OrdItemsSortListView.ItemsSource = null;
                this.ParastListView.ItemsSource = null;
                this.TropPlirListView.ItemsSource = null;

                // null variables
                this.orderitemsList = null;
                this.sortingOrderItems = null;

                this.CustomerInfo = null;
                this.ItemInfo = null;
                this.ParamInfo = null;
                this.QtyDiscountInfo = null;

                grid = null;
                scrollViewer = null;
            }
        }

        private void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            this.RefreshView(e.Size.Width);
        }

        /// <summary>
        /// The visual state name is the current orientation enum turned into a string, for example
        /// "Landscape" or "Portrait", so the XAML needs states with exactly those names. The width
        /// argument is passed by both callers. Open popups are closed before the state change and
        /// reopened after it.
        /// </summary>
        private void RefreshView(double width)
        {
            var state = Windows.UI.ViewManagement.ApplicationView.GetForCurrentView().Orientation.ToString();
            bool sortpopup = false;
            bool remarkspopup = false;
            bool ekdtpopup = false;
            bool parastpopup = false;
            bool tropplirpopup = false;

            // Records which popups were open and closes them before the state switch.
            if (this.OrdItemsSortPopup.IsOpen)
            {
                this.OrdItemsSortPopup.IsOpen = false;
                sortpopup = true;
            }
            if (this.OrdRemarksPopup.IsOpen)
            {
                this.OrdRemarksPopup.IsOpen = false;
                remarkspopup = true;
            }
            if (this.EkDtPopup.IsOpen)
            {
                this.EkDtPopup.IsOpen = false;
                ekdtpopup = true;
            }
            if (this.ParastPopup.IsOpen)
            {
                this.ParastPopup.IsOpen = false;
                parastpopup = true;
            }
            if (this.TropPlirPopup.IsOpen)
            {
                this.TropPlirPopup.IsOpen = false;
                tropplirpopup = true;
            }
            // Passing false applies the new state at once, without transitions.
            VisualStateManager.GoToState(this, state, false);
            // Reopening raises the popup's Opened event. For the sort popup, that handler centres
            // it again using the new window bounds.
            if (sortpopup == true)
            {
                if (!this.OrdItemsSortPopup.IsOpen) this.OrdItemsSortPopup.IsOpen = true;
            }
            if (remarkspopup == true)
            {
                if (!this.OrdRemarksPopup.IsOpen) this.OrdRemarksPopup.IsOpen = true;
            }
            if (ekdtpopup == true)
            {
                if (!this.EkDtPopup.IsOpen) this.EkDtPopup.IsOpen = true;
            }
            if (parastpopup == true)
            {
                if (!this.ParastPopup.IsOpen) this.ParastPopup.IsOpen = true;
            }
            if (tropplirpopup == true)
            {
                if (!this.TropPlirPopup.IsOpen) this.TropPlirPopup.IsOpen = true;
            }
        }

        // -----------------------------------------------------------------
        // ----------------     Order Items Sorting  -----------------------
        // -----------------------------------------------------------------
        private void SortOrdItemList_Click(object sender, RoutedEventArgs e)
        {
            if (this.EkDtPopup.IsOpen) this.EkDtPopup.IsOpen = false;
            if (this.ParastPopup.IsOpen) this.ParastPopup.IsOpen = false;
            if (this.TropPlirPopup.IsOpen) this.TropPlirPopup.IsOpen = false;
            if (this.OrdRemarksPopup.IsOpen) this.OrdRemarksPopup.IsOpen = false;
            if (!this.OrdItemsSortPopup.IsOpen) this.OrdItemsSortPopup.IsOpen = true;
        }
        /// <summary>
        /// Picking an entry only closes the popup. The actual reordering is done by the ascending
        /// and descending buttons.
        /// </summary>
        private void OrdItemsSortListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.OrdItemsSortPopup.IsOpen) this.OrdItemsSortPopup.IsOpen = false;
        }
        /// <summary>
        /// The binding is made when the popup loads, using the list that OnNavigatedTo fetched.
        /// </summary>
        private void OnOrderItemsSortPopupLoaded(object sender, RoutedEventArgs e)
        {
            this.OrdItemsSortListView.ItemsSource = this.sortingOrderItems;
        }
        /// <summary>
        /// Centres a 550 by 700 area in the window. In a 1366 by 768 window, the vertical offset is
        /// (768 - 700) / 2 = 34 and the horizontal offset is (1366 - 550) / 2 = 408. A window
        /// shorter than 700 gives a negative vertical offset.
        /// </summary>
        private void OrderItemsSortPopup_Opened(object sender, object e)
        {
            this.OrdItemsSortPopup.VerticalOffset = (Window.Current.Bounds.Height - 700) / 2;
            this.OrdItemsSortPopup.HorizontalOffset = (Window.Current.Bounds.Width - 550) / 2;
        }
        /// <summary>
        /// Each tag from "1" to "11" selects one ATLI field to sort on. Any other tag leaves the
        /// order unchanged but still rebinds the list. OrderBy is a stable sort, so rows with equal
        /// keys keep their current relative order, and sorting by one field and then another groups
        /// rows by the second field while keeping the first field's order inside each group.
        /// </summary>
        private void OrdItemsSortAscClicked(object sender, RoutedEventArgs e)
        {
            if (this.OrdItemsSortPopup.IsOpen) this.OrdItemsSortPopup.IsOpen = false;
            Button button = (Button)sender;
            // Tags are matched as exact strings, so a tag such as "01" matches nothing.
            string tag = (String)button.Tag.ToString();
            if (tag == "1")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.ThrAutonumber).ToList();
            }
            if (tag == "2")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.IteDescription).ToList();
            }
            if (tag == "3")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.TliIteCode).ToList();
            }
            if (tag == "4")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.TliPrice).ToList();
            }
            if (tag == "5")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.TliPosotitaB).ToList();
            }
            if (tag == "6")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.TliPosotitaA).ToList();
            }
            if (tag == "7")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.TliAjia).ToList();
            }
            if (tag == "8")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.TliEkptosiPerCent).ToList();
            }
            if (tag == "9")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.TliEkptosi2).ToList();
            }
            if (tag == "10")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.TliKAjia).ToList();
            }
            if (tag == "11")
            {
                this.orderitemsList = this.orderitemsList.OrderBy(c => c.HistoryVisibility).ToList();
            }
            // ItemsSource now points at the new sorted list. Because the field refers to that same
            // copy, later lookups by TliAutoNumber search the rows that are shown.
            this.OrdItemsListView.ItemsSource = this.orderitemsList;
        }
        /// <summary>
        /// Uses the same tag-to-field mapping as OrdItemsSortAscClicked. A field added to one
        /// handler needs the same tag in the other. OrderByDescending is also stable for equal
        /// keys.
        /// </summary>
        private void OrdItemsSortDescClicked(object sender, RoutedEventArgs e)
        {
            if (this.OrdItemsSortPopup.IsOpen) this.OrdItemsSortPopup.IsOpen = false;
            Button button = (Button)sender;
            string tag = (String)button.Tag.ToString();
            if (tag == "1")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.ThrAutonumber).ToList();
            }
            if (tag == "2")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.IteDescription).ToList();
            }
            if (tag == "3")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.TliIteCode).ToList();
            }
            if (tag == "4")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.TliPrice).ToList();
            }
            if (tag == "5")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.TliPosotitaB).ToList();
            }
            if (tag == "6")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.TliPosotitaA).ToList();
            }
            if (tag == "7")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.TliAjia).ToList();
            }
            if (tag == "8")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.TliEkptosiPerCent).ToList();
            }
            if (tag == "9")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.TliEkptosi2).ToList();
            }
            if (tag == "10")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.TliKAjia).ToList();
            }
            if (tag == "11")
            {
                this.orderitemsList = this.orderitemsList.OrderByDescending(c => c.HistoryVisibility).ToList();
            }
            this.OrdItemsListView.ItemsSource = this.orderitemsList;
        }

        private void OrdItemsSortExitClicked(object sender, RoutedEventArgs e)
        {
            if (this.OrdItemsSortPopup.IsOpen) this.OrdItemsSortPopup.IsOpen = false;
        }
        /// <summary>
        /// On Started, the handler closes all popups and rewrites each row's two quantity boxes
        /// with the remaining amounts, in bold. A value above 0 is shown in green, and 0 or below
        /// in red: for example, a TliYpoloipoA of 5 shows "5" in green and 0 shows "0" in red. Any
        /// other holding state restores the ordered quantities.
        /// </summary>
        private void ShowBalances_Holding(object sender, HoldingRoutedEventArgs e)
        {
            if (e.HoldingState == Windows.UI.Input.HoldingState.Started)
            {
                this.holding = true;
                if (this.OrdItemsSortPopup.IsOpen) this.OrdItemsSortPopup.IsOpen = false;
                if (this.EkDtPopup.IsOpen) this.EkDtPopup.IsOpen = false;
                if (this.ParastPopup.IsOpen) this.ParastPopup.IsOpen = false;
                if (this.TropPlirPopup.IsOpen) this.TropPlirPopup.IsOpen = false;
                if (this.OrdRemarksPopup.IsOpen) this.OrdRemarksPopup.IsOpen = false;

                // update qty to show remains
                foreach (var item in this.OrdItemsListView.Items)
                {
                    // ContainerFromItem gives a container only for rows that have been realized on
                    // screen.
                    ListViewItem listboxItem = (ListViewItem)this.OrdItemsListView.ContainerFromItem(item);
                    var content = this.FindChildren<ContentPresenter>(listboxItem);
                    if (content != null && content.Count > 0)
                    {
                        TextBox unitsA = FindChild<TextBox>(content[0], "unitsA");
                        this.grid = (Grid)unitsA.Parent;
                        // The unitsA box's Tag carries the row's TliAutoNumber and must parse as
                        // an integer.
                        int tliAutoNumber = Convert.ToInt32(unitsA.Tag.ToString());
                        // First throws if no row has that number, so every row shown must be
                        // present in orderitemsList.
                        ATLI currentORDI = this.orderitemsList.First(p => p.TliAutoNumber == tliAutoNumber);
                        if (this.grid != null && currentORDI != null)
                        {
                            unitsA.Text = currentORDI.TliYpoloipoA.ToString();
                            if (currentORDI.TliYpoloipoA > 0)
                            {
                                unitsA.Foreground = new SolidColorBrush(Windows.UI.Colors.Green);
                            }
                            else
                            {
                                unitsA.Foreground = new SolidColorBrush(Windows.UI.Colors.Red);
                            }
                            unitsA.FontWeight = Windows.UI.Text.FontWeights.Bold;
                            // unitsB is looked up by name inside the same row panel as unitsA, so
                            // it belongs to the same row.
                            TextBox unitsB = (TextBox)this.grid.FindName("unitsB");
                            unitsB.Text = currentORDI.TliYpoloipoB.ToString();
                            if (currentORDI.TliYpoloipoB > 0)
                            {
                                unitsB.Foreground = new SolidColorBrush(Windows.UI.Colors.Green);
                            }
                            else
                            {
                                unitsB.Foreground = new SolidColorBrush(Windows.UI.Colors.Red);
                            }
                            unitsB.FontWeight = Windows.UI.Text.FontWeights.Bold;
                        }
                    }
                }
            }
            else
            {
                // Runs for every holding state other than Started, such as Completed or Canceled.
                // A quantity of 0 is shown as empty text, and any other value as its number, for
                // example "3", in blue with normal weight.
                foreach (var item in this.OrdItemsListView.Items)
                {
                    ListViewItem listboxItem = (ListViewItem)this.OrdItemsListView.ContainerFromItem(item);
                    var content = this.FindChildren<ContentPresenter>(listboxItem);
                    if (content != null && content.Count > 0)
                    {
                        TextBox unitsA = FindChild<TextBox>(content[0], "unitsA");
                        this.grid = (Grid)unitsA.Parent;
                        int tliAutoNumber = Convert.ToInt32(unitsA.Tag.ToString());
                        ATLI currentORDI = this.orderitemsList.First(p => p.TliAutoNumber == tliAutoNumber);
                        if (this.grid != null && currentORDI != null)
                        {
                            if (currentORDI.TliPosotitaA == 0) unitsA.Text = "";
                            else unitsA.Text = currentORDI.TliPosotitaA.ToString();
                            unitsA.Foreground = new SolidColorBrush(Windows.UI.Colors.Blue);
                            unitsA.FontWeight = Windows.UI.Text.FontWeights.Normal;
                            TextBox unitsB = (TextBox)this.grid.FindName("unitsB");
                            if (currentORDI.TliPosotitaB == 0) unitsB.Text = "";
                            else unitsB.Text = currentORDI.TliPosotitaB.ToString();
                            unitsB.Foreground = new SolidColorBrush(Windows.UI.Colors.Blue);
                            unitsB.FontWeight = Windows.UI.Text.FontWeights.Normal;
                        }
                    }
                }
                // Cleared only after every row has been restored.
                this.holding = false;
            }
        }
    }
}
