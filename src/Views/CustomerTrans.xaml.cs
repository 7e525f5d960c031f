/*
 * Shows one customer's account card: a list of transactions with debit, credit and balance totals,
 * a popup with the line items of a chosen document, and a printable HTML copy of the card.
 * OnNavigatedTo takes view models from the page's pools, loads the customer, the carried-forward
 * balance and the transactions, and fills the totals. OnNavigatedFrom returns the view models to
 * the pools and drops all loaded data. Clicking a transaction loads its items into the popup, and
 * the print button builds an HTML page from the same loaded data and the on-screen totals. A long
 * leftward swipe near the top, or the back button, closes the popup and returns to the previous
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Media.Animation;
using Windows.UI.Xaml.Navigation;
using Windows.UI.Popups;
using Windows.UI.Core;
using Windows.UI.ViewManagement;
using Windows.Storage;
using Windows.Storage.Streams;
using Windows.System;
using WinPOS.DataAccessLayer;
using WinPOS.ViewModels;
using WinPOS.Models;

namespace WinPOS.Views
{
    public sealed partial class CustomerTrans : Page
    {
        /// <summary>
        /// Each pool creates its view model on demand. An instance is taken in OnNavigatedTo and
        /// put back in OnNavigatedFrom, so every view-model field below is valid only between those
        /// two calls.
        /// </summary>
        ObjectPool<CustomersVM> cusOP = new ObjectPool<CustomersVM>(() => { return new CustomersVM(); } );
        ObjectPool<CustomerTransVM> custransOP = new ObjectPool<CustomerTransVM>(() => { return new CustomerTransVM(); } );
        ObjectPool<CustomerTransItemsVM> custransitemsOP = new ObjectPool<CustomerTransItemsVM>(() => { return new CustomerTransItemsVM(); });
        ObjectPool<ParametersVM> parOP = new ObjectPool<ParametersVM>(() => { return new ParametersVM(); });
        private CustomersVM customersVM = null;
        private CustomerTransVM customertransVM = null;
        private CustomerTransItemsVM customertransitemsVM = null;
        private ParametersVM parametersVM = null;
        /// <summary>
        /// Loaded data for the current customer. It is filled in OnNavigatedTo or on item click,
        /// and cleared and set to null in OnNavigatedFrom.
        /// </summary>
        List<ACUK> custransList = null;
        List<ACUKI> custransitemsList = null;        
        ACUS CustomerInfo = null;        
        APAR ParamInfo = null;
        ACUK custrans = null;

        /// <summary>
        /// The raw navigation parameter. It is used for the customer and transaction lookups and
        /// keeps any '~' suffix, unlike the cuscode text block.
        /// </summary>
        string cusCode = string.Empty;
        /// <summary>
        /// The key of the last clicked document, built in CusTransListView_ItemClick from its date,
        /// series and number.
        /// </summary>
        string docKey = string.Empty;
        /// <summary>
        /// Where the current touch or drag began. OnManipulationCompleted compares the end point
        /// against it.
        /// </summary>
        Point initialPosition;
        /// <summary>
        /// The item template grid of the last clicked transaction; its named text blocks are read
        /// from it.
        /// </summary>
        Grid grid;

        public CustomerTrans()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Records where the gesture begins so the end handler can measure how far and where it
        /// went.
        /// </summary>
        private void OnManipulationStarted(object sender, ManipulationStartedRoutedEventArgs e)
        {
            // Store the start position
            initialPosition = e.Position;
        }

        /// <summary>
        /// Treats the gesture as a back swipe only when it moved at least 500 pixels to the left
        /// and started within 60 pixels of the top. For example, starting at (900, 40) and ending
        /// at (350, 200) gives 550 and goes back. Starting at Y 80 does nothing, whatever the
        /// distance.
        /// </summary>
        private void OnManipulationCompleted(object sender, ManipulationCompletedRoutedEventArgs e)
        {
            // Then convert to a Point
            Point currentPosition = (Point)e.Position;

            if (initialPosition.X - currentPosition.X >= 500 && initialPosition.Y < 60)
            {
                // The items popup is closed before leaving so that it does not stay open over the
                // previous page.
                if (CusTransItemsPopup.IsOpen == true)
                {
                    CusTransItemsPopup.IsOpen = false;
                }
                this.Frame.GoBack();
            }
        }

        /// <summary>
        /// Runs once a second while the page is shown. The curdate text it writes is also reused as
        /// the date in the printed header.
        /// </summary>
        private void timer_Tick(object sender, object e)
        {
            this.curdate.Text = App.dateFormater.Format(DateTime.Now) + "   " + App.timeFormater.Format(DateTime.Now);
        }

        /// <summary>
        /// The order matters. The view models must come from the pools before any lookup, and the
        /// transaction list must be loaded before the totals loop reads it.
        /// </summary>
        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            this.customersVM = this.cusOP.GetObject();
            this.customertransVM = this.custransOP.GetObject();
            this.customertransitemsVM = this.custransitemsOP.GetObject();
            this.parametersVM = this.parOP.GetObject();

            // Sets the Portrait or Landscape visual state once for the starting window, then
            // follows later size changes.
            Rect bounds = Windows.UI.Xaml.Window.Current.CoreWindow.Bounds;
            RefreshView(bounds.Width);
            Windows.UI.Xaml.Window.Current.SizeChanged += Current_SizeChanged;

            // App.timer is shared with the rest of the app. This page adds its own Tick handler
            // and restarts the timer at a one-second interval.
            App.timer.Tick += timer_Tick;
            App.timer.Interval = TimeSpan.FromSeconds(1);
            App.timer.Start();

            // ParamInfo supplies the company name printed at the top of the card.
            this.ParamInfo = this.parametersVM.GetParameters();

            this.cusCode = e.Parameter as string;
            CustomerInfo = customersVM.GetCustomer(this.cusCode);
            // Only the part before a '~' is shown, and only when the '~' is not the first
            // character. For example, "AB~1" displays as "AB", while a code without '~' is shown
            // whole.
            if (CustomerInfo.CusCode.IndexOf('~') > 0)
            {
                this.cuscode.Text = CustomerInfo.CusCode.Substring(0, CustomerInfo.CusCode.IndexOf('~'));
            }
            else
            {
                this.cuscode.Text = CustomerInfo.CusCode;
            }
            this.cusname.Text = CustomerInfo.CusDescription + "  (ΑΦΜ: " + CustomerInfo.CusAfm + ")";
            this.cusbalance.Text = CustomerInfo.CusYpoloipo.ToString("##0.00");

            // The carried-forward balance is XREOSI minus PISTOSI of the returned record. When the
            // lookup returns null, it is shown as 0.00.
            custrans = customertransVM.GetCustomerTransferBalance(cusCode);
            if (custrans != null)
            {
                this.transfbalance.Text = (customertransVM.GetCustomerTransferBalance(cusCode).XREOSI - customertransVM.GetCustomerTransferBalance(cusCode).PISTOSI).ToString("##0.00");
            }
            else
            {
                this.transfbalance.Text = "0.00";
            }

            // UpdateCustomerTrans runs before GetCustomerTrans, so the list bound below is read
            // after that call.
            customertransVM.UpdateCustomerTrans(this.cusCode);
            this.custransList = this.customertransVM.GetCustomerTrans(this.cusCode);
            this.CusTransListView.ItemsSource = this.custransList;

            // The totals are built up in the text blocks themselves: each pass parses the current
            // text back into a decimal and adds the next row's amount.
            this.total_xreosi.Text = "0.00";
            this.total_pistosi.Text = "0.00";
            this.ypoloipo.Text = "0.00";
            for (int i = 0; i < this.custransList.Count; i++)
            {
                this.total_xreosi.Text = (Convert.ToDecimal(this.total_xreosi.Text) + this.custransList[i].XREOSI).ToString();
                this.total_pistosi.Text = (Convert.ToDecimal(this.total_pistosi.Text) + this.custransList[i].PISTOSI).ToString();
            }
            // A positive carried-forward balance is added to the debit total. A zero or negative
            // one goes to the credit total as an absolute value. For example, with debits 100 and
            // 50, credit 30 and carried-forward 20, debits become 170.00, credits stay 30, and the
            // balance is 140.00. With carried-forward -20, credits become 50.00 and the balance
            // 100.00.
            if (Convert.ToDecimal(this.transfbalance.Text) > 0)
            {
                this.total_xreosi.Text = (Convert.ToDecimal(this.total_xreosi.Text) + Convert.ToDecimal(this.transfbalance.Text)).ToString("##0.00");
            }
            else
            {
                this.total_pistosi.Text = (Convert.ToDecimal(this.total_pistosi.Text) + Math.Abs(Convert.ToDecimal(this.transfbalance.Text))).ToString("##0.00");
            }
            this.ypoloipo.Text = (Convert.ToDecimal(this.total_xreosi.Text) - Convert.ToDecimal(this.total_pistosi.Text)).ToString("##0.00");

            // Slides the element bound to translate in from X = -1000 to 0 over 0.2 seconds each
            // time the page is entered.
            Storyboard storyboard = new Storyboard();

            DoubleAnimation suggestionStoryboard = new DoubleAnimation
            {
                From = -1000,
                To = 0,
                Duration = TimeSpan.FromSeconds(0.2)
            }; 
            Storyboard.SetTarget(suggestionStoryboard, translate);
            Storyboard.SetTargetProperty(suggestionStoryboard, "X");
            storyboard.Children.Add(suggestionStoryboard);
            storyboard.Begin();
        }

        /// <summary>
        /// Detaches from the shared timer and from window resizing. Without this, the handlers
        /// would keep running for a page that is no longer shown, and each later visit would add
        /// another handler. Stopping the timer also stops it for every other subscriber.
        /// </summary>
        protected override void OnNavigatedFrom(NavigationEventArgs e)
        {
            App.timer.Stop();
            App.timer.Tick -= timer_Tick;
            Windows.UI.Xaml.Window.Current.SizeChanged -= this.Current_SizeChanged;

            // Returns the view models taken in OnNavigatedTo so that the next visit can reuse
            // them.
            this.cusOP.PutObject(customersVM);
            this.custransOP.PutObject(this.customertransVM);
            this.parOP.PutObject(this.parametersVM);
            this.custransitemsOP.PutObject(this.customertransitemsVM);
            if (this.custransList != null)
            {
                this.custransList.Clear();
            }
            if (this.custransitemsList != null)
            {
                this.custransitemsList.Clear();
            }
            // Detaches both list views before the lists are dropped, so the page holds no loaded
            // data after leaving.
            this.CusTransListView.ItemsSource = null;
            this.CusTransItemsListView.ItemsSource = null;
            this.custransList = null;
            this.custransitemsList = null;
            this.CustomerInfo = null;
            this.ParamInfo = null;
            this.custrans = null;

            this.grid = (Grid)null;
        }

        /// <summary>
        /// Only passes the new width on; RefreshView picks the state from the view orientation, not
        /// from the width.
        /// </summary>
        void Current_SizeChanged(object sender, WindowSizeChangedEventArgs e)
        {
            var width = e.Size.Width;
            RefreshView(width);
        }

        /// <summary>
        /// Chooses the visual state by comparing the orientation's name with "Portrait". Any other
        /// value selects Landscape.
        /// </summary>
        private void RefreshView(double width)
        {
            string currentOrientation = ApplicationView.GetForCurrentView().Orientation.ToString();
            if (string.Compare(currentOrientation, "Portrait") == 0)
            {
                VisualStateManager.GoToState(this, "Portrait", false);
            }
            else
            {
                VisualStateManager.GoToState(this, "Landscape", false);
            }
        }

        /// <summary>
        /// Walks the visual tree depth first and collects children of type childItem. A child that
        /// matches is added but not searched further, and only non-matching children are descended
        /// into. A null parent returns null, which lets the caller below test the result before
        /// use.
        /// </summary>
        private List<childItem> FindChildren<childItem>(DependencyObject parent) where childItem : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            List<childItem> childList = new List<childItem>();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                if (child != null && child is childItem)
                {
                    childList.Add((childItem)child);
                }
                else
                {
                    childList.AddRange(FindChildren<childItem>(child));
                }
            }

            return childList;
        }

        /// <summary>
        /// Fills the items popup for the clicked transaction. It reads the shown fields from the
        /// item's template, builds the document key, loads that document's lines and totals them.
        /// </summary>
        private void CusTransListView_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (CusTransItemsPopup.IsOpen == false)
            {
                CusTransItemsPopup.IsOpen = true;
            }

            // The container comes from the list view, so the template's text blocks can be reached
            // through its first ContentPresenter.
            ListViewItem item = (ListViewItem)CusTransListView.ContainerFromItem(e.ClickedItem);

            List<ContentPresenter> Cpresenters = FindChildren<ContentPresenter>(item);
            if (Cpresenters != null && Cpresenters.Count > 0)
            {
                // The trndate text block's parent grid is the scope for FindName, so the other
                // fields are looked up within the same item's template.
                var tb = FindChild<TextBlock>(Cpresenters[0], "trndate");
                grid = (Grid)tb.Parent;
                var tbTag = (TextBlock)grid.FindName("typos");
                var tseira = (TextBlock)grid.FindName("n_seira");
                var tbPoi = (TextBlock)grid.FindName("n_docnumber");
                var tbpr = (TextBlock)grid.FindName("reason");

                this.hd_trndate.Text = tb.Text;
                this.hd_typos.Text = tbTag.Text;
                this.hd_seira.Text = tseira.Text;
                this.hd_docnumber.Text = tbPoi.Text;
                this.hd_reason.Text = tbpr.Text;

                // Rearranges a date laid out as DD?MM?YYYY into YYYY-MM-DD, then appends the
                // trimmed series and document number. For example, date text "DD/MM/YYYY" with
                // series "A " and number " 17" gives "YYYY-MM-DDA17". The date text must have at
                // least 10 characters, or Substring throws.
                this.docKey = tb.Text.Substring(6, 4) + "-" + tb.Text.Substring(3, 2) + "-" + tb.Text.Substring(0, 2) + tseira.Text.Trim()+tbPoi.Text.Trim();

                // The item lookup uses the displayed customer code, which has any '~' suffix
                // removed, not the raw cusCode.
                this.custransitemsList = this.customertransitemsVM.GetCustomerTransItems(cuscode.Text, docKey);
                this.CusTransItemsListView.ItemsSource = this.custransitemsList;

                // The totals are reset for each click, so they hold only the clicked document's
                // lines.
                this.dds_qtya.Text = "0";
                this.dds_qtyb.Text = "0";
                this.dds_mixvalue.Text = "0";
                this.dds_discpcnt.Text = "0";
                this.dds_discvalue.Text = "0";
                this.dds_netvalue.Text = "0";
                this.dds_payvalue.Text = "0";
                for (int j = 0; j < this.custransitemsList.Count; j++)
                {
                    this.dds_qtya.Text = (Convert.ToDecimal(this.dds_qtya.Text) + this.custransitemsList[j].QTYA).ToString("##0.00");
                    this.dds_qtyb.Text = (Convert.ToDecimal(this.dds_qtyb.Text) + this.custransitemsList[j].QTYB).ToString("##0.00");
                    this.dds_mixvalue.Text = (Convert.ToDecimal(this.dds_mixvalue.Text) + this.custransitemsList[j].MIXVALUE).ToString("##0.00");
                    this.dds_discvalue.Text = (Convert.ToDecimal(this.dds_discvalue.Text) + this.custransitemsList[j].DISCVALUE).ToString("##0.00");
                    this.dds_netvalue.Text = (Convert.ToDecimal(this.dds_netvalue.Text) + this.custransitemsList[j].NETVALUE).ToString("##0.00");
                    this.dds_payvalue.Text = (Convert.ToDecimal(this.dds_payvalue.Text) + this.custransitemsList[j].PAYVALUE).ToString("##0.00");
                }
                // The discount percentage is the discount value over the gross value times 100.
                // For example, 12 over 240 gives 5.00. When the gross total is zero, the
                // percentage stays "0" and no division happens.
                if (Convert.ToDecimal(this.dds_mixvalue.Text) != 0)
                {
                    this.dds_discpcnt.Text = ((Convert.ToDecimal(this.dds_discvalue.Text) / Convert.ToDecimal(this.dds_mixvalue.Text)) * 100).ToString("##0.00");
                }
            }
        }

        private void OnCusTransItemsPopupLoaded(object sender, RoutedEventArgs e)
        {

        }

        private void CusTransItemsPopup_Opened(object sender, object e)
        {

        }

        /// <summary>
        /// Closes the items popup and leaves the main list as it is.
        /// </summary>
        private void CusTransItemsExitClicked(object sender, RoutedEventArgs e)
        {
            if (CusTransItemsPopup.IsOpen == true)
            {
                CusTransItemsPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Writes the card as an HTML file in the app's local folder and opens it with the default
        /// handler for .html files. From there, the page's own button calls window.print.
        /// </summary>
        private async void CustomerTransPrint_Click(object sender, RoutedEventArgs e)
        {
            if (CusTransItemsPopup.IsOpen == true)
            {
                CusTransItemsPopup.IsOpen = false;
            }
            // Without customer data there is nothing to print, so a message is shown instead of a
            // page.
            if (CustomerInfo == null)
            {
                MessageDialog msgbox = new MessageDialog("Οι πληροφορίες δεν είναι διαθέσιμες για εκτύπωση ...");
                await msgbox.ShowAsync();
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                // This is the Internet Explorer "saved from url" marker, which makes a local file
                // run in the zone of the given address so its print script is not blocked.
                sb.Append("<!-- saved from url=(0016)http://localhost -->\r\n");
                sb.Append("<!DOCTYPE html>\r\n");
                sb.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"/>\r\n");

                string scuscode = CustomerInfo.CusCode;
                if (CustomerInfo.CusCode.IndexOf("~") > 0)
                {
                    scuscode = CustomerInfo.CusCode.Substring(0, CustomerInfo.CusCode.IndexOf("~"));
                }
                // The title is the displayed code, then the current day, month, year, hour and
                // minute, then "-KART". It names the page and becomes the default file name when
                // printing to a file.
                string pagetitle = scuscode + "-" + string.Format("{0:ddMMyyyy}", DateTime.Now) + string.Format("{0:HHmm}", DateTime.Now) + "-KART";

                sb.Append("<head>\r\n");
                sb.Append("<title>" + pagetitle + "</title>\r\n");
                // The print-media rule hides the button on paper while leaving it clickable on
                // screen.
                sb.Append("<style type='text/css' media='print'>.printbutton {visibility: hidden; display: none;}</style>\r\n");
                sb.Append("<style type=\"text/css\">\r\n");
                sb.Append("body{font-family:\"Palatino Linotype\", \"Book Antiqua\", Palatino, serif;}\r\n");
                sb.Append("#printablePage{ width:1000px; height:1300px; padding: 30px; position:relative; left:10px; top:10px; }\r\n");
                sb.Append(".brd-1{border-bottom:1px solid black; height:14px; font-family:\"Arial\"; font-size:11px;}\r\n");
                sb.Append(".brd-1a{border-bottom:1px solid black; height:14px; font-family:\"Arial\"; font-size:11px; font-weight:bold;}\r\n");
                sb.Append(".brd-2{border-bottom:1px solid black; height:17px; font-family:\"Arial\"; font-size:14px; font-weight:bold;}\r\n");
                sb.Append(".brd-3{border-bottom:1px solid black; height:13px; font-family:\"Arial\"; font-size:10px;}\r\n");
                sb.Append("</style>\r\n");
                sb.Append("<script>function printDiv() {\r\n");
                sb.Append(" window.focus(); window.print(); } \r\n");
                sb.Append("</script>\r\n");
                
                sb.Append("</head>\r\n");

                sb.Append("<div id=\"printablePage\">\r\n");

                // The table has eight columns. Colspan values on each row add up to eight, so the
                // header, data and totals rows line up.
                sb.Append("<table borders=\"1\" cellspacing=\"0\" cellpadding=\"0\">\r\n");
                sb.Append("<tbody>\r\n");
                sb.Append("<tr>\r\n");
                sb.Append("<td class=\"brd-3\" style=\"height:26px\" width=\"997\" colspan=\"8\"><p align=\"right\"><strong>" + WebUtility.HtmlEncode(ParamInfo.CmpName) + "  -  " + curdate.Text + "</strong></p></td>\r\n");
                sb.Append("</tr>\r\n");

                sb.Append("<tr>\r\n");
                sb.Append("<td class=\"brd-2\" style=\"height:34px\" width=\"997\" colspan=\"8\"><p align=\"center\"><strong>Καρτέλα Πελάτη</strong></p></td>\r\n");
                sb.Append("</tr>\r\n");

                sb.Append("<tr>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"83\"><p><strong>Κωδικός</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"725\" colspan=\"4\"><p><strong>Περιγραφή</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"189\" colspan=\"3\"><p align=\"right\"><strong>Τρέχων Υπόλοιπο</strong></p></td>\r\n");
                sb.Append("</tr>\r\n");

                sb.Append("<tr>\r\n");
                sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"83\"><p><strong>" + WebUtility.HtmlEncode(this.cuscode.Text) + "</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"829\" colspan=\"6\"><p><strong>" + WebUtility.HtmlEncode(this.cusname.Text) + "</strong></p></td>\r\n");
                // The balance, the carried-forward amount and the totals come from the on-screen
                // text blocks. The printout therefore matches the values computed in
                // OnNavigatedTo.
                sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"85\"><p align=\"right\"><strong>" + this.cusbalance.Text + "</strong></p></td>\r\n");
                sb.Append("</tr>\r\n");

                sb.Append("<tr>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"912\" colspan=\"7\"><p><strong>εκ Μεταφοράς</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"85\"><p align=\"right\"><strong>" + this.transfbalance.Text + "</strong></p></td>\r\n");
                sb.Append("</tr>\r\n");

                sb.Append("<tr>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"83\"><p><strong>Ημ/νία</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"85\"><p><strong>Αριθμός</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"57\"><p><strong>Τύπος</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"517\"><p><strong>Αιτιολογία</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"85\" colspan=\"2\"><p align=\"right\"><strong>Χρέωση</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"85\"><p align=\"right\"><strong>Πίστωση</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"85\"><p align=\"right\"><strong>Υπόλοιπο </strong></p></td>\r\n");
                sb.Append("</tr>\r\n");

                // The stored text is HTML-encoded, so a '<' or '&' in a reason or name prints as
                // it is.
                for (int i = 0; i < this.custransList.Count; i++)
                {
                    sb.Append("<tr>\r\n");

                    sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"83\"><p>" + this.custransList[i].STRTRNDATE + "</p></td>\r\n");
                    sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"85\"><p>" + WebUtility.HtmlEncode(this.custransList[i].SEIRA+" "+this.custransList[i].STRDOCNUMBER) + "</p></td>\r\n");
                    sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"57\"><p>" + WebUtility.HtmlEncode(this.custransList[i].PARAST) + "</p></td>\r\n");
                    sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"517\"><p>" + WebUtility.HtmlEncode(this.custransList[i].REASON) + "</p></td>\r\n");

                    // A zero amount prints as "-". Other amounts use "#00.00", which pads to at
                    // least two integer digits, so 5 prints as "05.00".
                    if (this.custransList[i].XREOSI == 0)
                    {
                        sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"85\" colspan=\"2\"><p align=\"right\">-</p></td>\r\n");
                    }
                    else
                    {
                        sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"85\" colspan=\"2\"><p align=\"right\">" + this.custransList[i].XREOSI.ToString("#00.00") + "</p></td>\r\n");
                    }
                    if (this.custransList[i].PISTOSI == 0)
                    {
                        sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"85\"><p align=\"right\">-</p></td>\r\n");
                    }
                    else
                    {
                        sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"85\"><p align=\"right\">" + this.custransList[i].PISTOSI.ToString("#00.00") + "</p></td>\r\n");
                    }
                    // The running balance is taken from each row as loaded, not recomputed here.
                    sb.Append("<td class=\"brd-1\" style=\"height:28px\" width=\"85\"><p align=\"right\">" + this.custransList[i].YPOLOIPO.ToString("#00.00") + "</p></td>\r\n");

                    sb.Append("</tr>\r\n");
                }

                sb.Append("<tr>\r\n");

                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"83\"><p><strong>Σύνολα</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"659\" colspan=\"3\"><p align=\"left\">:</p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"85\" colspan=\"2\"><p align=\"right\"><strong>" + total_xreosi.Text + "</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"85\"><p align=\"right\"><strong>" + total_pistosi.Text + "</strong></p></td>\r\n");
                sb.Append("<td class=\"brd-1a\" style=\"height:28px\" width=\"85\"><p align=\"right\"><strong>" + ypoloipo.Text + "</strong></p></td>\r\n");

                sb.Append("</tr>\r\n");

                sb.Append("</tbody>\r\n");
                sb.Append("</table>\r\n");

                sb.Append("</div>\r\n");
                // The button sits after the table and is absolutely positioned over the top of the
                // page. Its onClick calls printDiv from the head script.
                sb.Append("<input style = 'position:absolute; left:300px; top:38px; width: 150px; height:40px; font-size: 18px; font-weight: bold; z-index: 99;' type='button' class='printbutton' onClick='printDiv()' value='Εκτύπωση'/>\r\n");
                sb.Append("</html>\r\n");

                var storageFolder = ApplicationData.Current.LocalFolder;
                // ReplaceExisting overwrites the previous card, so only the most recent print is
                // kept in the file.
                StorageFile sampleFile = await storageFolder.CreateFileAsync("CustomerCard.html", CreationCollisionOption.ReplaceExisting);
                await FileIO.WriteTextAsync(sampleFile, sb.ToString());

                await Windows.System.Launcher.LaunchFileAsync(sampleFile);
            }
        }

        /// <summary>
        /// Closes the items popup first, as the swipe gesture does, then navigates back.
        /// </summary>
        private void GoBack_Click(object sender, RoutedEventArgs e)
        {
            if (CusTransItemsPopup.IsOpen == true)
            {
                CusTransItemsPopup.IsOpen = false;
            }
            this.Frame.GoBack();
        }
    }
}
