using System.Runtime.Serialization;

namespace JsonModels
{
    /// <summary>
    /// The log-in reply of getete.php: the web service's address (no scheme, ending in '/') and the
    /// credentials the sync uses.
    /// </summary>
    [DataContract]
    public class InitJson
    {
        [DataMember(Name = "Url")]
        public string Url { get; set; }

        [DataMember(Name = "Login")]
        public string Login { get; set; }

        [DataMember(Name = "Password")]
        public string Password { get; set; }
    }
}
