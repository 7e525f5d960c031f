using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace WinPOS.DataAccessLayer
{
    public class JsonDeserialization
    {
        /// <summary>
        /// Reads JSON through the models' data contracts (DataMember names).
        /// </summary>
        public T DeserializeJSon<T>(string jsonString)
        {
            using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(jsonString)))
            {
                return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(stream);
            }
        }
    }
}
