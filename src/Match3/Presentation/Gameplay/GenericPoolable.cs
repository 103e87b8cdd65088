/*
 * Adapts any object to Poolable by holding it with caller-supplied activate and deactivate
 * delegates, and returns it to the pool that claimed it through SetOwner.
 */
using System;
using Match3.Foundation.Base.Pooling;
using ObjectPool = Match3.Foundation.Base.Pooling.ObjectPool;

namespace Match3.Presentation.Gameplay {
    public class GenericPoolable<T> : Poolable {
        private ObjectPool objectPool;
        private Action<T> activationAction;
        private Action<T> deactivationAction;
        private T objectRef;


        /// <summary>
        /// Both delegates are called without null checks, so each must be non-null.
        /// </summary>
        public GenericPoolable(T objectRef, Action<T> activationAction, Action<T> deactivationAction) {
            this.objectRef = objectRef;
            this.activationAction = activationAction;
            this.deactivationAction = deactivationAction;
        }


        public void Activate() {
            activationAction(objectRef);
        }

        public void Deactivate() {
            deactivationAction(objectRef);
        }

        public void SetOwner(ObjectPool objectPool) {
            this.objectPool = objectPool;
        }

        /// <summary>
        /// Returns the wrapped object itself, so changes made through it persist across pool reuse.
        /// </summary>
        public T Object() {
            return objectRef;
        }

        /// <summary>
        /// Requires SetOwner first, which BasicObjectPool does at creation; it does not deactivate
        /// the object before returning it.
        /// </summary>
        public void Release() {
            objectPool.Release(this);
        }
    }
}
