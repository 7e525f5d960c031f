/*
 * Record keyed by CitCode with the same fields as ACCU minus CcuPvl. SQLite-net stores it and the
 * data contract serializer exchanges it, and CitDescription gets the non-unique index ACIT_2.
 */
using System.Runtime.Serialization;
using SQLite;

namespace WinPOS.Models
{
    [DataContract]
    public class ACIT
    {
        #region members


        [PrimaryKey, MaxLength(11), DataMember(Name = "CitCode")]
        public string CitCode { get; set; }

        [Indexed(Name = "ACIT_2", Order = 0, Unique = false), MaxLength(60), DataMember(Name = "CitDescription")]
        public string CitDescription { get; set; }

        [MaxLength(0), DataMember(Name = "DateChange")]
        public string DateChange { get; set; }

        [MaxLength(20), DataMember(Name = "UnixTime")]
        public string UnixTime { get; set; }

        [MaxLength(6), DataMember(Name = "IsActive")]
        public string IsActive { get; set; }
        #endregion
    }
}
