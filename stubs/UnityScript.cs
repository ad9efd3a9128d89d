// Stand-in for the UnityScript and Boo runtime parts that the game's scripts call
// (NuGet serves no Boo or UnityScript package).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityScript.Lang
{
    public class Array : IEnumerable
    {
        private readonly List<object> items = new List<object>();
        public int length { get { return items.Count; } }
        public object this[int index] { get { return items[index]; } set { items[index] = value; } }
        public void Add(object item) { items.Add(item); }
        public void Remove(object item) { items.Remove(item); }
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }
}

namespace Boo.Lang.Runtime
{
    public static class RuntimeServices
    {
        // A destroyed engine object equals null.
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (lhs is UnityEngine.Object l) return l.Equals(rhs);
            if (rhs is UnityEngine.Object r) return r.Equals(lhs);
            return Equals(lhs, rhs);
        }

        public static object Coerce(object value, Type toType)
        {
            return value == null || toType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, toType);
        }
    }
}
