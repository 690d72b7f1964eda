// A plain stand-in for the Unity engine's UI, events and event system, and for TextMeshPro
// (not the engine, not TextMeshPro): nothing is drawn; text and colours are only held.
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void RemoveListener(UnityAction call) => calls -= call;
        public void Invoke() => calls?.Invoke();
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;
        public void RemoveListener(UnityAction<T0> call) => calls -= call;
        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Has no constructor argument here, whereas Unity's constructor takes the EventSystem.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IPointerEnterHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace TMPro
{
    public abstract class TMP_Text : Behaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_FontAsset : UnityEngine.Object { }
}
