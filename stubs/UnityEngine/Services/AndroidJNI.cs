// Stand-in for Unity's Android JNI bridge: Java objects only record the calls made on them; a void Call (an action such as startActivity) prints one line with everything it was given.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string description;
        private readonly List<string> calls = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            description = ShortName(className) + (args != null && args.Length > 0 ? "(" + Describe(args) + ")" : "");
        }

        private AndroidJavaObject(string description, bool raw)
        {
            this.description = description;
        }

        internal string Description
        {
            get { return calls.Count == 0 ? description : description + "{" + string.Join(", ", calls) + "}"; }
        }

        public void Call(string methodName, params object[] args)
        {
            Engine.Print("android: " + Description + "." + methodName + "(" + Describe(args) + ")");
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            string call = methodName + "(" + Describe(args) + ")";
            calls.Add(call);
            return Result<ReturnType>(description + "." + call);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(description + "." + methodName + "(" + Describe(args) + ")");
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            // A string request returns the field's name, not a value read from Java as in Unity on
            // Android.
            if (typeof(FieldType) == typeof(string))
            {
                return (FieldType)(object)fieldName;
            }
            return Result<FieldType>(description + "." + fieldName);
        }

        /// <summary>
        /// Anything other than an AndroidJavaObject comes back as the type's default (null, 0 or
        /// false); Unity on Android returns what the Java call gave.
        /// </summary>
        private static T Result<T>(string what)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(what, true);
            }
            return default(T);
        }

        private static string ShortName(string className)
        {
            int dot = className.LastIndexOf('.');
            return dot < 0 ? className : className.Substring(dot + 1);
        }

        private static string Describe(object[] args)
        {
            if (args == null)
            {
                return "";
            }
            return string.Join(", ", args.Select(a =>
                a is string ? "\"" + a + "\"" :
                a is AndroidJavaObject ? ((AndroidJavaObject)a).Description :
                a == null ? "null" : Convert.ToString(a, System.Globalization.CultureInfo.InvariantCulture)));
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    /// <summary>
    /// Always gives zero; no class or field is looked up, unlike Unity on Android, where these
    /// calls reach the Java runtime.
    /// </summary>
    public static class AndroidJNI
    {
        public static IntPtr FindClass(string name)
        {
            return IntPtr.Zero;
        }

        public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig)
        {
            return IntPtr.Zero;
        }

        public static int GetStaticIntField(IntPtr clazz, IntPtr fieldID)
        {
            return 0;
        }
    }
}
