// A stand-in for the Unity engine (UnityEngine.dll), not the engine: objects, components and the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object o)
        {
            return this == o as Object;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject O = (GameObject)original;
            GameObject C = new GameObject(O.name + "(Clone)");
            C.tag = O.tag;
            C.transform.position = position;
            C.transform.rotation = rotation;
            // Children are not cloned, and component fields are copied shallowly, so a copied
            // reference still points at the original's objects. Unity clones the child hierarchy
            // too and remaps references inside it.
            foreach (Component P in O.components.Skip(1))
            {
                // A copy of a script that has already started keeps its started flag, so its Start
                // never runs, whereas Unity calls Start on every new instance.
                Component K = (Component)P.MemberwiseClone();
                K.gameObject = C;
                C.components.Add(K);
            }
            return C;
        }

        /// <summary>
        /// Takes effect at once here and accepts only GameObjects, unlike Unity, which destroys at
        /// the end of the frame and also accepts components.
        /// </summary>
        public static void Destroy(Object obj)
        {
            GameObject G = (GameObject)obj;
            foreach (Transform T in G.transform.children.ToArray())
            {
                Destroy(T.gameObject);
            }
            G.transform.parent = null;
            G.components.ForEach(C => C.destroyed = true);
            G.destroyed = true;
            GameObject.All.Remove(G);
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> All = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            All.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Only sets the flag here; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T C = new T();
            C.gameObject = this;
            components.Add(C);
            return C;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return components.OfType<T>().Concat(transform.children.SelectMany(C => C.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public static GameObject Find(string name)
        {
            return All.FirstOrDefault(G => G.activeInHierarchy && G.name == name);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return All.Where(G => G.activeInHierarchy && G.tag == tag).ToArray();
        }

        // Calls the method by name on each component that has it, as Unity delivers animation events and UI calls.
        public void SendMessage(string methodName, object value = null)
        {
            bool Received = false;
            foreach (Component C in components.ToArray())
            {
                Received |= Engine.Message(C, methodName, value);
            }
            if (!Received)
            {
                Console.WriteLine("SendMessage " + methodName + " has no receiver on " + name + "!");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine C = new Coroutine { owner = this, routine = routine };
            Engine.Routines.Add(C);
            C.Step();
            return C;
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.Routines.Remove(routine);
        }

        public void StopAllCoroutines()
        {
            Engine.Routines.RemoveAll(C => C.owner == this);
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(Later(methodName, time)).owner = null;
        }

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, GetType().GetMethod(methodName, Engine.Flags), null);
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentT;
        Vector3 pos;
        /// <summary>
        /// Setting rotation here neither turns nor moves the children, unlike Unity.
        /// </summary>
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position
        {
            get { return pos; }
            set
            {
                Vector3 D = value - pos;
                pos = value;
                children.ForEach(C => C.position = C.position + D);
            }
        }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                if (parentT != null)
                {
                    parentT.children.Remove(this);
                }
                parentT = value;
                if (value != null)
                {
                    value.children.Add(this);
                }
            }
        }

        public Transform root { get { return parentT == null ? this : parentT.root; } }

        public void LookAt(Vector3 worldPosition)
        {
            rotation = Quaternion.LookRotation(worldPosition - pos);
        }

        public void Translate(Vector3 translation)
        {
            position = pos + rotation * translation;
        }
    }
}
