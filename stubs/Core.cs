// Stand-in for Unity's UnityEngine (not Unity's code): time, input, logging, the application,
// the camera, rays and the attributes the scripts carry.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get { return scale; } set { scale = value; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Out.WriteLine(message); }
        public static void LogWarning(object message) { Engine.Out.WriteLine("Warning: " + message); }
        /// <summary>Pauses the Editor only; a built player goes on.</summary>
        public static void Break() { }
    }

    public static class Application
    {
        /// <summary>This is a built player, not the Editor.</summary>
        public static bool isEditor { get { return false; } }
        public static void Quit() { Engine.quit = true; }
    }

    public enum KeyCode
    {
        None = 0, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9
    }

    public static class Input
    {
        internal static KeyCode keyDown;
        internal static readonly bool[] buttonDown = new bool[3], button = new bool[3];
        public static Vector3 mousePosition { get; internal set; } = new Vector3(-10000, -10000, 0);
        /// <summary>
        /// In this stub only one key can be down in a frame, where Unity reports every key pressed
        /// that frame.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && key == keyDown; }
        public static bool GetMouseButtonDown(int b) { return buttonDown[b]; }
        /// <summary>
        /// The held state is cleared at the end of every frame, so a press counts as held for that
        /// one frame only. In Unity it stays true until the button is released.
        /// </summary>
        public static bool GetMouseButton(int b) { return button[b]; }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled collider on an active object along the ray, skipping layer 2.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(Engine.Colliders(), ray, out hitInfo, maxDistance);
        }

        internal static bool Raycast(List<Collider> colliders, Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float best = maxDistance;
            foreach (var c in colliders)
            {
                if (c.gameObject.layer == 2) continue;
                float t;
                if (c.Raycast(ray, out t) && t <= best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = c, point = ray.origin + ray.direction * t };
                }
            }
            return hitInfo.collider != null;
        }
    }

    /// <summary>Looks straight down: screen point (x, y) is floor point (x, z).</summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                var g = GameObject.FindGameObjectWithTag("MainCamera");
                return g == null ? null : g.GetComponent<Camera>();
            }
        }
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(new Vector3(pos.x, transform.position.y, pos.y), -Vector3.up);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute(int minLines, int maxLines) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
}
