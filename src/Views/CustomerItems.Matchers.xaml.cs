using System;
using System.Collections.Generic;
using System.Linq;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using WinPOS.DataAccessLayer;
using WinPOS.Models;



namespace WinPOS.Views {
    public sealed partial class CustomerItems : Page {
        /// <summary>
        /// Returns the item's description; a null argument throws NullReferenceException, as do the
        /// other selectors below.
        /// </summary>
        private static string SelectItemDescription(ASTP c) {
            return c.StpIteDescription;
        }
        private static string SelectItemCode(ASTP c) {
            return c.StpIteCode;
        }
        private static string SelectHistoryVisibility(ASTP c) {
            return c.HistoryVisibility;
        }
        private static string SelectFilteredDescription(ASTP c) {
            return c.StpIteDescription;
        }
        private static string SelectFilteredCode(ASTP c) {
            return c.StpIteCode;
        }
        private static string SelectFilteredHistoryVisibility(ASTP c) {
            return c.HistoryVisibility;
        }

        #region Nested Types

        /// <summary>
        /// Match items by equal StpIteCode using ordinal string equality; listItem must be set
        /// before Matches is called, or it throws.
        /// </summary>
        private sealed class ItemMatcher {
            public ASTP listItem;

            public ItemMatcher() {
            }

            public bool Matches(ASTP p) {
                return p.StpIteCode == this.listItem.StpIteCode;
            }
        }

        private sealed class HistoryMatcher {
            /// <summary>
            /// The history match uses only item; parent does not affect the result.
            /// </summary>
            public ItemMatcher parent;
            public ASTP item;

            public HistoryMatcher() {
            }

            /// <summary>
            /// Links a history line to an item when TliIteCode equals the item's StpIteCode, so
            /// item must be assigned first.
            /// </summary>
            public bool Matches(ATLI n) {
                return n.TliIteCode == this.item.StpIteCode;
            }
        }

        private sealed class QueryChangedFilter {
            /// <summary>
            /// Must be assigned before Matches runs; QueryText is read on every call.
            /// </summary>
            public SearchBoxQueryChangedEventArgs args;

            public QueryChangedFilter() {
            }

            /// <summary>
            /// Every space-separated query term must occur in the normalised code and description
            /// joined with no separator, so terms can span both. For example, code "12" with
            /// description "abc" gives "12abc", which matches the query "ab 12". Repeated spaces
            /// produce empty terms, and Contains accepts those, so extra spaces never exclude an
            /// item. Passing the Contains method group normalises the item text once per item, not
            /// once per term.
            /// </summary>
            public bool Matches(ACIT c) {
                return TextSearch.RemoveTonous(this.args.QueryText, true).Split(' ').All(TextSearch.RemoveTonous(c.CitCode + c.CitDescription, true).Contains);
            }
        }

        private sealed class QuerySubmittedFilter {
            public SearchBoxQuerySubmittedEventArgs args;

            public QuerySubmittedFilter() {
            }

            public bool Matches(ACIT c) {
                // Same test as the query-changed filter, applied to the submitted query text.
                return TextSearch.RemoveTonous(this.args.QueryText, true).Split(' ').All(TextSearch.RemoveTonous(c.CitCode + c.CitDescription, true).Contains);
            }
        }

        private sealed class HistoryQueryChangedFilter {
            public SearchBoxQueryChangedEventArgs args;

            public HistoryQueryChangedFilter() {
            }

            public bool Matches(ACIT c) {
                // Same term test, used for the history search box.
                return TextSearch.RemoveTonous(this.args.QueryText, true).Split(' ').All(TextSearch.RemoveTonous(c.CitCode + c.CitDescription, true).Contains);
            }
        }

        private sealed class HistoryQuerySubmittedFilter {
            public SearchBoxQuerySubmittedEventArgs args;

            public HistoryQuerySubmittedFilter() {
            }

            public bool Matches(ACIT c) {
                // Same term test, applied to the submitted history query.
                return TextSearch.RemoveTonous(this.args.QueryText, true).Split(' ').All(TextSearch.RemoveTonous(c.CitCode + c.CitDescription, true).Contains);
            }
        }

        private sealed class SelectedItemMatcher {
            public ASTP listItem;

            public SelectedItemMatcher() {
            }

            public bool Matches(ASTP p) {
                // Selection uses the same code equality as the other item matchers.
                return p.StpIteCode == this.listItem.StpIteCode;
            }
        }

        private sealed class SelectedHistoryMatcher {
            public SelectedItemMatcher parent;
            public ASTP item;

            public SelectedHistoryMatcher() {
            }

            public bool Matches(ATLI n) {
                // Compares the history line code with item, which must already be set.
                return n.TliIteCode == this.item.StpIteCode;
            }
        }

        private sealed class RemovedItemMatcher {
            public ASTP listItem;

            public RemovedItemMatcher() {
            }

            public bool Matches(ASTP p) {
                // Matches by code only, so every entry with that code counts as a match.
                return p.StpIteCode == this.listItem.StpIteCode;
            }
        }

        private sealed class RemovedHistoryMatcher {
            public RemovedItemMatcher parent;
            public ASTP item;

            public RemovedHistoryMatcher() {
            }

            public bool Matches(ATLI n) {
                // Matches history lines by code, independent of parent.
                return n.TliIteCode == this.item.StpIteCode;
            }
        }

        #endregion
    }
}
