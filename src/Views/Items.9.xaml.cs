#pragma warning disable 1591

namespace WinPOS.Views
{
    public sealed partial class Items : global::Windows.UI.Xaml.Controls.Page, global::Windows.UI.Xaml.Markup.IComponentConnector
    {
        /// <summary>
        /// Connect()
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Windows.UI.Xaml.Build.Tasks"," 4.0.0.0")]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void Connect(int connectionId, object target)
        {
            // Each connection id names one element marked in the page markup, so ids and the
            // element each one belongs to must stay in step with that markup; a mismatch casts the
            // wrong element and throws InvalidCastException.
            switch(connectionId)
            {
            // Id 1 is the page itself, so Page_Loaded runs once the whole tree is in place.
            case 1:
                ((global::Windows.UI.Xaml.FrameworkElement)target).Loaded += this.Page_Loaded;
                break;
            // Both manipulation events are hooked together; a handler pair that starts but never
            // completes would leave any state begun in OnManipulationStarted open.
            case 2:
                ((global::Windows.UI.Xaml.UIElement)target).ManipulationStarted += this.OnManipulationStarted;
                ((global::Windows.UI.Xaml.UIElement)target).ManipulationCompleted += this.OnManipulationCompleted;
                break;
            // The target is treated both as a FrameworkElement and as a Popup, so the element
            // behind id 3 must be a Popup; Loaded fires when it enters the tree and Opened on
            // every later showing.
            case 3:
                ((global::Windows.UI.Xaml.FrameworkElement)target).Loaded += this.OnOrdRemarksPopupLoaded;
                ((global::Windows.UI.Xaml.Controls.Primitives.Popup)target).Opened += this.OrdRemarksPopup_Opened;
                break;
            case 4:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.OrdRemarksExitClicked;
                break;
            case 5:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ShowItems_Click;
                break;
            case 6:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.Remarks_Click;
                break;
            case 7:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.Return_Click;
                break;
            // Only Loaded is hooked here, unlike the other two popups, so this popup gets no
            // Opened handler.
            case 8:
                ((global::Windows.UI.Xaml.FrameworkElement)target).Loaded += this.OnCategItemsPopupLoaded;
                break;
            case 9:
                ((global::Windows.UI.Xaml.Controls.ListViewBase)target).ItemClick += this.CategItemsPopupListView_ItemClick;
                ((global::Windows.UI.Xaml.Controls.Primitives.Selector)target).SelectionChanged += this.CategItemsPopupListView_SelectionChanged;
                break;
            // This search box and the one behind id 35 have separate handler pairs, so the popup
            // list and the inline category list filter independently.
            case 10:
                ((global::Windows.UI.Xaml.Controls.SearchBox)target).QueryChanged += this.CitPopupSearchBox_QueryChanged;
                ((global::Windows.UI.Xaml.Controls.SearchBox)target).QuerySubmitted += this.CitPopupSearchBox_QuerySubmitted;
                break;
            case 11:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ShowAllCatsP_Click;
                break;
            case 12:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.CategItemsExitPClicked;
                break;
            case 13:
                ((global::Windows.UI.Xaml.Controls.ListViewBase)target).ItemClick += this.ItemsListView_ItemClick;
                break;
            case 14:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.History_Click;
                break;
            // The same four handlers are wired to every numeric field: price, both units, both
            // quantities and both discounts. TextChanged sees each keystroke, KeyDown can act on
            // keys before the text changes, and GotFocus and LostFocus bracket the editing, so a
            // new numeric field should receive all four.
            case 15:
                ((global::Windows.UI.Xaml.Controls.TextBox)target).TextChanged += this.unitprice_TextChanged;
                ((global::Windows.UI.Xaml.UIElement)target).KeyDown += this.unitprice_KeyDown;
                ((global::Windows.UI.Xaml.UIElement)target).GotFocus += this.unitprice_GotFocus;
                ((global::Windows.UI.Xaml.UIElement)target).LostFocus += this.unitprice_LostFocus;
                break;
            case 16:
                ((global::Windows.UI.Xaml.Controls.TextBox)target).TextChanged += this.unitsA_TextChanged;
                ((global::Windows.UI.Xaml.UIElement)target).KeyDown += this.unitsA_KeyDown;
                ((global::Windows.UI.Xaml.UIElement)target).GotFocus += this.unitsA_GotFocus;
                ((global::Windows.UI.Xaml.UIElement)target).LostFocus += this.unitsA_LostFocus;
                break;
            case 17:
                ((global::Windows.UI.Xaml.Controls.TextBox)target).TextChanged += this.unitsB_TextChanged;
                ((global::Windows.UI.Xaml.UIElement)target).KeyDown += this.unitsB_KeyDown;
                ((global::Windows.UI.Xaml.UIElement)target).GotFocus += this.unitsB_GotFocus;
                ((global::Windows.UI.Xaml.UIElement)target).LostFocus += this.unitsB_LostFocus;
                break;
            case 18:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.Minus_Click;
                break;
            case 19:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.Plus_Click;
                break;
            // The line remark reacts only to LostFocus, so its text is taken when the box is left
            // and not while typing.
            case 20:
                ((global::Windows.UI.Xaml.UIElement)target).LostFocus += this.lineremark_LostFocus;
                break;
            case 21:
                ((global::Windows.UI.Xaml.Controls.TextBox)target).TextChanged += this.qtyfA_TextChanged;
                ((global::Windows.UI.Xaml.UIElement)target).KeyDown += this.qtyfA_KeyDown;
                ((global::Windows.UI.Xaml.UIElement)target).GotFocus += this.qtyfA_GotFocus;
                ((global::Windows.UI.Xaml.UIElement)target).LostFocus += this.qtyfA_LostFocus;
                break;
            case 22:
                ((global::Windows.UI.Xaml.Controls.TextBox)target).TextChanged += this.qtyfB_TextChanged;
                ((global::Windows.UI.Xaml.UIElement)target).KeyDown += this.qtyfB_KeyDown;
                ((global::Windows.UI.Xaml.UIElement)target).GotFocus += this.qtyfB_GotFocus;
                ((global::Windows.UI.Xaml.UIElement)target).LostFocus += this.qtyfB_LostFocus;
                break;
            case 23:
                ((global::Windows.UI.Xaml.Controls.TextBox)target).TextChanged += this.discA_TextChanged;
                ((global::Windows.UI.Xaml.UIElement)target).KeyDown += this.discA_KeyDown;
                ((global::Windows.UI.Xaml.UIElement)target).GotFocus += this.discA_GotFocus;
                ((global::Windows.UI.Xaml.UIElement)target).LostFocus += this.discA_LostFocus;
                break;
            case 24:
                ((global::Windows.UI.Xaml.Controls.TextBox)target).TextChanged += this.discB_TextChanged;
                ((global::Windows.UI.Xaml.UIElement)target).KeyDown += this.discB_KeyDown;
                ((global::Windows.UI.Xaml.UIElement)target).GotFocus += this.discB_GotFocus;
                ((global::Windows.UI.Xaml.UIElement)target).LostFocus += this.discB_LostFocus;
                break;
            // The item search box also reacts to DoubleTapped, which the other search boxes do
            // not.
            case 25:
                ((global::Windows.UI.Xaml.UIElement)target).DoubleTapped += this.ItemSearch_DoubleTapped;
                ((global::Windows.UI.Xaml.Controls.SearchBox)target).QueryChanged += this.ItemSearchBox_QueryChanged;
                ((global::Windows.UI.Xaml.Controls.SearchBox)target).QuerySubmitted += this.ItemSearch_QuerySubmitted;
                break;
            case 26:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.SortItemList_Click;
                break;
            case 27:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ClearSearchBox_Click;
                break;
            // Balances open on a press-and-hold gesture (Holding) rather than a Click, so a plain
            // tap on this element does nothing.
            case 28:
                ((global::Windows.UI.Xaml.UIElement)target).Holding += this.ShowBalances_Holding;
                break;
            // As with id 3, the target must be a Popup, since it is cast to one for Opened.
            case 29:
                ((global::Windows.UI.Xaml.FrameworkElement)target).Loaded += this.OnItemsSortPopupLoaded;
                ((global::Windows.UI.Xaml.Controls.Primitives.Popup)target).Opened += this.ItemsSortPopup_Opened;
                break;
            case 30:
                ((global::Windows.UI.Xaml.Controls.ListViewBase)target).ItemClick += this.ItemsSortListView_ItemClick;
                break;
            case 31:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ItemsSortAscClicked;
                break;
            case 32:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ItemsSortDescClicked;
                break;
            case 33:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ItemsSortExitClicked;
                break;
            // Ids 9 and 34 hook the same pair of events on two lists, the popup one and the inline
            // one, and each list keeps its own handlers.
            case 34:
                ((global::Windows.UI.Xaml.Controls.ListViewBase)target).ItemClick += this.CategItemsListView_ItemClick;
                ((global::Windows.UI.Xaml.Controls.Primitives.Selector)target).SelectionChanged += this.CategItemsListView_SelectionChanged;
                break;
            case 35:
                ((global::Windows.UI.Xaml.Controls.SearchBox)target).QueryChanged += this.CitSearchBox_QueryChanged;
                ((global::Windows.UI.Xaml.Controls.SearchBox)target).QuerySubmitted += this.CitSearchBox_QuerySubmitted;
                break;
            case 36:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ShowAllCats_Click;
                break;
            case 37:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.CategItemsExitClicked;
                break;
            case 38:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.ShowItemCategs_Click;
                break;
            case 39:
                ((global::Windows.UI.Xaml.Controls.Primitives.ButtonBase)target).Click += this.CustCard_Click;
                break;
            }
            // Set after every call, including an id not matched by any case, so a connection id
            // without a case is ignored silently rather than reported.
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
