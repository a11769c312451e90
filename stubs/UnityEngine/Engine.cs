// Stand-in for the Unity engine: the player loop the host (example/) drives frame by frame, and
// the object registry behind Instantiate, Destroy, activation and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal struct PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
        }

        const float FrameTime = 1f / 60f;
        static readonly List<Object> live = new List<Object>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static double fixedAccumulator;
        static int frame;

        internal static void Register(Object o)
        {
            live.Add(o);
        }

        internal static IEnumerable<T> Live<T>()
        {
            return live.Where(o => !o.destroyed).OfType<T>();
        }

        /// <summary>Destroys every object at once and puts time, scenes and resources back to the start.</summary>
        public static void Reset()
        {
            foreach (Object o in live) o.destroyed = true;
            live.Clear();
            toDestroy.Clear();
            invokes.Clear();
            Resources.assets.Clear();
            SceneManager.Clear();
            Time.Reset();
            fixedAccumulator = 0;
        }

        /// <summary>Runs frames for that many seconds of real time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / FrameTime);
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>One frame of 1/60 s real time: Starts, FixedUpdates, Updates, coroutines, Invokes, destroys.</summary>
        public static void Frame()
        {
            frame++;
            RunStarts();
            fixedAccumulator += FrameTime * Time.timeScale;
            // Fixed steps run until the scaled time gathered for them is used up, with no limit
            // per frame, unlike Unity, whose Time.maximumDeltaTime caps how much time one frame
            // can hand to FixedUpdate.
            while (Time.fixedDeltaTime > 0 && fixedAccumulator + 1e-6 >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.fixedTimeValue += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                foreach (MonoBehaviour b in Running()) Call(b, "FixedUpdate", null);
                foreach (Coroutine c in Coroutines()) if (c.waitingFor is WaitForFixedUpdate) Step(c);
                Time.inFixedStep = false;
                RunStarts();
            }
            // deltaTime is always 1/60 s times timeScale in this stub, unlike Unity, where it is
            // the measured length of the previous frame.
            Time.deltaTimeValue = FrameTime * Time.timeScale;
            Time.timeValue += Time.deltaTimeValue;
            RunStarts();
            foreach (MonoBehaviour b in Running()) Call(b, "Update", null);
            foreach (Coroutine c in Coroutines())
            {
                if (c.steppedFrame == frame) continue;
                // Only null or an elapsed WaitForSeconds resumes a coroutine in this stub. Any
                // other yielded value leaves it waiting for good, such as a nested Coroutine,
                // WaitForEndOfFrame or a plain number. In Unity, a coroutine resumes after a
                // nested coroutine ends, at the end of the frame, or on the next frame.
                if (c.waitingFor == null || (c.waitingFor is WaitForSeconds && Time.timeValue + 1e-6 >= c.resumeAt)) Step(c);
            }
            foreach (PendingInvoke invoke in invokes.Where(i => Time.timeValue + 1e-6 >= i.at).ToList())
            {
                invokes.Remove(invoke);
                if (!invoke.owner.destroyed) Call(invoke.owner, invoke.method, null);
            }
            DestroyPending();
            SceneManager.Update();
        }

        static List<MonoBehaviour> Running()
        {
            return Live<MonoBehaviour>().Where(b => b.started && b.isActiveAndEnabled).ToList();
        }

        static List<Coroutine> Coroutines()
        {
            return Live<MonoBehaviour>().SelectMany(b => b.coroutines).Where(c => !c.done).ToList();
        }

        /// <summary>Start, once, for each enabled script on an active object, in the order they were added.</summary>
        static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = Live<MonoBehaviour>().Where(b => !b.started && b.awoken && b.isActiveAndEnabled).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in pending)
                {
                    if (b.started || !b.isActiveAndEnabled) continue;
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
        }

        internal static void Step(Coroutine c)
        {
            if (c.done) return;
            if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
            {
                c.done = true;
                return;
            }
            c.steppedFrame = frame;
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Report(c.owner, "coroutine", e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                c.owner.coroutines.Remove(c);
                return;
            }
            c.waitingFor = c.routine.Current;
            if (c.waitingFor is WaitForSeconds wait) c.resumeAt = Time.timeValue + wait.seconds;
        }

        /// <summary>Sends a message: the method of that name on the script's class or a base class, any access.</summary>
        internal static void Call(MonoBehaviour b, string name, object value)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; t != null && method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1)
                        .OrderByDescending(m => value != null && m.GetParameters().Length == 1).FirstOrDefault();
                }
                methods[(type, name)] = method;
            }
            if (method == null) return;
            try
            {
                method.Invoke(b, method.GetParameters().Length == 1 ? new[] { value } : null);
            }
            catch (TargetInvocationException e)
            {
                Report(b, name, e.InnerException);
            }
        }

        /// <summary>As in Unity, an exception in a script is logged and the game goes on.</summary>
        static void Report(MonoBehaviour b, string where, Exception e)
        {
            Console.Error.WriteLine(e.GetType().Name + " in " + b.GetType().Name + "." + where + ": " + e.Message);
            Console.Error.WriteLine(e.StackTrace);
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
            if (b.enabledValue && !b.destroyed && b.gameObject.activeInHierarchy) Call(b, "OnEnable", null);
        }

        /// <summary>The object has just become active in the hierarchy: Awake and OnEnable down the tree.</summary>
        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) Wake(b);
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue) Activate(child.gameObject);
            }
        }

        /// <summary>The object has just gone inactive: OnDisable down the tree, and its coroutines stop.</summary>
        internal static void Deactivate(GameObject go)
        {
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (b.awoken && b.enabledValue) Call(b, "OnDisable", null);
                b.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                if (child.gameObject.activeSelfValue) Deactivate(child.gameObject);
            }
        }

        static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                Object[] batch = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
            live.RemoveAll(o => o.destroyed);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                bool active = go.activeInHierarchy;
                foreach (Component c in go.components.ToArray()) DestroyComponent(c, active);
                go.transform.Attach(null);
                go.destroyed = true;
            }
            else if (o is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour b && b.awoken)
            {
                if (active && b.enabledValue) Call(b, "OnDisable", null);
                Call(b, "OnDestroy", null);
                b.StopAllCoroutines();
            }
            c.destroyed = true;
        }

        #region Instantiate

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(source, map);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);
            }
            Transform t = root.transform;
            if (parent != null)
            {
                t.Attach(parent);
            }
            else
            {
                t.localPositionValue = source.transform.position;
                t.localEulerValue = source.transform.eulerAngles;
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;
            Activate(root);
            return original is GameObject ? root : map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { layer = source.layer };
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            map[source.transform] = copy.transform;
            Transform from = source.transform, to = copy.transform;
            to.localPositionValue = from.localPositionValue;
            to.localEulerValue = from.localEulerValue;
            to.localScale = from.localScale;
            foreach (Component c in source.components.Skip(1)) map[c] = copy.AddRaw(c.GetType());
            foreach (Transform child in from.children) CloneTree(child.gameObject, map).transform.Attach(to);
            return copy;
        }

        /// <summary>Serialized fields: all of the engine's own components; public or [SerializeField] ones of scripts.</summary>
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour behaviour) ((Behaviour)to).enabledValue = behaviour.enabledValue;
            for (Type t = from.GetType(); t != null && t != typeof(object) && t != typeof(MonoBehaviour)
                 && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
                foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsInitOnly) continue;
                    if (!engine && (f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Jagged and multidimensional arrays pass this test, and so do lists of lists, so the
            // clone gets copies of them. Unity's serializer skips such multilevel containers, so
            // they are not carried to the clone there.
            if (t.IsArray) return Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Namespace != null && t.Namespace.StartsWith("UnityEngine") || t.IsSerializable;
            return t.IsClass && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(object);
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    // Null stays null in the copy, unlike Unity, whose serializer gives a null
                    // field of a custom serializable class a new instance with default values in
                    // the clone.
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case string _:
                    return value;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) newList.Add(CopyValue(item, map));
                    return newList;
            }
            Type type = value.GetType();
            if (type.IsValueType) return value;
            // The copy takes the value's runtime type, so a field declared as a base class keeps
            // its derived instance. Without [SerializeReference], Unity serializes such a field as
            // its declared type only.
            object clone = Activator.CreateInstance(type, true);
            CopyFields(value, clone, map);
            return clone;
        }

        #endregion
    }
}
