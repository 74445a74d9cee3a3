/*
 * Chooses a serializer for a save type and format in Init, which has to run before Load or Save.
 * Load returns the data only when it is an instance of the save type. A read error or a different
 * type is logged as a warning and gives null, and a failed Save is logged as well.
 */
using System;
using UnityEngine;

public class SaveMaster
{
    private Type saveType;
    private ISaverLoader saver;

    public void Init(Type type, SaveFormat format)
    {
        saveType = type;
        switch (format)
        {
            case SaveFormat.Binary:
                saver = new BinarySaverLoader();
                break;
            case SaveFormat.XML:
                saver = new XmlSaverLoader();
                break;
            case SaveFormat.JSON:
                saver = new JsonSaverLoader();
                break;
            default:
                // A SaveFormat value not listed here throws, and saver stays unset.
                throw new NotImplementedException("unknown safe format " + format);
        }
    }

    public object Load(string filename)
    {
        string message;
        object data = saver.Read(filename, saveType, out message);

        if (data == null)
        {
            Debug.LogWarning(message);

        }
        else if (saveType.IsAssignableFrom(data.GetType()))
        {
            return data;
        }
        else
        {
            Debug.LogWarning("Loaded ISaveData is not of Save Type: " + saveType);
        }
        return null;
    }

    public void Save(string filename, object data)
    {
        string message;
        bool result = saver.Write(filename, saveType, data, out message);

        if (!result)
        {
            Debug.LogWarning(message);
        }
    }
}
