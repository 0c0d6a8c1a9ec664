// A stand-in for the Unity engine (UnityEngine.dll), not the engine: the frame loop, time, physics and saved settings.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // The host's part, not a Unity API: runs frames of 0.02 s and unloads the scene.
    public static class Engine
    {
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static List<Coroutine> Routines = new List<Coroutine>();
        public static IEnumerable<GameObject> Objects { get { return GameObject.All; } }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Time.fixedDeltaTime); i++)
            {
                Time.time += Time.deltaTime;
                foreach (MonoBehaviour B in Live<MonoBehaviour>().Where(B => !B.started))
                {
                    B.started = true;
                    Message(B, "Start");
                }
                Array.ForEach(Live<MonoBehaviour>(), B => Message(B, "FixedUpdate"));
                Array.ForEach(Live<MonoBehaviour>(), B => Message(B, "Update"));
                foreach (Coroutine C in Routines.ToArray())
                {
                    if (Routines.Contains(C) && C.wakeAt <= Time.time + 0.001f)
                    {
                        Safe(C.Step);
                    }
                }
            }
        }

        public static void Unload()
        {
            foreach (GameObject G in GameObject.All.ToArray())
            {
                Object.Destroy(G);
            }
            Routines.Clear();
        }

        internal static T[] Live<T>() where T : Behaviour
        {
            return GameObject.All.Where(G => G.activeInHierarchy).SelectMany(G => G.GetComponents<T>()).Where(B => B.enabled).ToArray();
        }

        // Calls the method by name on one component, if it has it.
        internal static bool Message(Component C, string methodName, object value = null)
        {
            MethodInfo M = C.GetType().GetMethod(methodName, Flags);
            if (M != null)
            {
                Call(C, M, value);
            }
            return M != null;
        }

        internal static void Call(object target, MethodInfo method, object value)
        {
            Safe(() => method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { value }));
        }

        // A script's exception is printed, as Unity's console logs it, and the game goes on.
        static void Safe(Action action)
        {
            try
            {
                action();
            }
            catch (Exception E)
            {
                Exception I = E is TargetInvocationException ? E.InnerException : E;
                Console.WriteLine(I.GetType().Name + ": " + I.Message);
            }
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float wakeAt;

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                Engine.Routines.Remove(this);
                return;
            }
            WaitForSeconds W = routine.Current as WaitForSeconds;
            wakeAt = Time.time + (W == null ? 0.01f : W.seconds);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Frames always last 0.02 s here, unlike Unity, where deltaTime varies with the real frame
        /// time.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory here, unlike Unity, which saves them to disk between runs.
        /// </summary>
        static Dictionary<string, int> Values = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            int V;
            return Values.TryGetValue(key, out V) ? V : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }
    }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Counts a collider when its object's position lies within the radius, unlike Unity,
            // which tests the collider's shape against the sphere.
            return Engine.Live<Collider>().Where(C => Vector3.Distance(C.transform.position, position) <= radius).ToArray();
        }
    }

    public class Collision
    {
        /// <summary>
        /// Carries only the other collider, unlike Unity's Collision, which also gives contacts,
        /// impulse and relative velocity.
        /// </summary>
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }

        public Collision(Collider collider)
        {
            this.collider = collider;
        }
    }

    public class HideInInspector : Attribute
    {
    }
}
