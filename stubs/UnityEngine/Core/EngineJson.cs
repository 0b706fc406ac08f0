// Plain stand-in for Unity's asset serialization of JSON data: fills an object's serialized fields
// (public or [SerializeField], as Unity serializes them; no properties) from JSON with
// Newtonsoft.Json. A field that references an asset takes its Resources path as a string.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class EngineJson
    {
        static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            Converters = { new AssetPathConverter() },
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        internal static void Populate(string json, object target, string source)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                return;
            }
            try
            {
                JsonConvert.PopulateObject(json, target, _settings);
            }
            catch (JsonException e)
            {
                Debug.LogError("Can't read " + source + ": " + e.Message);
            }
        }

        sealed class FieldsResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) &&
                                          t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public |
                                                            BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (EngineCloner.IsSerialized(field))
                        {
                            members.Add(field);
                        }
                    }
                }
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = true;
                property.Writable = true;
                return property;
            }
        }

        // An asset reference written as its Resources path.
        sealed class AssetPathConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                return typeof(Object).IsAssignableFrom(objectType);
            }

            /// <summary>
            /// Unity's own asset files refer to assets by fileID and guid; in this stub, a string
            /// is loaded as a Resources path, and any other token is skipped and gives null.
            /// </summary>
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String)
                {
                    return Resources.Load((string)reader.Value, objectType);
                }
                reader.Skip();
                return null;
            }

            public override bool CanWrite
            {
                get { return false; }
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
