/*
 * Maps a settings table for sqlite-net keyed by the integer SetCode, where each row carries a
 * description and three groups of values, each with an a, b and c part. Every column is also a
 * data contract member, so rows serialize under the same names.
 */
using SQLite;
using System.Runtime.Serialization;

namespace WinPOS.Models
{
    [DataContract]
    public class WPSET
    {
        /// <summary>
        /// An int primary key without AutoIncrement, so the caller chooses each code and inserting
        /// one already present fails. The length attribute does not apply to integers.
        /// </summary>
        [MaxLength(10)]
        [DataMember(Name = "SetCode")]
        [PrimaryKey]
        public int SetCode { get; set; }

        [MaxLength(255)]
        [DataMember(Name = "SetDescription")]
        public string SetDescription { get; set; }

        [MaxLength(10)]
        [DataMember(Name = "SetValue1a")]
        public string SetValue1a { get; set; }

        /// <summary>
        /// The b values are declared at 60 characters against 10 for a and c. SQLite stores longer
        /// text anyway, because declared lengths are not enforced.
        /// </summary>
        [MaxLength(60)]
        [DataMember(Name = "SetValue1b")]
        public string SetValue1b { get; set; }

        [MaxLength(10)]
        [DataMember(Name = "SetValue1c")]
        public string SetValue1c { get; set; }

        [MaxLength(10)]
        [DataMember(Name = "SetValue2a")]
        public string SetValue2a { get; set; }

        [MaxLength(60)]
        [DataMember(Name = "SetValue2b")]
        public string SetValue2b { get; set; }

        [MaxLength(10)]
        [DataMember(Name = "SetValue2c")]
        public string SetValue2c { get; set; }

        [MaxLength(10)]
        [DataMember(Name = "SetValue3a")]
        public string SetValue3a { get; set; }

        [MaxLength(60)]
        [DataMember(Name = "SetValue3b")]
        public string SetValue3b { get; set; }

        [MaxLength(10)]
        [DataMember(Name = "SetValue3c")]
        public string SetValue3c { get; set; }

        /// <summary>
        /// sqlite-net's generic queries need this public parameterless constructor to create each
        /// settings row.
        /// </summary>
        public WPSET()
        {
        }
    }
}
