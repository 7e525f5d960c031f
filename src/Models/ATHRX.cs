/*
 * Header record keyed by the integer ThrAutonumber, holding date and time strings, a customer
 * code, a decimal amount and a remark. SQLite-net stores it and the data contract serializer
 * exchanges it.
 */
using System.Runtime.Serialization;
using SQLite;

namespace WinPOS.Models
{
    [DataContract]
    public class ATHRX
    {
        #region members
        [PrimaryKey, MaxLength(20), DataMember(Name = "ThrAutonumber")]
        public int ThrAutonumber { get; set; }

        [MaxLength(30), DataMember(Name = "ThrCollectionNo")]
        public string ThrCollectionNo { get; set; }

        [MaxLength(20), DataMember(Name = "ThrDate")]
        public string ThrDate { get; set; }

        [MaxLength(6), DataMember(Name = "ThrPrsCode")]
        public string ThrPrsCode { get; set; }

        [MaxLength(4), DataMember(Name = "ThrPrsSeira")]
        public string ThrPrsSeira { get; set; }

        [MaxLength(20), DataMember(Name = "ThrPrsNumber")]
        public int ThrPrsNumber { get; set; }

        [MaxLength(5), DataMember(Name = "ThrTime")]
        public string ThrTime { get; set; }

        [MaxLength(40), DataMember(Name = "ThrCusCode")]
        public string ThrCusCode { get; set; }

        [MaxLength(18), DataMember(Name = "ThrSynolo")]
        public decimal ThrSynolo { get; set; }


        [MaxLength(255), DataMember(Name = "ThrRemark")]
        public string ThrRemark { get; set; }

        [MaxLength(11), DataMember(Name = "ThrIsGot")]
        public string ThrIsGot { get; set; }

        /// <summary>
        /// The last three properties are marked IgnoreDataMember, so they live only in the local
        /// table and are never written or read by the serializer. After deserialization they stay
        /// null until set.
        /// </summary>
        [MaxLength(25), IgnoreDataMember]
        public string ThrDateCmb { get; set; }

		[MaxLength(50), IgnoreDataMember]
		public string PrsDescription { get; set; }

		[MaxLength(350), IgnoreDataMember]
		public string Customer { get; set; }

        #endregion
    }
}
