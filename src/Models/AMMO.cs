using System.Runtime.Serialization;
using SQLite;


namespace WinPOS.Models
{
    /// <summary>
    /// Class περιέχει διαθέσιμα megethi
    /// </summary>
    [DataContract()]
    public class AMMO
    {
        /// <summary>
        /// Κωδικός μεγέθους 
        /// </summary>
        [SQLite.MaxLength(10)]
        [PrimaryKey]
        [DataMember(Name = "MmoCode")]
        public string MmoCode { get; set; }
        /// <summary>
        /// Παρατηρήσεις
        /// </summary>
        [DataMember(Name = "MmoDescription")]
        [SQLite.MaxLength(100)]
        public string MmoDescription { get; set; }
        /// <summary>
        /// Timestamp
        /// </summary>
        [DataMember(Name = "UnixTime")]
        [SQLite.MaxLength(20)]
        public string UnixTime { get; set; }
        /// <summary>
        /// Controlfile
        /// </summary>
        [SQLite.MaxLength(6)]
        [DataMember(Name = "IsActive")]
        public string IsActive { get; set; }
    }
}
