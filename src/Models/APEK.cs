/*
 * Maps a serializable record onto a sqlite-net table of price, discount and From/To values per
 * customer code and item code. No primary key is declared, so the same pair of codes may be stored
 * many times and rows are told apart only by SQLite's implicit rowid. CusCode and IteCode each get
 * their own non-unique index, created with the table, so lookups by either code use an index.
 */
using SQLite;
using System.Runtime.Serialization;

namespace WinPOS.Models
{
    [DataContract]
    public class APEK
    {

        [MaxLength(50)]
        [DataMember(Name = "PriAutoNumber")]
        public string PriAutoNumber { get; set; }

        [MaxLength(20)]
        [DataMember(Name = "PriSalesman")]
        public string PriSalesman { get; set; }

        /// <summary>
        /// Order = 0 makes this the only column of index APEK_1, and Unique = false allows
        /// duplicate codes.
        /// </summary>
        [MaxLength(40)]
        [DataMember(Name = "CusCode")]
        [Indexed(Name = "APEK_1", Order = 0, Unique = false)]
        public string CusCode { get; set; }

        [MaxLength(20)]
        [DataMember(Name = "IteCode")]
        [Indexed(Name = "APEK_2", Order = 0, Unique = false)]
        public string IteCode { get; set; }

        /// <summary>
        /// sqlite-net stores decimal properties in float columns, so VFrom, Vto, Price and both
        /// discounts come back through a double, with about 15 significant digits.
        /// </summary>
        [MaxLength(18)]
        [DataMember(Name = "VFrom")]
        public decimal VFrom { get; set; }

        [DataMember(Name = "Vto")]
        [MaxLength(18)]
        public decimal Vto { get; set; }

        [MaxLength(18)]
        [DataMember(Name = "Price")]
        public decimal Price { get; set; }

        [MaxLength(18)]
        [DataMember(Name = "Discount")]
        public decimal Discount { get; set; }

        [MaxLength(18)]
        [DataMember(Name = "Discount2")]
        public decimal Discount2 { get; set; }

        [MaxLength(0)]
        [DataMember(Name = "DateChange")]
        public string DateChange { get; set; }

        [DataMember(Name = "UnixTime")]
        [MaxLength(20)]
        public string UnixTime { get; set; }

        [DataMember(Name = "IsActive")]
        [MaxLength(6)]
        public string IsActive { get; set; }


        [DataMember(Name = "CutNumber")]
        [MaxLength(18)]
        public string CutNumber { get; set; }

        public APEK()
        {
        }
    }
}
