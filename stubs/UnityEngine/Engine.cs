/*
 * A plain stand-in for the Unity engine's player loop, not the engine. One frame is 0.02 s: Awake
 * and Start for what has not started, in creation order; FixedUpdate; the physics step; Update;
 * then the coroutines that are due. Inactive objects and disabled scripts get no calls, and an
 * exception in a callback is printed while the frame goes on. Show prints the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>The running scene, in creation order.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static int frame;

        /// <summary>Empties the scene and starts time, input and Random afresh.</summary>
        public static void Reset()
        {
            objects.Clear();
            coroutines.Clear();
            frame = 0;
            Time.time = 0;
            Random.generator = new System.Random(1);
            Input.Set(new KeyCode[0], 0, 0, 0);
            Input.Set(new KeyCode[0], 0, 0, 0);
            Cursor.lockState = CursorLockMode.None;
            Physics.Reset();
        }

        /// <summary>Takes an object and its children out of the running scene, to be instantiated.</summary>
        public static GameObject Prefab(GameObject root)
        {
            root.inScene = false;
            objects.Remove(root);
            foreach (Transform child in root.transform.children)
                Prefab(child.gameObject);
            return root;
        }

        public static void Frame()
        {
            Time.time = frame++ * Time.deltaTime;
            for (bool pending = true; pending;)
            {
                pending = false;
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (!b.awoken)
                    {
                        b.awoken = pending = true;
                        Call(b, "Awake");
                    }
                    if (!b.started && b.enabled && b.gameObject.activeInHierarchy)
                    {
                        b.started = pending = true;
                        Call(b, "Start");
                    }
                }
            }
            foreach (MonoBehaviour b in Behaviours())
                Call(b, "FixedUpdate");
            Physics.Step();
            foreach (MonoBehaviour b in Behaviours())
                Call(b, "Update");
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!coroutines.Contains(c) || Time.time < c.wake)
                    continue;
                try
                {
                    c.Advance();
                }
                catch (Exception e)
                {
                    coroutines.Remove(c);
                    Report(e, c.owner, "coroutine");
                }
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Calls a script's message method, if it has one, while the script is enabled and its object active.</summary>
        static void Call(MonoBehaviour b, string method, object argument = null)
        {
            if ((b.enabled || method == "Awake") && b.gameObject.activeInHierarchy)
                Invoke(b, method, argument);
        }

        static void Invoke(Component c, string method, object argument)
        {
            var key = (c.GetType(), method);
            if (!methods.TryGetValue(key, out MethodInfo m))
                methods[key] = m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, c, method);
            }
        }

        static void Report(Exception e, Component c, string method) =>
            Console.WriteLine($"{e.GetType().Name}: {e.Message} ({c.GetType().Name}.{method} on {c.name})");

        /// <summary>Collision and trigger messages go to every script of the object.</summary>
        internal static void Send(GameObject g, string method, object argument)
        {
            foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToList())
                Invoke(b, method, argument);
        }

        /// <summary>The view: each active object with what it holds, then the cursor.</summary>
        public static string Show()
        {
            var view = new StringBuilder();
            foreach (GameObject g in objects.Where(g => g.activeInHierarchy))
            {
                view.Append($"{g.name} [{g.tag}] layer {g.layer} at {g.transform.position}");
                if (Math.Abs(g.transform.rotation.w) < 0.99999f)
                    view.Append($" turned {g.transform.rotation.eulerAngles}");
                foreach (Component c in g.components)
                {
                    if (c.View() is string shown)
                        view.Append("; " + shown);
                    if (c is MonoBehaviour b && !b.enabled)
                        view.Append("; disabled " + b.GetType().Name);
                }
                view.AppendLine();
            }
            return view.Append("cursor " + Cursor.lockState).ToString();
        }
    }
}
