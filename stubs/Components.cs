// Stand-in for Unity's UnityEngine (not Unity's code): colliders, audio, animation, renderers,
// materials, sprites and the canvas, with the members the scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A collider in world space, scaled by its object's scale; boxes stay axis-aligned.</summary>
    public abstract class Collider : Component
    {
        bool isEnabled = true;
        public Vector3 center;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }

        /// <summary>World centre and extents (half sizes, or the radius in x), set by Place.</summary>
        [NonSerialized] internal Vector3 c, h;

        internal void Place()
        {
            c = transform.TransformPoint(center);
            var s = transform.lossyScale;
            h = Extents(new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
        }

        internal abstract Vector3 Extents(Vector3 scale);
        internal abstract Vector3 Closest(Vector3 p);
        internal abstract bool Raycast(Ray ray, out float t);

        /// <summary>Both placed first.</summary>
        internal bool Overlaps(Collider other)
        {
            if (other is SphereCollider) return Within(other.c, other.h.x);
            if (this is SphereCollider) return other.Within(c, h.x);
            return Within(other.Closest(c), 0f);
        }

        /// <summary>Whether p lies within r of this collider.</summary>
        internal bool Within(Vector3 p, float r) { return (Closest(p) - p).sqrMagnitude <= r * r + 1e-6f; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Extents(Vector3 scale) { return Vector3.Scale(size / 2, scale); }

        internal override Vector3 Closest(Vector3 p)
        {
            return new Vector3(Math.Clamp(p.x, c.x - h.x, c.x + h.x), Math.Clamp(p.y, c.y - h.y, c.y + h.y), Math.Clamp(p.z, c.z - h.z, c.z + h.z));
        }

        /// <summary>
        /// A ray that starts inside the box hits it here at distance 0, since near starts at 0.
        /// Unity's Physics.Raycast does not detect a collider that the ray starts inside.
        /// </summary>
        internal override bool Raycast(Ray ray, out float t)
        {
            float near = 0f, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - h.x, c.y - h.y, c.z - h.z }, hi = { c.x + h.x, c.y + h.y, c.z + h.z };
            t = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
                if (near > far) return false;
            }
            t = near;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override Vector3 Extents(Vector3 scale)
        {
            float r = radius * Math.Max(scale.x, Math.Max(scale.y, scale.z));
            return new Vector3(r, r, r);
        }

        internal override Vector3 Closest(Vector3 p)
        {
            var d = p - c;
            return d.sqrMagnitude <= h.x * h.x ? p : c + d.normalized * h.x;
        }

        internal override bool Raycast(Ray ray, out float t)
        {
            var oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction), disc = b * b - (oc.sqrMagnitude - h.x * h.x);
            t = 0f;
            if (disc < 0) return false;
            float s = (float)Math.Sqrt(disc);
            // A ray that starts inside the sphere hits it here at its exit point, where Unity
            // reports no hit for a collider that contains the ray's origin.
            t = -b - s >= 0 ? -b - s : -b + s;
            return t >= 0;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; private set; }
    }

    /// <summary>Plays its clip for clip.length seconds of game time, forever when loop is on.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        [NonSerialized] bool playing, paused;
        [NonSerialized] double startAt, pausedAt;
        [NonSerialized] readonly List<KeyValuePair<AudioClip, double>> oneShots = new List<KeyValuePair<AudioClip, double>>();

        public bool isPlaying
        {
            get { return playing && !paused && clip != null && Engine.now >= startAt && (loop || Engine.now < startAt + clip.length); }
        }

        public void Play() { PlayDelayed(0f); }
        public void PlayDelayed(float delay) { playing = true; paused = false; startAt = Engine.now + delay; }
        public void Stop() { playing = paused = false; oneShots.Clear(); }
        public void Pause() { if (playing && !paused) { paused = true; pausedAt = Engine.now; } }
        public void UnPause() { if (paused) { paused = false; startAt += Engine.now - pausedAt; } }
        public void PlayOneShot(AudioClip c) { if (c != null) oneShots.Add(new KeyValuePair<AudioClip, double>(c, Engine.now)); }

        /// <summary>What the source sounds now: its clip and the one-shots not yet over.</summary>
        public IEnumerable<AudioClip> Sounding()
        {
            if (isPlaying) yield return clip;
            foreach (var s in oneShots)
                if (Engine.now < s.Value + s.Key.length) yield return s.Key;
        }
    }

    public class Animation : Behaviour
    {
        /// <summary>
        /// In this stub, Play only reports enabled and plays no clip, unlike Unity, which plays the
        /// default animation.
        /// </summary>
        public bool Play() { return enabled; }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Parameters are only stored in this stub, and no state machine runs, unlike Unity's
        /// Animator.
        /// </summary>
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
    }

    public class Renderer : Component
    {
        bool isEnabled = true;
        public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }

    public class Material : Object { public Color color = Color.white; }
    public class Sprite : Object { }
    public class Canvas : Behaviour { }
}
