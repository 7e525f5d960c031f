/*
 * Binding converter that picks a row background from a string status: it starts from a light red
 * brush and switches to light gray for any string other than "0". A null or non-string value keeps
 * the red, and each call returns a new brush.
 */
using System;
using Windows.UI;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml;

using WinPOS.Models;
using WinPOS.ViewModels;

namespace WinPOS.DataAccessLayer
{
    public class CommentsBackground : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            var img = new SolidColorBrush(Color.FromArgb(255, 250, 210, 210));

            if (value != null && value is string)
            {
                var status = (string)value;
                if (status != "0")
                {
                    img.Color = Color.FromArgb(255, 230, 230, 230);
                }
            }

            return img;
        }

        /// <summary>
        /// Only one-way use is supported; a two-way binding would throw here.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }

    }
}
