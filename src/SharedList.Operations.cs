/*
 * A list wrapper whose members each hold _lock while touching _items, so calls from different
 * threads are serialized. Mutators return this for chaining. DoAll and enumeration work on a copy
 * taken under the lock, so callbacks and loops run without holding it and do not see later
 * changes.
 */
namespace Galvaza.Shared.List
{
    public partial class SharedList<T> : ISharedList<T>
    {
        private readonly List<T> _items;
        /// <summary>
        /// EnterScope returns a scope that releases the lock when disposed at the end of each
        /// member.
        /// </summary>
        private readonly Lock _lock = new ();

        public SharedList()
        {
            _items = new List<T>();
        }

        public SharedList(IEnumerable<T> initialItems)
        {
            // The items are copied, so later changes to the source collection do not reach this
            // list.
            _items = new List<T>(initialItems);
        }

        public int Count
        {
            get
            {
                using var l = _lock.EnterScope();
                return _items.Count;
            }
        }

        public T this[int index]
        {
            get
            {
                using var l = _lock.EnterScope();
                // An invalid index throws here, whereas RemoveAt ignores it.
                return _items[index];
            }
        }

        public ISharedList<T> AddRange(IEnumerable<T> items)
        {
            using var l = _lock.EnterScope();
            _items.AddRange(items);
            return this;
        }

        public ISharedList<T> Remove(T item)
        {
            using var l = _lock.EnterScope();
            // Only the first equal item is removed; a missing item is a no-op.
            _items.Remove(item);
            return this;
        }

        public ISharedList<T> RemoveAt(int index)
        {
            using var l = _lock.EnterScope();
            // An out-of-range index is silently ignored.
            if (index >= 0 && index < _items.Count)
                _items.RemoveAt(index);
            return this;
        }

        public ISharedList<T> RemoveWhere(Func<T, bool> predicate)
        {
            using var l = _lock.EnterScope();
            // The predicate runs while the lock is held, so other callers wait until it finishes.
            _items.RemoveAll(new Predicate<T>(predicate));
            return this;
        }

        public ISharedList<T> Clear()
        {
            using var l = _lock.EnterScope();
            _items.Clear();
            return this;
        }

        public ISharedList<T> DoAll(Action<T> action)
        {
            List<T> snapshot;
            // Copying under the lock and acting outside it keeps the lock short and lets actions
            // modify the list without disturbing this loop.
            using (_lock.EnterScope())
                snapshot = new List<T>(_items);

            foreach (var item in snapshot)
                action(item);

            return this;
        }

        public List<T> Snapshot()
        {
            using var l = _lock.EnterScope();
            return new List<T>(_items);
        }

        public bool Contains(T item)
        {
            using var l = _lock.EnterScope();
            return _items.Contains(item);
        }

        public IEnumerator<T> GetEnumerator()
        {
            // Enumeration walks a copy, so concurrent changes cannot invalidate the enumerator.
            return Snapshot().GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() =>
            GetEnumerator();
    }
}
