/*
 * Maps a serializable record onto a sqlite-net table whose string primary key PrsCode makes each
 * code unique. Each code carries a description, a salesman, a series and an integer number. All
 * properties are data contract members, so the stored and serialized forms share names.
 */
using SQLite;
using System.Runtime.Serialization;

namespace WinPOS.Models
{
    [DataContract]
    public class APRS
    {
        [DataMember(Name = "PrsCode")]
        [MaxLength(6)]
        [PrimaryKey]
        public string PrsCode { get; set; }


        [DataMember(Name = "PrsDescription")]
        [MaxLength(50)]
        public string PrsDescription { get; set; }

        [MaxLength(20)]
        [DataMember(Name = "PrsSalesman")]
        public string PrsSalesman { get; set; }

        [MaxLength(6)]
        [DataMember(Name = "PrsSeira")]
        public string PrsSeira { get; set; }

        /// <summary>
        /// PrsNumber is an integer column, and sqlite-net does not apply MaxLength to it.
        /// </summary>
        [DataMember(Name = "PrsNumber")]
        [MaxLength(20)]
        public int PrsNumber { get; set; }

        [MaxLength(0)]
        [DataMember(Name = "DateChange")]
        public string DateChange { get; set; }

        [MaxLength(6)]
        [DataMember(Name = "IsEisp")]
        public string IsEisp { get; set; }

        [DataMember(Name = "UnixTime")]
        [MaxLength(20)]
        public string UnixTime { get; set; }

        [MaxLength(6)]
        [DataMember(Name = "IsActive")]
        public string IsActive { get; set; }


        public APRS()
        {
        }
    }
}
