/*
 * Reads and writes save files with BinaryFormatter for SaveMaster. Read installs SaveTypeBinder,
 * which lets the formatter resolve only an allowlist of types; Write uses no binder. Read and
 * Write both catch exceptions, put the error text into message, and return null or false. The file
 * is closed in finally whether or not the call succeeded.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

class BinarySaverLoader : ISaverLoader
{
    public object Read(string from, Type type, out string message)
    {
        object result = null;
        message = string.Empty;
        FileStream inputFile = null;
        try
        {
            inputFile = File.Open(from, FileMode.Open);
            var formatter = new BinaryFormatter();
            // Types from the save type's assembly are allowed. With a null type, only the built-in
            // list in IsAllowed passes.
            formatter.Binder = new SaveTypeBinder(type != null ? type.Assembly : null);
            result = formatter.Deserialize(inputFile);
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
        FileStream outputFile = null;
        try
        {
            outputFile = File.Create(to);
            var formatter = new BinaryFormatter();
            formatter.Serialize(outputFile, data);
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

    private class SaveTypeBinder : SerializationBinder
    {
        private readonly Assembly allowedAssembly;

        public SaveTypeBinder(Assembly allowedAssembly)
        {
            this.allowedAssembly = allowedAssembly;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type found = Type.GetType(typeName + ", " + assemblyName);
            // A type that can't be resolved or isn't allowed throws. Deserialize passes that on,
            // and Read returns null with the exception text.
            if (found == null || !IsAllowed(found))
            {
                throw new SerializationException("Type is not allowed in save data: " + typeName);
            }
            return found;
        }

        private bool IsAllowed(Type candidate)
        {
            // An array is judged by its element type. For example, int[][] recurses twice down to
            // int.
            if (candidate.IsArray)
                return IsAllowed(candidate.GetElementType());
            if (allowedAssembly != null && candidate.Assembly == allowedAssembly)
                return true;
            // Primitives, enums and a few core value types such as string, decimal, DateTime and
            // Guid are accepted from any assembly.
            if (candidate.IsPrimitive || candidate.IsEnum || candidate == typeof(string) || candidate == typeof(decimal) || candidate == typeof(DateTime) || candidate == typeof(Guid))
                return true;
            // Core-library System.Collections.Generic types pass if they are non-generic, or if
            // every type argument passes in turn. For example, Dictionary<string, int[]> checks
            // string and then int[].
            if (candidate.Assembly == typeof(object).Assembly && candidate.Namespace == "System.Collections.Generic")
            {
                if (!candidate.IsGenericType)
                    return true;
                foreach (var argument in candidate.GetGenericArguments())
                {
                    if (!IsAllowed(argument))
                        return false;
                }
                return true;
            }
            return false;
        }
    }
}
