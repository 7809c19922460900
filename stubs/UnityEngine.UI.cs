// Stand-in for the Unity engine's UI, events and scene modules: only the members that the game's scripts
// call, written from their callers. It is not Unity's code; there is no renderer, so nothing is drawn.

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal UnityEventBase Copy()
        {
            return (UnityEventBase)MemberwiseClone();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private UnityAction m_Calls;

        public void AddListener(UnityAction call)
        {
            m_Calls += call;
        }

        public void Invoke()
        {
            m_Calls?.Invoke();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private UnityAction<T0> m_Calls;

        public void AddListener(UnityAction<T0> call)
        {
            m_Calls += call;
        }

        public void Invoke(T0 arg0)
        {
            m_Calls?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public enum InputButton
        {
            Left,
            Right,
            Middle
        }

        public InputButton button;
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Button : Component, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            // Only the button is checked; Unity's Button also ignores the click while inactive or
            // not interactable.
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                onClick.Invoke();
            }
        }
    }

    public class Toggle : Component, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        private bool m_IsOn;

        public bool isOn
        {
            get
            {
                return m_IsOn;
            }
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // As with Button, activity and interactability are not checked here, unlike Unity's
            // Toggle.
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                isOn = !isOn;
            }
        }
    }

    public class Text : Component
    {
        public string text = "";
    }

    public class InputField : Component
    {
        public string text = "";
    }

    // A blank placeholder: there is no art.
    public class Image : Component
    {
    }

    public class GridLayoutGroup : Component
    {
        public Vector2 cellSize;
        public Vector2 spacing;
        public RectOffset padding = new RectOffset();
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        // Takes effect at the next frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Player.m_NextScene = sceneName;
        }
    }
}
