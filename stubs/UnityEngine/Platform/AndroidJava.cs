// Stand-in for Unity's UnityEngine.AndroidJavaObject / AndroidJavaClass (no Java device here: calls do nothing
// and return default values; a returned AndroidJavaObject is a stand-in object, never null).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }

        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) => Default<T>(methodName);
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) => Default<T>(methodName);
        public T GetStatic<T>(string fieldName) => Default<T>(fieldName);
        public void Dispose() { }

        static T Default<T>(string name) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
