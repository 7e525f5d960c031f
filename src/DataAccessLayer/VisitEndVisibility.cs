/*
 * XAML value converter that shows an element only when the bound value is null and collapses it
 * for any other value, including an empty string.
 */
using System;

using Windows.UI.Xaml.Data;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Media;

namespace WinPOS.DataAccessLayer
{
    public class VisitEndVisibility : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, string language)
        {

            Visibility vis = Visibility.Collapsed;
            if (value == null)
            {
                vis = Visibility.Visible;
            }

            return vis;
        }

        /// <summary>
        /// Always throws, so bindings that use this converter must be one-way.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }
        #endregion

    }
}
