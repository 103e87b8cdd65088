/*
 * Keeps inactive Poolable objects in a list used as a stack and hands them out from the end.
 * Initial fills the list through a factory delegate, Acquire takes one and grows the pool by one
 * when empty, and Release pushes one back. Each object learns its owner at creation, so
 * GenericPoolable.Release can return itself here.
 */
using System;
using UnityEngine;

namespace Match3.Foundation.Base.Pooling {
    public class BasicObjectPool : ObjectPool {
        private System.Collections.Generic.List<Poolable> pool =
            new System.Collections.Generic.List<Poolable>();

        private Func<Poolable> factoryMethod;

        /// <summary>
        /// Initial must run first; otherwise factoryMethod is null and an empty pool cannot create
        /// an object.
        /// </summary>
        public Poolable Acquire() {
            if (pool.Count == 0) {
                CreateObject();
            }

            // Taking the last element makes RemoveAt O(1), so the most recently released object is
            // reused first.
            int lastIndex = pool.Count - 1;
            var result = pool[lastIndex];
            pool.RemoveAt(lastIndex);
            return result;
        }

        /// <summary>
        /// Replaces the list, so objects from an earlier Initial call are no longer held here.
        /// </summary>
        public void Initial(int size, Func<Poolable> factoryMethod) {
            this.factoryMethod = factoryMethod;
            pool = new System.Collections.Generic.List<Poolable>(size);
            for (int i = 0; i < size; i++) {
                CreateObject();
            }
        }

        /// <summary>
        /// Each new object is deactivated and owned before entering the pool, so Acquire gets the
        /// same state whether it was preallocated or created on demand.
        /// </summary>
        private void CreateObject() {
            Poolable poolable = factoryMethod();
            poolable.Deactivate();
            poolable.SetOwner(this);
            
            pool.Add(poolable);
        }

        /// <summary>
        /// No Deactivate call here, so callers are responsible for the object's state when it is
        /// reused.
        /// </summary>
        public void Release(Poolable poolable) {
            pool.Add(poolable);
        }
    }
}
