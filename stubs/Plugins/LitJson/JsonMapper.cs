// Stand-in for LitJson's JsonMapper: object <-> JSON text, handed to System.Text.Json (public fields and properties by name).
using System.Text.Json;

namespace LitJson
{
    public static class JsonMapper
    {
        private static readonly JsonSerializerOptions m_staOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowReadingFromString,
        };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj == null ? typeof(object) : obj.GetType(), m_staOptions);
        }

        public static T ToObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, m_staOptions);
        }
    }
}
