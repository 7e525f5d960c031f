/*
 * Stores login details and sync state in a sqlite-net table. Every property carries
 * IgnoreDataMember, so the data contract has no members and serializing an instance yields an
 * empty object.
 */
using System.Runtime.Serialization;
using SQLite;

namespace WinPOS.Models
{
    [DataContract]
    public class USRTMP
    {

        [IgnoreDataMember]
        [MaxLength(30)]
        public string AppLogin { get; set; }

        [IgnoreDataMember]
        [MaxLength(30)]
        public string AppPassword { get; set; }


        /// <summary>
        /// An integer column; MaxLength(1) does not limit its range.
        /// </summary>
        [MaxLength(1)]
        [IgnoreDataMember]
        public int AppIsInSync { get; set; }


        [MaxLength(30)]
        [IgnoreDataMember]
        public string AppLastSyncDate { get; set; }

        public USRTMP()
        {
        }
    }
}
