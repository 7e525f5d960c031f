#pragma warning disable 1591

namespace WinPOS.Views
{
    public sealed partial class OrderItems : global::Windows.UI.Xaml.Controls.Page, global::Windows.UI.Xaml.Markup.IComponentConnector
    {

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void Connect(int connectionId, object target)
        {
            switch(connectionId)
            {
                case 1:
                    global::Windows.UI.Xaml.FrameworkElement element1 = (global::Windows.UI.Xaml.FrameworkElement)target;
                    element1.Loaded += this.Page_Loaded;
                    break;
                case 2:
                    global::Windows.UI.Xaml.UIElement element2 = (global::Windows.UI.Xaml.UIElement)target;
                    element2.ManipulationStarted += this.OnManipulationStarted;
                    global::Windows.UI.Xaml.UIElement element3 = (global::Windows.UI.Xaml.UIElement)target;
                    element3.ManipulationCompleted += this.OnManipulationCompleted;
                    break;
                case 3:
                    global::Windows.UI.Xaml.FrameworkElement element4 = (global::Windows.UI.Xaml.FrameworkElement)target;
                    element4.Loaded += this.OnOrdRemarksPopupLoaded;
                    global::Windows.UI.Xaml.Controls.Primitives.Popup element5 = (global::Windows.UI.Xaml.Controls.Primitives.Popup)target;
                    element5.Opened += this.OrdRemarksPopup_Opened;
                    break;
                case 4:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element6 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element6.Click += this.OrdRemarksExitClicked;
                    break;
                case 5:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element7 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element7.Click += this.GoBack_Click;
                    break;
                case 6:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element8 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element8.Click += this.AddItems_Click;
                    break;
                case 7:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element9 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element9.Click += this.Propose_Click;
                    break;
                case 8:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element10 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element10.Click += this.Remarks_Click;
                    break;
                case 9:
                    global::Windows.UI.Xaml.Controls.Primitives.Selector element11 = (global::Windows.UI.Xaml.Controls.Primitives.Selector)target;
                    element11.SelectionChanged += this.OrdItemsListView_SelectionChanged;
                    break;
                case 10:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element12 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element12.Click += this.History_Click;
                    break;
                case 11:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element13 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element13.Click += this.OrderItemCopy_Click;
                    break;
                case 12:
                    global::Windows.UI.Xaml.Controls.TextBox element14 = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    element14.TextChanged += this.unitprice_TextChanged;
                    global::Windows.UI.Xaml.UIElement element15 = (global::Windows.UI.Xaml.UIElement)target;
                    element15.KeyDown += this.unitprice_KeyDown;
                    global::Windows.UI.Xaml.UIElement element16 = (global::Windows.UI.Xaml.UIElement)target;
                    element16.LostFocus += this.unitprice_LostFocus;
                    break;
                case 13:
                    global::Windows.UI.Xaml.Controls.TextBox element17 = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    element17.TextChanged += this.unitsA_TextChanged;
                    global::Windows.UI.Xaml.UIElement element18 = (global::Windows.UI.Xaml.UIElement)target;
                    element18.KeyDown += this.unitsA_KeyDown;
                    global::Windows.UI.Xaml.UIElement element19 = (global::Windows.UI.Xaml.UIElement)target;
                    element19.LostFocus += this.unitsA_LostFocus;
                    break;
                case 14:
                    global::Windows.UI.Xaml.Controls.TextBox element20 = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    element20.TextChanged += this.unitsB_TextChanged;
                    global::Windows.UI.Xaml.UIElement element21 = (global::Windows.UI.Xaml.UIElement)target;
                    element21.KeyDown += this.unitsB_KeyDown;
                    global::Windows.UI.Xaml.UIElement element22 = (global::Windows.UI.Xaml.UIElement)target;
                    element22.LostFocus += this.unitsB_LostFocus;
                    break;
                case 15:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element23 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element23.Click += this.Minus_Click;
                    break;
                case 16:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element24 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element24.Click += this.Plus_Click;
                    break;
                case 17:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element25 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element25.Click += this.OrderItemDelete_Click;
                    break;
                case 18:
                    global::Windows.UI.Xaml.UIElement element26 = (global::Windows.UI.Xaml.UIElement)target;
                    element26.LostFocus += this.lineremark_LostFocus;
                    break;
                case 19:
                    global::Windows.UI.Xaml.Controls.TextBox element27 = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    element27.TextChanged += this.qtyfA_TextChanged;
                    global::Windows.UI.Xaml.UIElement element28 = (global::Windows.UI.Xaml.UIElement)target;
                    element28.KeyDown += this.qtyfA_KeyDown;
                    global::Windows.UI.Xaml.UIElement element29 = (global::Windows.UI.Xaml.UIElement)target;
                    element29.LostFocus += this.qtyfA_LostFocus;
                    break;
                case 20:
                    global::Windows.UI.Xaml.Controls.TextBox element30 = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    element30.TextChanged += this.qtyfB_TextChanged;
                    global::Windows.UI.Xaml.UIElement element31 = (global::Windows.UI.Xaml.UIElement)target;
                    element31.KeyDown += this.qtyfB_KeyDown;
                    global::Windows.UI.Xaml.UIElement element32 = (global::Windows.UI.Xaml.UIElement)target;
                    element32.LostFocus += this.qtyfB_LostFocus;
                    break;
                case 21:
                    global::Windows.UI.Xaml.Controls.TextBox element33 = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    element33.TextChanged += this.discA_TextChanged;
                    global::Windows.UI.Xaml.UIElement element34 = (global::Windows.UI.Xaml.UIElement)target;
                    element34.KeyDown += this.discA_KeyDown;
                    global::Windows.UI.Xaml.UIElement element35 = (global::Windows.UI.Xaml.UIElement)target;
                    element35.LostFocus += this.discA_LostFocus;
                    break;
                case 22:
                    global::Windows.UI.Xaml.Controls.TextBox element36 = (global::Windows.UI.Xaml.Controls.TextBox)target;
                    element36.TextChanged += this.discB_TextChanged;
                    global::Windows.UI.Xaml.UIElement element37 = (global::Windows.UI.Xaml.UIElement)target;
                    element37.KeyDown += this.discB_KeyDown;
                    global::Windows.UI.Xaml.UIElement element38 = (global::Windows.UI.Xaml.UIElement)target;
                    element38.LostFocus += this.discB_LostFocus;
                    break;
                case 23:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element39 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element39.Click += this.SortOrdItemList_Click;
                    break;
                case 24:
                    global::Windows.UI.Xaml.FrameworkElement element40 = (global::Windows.UI.Xaml.FrameworkElement)target;
                    element40.Loaded += this.OnOrderItemsSortPopupLoaded;
                    global::Windows.UI.Xaml.Controls.Primitives.Popup element41 = (global::Windows.UI.Xaml.Controls.Primitives.Popup)target;
                    element41.Opened += this.OrderItemsSortPopup_Opened;
                    break;
                case 25:
                    global::Windows.UI.Xaml.UIElement element42 = (global::Windows.UI.Xaml.UIElement)target;
                    element42.Holding += this.ShowBalances_Holding;
                    break;
                case 26:
                    global::Windows.UI.Xaml.Controls.ListViewBase element43 = (global::Windows.UI.Xaml.Controls.ListViewBase)target;
                    element43.ItemClick += this.OrdItemsSortListView_ItemClick;
                    break;
                case 27:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element44 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element44.Click += this.OrdItemsSortAscClicked;
                    break;
                case 28:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element45 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element45.Click += this.OrdItemsSortDescClicked;
                    break;
                case 29:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element46 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element46.Click += this.OrdItemsSortExitClicked;
                    break;
                case 30:
                    global::Windows.UI.Xaml.FrameworkElement element47 = (global::Windows.UI.Xaml.FrameworkElement)target;
                    element47.Loaded += this.OnEkDtPopupLoaded;
                    global::Windows.UI.Xaml.Controls.Primitives.Popup element48 = (global::Windows.UI.Xaml.Controls.Primitives.Popup)target;
                    element48.Opened += this.EkDtPopup_Opened;
                    break;
                case 31:
                    global::Windows.UI.Xaml.FrameworkElement element49 = (global::Windows.UI.Xaml.FrameworkElement)target;
                    element49.Loaded += this.OnParastPopupLoaded;
                    global::Windows.UI.Xaml.Controls.Primitives.Popup element50 = (global::Windows.UI.Xaml.Controls.Primitives.Popup)target;
                    element50.Opened += this.ParastPopup_Opened;
                    break;
                case 32:
                    global::Windows.UI.Xaml.FrameworkElement element51 = (global::Windows.UI.Xaml.FrameworkElement)target;
                    element51.Loaded += this.OnTropPlirPopupLoaded;
                    global::Windows.UI.Xaml.Controls.Primitives.Popup element52 = (global::Windows.UI.Xaml.Controls.Primitives.Popup)target;
                    element52.Opened += this.TropPlirPopup_Opened;
                    break;
                case 33:
                    global::Windows.UI.Xaml.Controls.ListViewBase element53 = (global::Windows.UI.Xaml.Controls.ListViewBase)target;
                    element53.ItemClick += this.TropPlirListView_ItemClick;
                    break;
                case 34:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element54 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element54.Click += this.TropPlirExitClicked;
                    break;
                case 35:
                    global::Windows.UI.Xaml.Controls.ListViewBase element55 = (global::Windows.UI.Xaml.Controls.ListViewBase)target;
                    element55.ItemClick += this.ParastListView_ItemClick;
                    break;
                case 36:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element56 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element56.Click += this.ParastExitClicked;
                    break;
                case 37:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element57 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element57.Click += this.EkDtExitClicked;
                    break;
                case 38:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element58 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element58.Click += this.CustCard_Click;
                    break;
                case 39:
                    global::Windows.UI.Xaml.Controls.Primitives.ButtonBase element59 = (global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target;
                    element59.Click += this.TrigSale_Click;
                    break;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
