/*
 * Holds one sync log entry per row in a sqlite-net table with no declared primary key. Identical
 * entries can be inserted repeatedly and are told apart only by SQLite's implicit rowid.
 */
using System.Runtime.Serialization;
using SQLite;

namespace WinPOS.Models
{
    [DataContract]
    public class SYNCLOG
    {
        /// <summary>
        /// SyncDate is plain text, so ordering by it matches time order only if the stored format
        /// sorts that way.
        /// </summary>
        [DataMember(Name = "SyncDate")]
        [MaxLength(30)]
        public string SyncDate { get; set; }

        [DataMember(Name = "WebService")]
        [MaxLength(30)]
        public string WebService { get; set; }

        [DataMember(Name = "SyncTable")]
        [MaxLength(20)]
        public string SyncTable { get; set; }

        [DataMember(Name = "SyncDescr")]
        [MaxLength(40)]
        public string SyncDescr { get; set; }

        [DataMember(Name = "SyncMessage")]
        [MaxLength(80)]
        public string SyncMessage { get; set; }

        public SYNCLOG()
        {
        }
    }
}
