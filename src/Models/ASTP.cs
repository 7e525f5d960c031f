using System.Runtime.Serialization;
using SQLite;



namespace WinPOS.Models
{
    /// <summary>
    /// Class που περιέχει τα Αρχέια ειδών
    /// </summary>
    [DataContract()]
    public class ASTP
    {
        /// <summary>
        /// Κωδικός Ειδους
        /// </summary> 
        [PrimaryKey]
        [DataMember(Name = "StpIteCode")]
        [SQLite.MaxLength(20)]
        public string StpIteCode { get; set; }
        /// <summary>
        /// Κωδικός Sales Man
        /// </summary>
        [DataMember(Name = "StpSalesman")]
        [SQLite.MaxLength(20)] 
        public string StpSalesman { get; set; }

        /// <summary>
        /// Ονοματολογία είδους
        /// </summary>
        [Indexed(Name = "ASTP_3", Unique = false, Order = 0)]
        [DataMember(Name = "StpIteDescription")]
        [SQLite.MaxLength(255)]
        public string StpIteDescription { get; set; }

        /// <summary>
        /// ΦΠΑ 
        /// </summary>
        [DataMember(Name = "StpVatPerCent")]
        [SQLite.MaxLength(18)]
        public decimal StpVatPerCent { get; set; }

        /// <summary>
        /// Τιμή Μονάδας
        /// </summary>
        [DataMember(Name = "StpPriceXond")]
        [SQLite.MaxLength(18)]
        public decimal StpPriceXond { get; set; }

        /// <summary>
        /// Τιμή Λιανικής
        /// </summary>
        [DataMember(Name = "StpPriceLian")]
        [SQLite.MaxLength(18)]
        public decimal StpPriceLian { get; set; }

        /// <summary>
        /// Ποσοστό έκπτωσης %
        /// </summary>
        [DataMember(Name = "StpEkptvsiPerCent")]
        [SQLite.MaxLength(18)]
        public decimal StpEkptvsiPerCent { get; set; }

        /// <summary>
        /// Μονάδα Μέτρησης
        /// </summary>
        [DataMember(Name = "StpMonadaA")]
        [SQLite.MaxLength(10)]
        public string StpMonadaA { get; set; }

        /// <summary>
        /// Μονάδα Μέτρησης
        /// </summary> 
        [DataMember(Name = "StpMonadaB")]
        [SQLite.MaxLength(10)]
        public string StpMonadaB { get; set; }

        /// <summary>
        /// Υπόλοιπο Μονάδας Α
        /// </summary>
        [DataMember(Name = "StpYpoloipoA")]
        [SQLite.MaxLength(18)]
        public decimal StpYpoloipoA { get; set; }

        /// <summary>
        /// Υπόλοιπο Μονάδος Β
        /// </summary>
        [DataMember(Name = "StpYpoloipoB")]
        [SQLite.MaxLength(18)]
        public decimal StpYpoloipoB { get; set; }

        /// <summary>
        /// Ποσότητα  0- συντελεστής Μ.Μ
        /// </summary>
        [DataMember(Name = "StpSyntAB")]
        [SQLite.MaxLength(18)]
        public decimal StpSyntAB { get; set; }

        /// <summary>
        /// Προσφορά: ποσότητα Α που πληρώνεται
        /// </summary>
        [DataMember(Name = "StpPolAPlirPosotita")]
        [SQLite.MaxLength(18)]
        public decimal StpPolAPlirPosotita { get; set; }

        /// <summary>
        /// Προσφορά: ποσότητα Α που δίνεται δωρεάν
        /// </summary>
        [DataMember(Name = "StpPolAFreePosotita")]
        [SQLite.MaxLength(18)]
        public decimal StpPolAFreePosotita { get; set; }

        /// <summary>
        /// Barcode είδους
        /// </summary>
        [DataMember(Name = "StpCodeBarcode")]
        [SQLite.MaxLength(255)]
        public string StpCodeBarcode { get; set; }

        /// <summary>
        /// Κωδικός αναζήτησης είδους
        /// </summary>
        [DataMember(Name = "CocTrId")]
        [SQLite.MaxLength(40)]
        public string CocTrId { get; set; }

        /// <summary>
        /// Εναλλακτικές ονομασίες είδους για την αναζήτηση
        /// </summary>
        [DataMember(Name = "AuxilliaryNames")]
        [SQLite.MaxLength(255)]
        public string AuxilliaryNames { get; set; }

        /// <summary>
        /// Ημερομηνία ενημέρωσης
        /// </summary>
        [DataMember(Name = "DateChange")]
        [SQLite.MaxLength(0)]
        public string DateChange { get; set; }
        /// <summary>
        /// Ιεραρχικός κωδικός is
        /// </summary>  
        [DataMember(Name = "StpIteCat")]
        [Indexed(Name = "ASTP_2", Unique = false, Order = 0)]
        [SQLite.MaxLength(11)]
        public string StpIteCat { get; set; }

        /// <summary>
        /// Μικτό βάρος
        /// </summary>
        [DataMember(Name = "StpMiktoBaros")]
        [SQLite.MaxLength(10)]
        public decimal StpMiktoBaros { get; set; }

        /// <summary>
        /// Κωδικός αναφοράς 
        /// </summary>
        [DataMember(Name = "StpCodeReference")]
        [SQLite.MaxLength(20)] 
        public string StpCodeReference { get; set; }

        /// <summary>
        /// Παρατηρήσεις για το είδος
        /// </summary>
        
        [DataMember(Name = "StpRemarks")]
        [SQLite.MaxLength(255)]
        public string StpRemarks { get; set; }
        /// <summary>
        /// Timestamp
        /// </summary>
        [DataMember(Name = "UnixTime")]
        [SQLite.MaxLength(20)]
        public string UnixTime { get; set; }
        /// <summary>
        /// Controlfile
        /// </summary>
        [Indexed(Name = "ASTP_5", Unique = false, Order = 0)]
        [DataMember(Name = "IsActive")]
        [SQLite.MaxLength(6)]
        public string IsActive { get; set; }
        /// <summary>
        /// 1 Μέγεθος
        /// </summary>
        [DataMember(Name = "StpMMO1")]
        [SQLite.MaxLength(10)]
        public string StpMMO1 { get; set; }
        /// <summary>
        /// 2 Χρώμα
        /// </summary>
        [DataMember(Name = "StpMMO2")]
        [SQLite.MaxLength(10)]
        public string StpMMO2 { get; set; }
        /// <summary>
        /// Ενάλλακτικος Κωδικός
        /// </summary>
        [DataMember(Name = "StpEnal")]
        [SQLite.MaxLength(60)]
        public string StpEnal { get; set; }

        /// <summary>
        /// Περιγραφή Ειδους
        /// </summary>
        [Indexed(Name = "ASTP_4", Unique = false, Order = 0)]
        [SQLite.MaxLength(275)]
        [IgnoreDataMember]
        public string IteCodeDescription { get; set; }

        /// <summary>
        /// Τιμή Μονάδος 
        /// </summary>
        [SQLite.MaxLength(18)]
        [IgnoreDataMember]
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// Ποσοστό έκπτωσης Α %
        /// </summary>
        [SQLite.MaxLength(18)]
        [IgnoreDataMember]
        public decimal DiscountA { get; set; }

        /// <summary>
        /// Ποσοστό έκπτωσης Β %
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(18)]
        public decimal DiscountB { get; set; }

        /// <summary>
        /// Κομμάτια Α
        /// </summary>
        [SQLite.MaxLength(18)]
        [IgnoreDataMember]
        public decimal UnitsA { get; set; }

        /// <summary>
        /// Κομμάτια Β
        /// </summary>
        [SQLite.MaxLength(18)]
        [IgnoreDataMember]
        public decimal UnitsB { get; set; }

        /// <summary>
        /// Ολική αξία
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(18)]
        public decimal TotalPrice { get; set; }

        /// <summary>
        /// Τελική Αξία
        /// </summary>
        [SQLite.MaxLength(18)]
        [IgnoreDataMember]
        public decimal FinalPrice { get; set; }

        /// <summary>
        /// Αυτόματος αριθμός WINPOS_TEMP_ITELINES
        /// </summary>
        [SQLite.MaxLength(20)]
        [IgnoreDataMember]
        public int TliAutoNumber { get; set; }

        /// <summary>
        ///  Αιτιολογάς εγγραφής
        /// </summary>
        [SQLite.MaxLength(255)]
        [IgnoreDataMember]
        public string LineRemark { get; set; }

        /// <summary>
        /// Ποσότητα δώρου Α
        /// </summary>
        [SQLite.MaxLength(18)]
        [IgnoreDataMember]
        public decimal QtyFreeA { get; set; }

        /// <summary>
        /// Ποσότητα δώρου Β
        /// </summary>
        [SQLite.MaxLength(18)]
        [IgnoreDataMember]
        public decimal QtyFreeB { get; set; }

        /// <summary>
        /// Μονάδα
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(10)]
        public string StpMonadaFreeA { get; set; }

        /// <summary>
        /// Μονάδα
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(10)]
        public string StpMonadaFreeB { get; set; }

        /// <summary>
        /// Αλλαγή τιμής σε πελάτη
        /// </summary>
        [SQLite.MaxLength(1)]
        [IgnoreDataMember]
        public bool PriceChange { get; set; }

        /// <summary>
        /// Αλλαγή έκπτωσης σε πελάτη
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(1)]
        public bool DiscountChange { get; set; }

        /// <summary>
        /// Αλλαγή έκπτωσης 2 σε πελάτη
        /// </summary>
        [SQLite.MaxLength(1)]
        [IgnoreDataMember]
        public bool Discount2Change { get; set; }

        /// <summary>
        /// Μηδείνουμε περιεχόμενο στον έλεγχο
        /// </summary>
        [SQLite.MaxLength(18)]
        [IgnoreDataMember]
        public decimal Zero { get; set; }

        /// <summary>
        /// Key header είδους -
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(40)]
        public string MinusKey { get; set; }

        /// <summary>
        /// Key header είδους +
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(40)]
        public string PlusKey { get; set; }

        /// <summary>
        /// Εμφάνιση Μονάδας Α
        /// </summary>
        [SQLite.MaxLength(10)]
        [IgnoreDataMember]
        public string UnitAVisibility { get; set; }

        /// <summary>
        /// Εμφάνιση Μονάδας Β
        /// </summary>
        [SQLite.MaxLength(10)]
        [IgnoreDataMember]
        public string UnitBVisibility { get; set; }

        /// <summary>
        /// Εμφανιση ιστορικού
        /// </summary>
        [IgnoreDataMember]
        [SQLite.MaxLength(10)]
        public string HistoryVisibility { get; set; }

        /// <summary>
        /// Isselected
        /// </summary>
        [SQLite.MaxLength(5)]
        [IgnoreDataMember]
        public string Selected { get; set; }
    }
}
