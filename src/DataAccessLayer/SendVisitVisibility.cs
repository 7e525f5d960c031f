/*
 * Binding converter that shows an element only for a customer code whose stored visit is finished
 * but still has VisitNo "0". It looks the visit up through a new CustomerVisitsVM on every
 * conversion. Any non-int value, or a code with no visit, gives Collapsed.
 */
using System;
using Windows.UI;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml;

using WinPOS.ViewModels;

namespace WinPOS.DataAccessLayer
{
    public class SendVisitVisibility : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, string language)
        {
            var visVM = new CustomerVisitsVM();
            var img = Visibility.Collapsed;

            if (value != null && value is int)
            {
                var code = (int)value;
                var cusvis = visVM.GetCustomerVisit(code);

                if (cusvis != null)
                {
                    // Both tests must pass: the visit needs a non-null EndDate, and its VisitNo
                    // must be exactly the string "0".
                    if (cusvis.EndDate != null)
                        if (cusvis.VisitNo == "0")
                            img = Visibility.Visible;
                }

            }

            return img;
        }

        public object ConvertBack(object value, Type targetType, object parameter, string language)
        {
            throw new NotImplementedException();
        }

    }
}
