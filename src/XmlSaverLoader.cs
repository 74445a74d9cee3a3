/*
 * XML saver built on XmlSerializer for the given type. Read parses through an XmlReader with DTDs
 * prohibited and no resolver, so the document can't load external entities or DTDs. Write
 * overwrites the file. Errors are caught into message with a null or false result, and the stream
 * is closed in finally.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

class XmlSaverLoader : ISaverLoader
{
    public object Read(string from, Type type, out string message)
    {
        object result = null;
        message = string.Empty;
        TextReader inputFile = null;
        try
        {
            inputFile = new StreamReader(from);
            // XmlSerializer needs the save type. A null type throws here and is reported through
            // message like any other error.
            var serializer = new XmlSerializer(type);
            var settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;
            result = serializer.Deserialize(XmlReader.Create(inputFile, settings));
        }
        catch (Exception e)
        {
            message = e.ToString();
        }
        finally
        {
            if (inputFile != null)
                inputFile.Close();
        }
        return result;
    }

    public bool Write(string to, Type type, object data, out string message)
    {
        bool result = false;
        message = string.Empty;
        TextWriter outputFile = null;
        try
        {
            outputFile = new StreamWriter(to, false);
            var serializer = new XmlSerializer(type);
            serializer.Serialize(outputFile, data);
            result = true;
        }
        catch (Exception e)
        {
            message = e.ToString();
        }
        finally
        {
            if (outputFile != null)
                outputFile.Close();
        }
        return result;
    }
}
