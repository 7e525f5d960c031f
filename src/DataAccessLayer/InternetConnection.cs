using System.Net.NetworkInformation;

namespace WinPOS.DataAccessLayer
{
    public class InternetConnection
    {
        /// <summary>
        /// "ok" when the device has a network connection, otherwise the message for the user.
        /// </summary>
        public string InternetConnectionCheck()
        {
            if (NetworkInterface.GetIsNetworkAvailable())
            {
                return "ok";
            }
            return "Δεν υπάρχει σύνδεση στο Διαδίκτυο. Ελέγξτε τη σύνδεση και δοκιμάστε ξανά ...";
        }
    }
}
