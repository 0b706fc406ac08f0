// Plain stand-in for Unity's LayerMask: a bit mask of layers (public value) that converts to and
// from int, with layer names from a small table (Unity's built-in layers; the start may add more).
// In JSON it reads as a plain number or as {"value": n}.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    [Serializable]
    [JsonConverter(typeof(LayerMaskJsonConverter))]
    public struct LayerMask
    {
        static readonly string[] _layerNames = CreateLayerNames();

        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.value = intVal;
            return mask;
        }

        // -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < _layerNames.Length; i++)
            {
                if (_layerNames[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        // Names a user layer (8..31), as the project's tag manager would.
        internal static void EngineSetLayerName(int layer, string layerName)
        {
            _layerNames[layer] = layerName;
        }

        public override string ToString()
        {
            return value.ToString();
        }

        static string[] CreateLayerNames()
        {
            string[] names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }
    }

    // Reads a LayerMask from a number or from {"value": n}; writes {"value": n}.
    internal class LayerMaskJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(LayerMask);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);
            if (token.Type == JTokenType.Object)
            {
                JToken value = token["value"];
                return (LayerMask)(value == null ? 0 : value.Value<int>());
            }
            return (LayerMask)token.Value<int>();
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteStartObject();
            writer.WritePropertyName("value");
            writer.WriteValue(((LayerMask)value).value);
            writer.WriteEndObject();
        }
    }
}
