// A plain stand-in for the Unity engine: its own small class that keeps the scene's objects and runs
// the frames, as the Unity player would. The host registers a builder for each scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Frames
    {
        public const float deltaTime = 0.02f;

        /// <summary>
        /// Script exceptions so far; each is logged and the frame goes on, as in Unity.
        /// </summary>
        public static int exceptions;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();
        internal static string sceneName;
        internal static string sceneToLoad;
        internal static int frameCount;

        private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        public static void AddScene(string name, Action build)
        {
            builders[name] = build;
        }

        public static void LoadScene(string name)
        {
            foreach (GameObject g in objects)
            {
                g.removed = true;
            }
            objects.Clear();
            sceneName = name;
            sceneToLoad = null;
            builders[name]();
            Console.WriteLine("[scene] " + name);
        }

        /// <summary>
        /// Takes a template out of the scene, as Unity keeps prefabs among the assets.
        /// </summary>
        public static GameObject Prefab(GameObject template)
        {
            Remove(template);
            return template;
        }

        public static bool HasStarted(MonoBehaviour behaviour)
        {
            return behaviour.started;
        }

        internal static void Remove(GameObject g)
        {
            g.removed = true;
            objects.Remove(g);
            foreach (Transform child in g.transform.children)
            {
                Remove(child.gameObject);
            }
        }

        /// <summary>
        /// Runs frames for that long with the arrow keys' axes held.
        /// </summary>
        public static void Run(float seconds, Vector2 axes = default)
        {
            for (int i = Mathf.RoundToInt(seconds / deltaTime); i > 0; i--)
            {
                Step(axes);
            }
        }

        public static void Step(Vector2 axes = default, bool mouse = false, KeyCode key = KeyCode.None)
        {
            Input.axes = axes;
            Input.mouse = mouse;
            Input.key = key;
            frameCount++;
            // Every frame lasts exactly 0.02 s of game time, while in Unity deltaTime follows the
            // real length of each frame.
            Time.deltaTime = deltaTime;
            Time.time = frameCount * deltaTime;

            // Objects created by a Start are started in the same pass.
            for (int i = 0; i < objects.Count; i++)
            {
                foreach (MonoBehaviour behaviour in Behaviours(objects[i]))
                {
                    if (!behaviour.started && behaviour.gameObject.activeInHierarchy)
                    {
                        behaviour.started = true;
                        Call(behaviour, "Start");
                    }
                }
            }

            List<MonoBehaviour> running = new List<MonoBehaviour>();
            foreach (GameObject g in objects.ToArray())
            {
                running.AddRange(Behaviours(g).FindAll(behaviour => behaviour.started && g.activeInHierarchy));
            }
            // FixedUpdate runs exactly once per frame, straight after every Update, and LateUpdate
            // is never called; in Unity FixedUpdate runs on its own fixed clock, zero or more
            // times a frame and before Update, and LateUpdate follows Update.
            running.ForEach(behaviour => Call(behaviour, "Update"));
            running.ForEach(behaviour => Call(behaviour, "FixedUpdate"));
            foreach (MonoBehaviour behaviour in running)
            {
                foreach (Routine routine in behaviour.routines.ToArray())
                {
                    if (!behaviour.gameObject.removed && behaviour.routines.Contains(routine) && routine.Due)
                    {
                        Catch(() => routine.Resume(behaviour));
                    }
                }
            }

            foreach (GameObject g in destroyed.ToArray())
            {
                Object.DestroyImmediate(g);
            }
            destroyed.Clear();
            if (sceneToLoad != null)
            {
                LoadScene(sceneToLoad);
            }
        }

        private static List<MonoBehaviour> Behaviours(GameObject g)
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (Component component in g.components)
            {
                if (component is MonoBehaviour behaviour)
                {
                    behaviours.Add(behaviour);
                }
            }
            return behaviours;
        }

        /// <summary>
        /// Calls the script's own Start, Update or FixedUpdate, of any access, the most derived one.
        /// </summary>
        private static void Call(MonoBehaviour behaviour, string name)
        {
            if (behaviour.gameObject.removed)
            {
                return;
            }
            Type type = behaviour.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                methods[(type, name)] = method;
            }
            if (method != null)
            {
                Catch(() => method.Invoke(behaviour, null));
            }
        }

        private static void Catch(Action script)
        {
            try
            {
                script();
            }
            catch (Exception e)
            {
                exceptions++;
                Debug.LogError(e is TargetInvocationException ? e.InnerException : e);
            }
        }
    }
}
