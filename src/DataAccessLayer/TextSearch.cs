/*
 * Removes Greek tonos accents by replacing each letter found in a parallel table of accented
 * letters with the plain letter at the same index. Upper-casing is optional and runs afterwards.
 * The one-argument overload scans the text against the table. Only when no table letter occurs
 * does it try an upper-cased copy of the table.
 */
using System;
using System.Text;

using System.Linq;

namespace WinPOS.DataAccessLayer
{
public class TextSearch
    {

        public static string RemoveTonous(string text, bool upper)
        {
            if (upper)
            {
                // ToUpper follows the current culture's casing rules, so the accent removal must
                // run first for the plain letters to come out upper-cased.
                return RemoveTonous(text).ToUpper();
            }
            else
            {
                return RemoveTonous(text);
            }

        }
        /// <summary>
        /// A null accentedStr throws at IndexOfAny. For example, "ώρες" contains 'ώ' and 'ς', so
        /// both are replaced in table order, giving "ωρεσ"; with upper true the caller then gets
        /// "ΩΡΕΣ".
        /// </summary>
        public static string RemoveTonous(string accentedStr)
        {

            char[] replacementArrayUpper = new string(replacementArray).ToUpper().ToCharArray();

            char[] accentsArrayUpper = new string(accentsArray).ToUpper().ToCharArray();

            StringBuilder sb = new StringBuilder();

            if ((accentsArray != null) && (replacementArray != null) && (accentedStr.IndexOfAny(accentsArray) > -1))
            {
                sb.Length = 0;
                sb.Append(accentedStr);
                for (int i = 0; i < accentsArray.Length; i++)
                {
                    sb.Replace(accentsArray[i], replacementArray[i]);
                }
                return sb.ToString();
            }

            if ((accentsArray != null) && (replacementArray != null) && (accentedStr.IndexOfAny(accentsArrayUpper) > -1))
            {
                sb.Length = 0;
                sb.Append(accentedStr);
                for (int i = 0; i < accentsArrayUpper.Length; i++)
                {
                    sb.Replace(accentsArrayUpper[i], replacementArrayUpper[i]);
                }
                return sb.ToString();
            }

            return accentedStr;
        }

        /// <summary>
        /// Entry i here maps to entry i of replacementArray, so adding a letter to one array
        /// without the other shifts every mapping after it.
        /// </summary>
        private static char[] accentsArray = new char[] { 'ά', 'έ', 'ί', 'ό', 'ύ', 'ή', 'ς', 'ώ'
                                                         ,'Ά', 'Έ', 'Ί', 'Ό', 'Ύ', 'Ή', 'Ώ' };
        private static char[] replacementArray = new char[] { 'α', 'ε', 'ι', 'ο', 'υ', 'η', 'σ', 'ω'
                                                            , 'Α', 'Ε', 'Ι', 'Ο', 'Υ', 'Η', 'Ω' };
    }

}
