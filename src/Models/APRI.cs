/*
 * Maps a serializable price record onto a sqlite-net table that has no primary key, only SQLite's
 * implicit rowid. It has separate non-unique indexes on the customer code and the item code. Every
 * property is both a stored column and a data contract member, so the numbered blocks are also the
 * serialized fields.
 */
using SQLite;
using System.Runtime.Serialization;

namespace WinPOS.Models
{
    /// <summary>
    /// PriPriceXond, PriEkptosi and PriEkptosi2 become float columns under sqlite-net. Pelates is
    /// declared at 4000 characters, a limit SQLite does not enforce.
    /// </summary>
    [DataContract]
    public class APRI
    {
        //1
        //===============
        [MaxLength(50)]
        [DataMember(Name = "PriAutoNumber")]
        public string PriAutoNumber { get; set; }

        //2
        //===============
        [DataMember(Name = "PriCusCode")]
        [MaxLength(40)]
        [Indexed(Name = "APRI_1", Order = 0, Unique = false)]
        public string PriCusCode { get; set; }

        //3
        //===============
        [MaxLength(20)]
        [DataMember(Name = "PriIteCode")]
        [Indexed(Name = "APRI_2", Order = 0, Unique = false)]
        public string PriIteCode { get; set; }

        //4
        //===============
        [MaxLength(20)]
        [DataMember(Name = "PriSalesman")]
        public string PriSalesman { get; set; }

        //5
        //===============
        [MaxLength(18)]
        [DataMember(Name = "PriPriceXond")]
        public decimal PriPriceXond { get; set; }

        //6
        //===============
        [MaxLength(18)]
        [DataMember(Name = "PriEkptosi")]
        public decimal PriEkptosi { get; set; }

        //7
        //===============
        [MaxLength(0)]
        [DataMember(Name = "DateChange")]
        public string DateChange { get; set; }

        //8
        //===============
        [MaxLength(20)]
        [DataMember(Name = "UnixTime")]
        public string UnixTime { get; set; }

        //9
        //===============
        [DataMember(Name = "IsActive")]
        [MaxLength(6)]
        public string IsActive { get; set; }


        //10
        //===============
        [DataMember(Name = "PriEkptosi2")]
        [MaxLength(18)]
        public decimal PriEkptosi2 { get; set; }


        //11
        //===============
        [MaxLength(4000)]
        [DataMember(Name = "Pelates")]
        public string Pelates { get; set; }



        /// <summary>
        /// Required so that Table&lt;APRI&gt;() and Query&lt;APRI&gt;() can build each returned
        /// row.
        /// </summary>
        public APRI()
        {
        }

 
    }
}
