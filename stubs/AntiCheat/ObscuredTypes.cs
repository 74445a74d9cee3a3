// Stand-in for CodeStage Anti-Cheat's ObscuredInt / ObscuredBool (CodeStage.AntiCheat.ObscuredTypes): the value
// is kept XOR-ed with a random per-value key, converts implicitly to and from int / bool, and is serializable;
// JSON holds the plain value (see README.md).
using System;
using Newtonsoft.Json;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// This stub makes no tampering check: the value is only XOR-ed with its key, unlike
    /// Anti-Cheat's ObscuredInt, which can report a changed value to its ObscuredCheatingDetector.
    /// </summary>
    [Serializable]
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int key;
        private int hidden;

        private ObscuredInt(int value)
        {
            key = Random.Shared.Next(1, int.MaxValue);
            hidden = value ^ key;
        }

        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);

        public static implicit operator int(ObscuredInt value) => value.hidden ^ value.key;

        public bool Equals(ObscuredInt other) => (int)this == (int)other;

        public override bool Equals(object obj) => obj is ObscuredInt other && Equals(other);

        public override int GetHashCode() => ((int)this).GetHashCode();

        public override string ToString() => ((int)this).ToString();
    }

    [Serializable]
    [JsonConverter(typeof(ObscuredJsonConverter))]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private int key;
        private int hidden;

        private ObscuredBool(bool value)
        {
            key = Random.Shared.Next(1, int.MaxValue);
            hidden = (value ? 1 : 0) ^ key;
        }

        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);

        public static implicit operator bool(ObscuredBool value) => (value.hidden ^ value.key) != 0;

        public bool Equals(ObscuredBool other) => (bool)this == (bool)other;

        public override bool Equals(object obj) => obj is ObscuredBool other && Equals(other);

        public override int GetHashCode() => ((bool)this).GetHashCode();

        public override string ToString() => ((bool)this).ToString();
    }

    /// <summary>Writes and reads the plain value, so saved data and data files hold ordinary numbers and booleans.</summary>
    internal sealed class ObscuredJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(ObscuredInt) || objectType == typeof(ObscuredBool);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value is ObscuredInt i)
            {
                writer.WriteValue((int)i);
            }
            else
            {
                writer.WriteValue((bool)(ObscuredBool)value);
            }
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return Activator.CreateInstance(objectType);
            }
            return objectType == typeof(ObscuredInt) ? (ObscuredInt)Convert.ToInt32(reader.Value) : (object)(ObscuredBool)Convert.ToBoolean(reader.Value);
        }
    }
}
