// Stand-in for Unity's UnityEngine.LayerMask (a bit mask of layers; layer names from ProjectSettings.json).
// In data files a LayerMask is its int value (or { "value": n }).
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    [Serializable]
    [JsonConverter(typeof(LayerMaskConverter))]
    public struct LayerMask
    {
        int _mask;

        public int value { get => _mask; set => _mask = value; }

        public static implicit operator int(LayerMask mask) => mask._mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { _mask = mask };

        public static int NameToLayer(string layerName) => Array.IndexOf(ProjectSettings.Layers, layerName);
    }

    internal class LayerMaskConverter : JsonConverter<LayerMask>
    {
        public override LayerMask ReadJson(JsonReader reader, Type objectType, LayerMask existing, bool hasExisting, JsonSerializer serializer)
        {
            var token = JToken.Load(reader);
            return token.Type == JTokenType.Object ? (int)token["value"] : (int)token;
        }

        public override void WriteJson(JsonWriter writer, LayerMask value, JsonSerializer serializer) => writer.WriteValue(value.value);
    }
}
