/*
 * Downloads the server tables one at a time through JsonWebClient and DataContract
 * deserialization, while the progress TextBlock shows which table is loading. Each Download call
 * returns a deferred delete-and-insert step for its table, and no step runs until every download
 * has succeeded. All the steps then run in a single SQLite transaction, together with rewriting
 * the one USRTMP row. Log entries build up in memory through the whole run. They are written on a
 * separate connection at the end, so a failed run still records why it failed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Windows.UI.Xaml.Controls;
using WinPOS.Models;
using SQLite;

namespace WinPOS.DataAccessLayer
{
    /// <summary>
    /// Downloads every server table from the web service and replaces its rows. The device's own
    /// tables (orders, collections, visits, settings) are left alone. Any failure leaves the tables
    /// as they were and returns false.
    /// </summary>
    public class Synchronization
    {
        public async Task<bool> Synchronize(string url, string login, string password, TextBlock progress)
        {
            // Kept outside the transaction so that entries, the failure entry included, survive a
            // rollback.
            var log = new List<SYNCLOG>();
            bool result = false;
            try
            {
                var client = new JsonWebClient();
                // Escaping keeps credentials containing '&' or '=' from splitting the query; for
                // example "a&b" is sent as "a%26b".
                var query = "?login=" + Uri.EscapeDataString(login) + "&password=" + Uri.EscapeDataString(password);
                // The awaits run in list order, one request at a time. The first download that
                // throws skips the rest, so the list is never built and no table has been touched
                // yet.
                var replace = new List<Action<SQLiteConnection>>
                {
                    await Download<ACUS>(client, url, query, "Πελάτες", progress, log, x => x.CusDescriptionAfmAddress = x.CusDescription + " " + x.CusAfm + " " + x.CusAddress),
                    await Download<ASTP>(client, url, query, "Είδη", progress, log, x => x.IteCodeDescription = x.StpIteCode + " " + x.StpIteDescription),
                    await Download<AMMO>(client, url, query, "Μονάδες Μέτρησης", progress, log, null),
                    await Download<APRS>(client, url, query, "Παραστατικά", progress, log, null),
                    await Download<ACCU>(client, url, query, "Κατηγορίες Πελατών", progress, log, null),
                    await Download<ACIT>(client, url, query, "Κατηγορίες Ειδών", progress, log, null),
                    await Download<APRI>(client, url, query, "Ειδικές Τιμές", progress, log, null),
                    await Download<APEK>(client, url, query, "Εκπτώσεις Ποσότητας", progress, log, null),
                    await Download<APRT>(client, url, query, "Τιμοκατάλογοι", progress, log, null),
                    await Download<ADRO>(client, url, query, "Δρομολόγια", progress, log, null),
                    await Download<ATPL>(client, url, query, "Τρόποι Πληρωμής", progress, log, null),
                    await Download<APAR>(client, url, query, "Παράμετροι", progress, log, null),
                    await Download<ASCU>(client, url, query, "Είδη Πελατών", progress, log, null),
                    await Download<AYPAR>(client, url, query, "Υπόλοιπα Ειδών Πελατών", progress, log, null),
                    await Download<ACUK>(client, url, query, "Καρτέλες Πελατών", progress, log, null),
                    await Download<AITK>(client, url, query, "Κινήσεις Ειδών", progress, log, null),
                    await Download<ABANK>(client, url, query, "Τράπεζες", progress, log, null),
                    await Download<ACUKI>(client, url, query, "Γραμμές Παραστατικών", progress, log, null),
                };

                progress.Text = "Αποθήκευση ...";
                using (var c = new SQLiteConnection(SQLiteConnectionString.DBPath))
                {
                    // sqlite-net rolls the transaction back and rethrows if any step fails, so the
                    // earlier tables are restored too. The exception then reaches the catch below
                    // and the method returns false.
                    c.RunInTransaction(() =>
                    {
                        foreach (var step in replace)
                        {
                            step(c);
                        }
                        // Deleting before inserting keeps USRTMP at exactly one row, which holds
                        // the last successful login and sync time.
                        c.DeleteAll<USRTMP>();
                        c.Insert(new USRTMP { AppLogin = login, AppPassword = password, AppIsInSync = 1, AppLastSyncDate = Now() });
                    });
                }
                // Reached only after the transaction has committed.
                log.Add(Log(url, "", "Ολοκλήρωση", "Ο Συγχρονισμός ολοκληρώθηκε"));
                result = true;
            }
            catch (Exception ex)
            {
                // The message is either the "TABLE: Error: ..." text built in Download, or a
                // deserialization or database error.
                log.Add(Log(url, "", "Αποτυχία", ex.Message));
            }

            // Runs whether the sync succeeded or not.
            using (var c = new SQLiteConnection(SQLiteConnectionString.DBPath))
            {
                c.InsertAll(log);
            }
            return result;
        }

        /// <summary>
        /// Downloads one table (get&lt;table&gt;.php) and hands back the step that replaces its rows.
        /// </summary>
        private async Task<Action<SQLiteConnection>> Download<T>(JsonWebClient client, string url, string query, string descr,
            TextBlock progress, List<SYNCLOG> log, Action<T> fill) where T : new()
        {
            // The table name is the model type's name, so ACUS maps to the page "getacus.php".
            string table = typeof(T).Name;
            string page = "get" + table.ToLower() + ".php";
            progress.Text = descr + " ...";
            string reply = await client.HttpRequestGet("http://" + url + page + query);
            // JsonWebClient reports failures as text, not exceptions. Throwing here turns that
            // text into an exception so Synchronize aborts the whole run.
            if (reply.StartsWith("Error"))
            {
                throw new Exception(table + ": " + reply);
            }
            List<T> rows = new JsonDeserialization().DeserializeJSon<List<T>>(reply);
            if (fill != null)
            {
                // Fills columns the server does not send. For ACUS this is description, AFM and
                // address joined by spaces; for ASTP it is code plus description.
                rows.ForEach(fill);
            }
            // Logged when the download succeeds, before any rows are written, for example "12
            // εγγραφές".
            log.Add(Log(page, table, descr, rows.Count + " εγγραφές"));
            // The closure captures rows and runs later inside the transaction. It replaces the
            // whole table: rows missing from the reply are deleted.
            return c =>
            {
                c.DeleteAll<T>();
                c.InsertAll(rows);
            };
        }

        private static SYNCLOG Log(string webService, string table, string descr, string message)
        {
            // Texts are cut to 30, 40 and 80 characters; a 95-character exception message keeps
            // only its first 80.
            return new SYNCLOG { SyncDate = Now(), WebService = Truncate(webService, 30), SyncTable = table, SyncDescr = Truncate(descr, 40), SyncMessage = Truncate(message, 80) };
        }

        private static string Truncate(string text, int length)
        {
            // "abcdef" cut to 4 gives "abcd"; text no longer than the limit is returned unchanged.
            return text.Length > length ? text.Substring(0, length) : text;
        }

        private static string Now()
        {
            // Local time in year-month-day and 24-hour form, used both for SyncDate and for
            // AppLastSyncDate.
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
