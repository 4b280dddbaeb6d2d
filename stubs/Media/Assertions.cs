// Stand-in for Unity's UnityEngine.Assertions: a failed assertion throws AssertionException.
using System;
using System.Collections.Generic;

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage != null ? message + "\n" + userMessage : message) { }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null) { if (!condition) throw new AssertionException("Value was False", message); }

        public static void IsNotNull(object value, string message = null)
        {
            bool isNull = value == null || (value is Object o && o == null);
            if (isNull) throw new AssertionException("Value was Null", message);
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
                throw new AssertionException("Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }
    }
}
