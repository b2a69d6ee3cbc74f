// Stand-in for the Unity player loop, its serializer's copy of objects, and scene loading
// (with UnityEngine.SceneManagement.SceneManager and Application). Not part of Unity's API:
// the host (example/ and the tests) builds scenes and runs frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public double wakeAt;
            public int frame;
        }

        internal static double now;
        static int frame;
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<(GameObject target, double at)> destroyQueue = new List<(GameObject, double)>();
        static List<Routine> routines = new List<Routine>();
        internal static int? sceneToLoad;
        public static Dictionary<int, Action> scenes = new Dictionary<int, Action>();

        /// <summary>Clears every scene object, timer and saved setting, as a fresh start of the game.</summary>
        public static void Reset()
        {
            objects.Clear();
            destroyQueue.Clear();
            routines.Clear();
            scenes.Clear();
            sceneToLoad = null;
            now = frame = 0;
            PlayerPrefs.values.Clear();
            Screen.currentResolution = Screen.resolutions[1];
            Screen.fullScreen = true;
            QualitySettings.level = 2;
            RenderSettings.skybox = null;
            Application.quitting = false;
            Physics.touching.Clear();
        }

        /// <summary>Takes a built object and its children out of the scene, as a prefab asset.</summary>
        public static GameObject Prefab(GameObject root)
        {
            root.inScene = false;
            objects.Remove(root);
            foreach (var child in root.transform.children)
            {
                Prefab(child.gameObject);
            }
            return root;
        }

        /// <summary>Sets an object's serialized fields, as a scene or prefab file does.</summary>
        public static T Set<T>(T target, params object[] namesAndValues)
        {
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                var field = target.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                field.SetValue(target, namesAndValues[i + 1]);
            }
            return target;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++)
            {
                Frame();
            }
        }

        /// <summary>
        /// This stub runs FixedUpdate exactly once per frame, one step of Time.deltaTime; Unity
        /// runs it on its own fixed timestep, zero or more times a frame.
        /// </summary>
        public static void Frame()
        {
            frame++;
            now += Time.deltaTime;
            Call("FixedUpdate");
            Physics.Step();
            Call("Update");
            foreach (var routine in routines.ToList())
            {
                if (routine.frame < frame && now >= routine.wakeAt - 1e-6)
                {
                    routines.Remove(routine);
                    Advance(routine);
                }
            }
            Call("LateUpdate");
            foreach (var due in destroyQueue.Where(d => d.at <= now + 1e-6).ToList())
            {
                destroyQueue.Remove(due);
                DestroyNow(due.target);
            }
            if (sceneToLoad is int index)
            {
                sceneToLoad = null;
                if (scenes.TryGetValue(index, out var build))
                {
                    objects.Where(o => o.transform.parent == null).ToList().ForEach(DestroyNow);
                    build();
                }
                else
                {
                    Debug.Log("Scene " + index + " is not in the build");
                }
            }
        }

        static List<MonoBehaviour> Behaviours() => objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        static bool Live(Component c) => c && c.gameObject.activeInHierarchy && c.gameObject.inScene;

        static void Call(string message)
        {
            // Start is called here, but Awake and OnEnable never are, unlike Unity, which calls
            // them when the component is added or the scene loads.
            foreach (var behaviour in Behaviours().Where(b => !b.started))
            {
                behaviour.started = true;
                Invoke(behaviour, "Start");
            }
            foreach (var behaviour in Behaviours().Where(b => b.started))
            {
                if (Live(behaviour))
                {
                    Invoke(behaviour, message);
                }
            }
        }

        /// <summary>Sends a message to every script on the object, as Unity's physics messages do.</summary>
        internal static void Send(GameObject target, string message, object argument)
        {
            foreach (var behaviour in target.components.OfType<MonoBehaviour>().ToList())
            {
                if (Live(behaviour))
                {
                    Invoke(behaviour, message, argument);
                }
            }
        }

        static void Invoke(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            var method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == arguments.Length);
            try
            {
                method?.Invoke(behaviour, arguments);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs a script's exception and goes on with the frame.
                Debug.Log(e.InnerException);
            }
        }

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator steps) => Advance(new Routine { owner = owner, steps = steps });

        static void Advance(Routine routine)
        {
            if (!Live(routine.owner))
            {
                return;
            }
            try
            {
                if (!routine.steps.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
                return;
            }
            routine.frame = frame;
            // Only WaitForSeconds sets a wake time. Any other yielded value, including a nested
            // IEnumerator, resumes on the next frame, whereas Unity waits for a nested coroutine
            // to finish.
            routine.wakeAt = now + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0);
            routines.Add(routine);
        }

        static void DestroyNow(GameObject target)
        {
            if (target.destroyed)
            {
                return;
            }
            foreach (var child in target.transform.children.ToList())
            {
                DestroyNow(child.gameObject);
            }
            target.transform.parent?.children.Remove(target.transform);
            target.destroyed = true;
            target.components.ForEach(c => c.destroyed = true);
            objects.Remove(target);
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (; type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly)
                    {
                        yield return field;
                    }
                }
            }
        }

        /// <summary>Unity's serializer leaves no list, event or serializable class field null.</summary>
        internal static void InitFields(object target)
        {
            foreach (var field in SerializedFields(target.GetType()))
            {
                var type = field.FieldType;
                if (field.GetValue(target) == null && type.IsClass && !type.IsAbstract && !type.IsArray && type != typeof(string)
                    && !typeof(Object).IsAssignableFrom(type))
                {
                    field.SetValue(target, Activator.CreateInstance(type));
                }
            }
        }

        internal static GameObject Clone(GameObject original, Transform parent)
        {
            var copies = new Dictionary<object, object>();
            var copy = CloneTree(original, copies);
            copy.transform.SetParent(parent, false);
            object Map(object value) => value != null && copies.TryGetValue(value, out var mapped) ? mapped : value;
            foreach (var pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                foreach (var field in SerializedFields(pair.Key.GetType()))
                {
                    var value = field.GetValue(pair.Key);
                    if (value is Events.UnityEventBase)
                    {
                        // Event fields in the copy start empty, so persistent listeners set on the
                        // original are not carried over, unlike Unity's Instantiate.
                        value = Activator.CreateInstance(field.FieldType);
                    }
                    else if (value is IList list && field.FieldType.IsGenericType)
                    {
                        var newList = (IList)Activator.CreateInstance(field.FieldType);
                        foreach (var item in list)
                        {
                            newList.Add(Map(item));
                        }
                        value = newList;
                    }
                    // Values other than lists, events and references inside the cloned tree go to
                    // the copy as the same object, so a serializable class field is shared with
                    // the original. Unity gives the copy its own deep copy.
                    field.SetValue(pair.Value, Map(value));
                }
            }
            return copy;
        }

        static GameObject CloneTree(GameObject original, Dictionary<object, object> copies)
        {
            var copy = new GameObject(original.name) { tag = original.tag, layer = original.layer, active = original.active };
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                var newComponent = (Component)Activator.CreateInstance(component.GetType(), true);
                newComponent.gameObject = copy;
                copy.components.Add(newComponent);
                copies[component] = newComponent;
            }
            foreach (var child in original.transform.children)
            {
                CloneTree(child.gameObject, copies).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host ends the game when it sees it.</summary>
        public static bool quitting;

        public static void Quit() => quitting = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The scene's objects go at the end of the frame and the scene registered for the index is built.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
