// Stand-in for the Unity engine's physics, animation and rendering components, none simulated:
// Rigidbody keeps the values it is given, colliders their bounds, Animator records triggers and bools,
// renderers and cameras hold their settings (Camera conversions return the point given); plus
// Collision (a parameter type only), CanvasGroup and the Inspector attributes (Tooltip, Range).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1 }

    public sealed class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public float sleepThreshold { get; set; } = 0.005f;
        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>One physics step's worth, for a mass of 1: a force acts over the fixed step, an impulse at once.</summary>
        public void AddForce(Vector3 force, ForceMode mode) => velocity += mode == ForceMode.Impulse ? force : force * Time.fixedDeltaTime;
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds bounds => new Bounds(transform.position, transform.localScale);
    }

    public sealed class BoxCollider : Collider { }

    public sealed class CircleCollider2D : Behaviour { public float radius { get; set; } = 0.5f; }

    /// <summary>The parameter of the game's OnCollisionEnter; nothing here makes one (contacts come as OnTriggerEnter).</summary>
    public class Collision { public GameObject gameObject { get; } }

    public class RuntimeAnimatorController : Object { }

    public abstract class StateMachineBehaviour : Object { }

    public struct AnimatorStateInfo
    {
        internal string state;
        public bool IsName(string name) => state == name;
    }

    public sealed class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        HashSet<string> triggers = new HashSet<string>();
        string lastTrigger;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void SetTrigger(string name) { triggers.Add(name); lastTrigger = name; }
        public void ResetTrigger(string name) => triggers.Remove(name);
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        /// <summary>The state is named after the last trigger set.</summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { state = lastTrigger };

        internal override void OnCopied()
        {
            bools = new Dictionary<string, bool>(bools);
            triggers = new HashSet<string>(triggers);
        }
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Bounds bounds => new Bounds(transform.position, transform.localScale);
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
        internal override void OnPlaceholder() => sprite = new Sprite { name = "Sprite" };
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) => Array.Resize(ref positions, count);
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public sealed class TrailRenderer : Renderer { }

    public sealed class Camera : Behaviour
    {
        /// <summary>The first live camera tagged MainCamera (else any live camera); a blank one if none.</summary>
        public static Camera main
        {
            get
            {
                Camera[] cams = EngineHost.LiveComponents().OfType<Camera>().Where(c => c.go.activeInHierarchy && c.enabled).ToArray();
                Camera cam = cams.FirstOrDefault(c => c.CompareTag("MainCamera")) ?? cams.FirstOrDefault();
                if (cam != null) return cam;
                GameObject go = EngineHost.Placeholder("Main Camera", null).gameObject;
                go.tag = "MainCamera";
                return go.GetComponent<Camera>();
            }
        }

        // Rendering is not simulated: every conversion returns the point it is given.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
        public Vector3 ScreenToViewportPoint(Vector3 position) => position;
        public Vector3 WorldToScreenPoint(Vector3 position) => position;
        public Vector3 WorldToViewportPoint(Vector3 position) => position;
    }

    public sealed class CanvasGroup : Behaviour { public float alpha { get; set; } = 1; }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
