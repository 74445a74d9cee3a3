/*
 * Makes a deep copy by binary-serializing an object into memory and deserializing it back.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class ObjectCopier
{
    public static T Clone<T>(T source)
    {
        // This check runs before the null test, so a non-serializable T throws even when source is
        // null.
        if (!typeof(T).IsSerializable)
        {
            throw new ArgumentException("The type must be serializable.", "source");
        }

        if (ReferenceEquals(source, null))
        {
            return default(T);
        }
        using (Stream stream = new MemoryStream())
        {
            System.Runtime.Serialization.IFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, source);
            stream.Seek(0, SeekOrigin.Begin);
            return (T)formatter.Deserialize(stream);
        }
    }
}
