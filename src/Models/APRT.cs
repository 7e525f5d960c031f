/*
 * Maps a serializable price record onto a sqlite-net table with no primary key and two non-unique
 * indexes: APRT_1 on PrtTimokCode and APRT_2 on PrtIteCode. Many rows may share either code, and
 * lookups by each code are indexed.
 */
using SQLite;
using System.Runtime.Serialization;
using WinPOS.Models;

namespace WinPOS.Models
{
    [DataContract]
    public class APRT
    {

        [MaxLength(100)]
        [DataMember(Name = "PrtAutoNumber")]
        public string PrtAutoNumber { get; set; }

        [MaxLength(11)]
        [DataMember(Name = "PrtTimokCode")]
        [Indexed(Name = "APRT_1", Order = 0, Unique = false)]
        public string PrtTimokCode { get; set; }

        [MaxLength(20)]
        [DataMember(Name = "PrtIteCode")]
        [Indexed(Name = "APRT_2", Order = 0, Unique = false)]
        public string PrtIteCode { get; set; }

        /// <summary>
        /// Held as a float column by sqlite-net, so the decimal round-trips through a double.
        /// </summary>
        [MaxLength(18)]
        [DataMember(Name = "PrtPriceXond")]
        public decimal PrtPriceXond { get; set; }

        [MaxLength(0)]
        [DataMember(Name = "DateChange")]
        public string DateChange { get; set; }

        [MaxLength(20)]
        [DataMember(Name = "UnixTime")]
        public string UnixTime { get; set; }

        [MaxLength(6)]
        [DataMember(Name = "IsActive")]
        public string IsActive { get; set; }

        [MaxLength(20)]
        [DataMember(Name = "PrtSalesman")]
        public string PrtSalesman { get; set; }

        public APRT()
        {
        }
    }
}
