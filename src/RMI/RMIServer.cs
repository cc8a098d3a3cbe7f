/*
 * Models configured servers as a composite. A server collection is itself a named server entry and
 * holds any mix of servers and nested collections in insertion order.
 */
using System;
using System.Collections.Generic;

namespace EVDANO.Common.RMI
{
    abstract class RMIServerBase
    {
        public string Name { get; set; }
    }

    class RMIServer : RMIServerBase
    {
        public string Address { get; set; }

        public string EndpointConfigFile { get; set; }
    }

    class RMIServerCollection : RMIServerBase, ICollection<RMIServerBase>
    {
        /// <summary>
        /// The collection is backed by a plain list, so duplicates and nulls are accepted. Contains
        /// and Remove match by reference, since none of these classes override Equals.
        /// </summary>
        private List<RMIServerBase> list = new List<RMIServerBase>();


        #region ICollection<RMIServerBase> 成员

        public void Add(RMIServerBase item)
        {
            list.Add(item);
        }

        public void Clear()
        {
            list.Clear();
        }

        public bool Contains(RMIServerBase item)
        {
            return list.Contains(item);
        }

        public void CopyTo(RMIServerBase[] array, int arrayIndex)
        {
            list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return list.Count; }
        }

        /// <summary>
        /// The collection is always writable. Clear empties only this level's list and leaves the
        /// contents of nested collections alone.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(RMIServerBase item)
        {
            return list.Remove(item);
        }

        #endregion

        #region IEnumerable<RMIServerBase> 成员

        public IEnumerator<RMIServerBase> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
        #endregion
    }
}
