// A stand-in for the Unity engine's player loop, not Unity: the start calls Frame once per frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        // Builds a scene's objects by its name, as Unity would load the scene file.
        public static Action<string> BuildScene;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        private static string sceneToLoad;
        private static int frame;

        public static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            // Every Awake runs before any Start.
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                // Awake waits for the next Frame here, while Unity calls it as soon as the object
                // is created or loaded.
                Call(b, "Awake");
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.awoken && b.enabled && !b.started).ToList())
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>().Where(b => b.started).ToList())
            {
                if (b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "Update");
            }

            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) coroutines.Remove(c);
                else if (c.frame < frame && Time.time >= c.resumeAt) Step(c);
            }

            Collide();

            while (toDestroy.Count > 0)
            {
                Object o = toDestroy[0];
                toDestroy.RemoveAt(0);
                DestroyNow(o);
            }
            Input.EndFrame();

            if (sceneToLoad != null) Load(sceneToLoad);
        }

        // Destroys the scene's objects, then builds the named scene for the next frame.
        public static void Load(string scene)
        {
            sceneToLoad = null;
            Application.quit = false;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) DestroyNow(g);
            objects.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            touching.Clear();
            SceneManager.activeScene = scene;
            BuildScene?.Invoke(scene);
        }

        internal static void LoadAtFrameEnd(string scene) { sceneToLoad = scene; }

        // A prefab is an asset: it stays out of the live scene until it is cloned.
        public static GameObject Prefab(GameObject g)
        {
            objects.Remove(g);
            foreach (Transform child in g.transform) Prefab(child.gameObject);
            return g;
        }

        internal static IEnumerable<T> Live<T>()
        {
            return objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>());
        }

        internal static void Destroy(Object o) { toDestroy.Add(o); }

        private static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                foreach (Transform child in g.transform) DestroyNow(child.gameObject);
                foreach (Component c in g.components.ToList()) DestroyNow(c);
                g.transform.parent = null;
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour) Call(c, "OnDestroy");
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        internal static void Step(Coroutine c)
        {
            c.frame = frame;
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            WaitForSeconds wait = c.routine.Current as WaitForSeconds;
            c.resumeAt = Time.time + (wait == null ? 0 : wait.seconds);
            if (!coroutines.Contains(c)) coroutines.Add(c);
        }

        // Sends OnTriggerEnter2D to both objects when two enabled colliders begin to overlap.
        private static void Collide()
        {
            List<Collider2D> cols = Live<Collider2D>().Where(c => c.enabled).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < cols.Count; i++)
            {
                for (int j = i + 1; j < cols.Count; j++)
                {
                    // Any two enabled overlapping colliders trigger here, while Unity needs a
                    // trigger collider and a Rigidbody2D on one of the pair.
                    if (!cols[i].Overlaps(cols[j])) continue;
                    now.Add((cols[i], cols[j]));
                    if (touching.Contains((cols[i], cols[j]))) continue;
                    Trigger(cols[i], cols[j]);
                    Trigger(cols[j], cols[i]);
                }
            }
            touching = now;
        }

        private static void Trigger(Collider2D self, Collider2D other)
        {
            if (!self || !other) return;
            foreach (MonoBehaviour b in self.GetComponents<MonoBehaviour>()) Call(b, "OnTriggerEnter2D", other);
        }

        internal static GameObject Clone(GameObject original, Transform parent, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map);
            // Fields that referred into the original's hierarchy point at the clone's counterpart.
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = f.GetValue(pair.Key);
                        if (value is Object o && map.TryGetValue(o, out Object mapped)) value = mapped;
                        // Every instance field is copied here, private and non-serialized ones
                        // included, while Unity's Instantiate copies only serialized state.
                        f.SetValue(pair.Value, value);
                    }
                }
            }
            copy.transform.parent = parent;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.rotation = original.transform.rotation;
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                map[c] = copy.AddComponent(c.GetType());
            }
            foreach (Transform child in original.transform)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parent = copy.transform;
                childCopy.transform.localPosition = child.localPosition;
            }
            return copy;
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // Calls a script's message by name; as in Unity, an exception is logged and the frame goes on.
        private static void Call(Component target, string message, params object[] args)
        {
            (Type, string) key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                methods[key] = m = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            try
            {
                m?.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }
    }
}
