// Stand-in for Unity's UnityEngine.UnityException and UnityEngine.Assertions.Assert (the raiseExceptions flag).
using System;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static bool raiseExceptions;
    }
}
