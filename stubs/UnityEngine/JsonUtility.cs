// Stand-in for UnityEngine.JsonUtility (engine not available here): public fields by name, as Unity's serializer.
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        // Unity writes and reads fields; names match exactly and unknown members are skipped.
        private static readonly JsonSerializerOptions Fields = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), Fields);
        }

        public static T FromJson<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json, Fields);
        }
    }
}
