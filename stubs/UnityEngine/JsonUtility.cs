// Stands in for the engine's JsonUtility: public fields to JSON, enums as numbers, through Newtonsoft.Json.
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
