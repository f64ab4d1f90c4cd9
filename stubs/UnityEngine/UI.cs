// Plain stand-in for Unity's canvas and UnityEngine.UI components, written for this project: they
// hold state only and nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }
}

namespace UnityEngine.UI
{
    // Counts vertices only; nothing is meshed.
    public class VertexHelper
    {
        public int currentVertCount { get; private set; }
        public void Clear() => currentVertCount = 0;
        internal void AddQuad() => currentVertCount += 4;
    }

    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        // Rebuilds the (unseen) mesh at once, so a subclass's OnPopulateMesh runs.
        public virtual void SetAllDirty() => OnPopulateMesh(new VertexHelper());

        // The default fills the rect with one quad.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            vh.AddQuad();
        }
    }

    public class Image : Graphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    public class Text : Graphic
    {
        string value = "";
        public string text { get => value; set => this.value = value ?? ""; }
        public int fontSize { get; set; } = 14;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // As Unity: also false when a CanvasGroup on this object or a parent is not interactable.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && !g.interactable) return false;
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        ButtonClickedEvent clicked = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get => clicked ?? (clicked = new ButtonClickedEvent()); set => clicked = value; }

        // Host-facing: a left click invokes onClick while the button is active, enabled and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class CanvasScaler : UIBehaviour { }
}
