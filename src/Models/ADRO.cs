using System.Runtime.Serialization;
using SQLite;


namespace WinPOS.Models
{
    /// <summary>
    /// Class που περιέχει τις πινακίδες αυτοκινήτων που είναι
    /// αποθηκευμένες.
    /// </summary>
    [DataContract()]
    public class ADRO
    {
        /// <summary>
        /// Κωδικός Πινακίδος
        /// </summary>
        [SQLite.MaxLength(11)]
        [DataMember(Name = "DroCode")]
        [PrimaryKey]
        public string DroCode { get; set; }
        /// <summary>
        /// Περιγραφή Πινακίδος
        /// </summary>
        [DataMember(Name = "DroDescription")]
        [SQLite.Indexed(Name = "ADRO_2", Unique = false, Order = 0)]
        [SQLite.MaxLength(60)]
        public string DroDescription { get; set; }
        /// <summary>
        /// Τελευταία ημερομηνία ενημέρωσης
        /// </summary>
        [DataMember(Name = "DateChange")]
        [SQLite.MaxLength(0)]
        public string DateChange { get; set; }
        /// <summary>
        /// timestamp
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
        /// Sent to and read from the server under the name "DroPvl", unlike the [IgnoreDataMember]
        /// fields in the other records. Renaming the property keeps that wire name but changes the
        /// local SQLite column, so rows already stored would no longer map to it. SQLite-net
        /// applies the 20-character MaxLength only when it creates the column.
        /// </summary>
        [DataMember(Name = "DroPvl")]
        [SQLite.MaxLength(20)]
        public string DroPvl { get; set; }
    }
}
