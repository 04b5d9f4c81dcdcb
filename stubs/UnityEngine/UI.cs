// Stand-in for Unity's UI system (UnityEngine.UI: Graphic, Text, Image, Button, ScrollRect,
// layout groups, LayoutElement), its events (UnityEngine.Events: UnityAction, UnityEvent) and the
// EventSystems namespace (UIBehaviour). Nothing is drawn; values are kept for the game and the host.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        internal float crossFadeAlpha = 1;
        public Color color { get; set; } = Color.white;
        /// <summary>Not animated: the target alpha is only recorded.</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => crossFadeAlpha = alpha;
    }

    public sealed class TextGenerator
    {
        internal Text owner;
        /// <summary>No layout: best fit gives the largest size allowed, else the font size.</summary>
        public int fontSizeUsedForBestFit => owner.resizeTextForBestFit ? owner.resizeTextMaxSize : owner.fontSize;
    }

    public sealed class Text : Graphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMaxSize { get; set; } = 40;
        public TextGenerator cachedTextGenerator => new TextGenerator { owner = this };
    }

    public sealed class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1;
        internal override void OnPlaceholder() => sprite = new Sprite { name = "Sprite" };
    }

    public sealed class Button : UIBehaviour
    {
        public bool interactable { get; set; } = true;
        public void Select() => EngineHost.Selected = gameObject;
        public UnityEvent onClick { get; private set; } = new UnityEvent();
        // Listeners added at run time are not copied by Instantiate.
        internal override void OnCopied() { base.OnCopied(); onClick = new UnityEvent(); }
    }

    public sealed class ScrollRect : UIBehaviour { public float verticalNormalizedPosition { get; set; } }

    public sealed class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour { public float spacing { get; set; } }

    public sealed class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public sealed class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public sealed class LayoutElement : UIBehaviour { public float flexibleHeight { get; set; } = -1; }
}
