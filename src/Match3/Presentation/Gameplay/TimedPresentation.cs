using System.Collections;
using UnityEngine;

namespace Match3.Presentation.Gameplay {
    /// <summary>
    /// An effect object's presentation: it plays for duration seconds, runs the action it is
    /// executed with, then calls onFinished so its factory can take it back.
    /// </summary>
    public class TimedPresentation : MonoBehaviour {
        public float duration;
        public System.Action onFinished;

        public void ExecuteWith(System.Action action) {
            StartCoroutine(Play(action));
        }

        private IEnumerator Play(System.Action action) {
            yield return new WaitForSeconds(duration);
            action();
            onFinished();
        }
    }
}
