/*
 * Reads and writes rows of the WPSET settings table in the local SQLite database, and turns a
 * row's three sort slots into an ORDER BY clause. Each slot is a triple of columns: SetValueNa
 * holds an option code, SetValueNc holds a direction whose first letter the SQL checks for 'Α' or
 * 'Φ', and SetValueNb is cleared and moved together with them. UpdateWPSettingItem rearranges the
 * slots before writing so that filled slots sit at the front. GetSortString relies on that layout
 * when it strips the trailing separators left by empty slots. Every method opens and disposes its
 * own connection, so calls share no state.
 */
using System.Collections.Generic;
using System.Linq;

using WinPOS.Models;
using WinPOS.DataAccessLayer;

namespace WinPOS.ViewModels
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls.
    /// </summary>
    public class WPSettingsVM
    {
        /// <summary>
        /// Returns every row except the one whose SetCode equals setcode, sorted by SetCode; the
        /// list from the query is returned as it is.
        /// </summary>
        public List<WPSET> GetWPSettings(string setcode)
        {
            List<WPSET> wpsettingslist = null;
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                wpsettingslist = db.Query<WPSET>(
                    "Select SetCode, SetDescription, SetValue1a, " +
                        "SetValue1b, SetValue1c, SetValue2a, SetValue2b, SetValue2c, SetValue3a, " +
                        "SetValue3b, SetValue3c From WPSET Where SetCode <> ? Order By SetCode", setcode);
            }
            return wpsettingslist;
        }

        /// <summary>
        /// Looks up one row by exact SetCode; FirstOrDefault yields null when no row matches, so
        /// callers must check for null before reading the slots.
        /// </summary>
        public WPSET GetWPSetting(string setcode)
        {
            WPSET wpsettingitem = null;
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                wpsettingitem = db.Query<WPSET>(
                    "Select SetCode, SetDescription, SetValue1a, " +
                        "SetValue1b, SetValue1c, SetValue2a, SetValue2b, SetValue2c, SetValue3a, " +
                        "SetValue3b, SetValue3c From WPSET Where SetCode = ?", setcode).FirstOrDefault();

            }
            return wpsettingitem;
        }

        /// <summary>
        /// Rearranges the three slots on the passed object and then writes them to the row for
        /// setcode. The changes are made in place, so after the call the caller's wpsettingitem
        /// holds exactly what was stored. Example: slots with option codes ('', '2', '3') are
        /// stored as ('2', '3', ''), and any filled slot without a direction gets the default.
        /// </summary>
        public void UpdateWPSettingItem(string setcode, WPSET wpsettingitem)
        {
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                string strSql = "";

                // An empty option code marks the slot as unused, so its other two columns are
                // blanked as well; that keeps a leftover b or c value from being stored or moved
                // along with an unused slot.
                if (wpsettingitem.SetValue1a == "")
                {
                    wpsettingitem.SetValue1b = "";
                    wpsettingitem.SetValue1c = "";
                }

                if (wpsettingitem.SetValue2a == "")
                {
                    wpsettingitem.SetValue2b = "";
                    wpsettingitem.SetValue2c = "";
                }

                if (wpsettingitem.SetValue3a == "")
                {
                    wpsettingitem.SetValue3b = "";
                    wpsettingitem.SetValue3c = "";
                }

                // Drops slot 2 when it repeats slot 1's option code. When both codes are empty
                // this also matches, which only blanks a slot that is already blank.
                if (wpsettingitem.SetValue1a == wpsettingitem.SetValue2a)
                {
                    wpsettingitem.SetValue2a = "";
                    wpsettingitem.SetValue2b = "";
                    wpsettingitem.SetValue2c = "";
                }

                // Same rule for slot 3 against slot 2. Example: ('1', '2', '2') becomes ('1', '2',
                // '').
                if (wpsettingitem.SetValue2a == wpsettingitem.SetValue3a)
                {
                    wpsettingitem.SetValue3a = "";
                    wpsettingitem.SetValue3b = "";
                    wpsettingitem.SetValue3c = "";
                }

                // After the slot 2 step above, slots 1 and 2 can only still match when both are
                // empty. In that case slot 3 is cleared, so a lone choice in slot 3 is dropped
                // rather than moved forward.
                if (wpsettingitem.SetValue1a == wpsettingitem.SetValue2a)
                {
                    wpsettingitem.SetValue3a = "";
                    wpsettingitem.SetValue3b = "";
                    wpsettingitem.SetValue3c = "";
                }

                // Moves filled slots forward so that they fill slot 1 first and then slot 2, with
                // b and c moving along with a. Example: for ('', '2', '3') this step moves '2'
                // into slot 1, and the next step moves '3' into slot 2.
                if (wpsettingitem.SetValue1a == "" && wpsettingitem.SetValue2a != "")
                {
                    wpsettingitem.SetValue1a = wpsettingitem.SetValue2a;
                    wpsettingitem.SetValue1b = wpsettingitem.SetValue2b;
                    wpsettingitem.SetValue1c = wpsettingitem.SetValue2c;
                    wpsettingitem.SetValue2a = "";
                    wpsettingitem.SetValue2b = "";
                    wpsettingitem.SetValue2c = "";
                }

                // Closes a gap at slot 2, including the one the previous move just opened.
                if (wpsettingitem.SetValue2a == "" && wpsettingitem.SetValue3a != "")
                {
                    wpsettingitem.SetValue2a = wpsettingitem.SetValue3a;
                    wpsettingitem.SetValue2b = wpsettingitem.SetValue3b;
                    wpsettingitem.SetValue2c = wpsettingitem.SetValue3c;
                    wpsettingitem.SetValue3a = "";
                    wpsettingitem.SetValue3b = "";
                    wpsettingitem.SetValue3c = "";
                }

                if (wpsettingitem.SetValue1a == "" && wpsettingitem.SetValue3a != "")
                {
                    wpsettingitem.SetValue1a = wpsettingitem.SetValue3a;
                    wpsettingitem.SetValue1b = wpsettingitem.SetValue3b;
                    wpsettingitem.SetValue1c = wpsettingitem.SetValue3c;
                    wpsettingitem.SetValue3a = "";
                    wpsettingitem.SetValue3b = "";
                    wpsettingitem.SetValue3c = "";
                }

                // A filled slot without a direction gets 'Αύξουσα'. GetSortString reads only its
                // first letter, 'Α', which adds no ' Desc', so that column sorts ascending.
                if (wpsettingitem.SetValue1a != "" && wpsettingitem.SetValue1c == "")
                {
                    wpsettingitem.SetValue1c = "Αύξουσα";
                }

                if (wpsettingitem.SetValue2a != "" && wpsettingitem.SetValue2c == "")
                {
                    wpsettingitem.SetValue2c = "Αύξουσα";
                }

                if (wpsettingitem.SetValue3a != "" && wpsettingitem.SetValue3c == "")
                {
                    wpsettingitem.SetValue3c = "Αύξουσα";
                }

                // All nine columns are written in one statement inside a transaction, so a row
                // never keeps a mix of old and new slots. The 'Α' default above only
                // applies to slots that are filled.
                db.BeginTransaction();
                // The nine slot values and then setcode fill the ten placeholders in order, so the
                // argument list below must keep this column order.
                strSql = "Update WPSET Set SetValue1a = ?, SetValue1b = ?, SetValue1c = ?, SetValue2a = ?, SetValue2b = ?, SetValue2c = ?, SetValue3a = ?, " +
                    "SetValue3b = ?, SetValue3c = ? Where SetCode = ?";

                db.Execute(strSql, wpsettingitem.SetValue1a, wpsettingitem.SetValue1b, wpsettingitem.SetValue1c, wpsettingitem.SetValue2a, wpsettingitem.SetValue2b, wpsettingitem.SetValue2c, wpsettingitem.SetValue3a, wpsettingitem.SetValue3b, wpsettingitem.SetValue3c, setcode);
                db.Commit();
            }
        }

        /// <summary>
        /// Writes only SetValue1a for the row and skips the rearranging done above, so the other
        /// slot-1 columns and slots 2 and 3 keep their stored values.
        /// </summary>
        public void UpdateWPSettingItem1(string setcode, string wpsetting)
        {
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                string strSql = "";

                db.BeginTransaction();

                strSql = "Update WPSET Set SetValue1a = ? Where SetCode = ?";

                db.Execute(strSql, wpsetting, setcode);
                db.Commit();
            }
        }

        /// <summary>
        /// Builds an ORDER BY clause for setcode '9' to '16' from that row's three slots. SQLite
        /// does the mapping: each slot's option code picks a column name, an unknown code gives '',
        /// and a direction that starts with 'Φ' appends ' Desc'. The three parts are always joined
        /// with ', ', and Trim removes only the surrounding spaces. Empty trailing slots therefore
        /// leave ', ,' or ',' at the end, and the C# code after the query strips them.
        /// </summary>
        public string GetSortString(string setcode)
        {
            string strSql = "";
            string strResult = "";
            using (var db = new SQLite.SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                // Every branch uses the same three-slot pattern and differs only in which column
                // name each option code maps to; those names must exist in the query the clause is
                // appended to.
                if (setcode == "9") //Arxeio -> AB (Protash taxinomisis pelaton)
                {
                    // Example: slot 1 with code '2' and a direction starting with 'Φ', slot 2 with
                    // code '1' and 'Α', and an empty slot 3 give 'Order By CusCode Desc,
                    // CusDescription, ' before Trim and 'Order By CusCode Desc, CusDescription,'
                    // after it.
                    strSql = "Select Trim('Order By ' || Case When SetValue1a = '1' Then 'CusDescription' " +
                        "When SetValue1a = '2' Then 'CusCode' When SetValue1a = '3' Then 'CusAfm' Else '' End || " + 
                        "Case When Substr(SetValue1c,1,1) = 'Α' Then '' When Substr(SetValue1c,1,1) = 'Φ' Then " + 
                        "' Desc' Else '' End || ', ' || Case When SetValue2a = '1' Then 'CusDescription' " +
                        "When SetValue2a = '2' Then 'CusCode' When SetValue2a = '3' Then 'CusAfm' Else '' " + 
                        "End || Case When Substr(SetValue2c,1,1) = 'Α' Then '' When Substr(SetValue2c,1,1) = " +
                        "'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue3a = '1' Then 'CusDescription' " +
                        "When SetValue3a = '2' Then 'CusCode' When SetValue3a = '3' Then 'CusAfm' Else '' End || " + 
                        "Case When Substr(SetValue3c,1,1) = 'Α' Then '' When Substr(SetValue3c,1,1) = 'Φ' Then " +
                        "' Desc' Else '' End) From WPSET Where SetCode = " + setcode;
                }

                if (setcode == "10") //Arxeio -> AG (Protash taxinomisis eidon)
                {
                    // Here option '3' sorts on HistoryVisibility instead of a tax-number column.
                    strSql = "Select Trim('Order By ' || Case When SetValue1a = '1' Then 'StpIteDescription' When SetValue1a = '2' Then 'StpIteCode' " +
                        "When SetValue1a = '3' Then 'HistoryVisibility' Else '' End || Case When Substr(SetValue1c,1,1) = 'Α' Then '' When Substr(SetValue1c,1,1) " +
                        "= 'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue2a = '1' Then 'StpIteDescription' When SetValue2a = '2' Then 'StpIteCode' When SetValue2a = '3' " +
                        "Then 'HistoryVisibility' Else '' End || Case When Substr(SetValue2c,1,1) = 'Α' Then '' When Substr(SetValue2c,1,1) = 'Φ' Then ' Desc' Else " + 
                        "'' End || ', ' || Case When SetValue3a = '1' Then 'StpIteDescription' When SetValue3a = '2' Then 'StpIteCode' When SetValue3a = '3' " +
                        "Then 'HistoryVisibility' Else '' End || Case When Substr(SetValue3c,1,1) = 'Α' Then '' When Substr(SetValue3c,1,1) = 'Φ' Then ' Desc' " + 
                        "Else '' End) From WPSET Where SetCode = " + setcode;
                }

                if (setcode == "11") //Sinallages -> Historiko synallaswn
                {
                    // Options '1' to '4'; a code outside that range adds no column.
                    strSql = "Select Trim('Order By ' || Case When SetValue1a = '1' Then 'ThrAutonumber' When SetValue1a = '2' Then 'ThrOrderNo' When " +
                        "SetValue1a = '3' Then 'ThrSynolo' When SetValue1a = '4' Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue1c,1,1) = 'Α' Then '' " +
                        "When Substr(SetValue1c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue2a = '1' Then 'ThrAutonumber' When SetValue2a = '2' " +
                        "Then 'ThrOrderNo' When SetValue2a = '3' Then 'ThrSynolo' When SetValue2a = '4' Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue2c,1,1) = " +
                        "'Α' Then '' When Substr(SetValue2c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue3a = '1' Then 'ThrAutonumber' When SetValue3a = '2' " +
                        "Then 'ThrOrderNo' When SetValue3a = '3' Then 'ThrSynolo' When SetValue3a = '4' Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue3c,1,1) = 'Α' " +
                        "Then '' When Substr(SetValue3c,1,1) = 'Φ' Then ' Desc' Else '' End) From WPSET Where SetCode = " + setcode;
                }

                if (setcode == "12") //Sinallages -> Achristeytes istories
                {
                    // Five options with ThrCusCode first, so the same code picks a different
                    // column here than under '11'.
                    strSql = "Select Trim('Order By ' || Case When SetValue1a = '1' Then 'ThrCusCode' When SetValue1a = '2' Then 'ThrAutonumber' When SetValue1a = '3' Then " +
                        "'ThrOrderNo' When SetValue1a = '4' Then 'ThrSynolo' When SetValue1a = '5' Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue1c,1,1) = 'Α' Then '' " +
                        "When Substr(SetValue1c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue2a = '1' Then 'ThrCusCode' When SetValue2a = '2' Then 'ThrAutonumber' When " +
                        "SetValue2a = '3' Then 'ThrOrderNo' When SetValue2a = '4' Then 'ThrSynolo' When SetValue2a = '5' Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue2c,1,1) = " +
                        "'Α' Then '' When Substr(SetValue2c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue3a = '1' Then 'ThrCusCode' When SetValue3a = '2' Then " +
                        "'ThrAutonumber' When SetValue3a = '3' Then 'ThrOrderNo' When SetValue3a = '4' Then 'ThrSynolo' When SetValue3a = '5' Then 'ThrPrsCode' Else '' End || Case When " +
                        "Substr(SetValue3c,1,1) = 'Α' Then '' When Substr(SetValue3c,1,1) = 'Φ' Then ' Desc' Else '' End) From WPSET Where SetCode = " + setcode;
                }

                if (setcode == "13") //Sinallages -> Perievomeno apodeiksis pliromis
                {
                    // Eleven options. Each test is an exact string match, so '1' never matches
                    // '10' or '11'.
                    strSql = "Select Trim('Order By ' || Case When SetValue1a = '1' Then 'ThrAutonumber' " +
                        "When SetValue1a = '2' Then 'IteDescription' When SetValue1a = '3' Then 'TliIteCode' " +
                        "When SetValue1a = '4' Then 'TliPrice' When SetValue1a = '5' Then 'TliPosotitaB' " +
                        "When SetValue1a = '6' Then 'TliPosotitaA' When SetValue1a = '7' Then 'TliAjia' " +
                        "When SetValue1a = '8' Then 'TliEkptosiPerCent' When SetValue1a = '9' Then 'TliEkptosi2' " +
                        "When SetValue1a = '10' Then 'TliKAjia' When SetValue1a = '11' Then 'HistoryVisibility' Else '' End || Case When Substr(SetValue1c,1,1) = 'Α' Then '' " +
                        "When Substr(SetValue1c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue2a = '1' Then 'ThrAutonumber' " +
                        "When SetValue2a = '2' Then 'IteDescription' When SetValue2a = '3' Then 'TliIteCode' " +
                        "When SetValue2a = '4' Then 'TliPrice' When SetValue2a = '5' Then 'TliPosotitaB' " +
                        "When SetValue2a = '6' Then 'TliPosotitaA' When SetValue2a = '7' Then 'TliAjia' " +
                        "When SetValue2a = '8' Then 'TliEkptosiPerCent' When SetValue2a = '9' Then 'TliEkptosi2' " +
                        "When SetValue2a = '10' Then 'TliKAjia' When SetValue2a = '11' Then 'HistoryVisibility' Else '' End || Case When Substr(SetValue2c,1,1) = 'Α' Then '' " +
                        "When Substr(SetValue2c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue3a = '1' Then 'ThrAutonumber' " +
                        "When SetValue3a = '2' Then 'IteDescription' When SetValue3a = '3' Then 'TliIteCode' " +
                        "When SetValue3a = '4' Then 'TliPrice' When SetValue3a = '5' Then 'TliPosotitaB' " +
                        "When SetValue3a = '6' Then 'TliPosotitaA' When SetValue3a = '7' Then 'TliAjia' " +
                        "When SetValue3a = '8' Then 'TliEkptosiPerCent' When SetValue3a = '9' Then 'TliEkptosi2' " +
                        "When SetValue3a = '10' Then 'TliKAjia' When SetValue3a = '11' Then 'HistoryVisibility' Else '' End || Case When Substr(SetValue3c,1,1) = 'Α' Then '' " +
                        "When Substr(SetValue3c,1,1) = 'Φ' Then ' Desc' Else '' End) From WPSET Where SetCode = " + setcode;

                }

                if (setcode == "14") //Sinallages -> Historiko eispraksewn
                {
                    // Same layout as '11', except that option '2' sorts on ThrCollectionNo.
                    strSql = "Select Trim('Order By ' || Case When SetValue1a = '1' Then 'ThrAutonumber' When SetValue1a = '2' Then 'ThrCollectionNo' When " +
                        "SetValue1a = '3' Then 'ThrSynolo' When SetValue1a = '4' Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue1c,1,1) = 'Α' Then '' " +
                        "When Substr(SetValue1c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue2a = '1' Then 'ThrAutonumber' When SetValue2a = '2' " +
                        "Then 'ThrCollectionNo' When SetValue2a = '3' Then 'ThrSynolo' When SetValue2a = '4' Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue2c,1,1) = " +
                        "'Α' Then '' When Substr(SetValue2c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue3a = '1' Then 'ThrAutonumber' When SetValue3a = '2' " +
                        "Then 'ThrCollectionNo' When SetValue3a = '3' Then 'ThrSynolo' When SetValue3a = '4' Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue3c,1,1) = " +
                        "'Α' Then '' When Substr(SetValue3c,1,1) = 'Φ' Then ' Desc' Else '' End) From WPSET Where SetCode = " + setcode;
                }

                if (setcode == "15") //Sinallages -> Achristeytes eispraksieis 
                {
                    // Same layout as '12', with ThrCollectionNo as option '3'.
                    strSql = "Select Trim('Order By ' || Case When SetValue1a = '1' Then 'ThrCusCode' When SetValue1a = '2' Then 'ThrAutonumber' When SetValue1a = '3' Then 'ThrCollectionNo' When " +
                        "SetValue1a = '4' Then 'ThrSynolo' When SetValue1a = '5' Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue1c,1,1) = 'Α' Then '' When Substr(SetValue1c,1,1) = 'Φ' Then " +
                        "' Desc' Else '' End || ', ' || Case When SetValue2a = '1' Then 'ThrCusCode' When SetValue2a = '2' Then 'ThrAutonumber' When SetValue2a = '3' Then 'ThrCollectionNo' When SetValue2a = '4' " +
                        "Then 'ThrSynolo' When SetValue2a = '5' Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue2c,1,1) = 'Α' Then '' When Substr(SetValue2c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || " +
                        "Case When SetValue3a = '1' Then 'ThrCusCode' When SetValue3a = '2' Then 'ThrAutonumber' When SetValue3a = '3' Then 'ThrCollectionNo' When SetValue3a = '4' Then 'ThrSynolo' When SetValue3a = '5' " +
                        "Then 'ThrPrsCode' Else '' End || Case When Substr(SetValue3c,1,1) = 'Α' Then '' When Substr(SetValue3c,1,1) = 'Φ' Then ' Desc' Else '' End) From WPSET Where SetCode = " + setcode;
                }

                if (setcode == "16") //Sinallages -> Deigma prosforas (dwrwn)
                {
                    // Three options: ThrAutonumber, TliType and TliAjia.
                    strSql = "Select Trim('Order By ' || Case When SetValue1a = '1' Then 'ThrAutonumber' When SetValue1a = '2' Then 'TliType' When SetValue1a = '3' Then " +
                        "'TliAjia' Else '' End || Case When Substr(SetValue1c,1,1) = 'Α' Then '' When Substr(SetValue1c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || Case " +
                        "When SetValue2a = '1' Then 'ThrAutonumber' When SetValue2a = '2' Then 'TliType' When SetValue2a = '3' Then 'TliAjia' Else '' End || Case When Substr(SetValue2c,1,1) " +
                        "= 'Α' Then '' When Substr(SetValue2c,1,1) = 'Φ' Then ' Desc' Else '' End || ', ' || Case When SetValue3a = '1' Then 'ThrAutonumber' When SetValue3a = '2' Then " +
                        "'TliType' When SetValue3a = '3' Then 'TliAjia' Else '' End || Case When Substr(SetValue3c,1,1) = 'Α' Then '' When Substr(SetValue3c,1,1) = 'Φ' Then ' Desc' Else " +
                        "'' End) From WPSET Where SetCode = " + setcode;
                }

                // The query returns one text column, and ExecuteScalar reads it from the first
                // row.
                SQLite.SQLiteCommand command = db.CreateCommand(strSql);
                strResult = command.ExecuteScalar<string>();
            }

            // With no slot filled, Trim leaves 'Order By , ,', which is 12 characters. The
            // shortest one-column clause, 'Order By CusAfm, ,', has 18, so a length under 15 means
            // nothing was chosen and an empty string is returned.
            if (strResult.Length < 15)
            {
                strResult = "";
            }
            else if (strResult.Substring(strResult.Length - 3, 3) == ", ,") //Logika 3 ennoiountai ston WPSET px ThrAutonumber, ThrOrderNo,ThrSynolo px an mono ena epilegei notis de tha uparksoun 2 komata "," 
            {
                // Only slot 1 is filled: 'Order By CusCode, ,' loses its last three characters and
                // becomes ' Order By CusCode'.
                strResult = " " + strResult.Substring(0, strResult.Length - 3);
            }
            else if (strResult.Substring(strResult.Length - 1) == ",") //Logika 2 ennoiountai ston WPSET px CusCode,CusCode
            {
                // Slots 1 and 2 are filled: the single trailing comma left by the empty slot 3 is
                // dropped.
                strResult = " " + strResult.Substring(0, strResult.Length - 1);
            }
            else
            {
                // All three slots are filled, so there is no trailing separator to strip.
                strResult = " " + strResult;
            }

            // A non-empty result starts with a space, so it can be appended straight after a
            // query.
            return strResult;
        }
    }
}
