using System.Runtime.Serialization;
using SQLite;


namespace WinPOS.Models
{
    /// <summary>
    /// Cleass που περιέχει κινήσει ASTP
    /// </summary>
    [DataContract()]
    public class AITK
    {
        /// <summary>
        /// Κωδικός πωλητή
        /// </summary>
        [DataMember(Name = "CUSSALESMAN")]
        [SQLite.MaxLength(20)]
        public string CUSSALESMAN { get; set; }    
        /// <summary>
        /// Κωδικός Πελάτη
        /// </summary>
        [DataMember(Name = "CUSCODE")]
        [Indexed(Name = "AITK_1", Unique = false, Order = 0)]
        [SQLite.MaxLength(40)]
        public string CUSCODE { get; set; }
        /// <summary>
        /// Κωδικός Ειδους
        /// </summary>
        [DataMember(Name = "ITECODE")]
        [Indexed(Name = "AITK_2", Unique = false, Order = 0)]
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
        [DataMember(Name = "PARAST")]
        [SQLite.MaxLength(6)]
        public string PARAST { get; set; }
        /// <summary>
        /// Σειρά
        /// </summary>
        [DataMember(Name = "SEIRA")]
        [SQLite.MaxLength(4)]
        public string SEIRA { get; set; }
        /// <summary>
        /// Aριθμός Παραστατικού
        /// </summary>
        [DataMember(Name = "DOCNUMBER")]
        [SQLite.MaxLength(10)]
        public int DOCNUMBER { get; set; }
        /// <summary>
        /// Σχόλια 
        /// </summary>
        [DataMember(Name = "REASON")]
        [SQLite.MaxLength(100)]
        public string REASON { get; set; }
        /// <summary>
        /// Ποσότητα Α
        /// </summary>
        [DataMember(Name = "QUANTITYA")]
        [SQLite.MaxLength(18)]
        public decimal QUANTITYA { get; set; }
        /// <summary>
        /// Ποσότητα Β
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "QUANTITYB")]
        public decimal QUANTITYB { get; set; }
        /// <summary>
        /// Τιμή
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "PRICE")]
        public decimal PRICE { get; set; }
        /// <summary>
        /// Ακαθάριστη αξία 
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "GROSSVALUE")]
        public decimal GROSSVALUE { get; set; }
        /// <summary>
        /// Ποσοστό έκπτωσης 
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "DISCPCNT")]
        public decimal DISCPCNT { get; set; }
        /// <summary>
        /// Ποσοστό 2ης έκπτωσης 
        /// </summary>
        [DataMember(Name = "DISCPCNT2")]
        [SQLite.MaxLength(18)]
        public decimal DISCPCNT2 { get; set; }
        /// <summary>
        /// Αξία Έκπτωσης 
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "DISCVALUE")]
        public decimal DiscValue { get; set; }
        /// <summary>
        /// Καθαρή αξία 
        /// </summary>
        [SQLite.MaxLength(18)]
        [DataMember(Name = "NETVALUE")]
        public decimal NETVALUE { get; set; }
        /// <summary>
        /// Κωδικός Εγγραφής 
        /// </summary>
        [DataMember(Name = "TRNID")]
        [SQLite.MaxLength(10)]
        public int TRNID { get; set; }
        /// <summary>
        /// Ημερομηνία τελευταίας ενημέρωσης
        /// </summary>
        [SQLite.MaxLength(0)]
        [DataMember(Name = "DateChange")]
        public string DateChange { get; set; }
        /// <summary>
        /// Ομάδα έκπτωσης 
        /// </summary>
        [DataMember(Name = "CTGID")]
        [SQLite.MaxLength(10)]
        public int CTGID { get; set; }
        /// <summary>
        /// Controlfile
        /// </summary>
        [DataMember(Name = "IsActive")]
        [SQLite.MaxLength(6)]
        public string IsActive { get; set; }
        /// <summary>
        /// Ημερομηνία ως string
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(10)]
        public string STRTRNDATE { get; set; }
        /// <summary>
        /// Παραστατικό ως string
        /// </summary>
        [SQLite.MaxLength(20)]
        [IgnoreDataMember]
        public string STRDOCNUMBER { get; set; }
        /// <summary>
        /// Μονάδα μέτρησης Α
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(10)]
        public string MONADAA { get; set; }
        /// <summary>
        /// Μονάδα μέτρησης Β
        /// </summary>
        [SQLite.MaxLength(10)]
        [IgnoreDataMember]
        public string MONADAB { get; set; }
    }
}
