// Plain stand-in for Unity's LayerMask: a bit mask of layers (public value) that converts to and
// from int. In JSON it reads as a plain number or as {"value": n}.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    [Serializable]
    [JsonConverter(typeof(LayerMaskJsonConverter))]
    public struct LayerMask
    {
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

        public override string ToString()
        {
            return value.ToString();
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
