// Stand-in for the UnityScript runtime that Unity ships with its engine, which no registry serves:
// the list that the scripts converted from UnityScript use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityScript.Lang
{
    /// <summary>UnityScript's growable list of any values.</summary>
    public class Array : IEnumerable
    {
        readonly List<object> items;

        public Array(params object[] items) => this.items = new List<object>(items);

        public int length => items.Count;
        public object this[int index] { get => items[index]; set => items[index] = value; }
        public void push(object value) => items.Add(value);

        /// <summary>A built-in array of that element type holding the items.</summary>
        public System.Array ToBuiltin(Type type)
        {
            var result = System.Array.CreateInstance(type, items.Count);
            ((ICollection)items).CopyTo(result, 0);
            return result;
        }

        public IEnumerator GetEnumerator() => items.GetEnumerator();

        public static implicit operator Array(System.Array array) => new Array(array.Cast<object>().ToArray());
    }
}
