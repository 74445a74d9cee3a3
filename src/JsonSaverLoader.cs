/*
 * JSON saver built on Unity's JsonUtility. Read parses the whole file into the requested type, and
 * Write overwrites the file with pretty-printed JSON. Failures are caught, their text goes into
 * message, and the result is null or false.
 */
using System;
using System.IO;
using UnityEngine;

class JsonSaverLoader : ISaverLoader
{
    public object Read(string from, Type type, out string message)
    {
        object result = null;
        message = string.Empty;
        try
        {
            result = JsonUtility.FromJson(File.ReadAllText(from), type);
        }
        catch (Exception e)
        {
            message = e.ToString();
        }
        return result;
    }

    public bool Write(string to, Type type, object data, out string message)
    {
        bool result = false;
        message = string.Empty;
        try
        {
            File.WriteAllText(to, JsonUtility.ToJson(data, true));
            result = true;
        }
        catch (Exception e)
        {
            message = e.ToString();
        }
        return result;
    }
}
