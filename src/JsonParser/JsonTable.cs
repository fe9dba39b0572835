using System.Collections;
using Newtonsoft.Json;

namespace JsonParser
{
    /// <summary>
    /// A request table (key to value) that writes itself as a JSON object.
    /// </summary>
    public class JsonTable : Hashtable
    {
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
