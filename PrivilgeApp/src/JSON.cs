/*
 * Thin wrapper that turns a JSON string into a T through Newtonsoft.Json's JsonConvert.
 */
using Newtonsoft.Json;

namespace Privilge.App
{
    public static class JSON
    {
        public static T ConvertFromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }
    }
}
