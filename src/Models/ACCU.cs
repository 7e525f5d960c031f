/*
 * Record keyed by CcuCode that SQLite-net stores as a table and that the data contract serializer
 * exchanges under each DataMember name. CcuDescription has a non-unique index.
 */
using System.Runtime.Serialization;
using SQLite;

namespace WinPOS.Models
{
    [DataContract]
    public class ACCU
    {
        #region members


        [SQLite.MaxLength(20)]
        [System.Runtime.Serialization.DataMember(Name = "CcuPvl")]
        public string CcuPvl { get; set; }


        [PrimaryKey, MaxLength(11), DataMember(Name = "CcuCode")]
        public string CcuCode { get; set; }

        /// <summary>
        /// Each index name here covers one column; giving another column the same Name with a
        /// higher Order would turn ACCU_2 into a composite index.
        /// </summary>
        [Indexed(Name = "ACCU_2", Order = 0, Unique = false), MaxLength(60), DataMember(Name = "CcuDescription")]
        public string CcuDescription { get; set; }

        [MaxLength(0), DataMember(Name = "DateChange")]
        public string DateChange { get; set; }

        [MaxLength(20), DataMember(Name = "UnixTime")]
        public string UnixTime { get; set; }

        [MaxLength(6), DataMember(Name = "IsActive")]
        public string IsActive { get; set; }
        #endregion
    }
}
