// Stand-in for LitJson's JsonMapper: plain JSON through Newtonsoft.Json; ToObject gives a JSON tree (as LitJson's JsonData).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LitJson
{
    public static class JsonMapper
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static JToken ToObject(string json)
        {
            return JToken.Parse(json);
        }
    }
}
