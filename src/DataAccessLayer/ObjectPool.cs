/*
 * Thread-safe reuse pool. GetObject hands back a stored item if one is available and otherwise
 * builds a new one with the supplied generator. PutObject returns items to the pool with no size
 * limit.
 */
using System;
using System.Collections.Concurrent;

namespace WinPOS.DataAccessLayer
{
    public class ObjectPool<T>
    {
        private ConcurrentBag<T> _objects;
        private Func<T> _objectGenerator;

        public ObjectPool(Func<T> objectGenerator)
        {
            if (objectGenerator == null) throw new ArgumentNullException("objectGenerator");
            _objects = new ConcurrentBag<T>();
            _objectGenerator = objectGenerator;
        }

        public T GetObject()
        {
            T item;
            // TryTake fails on an empty bag, so the first calls, or any call after all items are
            // taken, create fresh objects.
            if (_objects.TryTake(out item)) return item;
            return _objectGenerator();
        }

        public void PutObject(T item)
        {
            _objects.Add(item);
        }
    }
}
