using System.Runtime.Serialization;
using SQLite;



namespace WinPOS.Models
{
    /// <summary>
    /// Class περιέχει παραστατικά πώλησης
    /// </summary>
    [DataContract()]
    public class ACUK
    {
        /// <summary>
        /// Αριθμός εγγραφής
        /// </summary>
        [SQLite.MaxLength(20)]
        [DataMember(Name = "AUTONUMBER")]
        public int AUTONUMBER { get; set; }

 
        /// <summary>
        /// Κωδικός εγγραφής συνδέεται με τις γραμμές ACUKI
        /// (πχ θα εχουμε δύο γραμμές στο ACUK με TRNID 1 και άλλες 10 γραμμές στο  ΑCUKI 
        /// με TRNID 1 οι οποίες αντίστοιχούν στο παραστατικό 1.
        /// </summary>
        [SQLite.MaxLength(10)]
        [DataMember(Name = "TRNID")]
        public int TRNID { get; set; }

        /// <summary>
        /// Κωδικός πωλητή
        /// </summary>
        [DataMember(Name = "CUSSALESMAN")]
        [SQLite.MaxLength(20)]
        public string CUSSALESMAN { get; set; }
        /// <summary>
        /// κωδικός πελάτη
        /// </summary>
        [Indexed(Name = "ACUK_1", Unique = false, Order = 0)]
        [DataMember(Name = "CUSCODE")]
        [SQLite.MaxLength(40)]
        public string CUSCODE { get; set; }
        /// <summary>
        /// ημερομηνία παραστατικού
        /// </summary>
        [DataMember(Name = "TRNDATE")]
        [SQLite.MaxLength(0)]
        public string TRNDATE { get; set; }
        /// <summary>
        /// παρασταστικό
        /// </summary>
        [DataMember(Name = "PARAST")]
        [SQLite.MaxLength(6)]
        public string PARAST { get; set; }
        /// <summary>
        /// σειρά
        /// </summary>
        [SQLite.MaxLength(4)]
        [DataMember(Name = "SEIRA")]
        public string SEIRA { get; set; }
        /// <summary>
        /// Αριθμός  παραστατικού
        /// </summary>
        [SQLite.MaxLength(10)]
        [DataMember(Name = "DOCNUMBER")]
        public int DOCNUMBER { get; set; }
        /// <summary>
        /// αιτιολογία
        /// </summary>
        [SQLite.MaxLength(100)]
        [DataMember(Name = "REASON")]
        public string REASON { get; set; }
        /// <summary>
        /// Χρέωση
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "XREOSI")]
        public decimal XREOSI { get; set; }
        /// <summary>
        /// Πίστωση
        /// </summary>
        [DataMember(Name = "PISTOSI")]
        [SQLite.MaxLength(18)]
        public decimal PISTOSI { get; set; }
        /// <summary>
        /// Τελευταία ημερομηνία ενημέρωσης
        /// </summary>
        [DataMember(Name = "DateChange")]
        [SQLite.MaxLength(0)]
        public string DateChange { get; set; }
        /// <summary>
        /// Κωδικός Κατηγορίας
        /// </summary>
        [DataMember(Name = "CTGID")]
        [SQLite.MaxLength(10)]
        public int CTGID { get; set; }
        /// <summary>
        /// Timestamp
        /// </summary>
        [SQLite.MaxLength(20)]
        [DataMember(Name = "UnixTime")]
        public string UnixTime { get; set; }
        /// <summary>
        /// Controlfile
        /// </summary>
        [SQLite.MaxLength(6)]
        [DataMember(Name = "IsActive")]
        public string IsActive { get; set; }
        /// <summary>
        /// Ημερομηνία ως string
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(10)]
        public string STRTRNDATE { get; set; }
        /// <summary>
        /// Αριθμός παραστατικού ως string
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(20)]
        public string STRDOCNUMBER { get; set; }
        /// <summary>
        /// Υπόλοιπο
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(18)]
        public decimal YPOLOIPO { get; set; }

    }
}
