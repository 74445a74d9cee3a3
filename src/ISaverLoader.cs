using System;

/// <summary>
/// Reads and writes one object of a given type in one file format.
/// </summary>
public interface ISaverLoader
{
    object Read(string from, Type type, out string message);
    bool Write(string to, Type type, object data, out string message);
}
