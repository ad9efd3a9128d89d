// Stand-in for the Android Java runtime that FlurryAgent calls through: each static call on a
// Java class prints its class, method and arguments; a java.util.HashMap filled through
// CallObjectMethod "put" prints its entries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    #pragma warning disable CS8981 // the runtime's own name
    public struct jvalue { public IntPtr l; }

    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;
        private readonly object[] args;
        internal readonly List<string> entries = new List<string>();

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            this.args = args;
        }

        public IntPtr GetRawObject() { return AndroidJNIHelper.Raw(this); }
        public IntPtr GetRawClass() { return AndroidJNIHelper.Raw(className); }
        /// <summary>
        /// Dispose does nothing in this stub, whereas Unity's releases the underlying Java
        /// reference.
        /// </summary>
        public void Dispose() { }

        public override string ToString()
        {
            if (className == "java.util.HashMap") return "{" + string.Join(", ", entries) + "}";
            return className == "java.lang.String" ? (string)args[0] : className;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(className + "." + fieldName); }

        public void CallStatic(string methodName, params object[] args)
        {
            // CallStatic only prints the call here, whereas Unity's invokes the Java static
            // method.
            Engine.Print("java: " + className + "." + methodName + "(" + string.Join(", ", args) + ")");
        }
    }

    // Raw pointers are handles into a table of the objects and method names handed out.
    public static class AndroidJNIHelper
    {
        private static readonly List<object> raw = new List<object>();

        internal static IntPtr Raw(object o)
        {
            raw.Add(o);
            return (IntPtr)raw.Count;
        }

        internal static object FromRaw(IntPtr p) { return raw[(int)p - 1]; }
        public static IntPtr GetMethodID(IntPtr javaClass, string methodName, string signature) { return Raw(methodName); }
        public static jvalue[] CreateJNIArgArray(object[] args) { return args.Select(a => new jvalue { l = Raw(a) }).ToArray(); }
    }

    public static class AndroidJNI
    {
        public static IntPtr CallObjectMethod(IntPtr obj, IntPtr methodID, jvalue[] args)
        {
            var target = (AndroidJavaObject)AndroidJNIHelper.FromRaw(obj);
            if ((string)AndroidJNIHelper.FromRaw(methodID) == "put")
                target.entries.Add(AndroidJNIHelper.FromRaw(args[0].l) + "=" + AndroidJNIHelper.FromRaw(args[1].l));
            // This stub returns IntPtr.Zero for every method and records only put calls; Unity's
            // returns the Java method's result.
            return IntPtr.Zero;
        }
    }
}
