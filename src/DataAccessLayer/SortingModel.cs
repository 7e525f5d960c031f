/*
 * Builds the list of sort choices shown for a screen. The caller passes either a text key or its
 * matching numeric string. Each choice pairs a SortNo code with a Greek label. The list is rebuilt
 * on every call and is not cached.
 */
using System.Collections.Generic;
using WinPOS.Models;

namespace WinPOS.DataAccessLayer
{
    public class SortingModel
    {
        public string SortNo { get; set; }
        public string SortDescr { get; set; }

        /// <summary>
        /// The instance this is called on is not used; each entry is a new SortingModel. A def that
        /// matches no key, including null, returns an empty list.
        /// </summary>
        public List<SortingModel> getSorting(string def)
        {
            var src = new List<SortingModel>();

            // Each key accepts a name or a number, so "cus" and "9" give the same list. The key
            // checks are separate ifs, but a def equals only one key, so at most one block adds
            // entries.
            if (def == "cus" || def == "9")
            {
                // Customer sorts: by name, by customer code, and by tax number.
                src.Add(new SortingModel { SortNo = "1", SortDescr = "Κατά Επωνυμία" });
                src.Add(new SortingModel { SortNo = "2", SortDescr = "Κατά Κωδικό Πελάτη" });
                src.Add(new SortingModel { SortNo = "3", SortDescr = "Κατά Α.Φ.Μ." });
            }
            if (def == "ite" || def == "10")
            {
                // Item sorts: by description, by item code, and by history.
                src.Add(new SortingModel { SortNo = "1", SortDescr = "Κατά Περιγραφή Είδους" });
                src.Add(new SortingModel { SortNo = "2", SortDescr = "Κατά Κωδικό Είδους" });
                src.Add(new SortingModel { SortNo = "3", SortDescr = "Κατά Ιστορικότητα Είδους" });
            }
            // Single-order sorts. SortNo starts again at 1 in every list, so a code only has
            // meaning together with the def that produced it.
            if (def == "ord_single" || def == "11")
            {
                src.Add(new SortingModel { SortNo = "1", SortDescr = "Κατά Ημερομηνία Δημιουργίας" });
                src.Add(new SortingModel { SortNo = "2", SortDescr = "Κατά Αριθμό Παραγγελίας" });
                src.Add(new SortingModel { SortNo = "3", SortDescr = "Κατά Σύνολο Αξίας" });
                src.Add(new SortingModel { SortNo = "4", SortDescr = "Κατά Τύπο Παραστατικού" });
            }
            if (def == "ord_multi" || def == "12")
            {
                // The multi-order list adds a customer-code sort as 1. Every later option moves
                // down one place compared with ord_single, so for example order number is 3 here
                // but 2 there.
                src.Add(new SortingModel { SortNo = "1", SortDescr = "Κατά Κωδικό Πελάτη" });
                src.Add(new SortingModel { SortNo = "2", SortDescr = "Κατά Ημερομηνία Δημιουργίας" });
                src.Add(new SortingModel { SortNo = "3", SortDescr = "Κατά Αριθμό Παραγγελίας" });
                src.Add(new SortingModel { SortNo = "4", SortDescr = "Κατά Σύνολο Αξίας" });
                src.Add(new SortingModel { SortNo = "5", SortDescr = "Κατά Τύπο Παραστατικού" });

            }
            if (def == "ordi" || def == "13")
            {
                // Order-line sorts run from 1 to 11, starting with insertion order and ending with
                // item history.
                src.Add(new SortingModel { SortNo = "1", SortDescr = "Κατά Σειρά Εισαγωγής" });
                src.Add(new SortingModel { SortNo = "2", SortDescr = "Κατά Περιγραφή Είδους" });
                src.Add(new SortingModel { SortNo = "3", SortDescr = "Κατά Κωδικό Είδους" });
                src.Add(new SortingModel { SortNo = "4", SortDescr = "Κατά Τιμή Μονάδος" });
                src.Add(new SortingModel { SortNo = "5", SortDescr = "Κατά Ποσοτ. Μον Μετρ. Α" });
                src.Add(new SortingModel { SortNo = "6", SortDescr = "Κατά Ποσοτ. Μον Μετρ. Β" });
                src.Add(new SortingModel { SortNo = "7", SortDescr = "Κατά Μικτή Αξία" });
                src.Add(new SortingModel { SortNo = "8", SortDescr = "Κατά % Έκπτωση Α" });
                src.Add(new SortingModel { SortNo = "9", SortDescr = "Κατά % Έκπτωση Β" });
                src.Add(new SortingModel { SortNo = "10", SortDescr = "Κατά Καθαρή Αξία" });
                src.Add(new SortingModel { SortNo = "11", SortDescr = "Κατά Ιστορικότητα Είδους" });
            }
            if (def == "col_single" || def == "14")
            {
                // Single-document sorts are the same as ord_single's, with the document number in
                // place of the order number.
                src.Add(new SortingModel { SortNo = "1", SortDescr = "Κατά Ημερομηνία Δημιουργίας" });
                src.Add(new SortingModel { SortNo = "2", SortDescr = "Κατά Αριθμό Παραστατικού" });
                src.Add(new SortingModel { SortNo = "3", SortDescr = "Κατά Σύνολο Αξίας" });
                src.Add(new SortingModel { SortNo = "4", SortDescr = "Κατά Τύπο Παραστατικού" });
            }
            if (def == "col_multi" || def == "15")
            {
                // The multi-document list adds a customer-code sort as 1 and moves the others
                // down, matching how ord_multi relates to ord_single.
                src.Add(new SortingModel { SortNo = "1", SortDescr = "Κατά Κωδικό Πελάτη" });
                src.Add(new SortingModel { SortNo = "2", SortDescr = "Κατά Ημερομηνία Δημιουργίας" });
                src.Add(new SortingModel { SortNo = "3", SortDescr = "Κατά Αριθμό Παραστατικού" });
                src.Add(new SortingModel { SortNo = "4", SortDescr = "Κατά Σύνολο Αξίας" });
                src.Add(new SortingModel { SortNo = "5", SortDescr = "Κατά Τύπο Παραστατικού" });

            }
            if (def == "coli" || def == "16")
            {
                // Document-line sorts: by insertion order, by type, and by value.
                src.Add(new SortingModel { SortNo = "1", SortDescr = "Κατά Σειρά Εισαγωγής" });
                src.Add(new SortingModel { SortNo = "2", SortDescr = "Κατά Τύπο" });
                src.Add(new SortingModel { SortNo = "3", SortDescr = "Κατά Αξία" });
            }


            return src;
        }

    }
}
