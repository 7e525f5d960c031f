/*
 * Bank record that SQLite-net maps to a table keyed by BankCode and that the data contract
 * serializer reads and writes under each DataMember name.
 */
using System.Runtime.Serialization;
using SQLite;

namespace WinPOS.Models
{
    [DataContract]
    public class ABANK
    {
        #region members
        [PrimaryKey, MaxLength(10), DataMember(Name = "BankCode")]
        public string BankCode { get; set; }

        [MaxLength(100), DataMember(Name = "BankDescription")]
        public string BankDescription { get; set; }

        [MaxLength(20), DataMember(Name = "UnixTime")]
        public string UnixTime { get; set; }

        [MaxLength(6), DataMember(Name = "IsActive")]
        public string IsActive { get; set; }
        #endregion
    }
}
