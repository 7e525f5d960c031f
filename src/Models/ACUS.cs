/*
 * Record keyed by CusCode that SQLite-net stores with five separate single-column, non-unique
 * indexes, and that the data contract serializer exchanges under each DataMember name. Every
 * property except CusDescriptionAfmAddress is part of the contract; that one is stored in the
 * table but left out of serialized data.
 */
using System.Runtime.Serialization;
using SQLite;

namespace WinPOS.Models
{
    [DataContract]
    public class ACUS
    {
        #region members
        [PrimaryKey, MaxLength(40), DataMember(Name = "CusCode")]
        public string CusCode { get; set; }

        [Indexed(Name = "ACUS_2", Order=0, Unique=false), MaxLength(11), DataMember(Name = "CusDromologio")]
        public string CusDromologio { get; set; }

        [MaxLength(50), DataMember(Name = "CusDescription")]
        public string CusDescription { get; set; }


        [MaxLength(50), DataMember(Name = "CusProfesion")]
        public string CusProfesion { get; set; }

        [MaxLength(255), DataMember(Name = "CusAddress")]
        public string CusAddress { get; set; }

        [MaxLength(20), DataMember(Name = "CusDoy")]
        public string CusDoy { get; set; }

        [MaxLength(9), DataMember(Name = "CusAfm")]
        public string CusAfm { get; set; }

        [MaxLength(255), DataMember(Name = "CusTelefon")]
        public string CusTelefon { get; set; }

        [MaxLength(18), DataMember(Name = "CusEkptosiPerCent")]
        public decimal CusEkptosiPerCent { get; set; }

        [MaxLength(6), DataMember(Name = "CusMetrPist")]
        public string CusMetrPist { get; set; }

        [MaxLength(18), DataMember(Name = "CusYpoloipo")]
        public decimal CusYpoloipo { get; set; }

        
        
        /// <summary>
        /// Attribute order inside the brackets does not matter; this column gets both its length
        /// limit and the index ACUS_4.
        /// </summary>
        [MaxLength(10), Indexed(Name = "ACUS_4", Order = 0, Unique = false), DataMember(Name = "CusTimok")]
        public string CusTimok { get; set; }

        [Indexed(Name = "ACUS_3", Order = 0, Unique = false), MaxLength(11), DataMember(Name = "CusCat")]
        public string CusCat { get; set; }

        [MaxLength(255), DataMember(Name = "CusRemarks")]
        public string CusRemarks { get; set; }

        [MaxLength(20), DataMember(Name = "UnixTime")]
        public string UnixTime { get; set; }

        [Indexed(Name = "ACUS_6", Order = 0, Unique = false), MaxLength(6), DataMember(Name = "IsActive")]
        public string IsActive { get; set; }

        /// <summary>
        /// IgnoreDataMember keeps this column out of the contract, so it is null after
        /// deserialization until code sets it. Its MaxLength of 314 equals the sum of the 50, 9 and
        /// 255 limits on CusDescription, CusAfm and CusAddress.
        /// </summary>
        [Indexed(Name = "ACUS_5", Order = 0, Unique = false), MaxLength(314), IgnoreDataMember]
        public string CusDescriptionAfmAddress { get; set; }


         #endregion
    }
}
