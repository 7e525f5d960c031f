using System.Runtime.Serialization;


namespace WinPOS.Models
{
    /// <summary>
    /// Class που περιέχει αρχικό απόθεμα ειδών του αρχείου ASTP
    /// </summary>
    [DataContract()]
    public class STPBAL
    {
        /// <summary>
        /// Κωδικός Γείδους
        /// </summary>
        [DataMember(Name = "StpIteCode")]
        public string StpIteCode { get; set; }
        /// <summary>
        /// Αρχικό Υπόλοιπο Α
        /// </summary>
        [DataMember(Name = "StpYpoloipoA")]
        public decimal StpYpoloipoA { get; set; }
        /// <summary>
        /// Αρχικό υπόλοιπο Β
        /// </summary>
        [DataMember(Name = "StpYpoloipoB")]
        public decimal StpYpoloipoB { get; set; }
    }
}
