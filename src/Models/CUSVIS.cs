using System.Runtime.Serialization;
using SQLite;


namespace WinPOS.Models
{
    /// <summary>
    /// Class που περιέχει πελάτες που έγιναν επισκέψεις
    /// </summary>
    [DataContract()]
    public class CUSVIS
    {
        /// <summary>
        /// Αυτόματος Αριθμός 
        /// </summary>
        [SQLite.MaxLength(20)]
        [PrimaryKey]
        [IgnoreDataMember]
        public int VisAutonumber { get; set; }

        /// <summary>
        /// Κωδικός Πελάτη
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(40)]
        public string CusCode { get; set; }

        /// <summary>
        /// Ημερομηνία Επίσκεψης
        /// </summary>
        [SQLite.MaxLength(20)]
        [IgnoreDataMember]
        public string StartDate { get; set; }

        /// <summary>
        /// Ημερομηνία λήξης Επίσκεψης
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(20)]
        public string EndDate { get; set; }

        /// <summary>
        /// Σχόλια
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(1000)]
        public string Comments { get; set; }

        /// <summary>
        /// Αριθμός της επίσκεψης
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(30)]
        public string VisitNo { get; set; }

        /// <summary>
        /// Γεωγραφικό μήκος
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(30)]
        public string Longitude { get; set; }

        /// <summary>
        /// Γεωγραφικό πλάτος
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(30)]
        public string Latitude { get; set; }

        /// <summary>
        /// Ακρίβεια στον προσδιορισμό γεωγραφική θέσης
        /// </summary>
        [SQLite.MaxLength(30)]
        [IgnoreDataMember]
        public string Accuracy { get; set; }

        /// <summary>
        /// Εμφάνιση Πελάτη
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(350)]
        public string Customer { get; set; }
    }
}
