/*
 * Two-field record pairing a CusCode with a decimal CusYpoloipo. It carries no SQLite attributes,
 * so only the serializer's member names are set for it.
 */
using SQLite;
using System.Runtime.Serialization;

using System.Runtime.Serialization.Json;

namespace WinPOS.Models
{
    [DataContract]
    public class CUSBAL
    {
        #region members

        [DataMember(Name = "CusCode")]
        
        public string CusCode { get; set; }

        [DataMember(Name = "CusYpoloipo")]
        public decimal CusYpoloipo { get; set; }

        #endregion
    }
}
