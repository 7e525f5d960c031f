using System.Linq;
using System.Text.RegularExpressions;

namespace WinPOS.DataAccessLayer
{
    public static class TextBoxValidation
    {
        /// <summary>
        /// Digits with at most one decimal comma, for example "12", "12,5", ",5" or "", but not a
        /// lone comma; the rule every numeric box of the item and collection lines applies.
        /// </summary>
        public static bool ValidateNumeric(string text)
        {
            return Regex.IsMatch(text, @"^([0-9]+(\,)?[0-9]*|\,[0-9]+)?$");
        }

        /// <summary>
        /// True when every text reads as a number in the current culture, as Convert.ToDecimal
        /// reads it.
        /// </summary>
        public static bool AreNumbers(params string[] texts)
        {
            decimal number;
            return texts.All(text => decimal.TryParse(text, out number));
        }
    }
}
