// Stand-in for fastJSON (NorvaDex.Json.JSON): writes the object's type with it and reads it back, through Newtonsoft.Json.
using Newtonsoft.Json;

namespace NorvaDex.Json
{
    public class JSON
    {
        public static readonly JSON Instance = new JSON();

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.Objects };

        public string ToJSON(object obj)
        {
            return JsonConvert.SerializeObject(obj, settings);
        }

        public object ToObject(string json)
        {
            return JsonConvert.DeserializeObject(json, settings);
        }
    }
}
