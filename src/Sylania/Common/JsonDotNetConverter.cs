using Newtonsoft.Json;

namespace Sylania.Common
{
    /// <summary>
    /// JSON text to and from objects with Json.NET: public fields and properties, dictionaries
    /// (enum keys by name) and classes such as Pair that take their values in the constructor.
    /// </summary>
    public static class JsonDotNetConverter
    {
        /// <summary>
        /// Collections are replaced, not added to, so lists a class fills when made are not doubled.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static T To<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        public static string From(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }
    }
}
