/*
 * Maps a serializable record onto a sqlite-net table keyed by the string TplCode, so each code
 * appears once and inserting an existing code fails.
 */
using SQLite;
using System.Runtime.Serialization;

namespace WinPOS.Models
{
    [DataContract]
    public class ATPL
    {

        [PrimaryKey]
        [MaxLength(10)]
        [DataMember(Name = "TplCode")]
        public string TplCode { get; set; }

        [MaxLength(200)]
        [DataMember(Name = "TplDescription")]
        public string TplDescription { get; set; }

        /// <summary>
        /// A declared length of 0 is not enforced by SQLite.
        /// </summary>
        [MaxLength(0)]
        [DataMember(Name = "DateChange")]
        public string DateChange { get; set; }


        [MaxLength(20)]
        [DataMember(Name = "UnixTime")]
        public string UnixTime { get; set; }

        [MaxLength(6)]
        [DataMember(Name = "IsActive")]
        public string IsActive { get; set; }

        public ATPL()
        {
        }
    }
}
