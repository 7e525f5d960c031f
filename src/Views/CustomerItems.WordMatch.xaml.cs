using WinPOS.Models;
using System;
using System.Linq;
using Windows.ApplicationModel.DataTransfer;
using Windows.System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Media;

namespace WinPOS.Views
{
    public sealed partial class CustomerItems : Page
    {
        /// <summary>
        /// Keeps x only when every space-separated word of the query occurs in its code
        /// description.
        /// </summary>
        private bool MatchesAllWords(ASTP x)
        {
            // Query and description are both uppercased, so case does not matter.
            return Query_Text.ToUpper().Split(' ').All(x.IteCodeDescription.ToUpper().Contains);
        }
    }
}
