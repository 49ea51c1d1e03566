// Stand-in for the Unity engine: Time, Input (fed by the host), Debug and Gizmos (printed),
// layers, physics with sphere colliders, cameras, nav agents on an open flat area, animators
// whose controller the host describes, and the plain renderers and audio source.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    /// <summary>
    /// Numbered in order, so the values differ from Unity's KeyCode numbers (Space is 32 there).
    /// </summary>
    public enum KeyCode { None, Space, Alpha1, Alpha2, Alpha3, Alpha4, G, H, Q, T, Z, JoystickButton1, JoystickButton2, JoystickButton4, JoystickButton5 }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly Queue<bool> buttonChanges = new Queue<bool>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool held, wentDown, wentUp;

        public static Vector3 mousePosition { get; private set; }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked; buttons 1 and 2, which Unity reports, always read false.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && wentDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && wentUp; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        /// <summary>
        /// An axis the host never set reads 0, where Unity throws for an axis missing from its
        /// input settings.
        /// </summary>
        public static float GetAxis(string axisName) { float v; return axes.TryGetValue(axisName, out v) ? v : 0; }
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        // The host's side: a key pressed now is down on the next frame; button changes take a frame each.
        public static void PressKey(KeyCode key) { pressed.Add(key); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
        public static void MoveMouse(float x, float y) { mousePosition = new Vector3(x, y, 0); }
        public static void SetMouseButton(bool isDown) { buttonChanges.Enqueue(isDown); }
        public static void Reset() { pressed.Clear(); down.Clear(); buttonChanges.Clear(); axes.Clear(); held = wentDown = wentUp = false; }

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<KeyCode>();
            var now = buttonChanges.Count > 0 ? buttonChanges.Dequeue() : held;
            wentDown = now && !held;
            wentUp = !now && held;
            held = now;
        }
    }

    public static class Debug
    {
        static void Write(string kind, object message) { Console.WriteLine("[" + Time.time.ToString("F2") + "] " + kind + message); }
        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("warning: ", message); }
        public static void LogError(object message) { Write("error: ", message); }
        /// <summary>
        /// Does nothing here, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { Console.WriteLine("gizmo line " + from + " -> " + to); }
    }

    public static class GUIUtility
    {
        public static int hotControl;
    }

    public struct LayerMask
    {
        /// <summary>
        /// Only Default is known until DefineLayer is called; Unity's built-in layers such as
        /// Ignore Raycast (2) and UI (5) are absent.
        /// </summary>
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 } };
        public static void DefineLayer(int layer, string layerName) { layers[layerName] = layer; }
        public static int NameToLayer(string layerName) { int l; return layers.TryGetValue(layerName, out l) ? l : -1; }
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        /// <summary>
        /// Neither center nor radius is scaled by the transform, where Unity scales both by the
        /// object's world scale.
        /// </summary>
        internal Vector3 worldCenter { get { return transform.position + transform.rotation * center; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
    }

    public static class Physics
    {
        static HashSet<Tuple<SphereCollider, SphereCollider>> touching = new HashSet<Tuple<SphereCollider, SphereCollider>>();

        static List<SphereCollider> Colliders()
        {
            var list = new List<SphereCollider>();
            foreach (var go in Engine.Objects())
                if (go.activeInHierarchy)
                    foreach (var c in go.components) if (c is SphereCollider) list.Add((SphereCollider)c);
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = new RaycastHit();
            var best = maxDistance;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var oc = ray.origin - c.worldCenter;
                var cc = oc.sqrMagnitude - c.radius * c.radius;
                if (cc <= 0) continue;
                var b = Vector3.Dot(oc, ray.direction);
                var disc = b * b - cc;
                if (disc < 0) continue;
                var t = -b - Mathf.Sqrt(disc);
                if (t < 0 || t > best) continue;
                best = t;
                hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
            }
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Any two overlapping active spheres send OnCollisionEnter once when they start touching,
        /// with no Rigidbody needed and no Stay or Exit messages, unlike Unity.
        /// </summary>
        internal static void Collide()
        {
            var all = Colliders();
            var now = new HashSet<Tuple<SphereCollider, SphereCollider>>();
            for (var i = 0; i < all.Count; i++)
                for (var j = i + 1; j < all.Count; j++)
                    if (Vector3.Distance(all[i].worldCenter, all[j].worldCenter) < all[i].radius + all[j].radius)
                        now.Add(Tuple.Create(all[i], all[j]));
            var before = touching;
            touching = now;
            foreach (var pair in now)
                if (!before.Contains(pair))
                {
                    Tell(pair.Item1, pair.Item2);
                    Tell(pair.Item2, pair.Item1);
                }
        }

        static void Tell(Collider self, Collider other)
        {
            foreach (var c in self.gameObject.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Engine.Send(c, "OnCollisionEnter", new Collision { collider = other });
        }
    }

    public enum TransparencySortMode { Default, Perspective, Orthographic }

    public class Camera : Behaviour
    {
        public const float ScreenWidth = 1280, ScreenHeight = 720;
        public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000;
        public Rect rect = new Rect(0, 0, 1, 1);
        public TransparencySortMode transparencySortMode;
        [SerializeField] bool _customProjection;
        [SerializeField] Matrix4x4 _projection;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.Objects())
                    if (go.activeInHierarchy && go.tag == "MainCamera")
                    {
                        var cam = go.GetComponent<Camera>();
                        if (cam != null && cam.enabled) return cam;
                    }
                return null;
            }
        }

        public float aspect { get { return ScreenWidth * rect.width / (ScreenHeight * rect.height); } }
        public Matrix4x4 projectionMatrix
        {
            get { return _customProjection ? _projection : Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); }
            set { _customProjection = true; _projection = value; }
        }
        public void ResetProjectionMatrix() { _customProjection = false; }

        Matrix4x4 ViewProjection()
        {
            var flip = Matrix4x4.identity;
            flip[2, 2] = -1;
            return projectionMatrix * flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var ndc = ViewProjection().MultiplyPoint(position);
            var depth = Vector3.Dot(position - transform.position, transform.forward);
            return new Vector3((rect.x + (ndc.x + 1) / 2 * rect.width) * ScreenWidth, (rect.y + (ndc.y + 1) / 2 * rect.height) * ScreenHeight, depth);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3((position.x / ScreenWidth - rect.x) / rect.width, (position.y / ScreenHeight - rect.y) / rect.height, position.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var v = ScreenToViewportPoint(position);
            var inv = ViewProjection().inverse;
            var near = inv.MultiplyPoint(new Vector3(v.x * 2 - 1, v.y * 2 - 1, -1));
            var far = inv.MultiplyPoint(new Vector3(v.x * 2 - 1, v.y * 2 - 1, 1));
            return new Ray(near, far - near);
        }
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public int avoidancePriority = 50;
        Vector3 _destination;
        bool _hasPath;

        public Vector3 destination { get { return _destination; } set { SetDestination(value); } }

        internal override void OnEnabledChanged() { if (!enabled) _hasPath = false; }

        public bool SetDestination(Vector3 target)
        {
            // A disabled agent returns false silently; Unity also logs an error that the agent
            // must be active.
            if (!enabled) return false;
            _destination = target;
            _hasPath = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            // Always a straight two-corner path that succeeds, with no pathfinding or obstacles as
            // in Unity.
            path.corners = new[] { transform.position, targetPosition };
            return true;
        }

        public void Move(Vector3 offset) { if (enabled) transform.position += offset; }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            _hasPath = false;
            return true;
        }

        internal void Step(float dt)
        {
            if (!_hasPath) return;
            var from = transform.position;
            // Moves straight at full speed, with no acceleration or stopping distance as in Unity.
            var to = Vector3.MoveTowards(from, _destination, speed * dt);
            var dir = new Vector3(to.x - from.x, 0, to.z - from.z);
            if (dir != Vector3.zero) transform.rotation = Quaternion.LookRotation(dir);
            transform.position = to;
            if (to == _destination) _hasPath = false;
        }
    }

    public struct AnimatorStateInfo
    {
        string _name;
        public float normalizedTime;
        internal AnimatorStateInfo(string name, float normalizedTime) { _name = name; this.normalizedTime = normalizedTime; }
        /// <summary>
        /// Compares the bare state name only, so a layer path such as Base Layer.Name, which Unity
        /// accepts, never matches.
        /// </summary>
        public bool IsName(string name) { return name == _name; }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>One state of a controller that the host describes: its clip's length, the bool
    /// that leads into it (none for the default state), its behaviours and the method that an
    /// animation event calls when the clip ends.</summary>
    public class AnimatorState
    {
        public string name, condition, clipEndEvent;
        public float length = 1;
        public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
    }

    /// <summary>An animator controller asset; its first state is the default one.</summary>
    public class RuntimeAnimatorController : Object
    {
        public AnimatorState[] states;
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        AnimatorState _state;
        float _time;

        /// <summary>
        /// An unknown parameter name is stored silently, where Unity warns that the parameter does
        /// not exist.
        /// </summary>
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public bool GetBool(string name) { bool v; return _bools.TryGetValue(name, out v) && v; }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public int GetInteger(string name) { int v; return _ints.TryGetValue(name, out v) ? v : 0; }

        AnimatorState Current { get { return _state ?? (runtimeAnimatorController == null ? null : _state = runtimeAnimatorController.states[0]); } }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Current == null ? new AnimatorStateInfo() : new AnimatorStateInfo(_state.name, _time / _state.length);
        }

        /// <summary>
        /// A fixed graph replaces Unity's transitions: the default state jumps without blending to
        /// the first state whose bool is true, which plays once and returns, while the default
        /// loops.
        /// </summary>
        internal void Step(float dt)
        {
            if (runtimeAnimatorController == null) return;
            var states = runtimeAnimatorController.states;
            if (_state == null) _state = states[0];
            if (_state == states[0])
                foreach (var s in states)
                    if (s.condition != null && GetBool(s.condition))
                    {
                        _state = s;
                        _time = 0;
                        foreach (var b in s.behaviours) b.OnStateEnter(this, GetCurrentAnimatorStateInfo(0), 0);
                        break;
                    }
            var loops = Mathf.Floor(_time / _state.length);
            _time += dt;
            if (_time >= _state.length * (loops + 1))
            {
                var info = GetCurrentAnimatorStateInfo(0);
                var ended = _state;
                if (ended.clipEndEvent != null)
                    foreach (var c in gameObject.components.ToArray())
                        if (c is MonoBehaviour && !c.destroyed) Engine.Send(c, ended.clipEndEvent);
                if (ended == states[0]) return;
                foreach (var b in ended.behaviours) b.OnStateExit(this, info, 0);
                _state = states[0];
                _time = 0;
            }
        }

        public string stateName { get { return Current == null ? "" : _state.name; } }
    }

    /// <summary>A blank placeholder for the game's art: a name and a size.</summary>
    public class Sprite : Object
    {
        public Rect rect;
        public Sprite(string name, float width, float height) { this.name = name; rect = new Rect(0, 0, width, height); }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
    }
}
