/*
 * Line record keyed by the integer TliAutoNumber, with a type, check number, two date strings,
 * bank code, city, a decimal amount and a remark. SQLite-net stores it and the data contract
 * serializer exchanges it.
 */
using System.Runtime.Serialization;
using SQLite;

namespace WinPOS.Models
{
    [DataContract]
    public class ATLIX
    {
        #region members
        [PrimaryKey, MaxLength(20), DataMember(Name = "TliAutoNumber")]
        public int TliAutoNumber { get; set; }

        /// <summary>
        /// Has the same name and int type as the ATHRX primary key; the non-unique index ATLIX_2
        /// lets all rows sharing one value be fetched without scanning the table.
        /// </summary>
        [Indexed(Name = "ATLIX_2", Order = 0, Unique = false), MaxLength(20), DataMember(Name = "ThrAutonumber")]
        public int ThrAutonumber { get; set; }

        [MaxLength(30), DataMember(Name = "TliCollectionNo")]
        public string TliCollectionNo { get; set; }

        [MaxLength(11), DataMember(Name = "TliPrsCode")]
        public string TliPrsCode { get; set; }

        [MaxLength(6), DataMember(Name = "TliPrsSeira")]
        public string TliPrsSeira { get; set; }

        [MaxLength(20), DataMember(Name = "TliPrsNumber")]
        public int TliPrsNumber { get; set; }

        [MaxLength(30), DataMember(Name = "TliType")]
        public string TliType { get; set; }

        [MaxLength(30), DataMember(Name = "TliCheckNumber")]
        public string TliCheckNumber { get; set; }

        [MaxLength(20), DataMember(Name = "TliEkdDate")]
        public string TliEkdDate { get; set; }

        [MaxLength(20), DataMember(Name = "TliExpDate")]
        public string TliExpDate { get; set; }

        [MaxLength(6), DataMember(Name = "TliBankCode")]
        public string TliBankCode { get; set; }


        [MaxLength(30), DataMember(Name = "TliCity")]
        public string TliCity { get; set; }

        [MaxLength(18), DataMember(Name = "TliAjia")]
        public decimal TliAjia { get; set; }


        [MaxLength(255), DataMember(Name = "TliRemark")]
        public string TliRemark { get; set; }

		/// <summary>
		/// Local only: IgnoreDataMember leaves this out of serialized data, so it is null after
		/// deserialization until code sets it.
		/// </summary>
		[MaxLength(3), IgnoreDataMember]
		public string TliIsDeleted { get; set; }
        #endregion
    }
}
