// Stand-in for Unity's UnityEngine.Events, UnityEngine.EventSystems and UnityEngine.UI (not the real engine):
// UnityEvent with listeners, and the UI components as plain data holders (Graphic color, Image sprite and
// fillAmount, Text text and font, Button onClick, Outline/Shadow effectColor, ScrollRect). Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        internal List<UnityAction> listeners = new List<UnityAction>();

        public void RemoveAllListeners() { listeners.Clear(); }

        // Instantiate's copy: listeners on copied objects are re-pointed to the copies
        internal UnityEventBase CopyFor(Dictionary<object, object> map)
        {
            var copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = new List<UnityAction>();
            foreach (var l in listeners) copy.listeners.Add((UnityAction)Cloner.RemapDelegate(l, map));
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (var l in listeners.ToArray()) l();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : UIBehaviour
    {
        Color colorValue = Color.white;
        public virtual Color color
        {
            get { return colorValue; }
            set { colorValue = value; }
        }
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
        public virtual void SetNativeSize() { }
    }

    public class Text : MaskableGraphic
    {
        string textValue = "";
        public Font font;
        public virtual string text
        {
            get { return textValue; }
            set { textValue = value; }
        }
    }

    public class Button : UIBehaviour
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent onClickValue = new ButtonClickedEvent();
        public ButtonClickedEvent onClick
        {
            get { return onClickValue; }
        }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
    }

    public class Outline : Shadow { }

    public class ScrollRect : UIBehaviour { }
}
