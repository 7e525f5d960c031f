using System.Runtime.Serialization;
using SQLite;


namespace WinPOS.Models
{
    /// <summary>
    /// Είδος ACUK
    /// </summary>
    [DataContract()]
    public class ACUKI
    {
        /// <summary>
        /// Αριθμός εγγραφής
        /// </summary>
        [DataMember(Name = "AUTONUMBER")]
        [SQLite.MaxLength(20)]
        public int AUTONUMBER { get; set; }
        /// <summary>
        /// Κωδικός πωλητή
        /// </summary>
        [SQLite.MaxLength(20)]
        [DataMember(Name = "CUSSALESMAN")]
        public string CUSSALESMAN { get; set; }
 
        /// <summary>
        /// Κωδικός Πελάτη
        /// </summary>
        [DataMember(Name = "CUSCODE")]
        [Indexed(Name = "ACUKI_1", Unique = false, Order = 0)]
        [SQLite.MaxLength(40)]
        public string CUSCODE { get; set; }
 
        /// <summary>
        /// Κωδικός Ειδους
        /// </summary>
        [Indexed(Name = "ACUKI_2", Unique = false, Order = 0)]
        [DataMember(Name = "ITECODE")]
        [SQLite.MaxLength(20)]
        public string ITECODE { get; set; }
 
        /// <summary>
        /// Ημερομηνία
        /// </summary>
        [SQLite.MaxLength(0)]
        [DataMember(Name = "TRNDATE")]
        public string TRNDATE { get; set; }
        /// <summary>
        /// Παραστατικό
        /// </summary>
        [SQLite.MaxLength(6)]
        [DataMember(Name = "PARAST")]
        public string PARAST { get; set; }
        /// <summary>
        /// Σειρά
        /// </summary>
        [DataMember(Name = "SEIRA")]
        [SQLite.MaxLength(4)]
        public string SEIRA { get; set; }
        /// <summary>
        /// Αριθμός παραστατικού
        /// </summary>
        [SQLite.MaxLength(10)]
        [DataMember(Name = "DOCNUMBER")]
        public int DOCNUMBER { get; set; }
        /// <summary>
        /// Ποσότητα Α
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "QTYA")]
        public decimal QTYA { get; set; }
        /// <summary>
        /// Ποσότητα Β
        /// </summary>
        [DataMember(Name = "QTYB")]
        [SQLite.MaxLength(18)]
        public decimal QTYB { get; set; }
        /// <summary>
        /// Τιμή μονάδος
        /// </summary>
        [DataMember(Name = "UNITPRICE")]
        [SQLite.MaxLength(18)]
        public decimal UNITPRICE { get; set; }
        /// <summary>
        /// Συναλλαγματική αξία
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "MIXVALUE")]
        public decimal MIXVALUE { get; set; }
        /// <summary>
        /// Ποσοστό έκπτωσης
        /// </summary>
        [DataMember(Name = "DISCPCNT")]
        [SQLite.MaxLength(18)]
        public decimal DISCPCNT { get; set; }
        /// <summary>
        /// Αξία έκπτωσης
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "DISCVALUE")]
        public decimal DISCVALUE { get; set; }
        /// <summary>
        /// Καθαρή αξία
        /// </summary>
        [DataMember(Name = "NETVALUE")]
        [SQLite.MaxLength(18)]
        public decimal NETVALUE { get; set; }
        /// <summary>
        /// Αξία 
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "PAYVALUE")]
        public decimal PAYVALUE { get; set; }
        /// <summary>
        /// Γραμμή 
        /// </summary>
        [DataMember(Name = "LINENO")]
        [SQLite.MaxLength(10)]
        public int LINENO { get; set; }
        /// <summary>
        /// Αυτόματος αριθμός παραστατικού
        /// </summary>
        [DataMember(Name = "TRNID")]
        [SQLite.MaxLength(10)]
        public int TRNID { get; set; }
        /// <summary>
        /// Ενημέρωση για κίνηση αποθήκης Υπολοίπου
        /// ή μη
        /// </summary>
        [SQLite.MaxLength(6)]
        [DataMember(Name = "TTYPE")]
        public int TTYPE { get; set; }
        /// <summary>
        /// Κωδικός ομάδος έκπτωσης
        /// </summary>
        [DataMember(Name = "CTGID")]
        [SQLite.MaxLength(10)]
        public int CTGID { get; set; }
        /// <summary>
        /// Ημερομηνία τελευταίας ενημέρωσης
        /// </summary>
        [SQLite.MaxLength(0)]
        [DataMember(Name = "DateChange")]
        public string DateChange { get; set; }
        /// <summary>
        /// Timestamp
        /// </summary>
        [DataMember(Name = "UnixTime")]
        [SQLite.MaxLength(20)]
        public string UnixTime { get; set; }
        /// <summary>
        /// Controlfile
        /// </summary>
        [DataMember(Name = "IsActive")]
        [SQLite.MaxLength(6)]
        public string IsActive { get; set; }
        /// <summary>
        /// ουσιαστική περιγραφή είδους
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(100)]
        public string IteDescr { get; set; }
        /// <summary>
        /// Μονάδα μέτρησης Α
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(10)]
        public string MonadaA { get; set; }
        /// <summary>
        /// Μονάδα μέτρησης Β
        /// </summary>
        [SQLite.MaxLength(10)]
        [IgnoreDataMember]
        public string MonadaB { get; set; }

    }
}
