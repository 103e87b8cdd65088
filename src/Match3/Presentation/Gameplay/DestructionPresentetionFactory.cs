/*
 * Pools presentation objects for destroyed tiles. The constructor gives the pool its size and
 * CreatePoolable. GetPresentetionFor takes an object out and activates it, and that object's
 * onFinished deactivates and releases it.
 */
using System.Collections.Generic;
using Match3.Foundation.Base.Pooling;
using Match3.Game.Gameplay.Core;
using UnityEngine;

namespace Match3.Presentation.Gameplay {
    /// <summary>
    /// Hands out pooled presentation objects for destroyed tiles; each goes back to the pool,
    /// deactivated, when it has played.
    /// </summary>
    public class DestructionPresentetionFactory {
        private readonly BasicObjectPool pool = new BasicObjectPool();
        /// <summary>
        /// Holds every instance CreatePoolable makes, kept apart from the pool so Destroy reaches
        /// objects that are out playing as well as idle ones.
        /// </summary>
        private readonly List<TimedPresentation> instances = new List<TimedPresentation>();
        private readonly TimedPresentation prefab;
        private readonly Transform parent;

        public DestructionPresentetionFactory(TimedPresentation prefab, Transform parent, int poolSize) {
            this.prefab = prefab;
            this.parent = parent;
            pool.Initial(poolSize, CreatePoolable);
        }

        public TimedPresentation GetPresentetionFor(Tile tile) {
            var poolable = (GenericPoolable<TimedPresentation>)pool.Acquire();
            poolable.Activate();
            var presentation = poolable.Object();
            // onFinished is reassigned on each acquisition, so a reused object never keeps the
            // callback it had before.
            presentation.onFinished = () => {
                poolable.Deactivate();
                poolable.Release();
            };
            return presentation;
        }

        /// <summary>
        /// Destroys every presentation object the factory made, pooled or playing.
        /// </summary>
        public void Destroy() {
            foreach (var presentation in instances) {
                Object.Destroy(presentation.gameObject);
            }
            instances.Clear();
        }

        private Poolable CreatePoolable() {
            var presentation = Object.Instantiate(prefab, parent);
            instances.Add(presentation);
            // The activate and deactivate actions toggle the GameObject, so objects waiting in the
            // pool stay hidden.
            return new GenericPoolable<TimedPresentation>(presentation,
                p => p.gameObject.SetActive(true), p => p.gameObject.SetActive(false));
        }
    }
}
