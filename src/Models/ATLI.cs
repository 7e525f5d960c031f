/*
 * Describes a line record stored by sqlite-net under the integer primary key TliAutoNumber. A
 * non-unique index, ATLI_2, on ThrAutonumber (the same name and type as the ATHR key) lets every
 * line with a given number be fetched through the index. The DataMember properties make up the
 * serialized line. Everything from TliIsDeleted down carries IgnoreDataMember and stays out of
 * serialization, but it is still stored, because sqlite-net maps every public read-write property
 * that is not marked Ignore.
 */
using SQLite;
using System.Runtime.Serialization;

namespace WinPOS.Models
{
    [DataContract]
    public class ATLI
    {   // AITHSIS LINEs

        //1 ======KLEIDIA===============
        [DataMember(Name = "TliAutoNumber")]
        [PrimaryKey, MaxLength(20)]
        public int TliAutoNumber { get; set; }

        /// <summary>
        /// Listing MaxLength and Indexed in one attribute list is the same as separate brackets.
        /// The index allows any number of lines per value.
        /// </summary>
        [DataMember(Name = "ThrAutonumber")]
        [MaxLength(20), Indexed(Name = "ATLI_2", Order = 0, Unique = false)]
        public int ThrAutonumber { get; set; }

        [MaxLength(30)]
        [DataMember(Name = "TliOrderNo")]
        public string TliOrderNo { get; set; }

        [DataMember(Name = "TliPrsCode")]
        [MaxLength(11)]
        public string TliPrsCode { get; set; }

        [DataMember(Name = "TliPrsSeira")]
        [MaxLength(6)]
        public string TliPrsSeira { get; set; }

        [DataMember(Name = "TliPrsNumber")]
        [MaxLength(20)]
        public int TliPrsNumber { get; set; }

        [DataMember(Name = "TliIteCode")]
        [MaxLength(20)]
        public string TliIteCode { get; set; }

        /// <summary>
        /// Quantities, prices, amounts and discounts all round-trip through float columns in
        /// sqlite-net, so values read back keep about 15 significant digits.
        /// </summary>
        [MaxLength(18)]
        [DataMember(Name = "TliPosotitaA")]
        public decimal TliPosotitaA { get; set; }

        [MaxLength(18)]
        [DataMember(Name = "TliPrice")]
        public decimal TliPrice { get; set; }

        [DataMember(Name = "TliAjia")]
        [MaxLength(18)]
        public decimal TliAjia { get; set; }

        [MaxLength(18)]
        [DataMember(Name = "TliEkptosiPerCent")]
        public decimal TliEkptosiPerCent { get; set; }

        [MaxLength(18)]
        [DataMember(Name = "TliEkptosi")]
        public decimal TliEkptosi { get; set; }

        [DataMember(Name = "TliKAjia")]
        [MaxLength(18)]
        public decimal TliKAjia { get; set; }

        [DataMember(Name = "TliPosotitaB")]
        [MaxLength(18)]
        public decimal TliPosotitaB { get; set; }

        [MaxLength(18)]
        [DataMember(Name = "TliFpa")]
        public decimal TliFpa { get; set; }

        [MaxLength(18)]
        [DataMember(Name = "TliEkptosi2")]
        public decimal TliEkptosi2 { get; set; }

        [DataMember(Name = "TliLineRemark")]
        [MaxLength(255)]
        public string TliLineRemark { get; set; }

        [DataMember(Name = "TliPosotitaFreeA")]
        [MaxLength(18)]
        public decimal TliPosotitaFreeA { get; set; }

        [MaxLength(18)]
        [DataMember(Name = "TliPosotitaFreeB")]
        public decimal TliPosotitaFreeB { get; set; }

        /// <summary>
        /// TliIsDeleted is a three-character string rather than a bool, so its meaning rests on the
        /// text callers write. It is saved locally but never serialized.
        /// </summary>
        [MaxLength(3)]
        [IgnoreDataMember]
        public string TliIsDeleted { get; set; }

        /// <summary>
        /// The remaining-quantity and unit fields below exist only in the local table and object,
        /// not in the data contract.
        /// </summary>
        [IgnoreDataMember]
        [MaxLength(18)]
        public decimal TliYpoloipoA { get; set; }

        [MaxLength(18)]
        [IgnoreDataMember]
        public decimal TliYpoloipoB { get; set; }

        [IgnoreDataMember]
        [MaxLength(10)]
        public string TliMonadaA { get; set; }

        [MaxLength(10)]
        [IgnoreDataMember]
        public string TliMonadaB { get; set; }

        [MaxLength(10)]
        [IgnoreDataMember]
        public string TliMonadaFreeA { get; set; }

        [MaxLength(10)]
        [IgnoreDataMember]
        public string TliMonadaFreeB { get; set; }

        //περιγραφη είδους
        [IgnoreDataMember]
        [MaxLength(255)]
        public string IteDescription { get; set; }

        //string κοστους ενημερωσης
        [MaxLength(40)]
        [IgnoreDataMember]
        public string PriceChangeStr { get; set; }

        //string έκπτωσης 
        [IgnoreDataMember]
        [MaxLength(40)]
        public string DiscountChangeStr { get; set; }

        //string έκπτωσης 2
        [MaxLength(40)]
        [IgnoreDataMember]
        public string Discount2ChangeStr { get; set; }

        /// <summary>
        /// MinusKey, PlusKey and the three Visibility strings are written as ordinary text columns
        /// on every insert or update, because only IgnoreDataMember is applied, not sqlite-net's
        /// Ignore.
        /// </summary>
        [MaxLength(40)]
        [IgnoreDataMember]
        public string MinusKey { get; set; }

        [MaxLength(40)]
        [IgnoreDataMember]
        public string PlusKey { get; set; }

        [IgnoreDataMember]
        [MaxLength(10)]
        public string UnitAVisibility { get; set; }

        [MaxLength(10)]
        [IgnoreDataMember]
        public string UnitBVisibility { get; set; }

        [MaxLength(10)]
        [IgnoreDataMember]
        public string HistoryVisibility { get; set; }



        /// <summary>
        /// A public parameterless constructor lets sqlite-net instantiate each line it reads.
        /// </summary>
        public ATLI()
        {
        }

   
    }
}
