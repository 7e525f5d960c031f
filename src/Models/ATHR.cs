/*
 * Describes a header record stored in a sqlite-net table under the integer key ThrAutonumber and
 * exchanged through a data contract. The properties marked DataMember form the serialized shape.
 * The last four carry IgnoreDataMember, so they stay out of serialization. Because they lack
 * sqlite-net's Ignore attribute, they are still created and saved as table columns. ATLI has an
 * indexed field with the same name and type.
 */
using SQLite;
using System.Runtime.Serialization;

namespace WinPOS.Models
{
    [DataContract]
    public class ATHR
    {
        /// <summary>
        /// An int primary key without AutoIncrement is taken from the object as set. Two new
        /// headers both left at the default 0 collide, and the second insert fails the primary key
        /// constraint. MaxLength has no effect on an integer column.
        /// </summary>
        [MaxLength(20)]
        [DataMember(Name = "ThrAutonumber")]
        [PrimaryKey]
        public int ThrAutonumber { get; set; }


        [MaxLength(30)]
        [DataMember(Name = "ThrOrderNo")]
        public string ThrOrderNo { get; set; }

        /// <summary>
        /// The date and the time are separate strings, so sorting or comparing them follows the
        /// text format the caller writes.
        /// </summary>
        [DataMember(Name = "ThrDate")]
        [MaxLength(20)]
        public string ThrDate { get; set; }

        [DataMember(Name = "ThrPrsCode")]
        [MaxLength(6)]
        public string ThrPrsCode { get; set; }

        [MaxLength(4)]
        [DataMember(Name = "ThrPrsSeira")]
        public string ThrPrsSeira { get; set; }

        [MaxLength(20)]
        [DataMember(Name = "ThrPrsNumber")]
        public int ThrPrsNumber { get; set; }

        [DataMember(Name = "ThrTime")]
        [MaxLength(5)]
        public string ThrTime { get; set; }

        [DataMember(Name = "ThrCusCode")]
        [MaxLength(40)]
        public string ThrCusCode { get; set; }

        [MaxLength(20)]
        [DataMember(Name = "ThrCusTrigCode")]
        public string ThrCusTrigCode { get; set; }

        /// <summary>
        /// The totals are decimals in memory but float columns in SQLite, so after a round trip
        /// they keep about 15 significant digits.
        /// </summary>
        [DataMember(Name = "ThrSynolo")]
        [MaxLength(18)]
        public decimal ThrSynolo { get; set; }

        [DataMember(Name = "ThrEkptosi")]
        [MaxLength(18)]
        public decimal ThrEkptosi { get; set; }

        [DataMember(Name = "ThrKAjia")]
        [MaxLength(18)]
        public decimal ThrKAjia { get; set; }

        [MaxLength(255)]
        [DataMember(Name = "ThrRemark")]
        public string ThrRemark { get; set; }

        [MaxLength(6)]
        [DataMember(Name = "ThrCusMetrPist")]
        public string ThrCusMetrPist { get; set; }

        [MaxLength(20)]
        [DataMember(Name = "ThrDeliveryDate")]
        public string ThrDeliveryDate { get; set; }

        [MaxLength(11)]
        [DataMember(Name = "ThrDromologio")]
        public string ThrDromologio { get; set; }

        [DataMember(Name = "ThrIsGot")]
        [MaxLength(11)]
        public string ThrIsGot { get; set; }

        /// <summary>
        /// At 5000 characters this is the widest declared column of the record, though SQLite does
        /// not enforce the limit.
        /// </summary>
        [DataMember(Name = "ThrRest")]
        [MaxLength(5000)]
        public string ThrRest { get; set; }

        [MaxLength(8)]
        [DataMember(Name = "ThrTPl")]
        public string ThrTPl { get; set; }

        [DataMember(Name = "ThrFpa")]
        [MaxLength(18)]
        public decimal ThrFpa { get; set; }


        //2 =====ΗΜΕΡΟΜΗΝΙΑ ΜΕ ΑΛΛΟ FORMAT ΓΙΑ COMBO ΧΡΗΣΗ=====
        [IgnoreDataMember]
        [MaxLength(25)]
        public string ThrDateCmb { get; set; }

        //4 =====ΠΕΡΙΓΡ. ΠΩΛΗΤΗ=================
        [MaxLength(50)]
        [IgnoreDataMember]
        public string PrsDescription { get; set; }

        //5 =====ΠΕΡΙΓΡΑΦΗ ΧΡΗΣΤΗ =====
        [MaxLength(350)]
        [IgnoreDataMember]
        public string Customer { get; set; }

        //6 =====ΜΙΚΤΗ ΚΙΝΗΣΗ================
        [MaxLength(8)]
        [IgnoreDataMember]
        public decimal ThrMikti { get; set; }


        /// <summary>
        /// sqlite-net's generic queries need this public parameterless constructor to create ATHR
        /// rows.
        /// </summary>
        public ATHR()
        {
        }

      
    }
}
