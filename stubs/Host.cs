// Stand-in for the Unity engine's own part, which the scripts never call: the build settings, prefab
// assets, scene loading, the messages sent to scripts and the frame loop with its plain trigger physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        private static HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();
        private static AsyncOperation loadOperation;
        private static int loadIndex;
        private static bool loading;

        internal class Routine
        {
            public IEnumerator routine;
            public float wait;
        }

        /// <summary>
        /// The build settings: the action builds the scene's objects and sets their serialized fields;
        /// Awake and OnEnable follow, in creation order.
        /// </summary>
        public static void AddScene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>
        /// A new object kept out of the scene as an asset, with its children; Instantiate copies join it.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name) { asset = true };

        /// <summary>
        /// Runs one frame: a pending scene load, trigger physics, Start, Update, coroutines and invokes, LateUpdate.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime * Time.timeScale;
            if (loadOperation != null)
            {
                AsyncOperation operation = loadOperation;
                if (operation.progress < 0.9f)
                {
                    operation.progress = Math.Min(0.9f, operation.progress + 0.3f);
                }
                else
                {
                    Load(loadIndex);
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }

            if (Time.timeScale > 0f)
            {
                Physics();
            }

            Each(m =>
            {
                if (!m.started)
                {
                    m.started = true;
                    Send(m, "Start", null);
                }
            });
            Each(m => Send(m, "Update", null));
            Each(m =>
            {
                foreach (Routine running in m.routines.ToArray())
                {
                    if ((running.wait -= Time.deltaTime) <= 0f && m.routines.Contains(running))
                    {
                        Step(m, running);
                    }
                }
            });
            Each(m => Send(m, "LateUpdate", null));
        }

        internal static void Load(int buildIndex)
        {
            foreach (GameObject gameObject in objects.Where(g => g.InScene).ToArray())
            {
                Object.DestroyImmediate(gameObject);
            }

            objects.RemoveAll(g => !g.InScene);
            contacts.Clear();
            loadOperation = null;
            loading = true;
            scenes[buildIndex]();
            loading = false;
            Wake(null);
        }

        internal static AsyncOperation LoadAsync(int buildIndex)
        {
            loadIndex = buildIndex;
            return loadOperation = new AsyncOperation();
        }

        internal static List<GameObject> Live() => objects.Where(g => g.InScene && g.activeInHierarchy).ToList();

        /// <summary>
        /// Sends Awake and OnEnable, once, to the behaviours under root (all when null) on active scene objects.
        /// </summary>
        internal static void Wake(Transform root)
        {
            if (loading)
            {
                return;
            }

            foreach (GameObject gameObject in Live().Where(g => root == null || Below(g.transform, root)))
            {
                foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => !b.awake).ToArray())
                {
                    behaviour.awake = true;
                    Send(behaviour, "Awake", null);
                    Send(behaviour, "OnEnable", null);
                }
            }
        }

        /// <summary>
        /// Calls the behaviour's method of that name, private or public, when it has one.
        /// </summary>
        internal static void Send(MonoBehaviour behaviour, string methodName, object value)
        {
            MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, value == null ? null : new[] { value }, null);
        }

        internal static void Step(MonoBehaviour behaviour, Routine running)
        {
            if (running.routine.MoveNext())
            {
                running.wait = (running.routine.Current as WaitForSeconds)?.seconds ?? 0f;
            }
            else
            {
                behaviour.routines.Remove(running);
            }
        }

        /// <summary>
        /// Copies the object with its children and components; field values are copied as they are.
        /// </summary>
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;

            foreach (Component component in original.components)
            {
                Component clone = (Component)Activator.CreateInstance(component.GetType());
                clone.gameObject = copy;
                for (Type type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(clone, field.GetValue(component));
                    }
                }

                copy.components.Add(clone);
            }

            foreach (Transform child in original.transform.children)
            {
                Clone(child.gameObject, copy.transform);
            }

            return copy;
        }

        private static bool Below(Transform transform, Transform root)
        {
            for (; transform != null; transform = transform.parent)
            {
                if (transform == root)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Goes over the enabled, awake behaviours on active scene objects, those made meanwhile included.
        /// </summary>
        private static void Each(Action<MonoBehaviour> action)
        {
            for (int i = 0; i < objects.Count; i++)
            {
                if (objects[i].InScene && objects[i].activeInHierarchy)
                {
                    foreach (MonoBehaviour behaviour in objects[i].components.OfType<MonoBehaviour>().ToArray())
                    {
                        if (behaviour.enabled && behaviour.awake)
                        {
                            action(behaviour);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two enabled boxes, one of them a trigger, that overlap get OnTriggerEnter once, OnTriggerStay
        /// on each later frame and OnTriggerExit when they part, each with the other collider.
        /// </summary>
        private static void Physics()
        {
            List<BoxCollider> colliders = Live().SelectMany(g => g.components.OfType<BoxCollider>()).Where(c => c.enabled).ToList();
            HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if ((colliders[i].isTrigger || colliders[j].isTrigger) && Overlap(colliders[i], colliders[j]))
                    {
                        touching.Add((colliders[i], colliders[j]));
                    }
                }
            }

            foreach ((BoxCollider a, BoxCollider b) in touching)
            {
                Touch(a, b, contacts.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
            }

            foreach ((BoxCollider a, BoxCollider b) in contacts)
            {
                if (!touching.Contains((a, b)) && a.enabled && b.enabled)
                {
                    Touch(a, b, "OnTriggerExit");
                }
            }

            contacts = touching;
        }

        private static void Touch(BoxCollider a, BoxCollider b, string message)
        {
            a.gameObject.SendMessage(message, b);
            b.gameObject.SendMessage(message, a);
        }

        private static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3 distance = a.transform.position + a.center - b.transform.position - b.center;
            Vector3 reach = (a.size + b.size) * 0.5f;
            return Math.Abs(distance.x) < reach.x && Math.Abs(distance.y) < reach.y && Math.Abs(distance.z) < reach.z;
        }
    }
}
