// Stand-in for the Unity engine's Transform (the object hierarchy: parent, ordered children, Find by
// name or "a/b" path, sibling order; position, rotation and scale only stored), RectTransform (anchors,
// offsets, pivot, size, rect) and RectTransformUtility.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// In this stub position and localPosition are two separate stored values; in Unity they
        /// are linked, and setting one changes the other through the parent.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent => parentField;
        public void SetParent(Transform parent) => EngineHost.Reparent(this, parent);
        public void DetachChildren() { foreach (Transform child in children.ToArray()) child.SetParent(null); }
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            // On scene content a child the scene would have had is made blank.
            while (go.sceneContent && index >= children.Count) EngineHost.Placeholder("GameObject", this);
            // Unity throws a UnityException with this message; this stub throws
            // ArgumentOutOfRangeException instead.
            if (index < 0 || index >= children.Count) throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            return children[index];
        }

        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                // Unity's Find gives null when a path part is missing; here that holds only off
                // scene content, while under scene content a placeholder child of that name is
                // made and the walk goes on.
                Transform next = t.children.Find(c => c.go.objName == part);
                if (next == null && !t.go.sceneContent) return null;
                t = next ?? EngineHost.Placeholder(part, t);
            }
            return t;
        }

        public Transform FindChild(string name) => Find(name);

        List<Transform> Siblings() => parentField != null ? parentField.children : go.inScene ? EngineHost.roots : null;
        public int GetSiblingIndex() => Siblings()?.IndexOf(this) ?? 0;
        public void SetSiblingIndex(int index)
        {
            List<Transform> list = Siblings();
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        internal override void OnCopied()
        {
            parentField = null;
            children = new List<Transform>();
        }
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        internal Vector2 anchoredPosition;

        public Vector2 offsetMin
        {
            get => new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y);
            set
            {
                float dx = value.x - offsetMin.x, dy = value.y - offsetMin.y;
                sizeDelta = new Vector2(sizeDelta.x - dx, sizeDelta.y - dy);
                anchoredPosition = new Vector2(anchoredPosition.x + dx * (1 - pivot.x), anchoredPosition.y + dy * (1 - pivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(anchoredPosition.x + sizeDelta.x * (1 - pivot.x), anchoredPosition.y + sizeDelta.y * (1 - pivot.y));
            set
            {
                float dx = value.x - offsetMax.x, dy = value.y - offsetMax.y;
                sizeDelta = new Vector2(sizeDelta.x + dx, sizeDelta.y + dy);
                anchoredPosition = new Vector2(anchoredPosition.x + dx * pivot.x, anchoredPosition.y + dy * pivot.y);
            }
        }

        // A root stands for a canvas covering the screen.
        Vector2 ParentSize() => parentField is RectTransform p
            ? new Vector2(p.rect.width, p.rect.height) : new Vector2(Screen.width, Screen.height);

        public Rect rect
        {
            get
            {
                if (parentField == null) return new Rect(-pivot.x * Screen.width, -pivot.y * Screen.height, Screen.width, Screen.height);
                Vector2 ps = ParentSize();
                float w = sizeDelta.x + ps.x * (anchorMax.x - anchorMin.x), h = sizeDelta.y + ps.y * (anchorMax.y - anchorMin.y);
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize();
            sizeDelta = axis == Axis.Horizontal
                ? new Vector2(size - ps.x * (anchorMax.x - anchorMin.x), sizeDelta.y)
                : new Vector2(sizeDelta.x, size - ps.y * (anchorMax.y - anchorMin.y));
        }
    }

    public static class RectTransformUtility
    {
        // Rendering is not simulated: screen and local points coincide.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint;
            return true;
        }
    }
}
