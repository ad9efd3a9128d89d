// Stand-in for the UnityScript array that the game's scripts use
// (NuGet serves no UnityScript package).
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
