/*
 * Line record pairing a CUSCODE with an ITECODE, plus two decimal quantities, two decimal discount
 * percentages and a remark. SQLite-net stores it and the data contract serializer exchanges it.
 * CUSCODE and ITECODE each have their own non-unique index.
 */
using System.Runtime.Serialization;
using SQLite;



namespace WinPOS.Models
{
    [DataContract]
    public class ASCU
    {
        #region members
        /// <summary>
        /// No property carries PrimaryKey, so the table declares no key and the database does not
        /// enforce uniqueness of AUTONUMBER.
        /// </summary>
        [MaxLength(20), DataMember(Name = "AUTONUMBER")]
        public int AUTONUMBER { get; set; }

        [MaxLength(20), DataMember(Name = "CUSSALESMAN")]
        public string CUSSALESMAN { get; set; }

        [Indexed(Name = "ASCU_1", Order = 0, Unique = false), MaxLength(40), DataMember(Name = "CUSCODE")]
        public string CUSCODE { get; set; }

        [Indexed(Name = "ASCU_2", Order = 0, Unique = false), MaxLength(20), DataMember(Name = "ITECODE")]
        public string ITECODE { get; set; }

        [MaxLength(18), DataMember(Name = "QUANTITYA")]
        public decimal QUANTITYA { get; set; }

        [MaxLength(18), DataMember(Name = "QUANTITYB")]
        public decimal QUANTITYB { get; set; }

        [MaxLength(18), DataMember(Name = "DISCPCNT")]
        public decimal DISCPCNT { get; set; }

        [MaxLength(18), DataMember(Name = "DISCPCNT2")]
        public decimal DISCPCNT2 { get; set; }

        [MaxLength(255), DataMember(Name = "LINEREMARK")]
        public string LINEREMARK { get; set; }

        [MaxLength(0), DataMember(Name = "DateChange")]
        public string DateChange { get; set; }

        [MaxLength(20), DataMember(Name = "UnixTime")]
        public string UnixTime { get; set; }

        [MaxLength(6), DataMember(Name = "IsActive")]
        public string IsActive { get; set; }
        #endregion
    }
}
