/*
 * Gives each distinct item a stable index in order of first appearance. A known item returns its
 * existing position; a new one is appended, so the first three new items get 0, 1 and 2.
 */
using System.Collections.Generic;

namespace Polenter.Serialization.Core.Binary
{
    internal sealed class IndexGenerator<T>
    {
        private readonly List<T> _items = new List<T>();

        public IList<T> Items => _items;

        public int GetIndexOfItem(T item)
        {
            var foundIndex = _items.IndexOf(item);
            if (foundIndex > -1)
                return foundIndex;

            _items.Add(item);
            return _items.Count -1;
        }
    }
}
