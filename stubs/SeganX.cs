// Replacement for the SeganX engine utility library: GameState (a screen or popup; Back closes it),
// LocalText (SetText keeps the text shown) and the global extension classes MonoEx, GameObjectEx and
// TransformEx.
using UnityEngine;

namespace SeganX
{
    public class GameState : MonoBehaviour
    {
        public virtual void Back()
        {
            Destroy(gameObject);
        }
    }

    public class LocalText : MonoBehaviour
    {
        public string text { get; private set; }

        public void SetText(string text)
        {
            this.text = text;
        }
    }
}

public static class MonoEx
{
    public static T As<T>(this object self) where T : class => self as T;
}

public static class GameObjectEx
{
    public static T Clone<T>(this Component prefab, Transform parent, bool worldPositionStays = false) where T : Component
    {
        return Object.Instantiate(prefab, parent, worldPositionStays).GetComponent<T>();
    }
}

public static class TransformEx
{
    public static RectTransform AsRectTransform(this Transform self) => self as RectTransform;
}
