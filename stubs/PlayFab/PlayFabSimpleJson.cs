// Stand-in for the PlayFab SDK's PlayFab.Json.PlayFabSimpleJson (its bundled SimpleJson serializer), handing the
// work on to Newtonsoft.Json set up to read and write the way SimpleJson does.
using Newtonsoft.Json;

namespace PlayFab.Json
{
    /// <summary>
    /// Writes every public field and every public readable property (computed ones too, so their getters run),
    /// enums as numbers, dictionaries as objects and nulls as null. Reads onto public fields and public settable
    /// properties, ignores unknown keys, and keeps the constructor's value for missing keys.
    /// </summary>
    public static class PlayFabSimpleJson
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            // SimpleJson builds each value it reads anew: a list or dictionary in the JSON replaces the one the
            // constructor made instead of being added to it.
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static string SerializeObject(object json)
        {
            return JsonConvert.SerializeObject(json, Settings);
        }

        public static T DeserializeObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
