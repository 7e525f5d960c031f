/*
 * Declares a record that is both a sqlite-net table row and a data contract, with each DataMember
 * name fixing the key used when it is serialized. ParAutoNumber is the primary key, so inserting a
 * second row with an existing value fails on the primary key constraint. The lower block holds the
 * company details as text columns next to the other string settings.
 */
using SQLite;
using System.Runtime.Serialization;

namespace WinPOS.Models
{
    [DataContract]
    public class APAR
    {

        /// <summary>
        /// Because this is the primary key, each value appears once in the table. The declared
        /// 20-character limit only shapes the column's type text; SQLite does not enforce it.
        /// </summary>
        [DataMember(Name = "ParAutoNumber")]
        [MaxLength(20)]
        [PrimaryKey]
        public string ParAutoNumber { get; set; }

        [MaxLength(11)]
        [DataMember(Name = "ParChangeDiscountYes")]
        public string ParChangeDiscountYes { get; set; }

        [MaxLength(11)]
        [DataMember(Name = "ParChangePriceYes")]
        public string ParChangePriceYes { get; set; }

        [DataMember(Name = "DiscountItems")]
        [MaxLength(11)]
        public string DiscountItems { get; set; }

        [MaxLength(11)]
        [DataMember(Name = "DiscountCustomers")]
        public string DiscountCustomers { get; set; }

        [MaxLength(11)]
        [DataMember(Name = "DiscountCustItems")]
        public string DiscountCustItems { get; set; }

        /// <summary>
        /// MaxLength(0) is written out as a zero-length varchar, but SQLite ignores declared
        /// lengths, so the column still stores text of any length.
        /// </summary>
        [DataMember(Name = "DateChange")]
        [MaxLength(0)]
        public string DateChange { get; set; }

        [DataMember(Name = "UnixTime")]
        [MaxLength(20)]
        public string UnixTime { get; set; }

        /// <summary>
        /// sqlite-net uses MaxLength only for string columns, so this is a plain integer column of
        /// the same name and type as the ATHR key.
        /// </summary>
        [MaxLength(20)]
        [DataMember(Name = "ThrAutonumber")]
        public int ThrAutonumber { get; set; }

        [DataMember(Name = "IsActive")]
        [MaxLength(6)]
        public string IsActive { get; set; }

        [DataMember(Name = "ParChangeDiscount2Yes")]
        [MaxLength(5)]
        public string ParChangeDiscount2Yes { get; set; }


        [DataMember(Name = "MmoAB")]
        [MaxLength(11)]
        public string MmoAB { get; set; }


        //ΣΤΟΙΧΕΙΑ ΕΤΑΙΡΕΙΑΣ
        //=========================
        [DataMember(Name = "CmpName")]
        [MaxLength(60)]
        public string CmpName { get; set; } 

        [DataMember(Name = "CmpProffesion")]
        [MaxLength(60)]
        public string CmpProffesion { get; set; } 

        [MaxLength(60)]
        [DataMember(Name = "CmpAdr")]
        public string CmpAdr { get; set; } 

        [DataMember(Name = "CmpAfm")]
        [MaxLength(20)]
        public string CmpAfm { get; set; } 

        [DataMember(Name = "CmpTelefon")]
        [MaxLength(20)]
        public string CmpTelefon { get; set; } 

        [MaxLength(20)]
        [DataMember(Name = "CmpFax")]
        public string CmpFax { get; set; }

        /// <summary>
        /// sqlite-net's generic queries need a public parameterless constructor to create each row
        /// object before filling it.
        /// </summary>
        public APAR()
        {
        }
}
}
