// Stand-in for the Unity engine, not Unity: objects, components, transforms and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string ownName;

        public virtual string name { get => ownName; set => ownName = value; }

        /// <summary>Clones an object with its components' values and its children into the scene.</summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned here, and a component throws InvalidCastException.
            // Unity copies the component's object and returns the copied component.
            GameObject copy = Clone((GameObject)(Object)original, null);
            copy.name = original.name + "(Clone)";
            copy.Awaken();
            return (T)(Object)copy;
        }

        static GameObject Clone(GameObject original, Transform parent)
        {
            GameObject copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            copy.components.Clear();
            foreach (Component c in original.components)
            {
                Component k = (Component)c.MemberwiseClone();
                k.gameObject = copy;
                copy.components.Add(k);
                if (k is MonoBehaviour b) b.awoken = b.started = false;
                if (k is Transform t)
                {
                    copy.transform = t;
                    t.parent = null;
                    t.children = new List<Transform>();
                }
            }
            foreach (Transform child in original.transform.children) Clone(child.gameObject, copy.transform);
            copy.transform.SetParent(parent);
            return copy;
        }

        /// <summary>The components of type T on the active objects of the scene.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject o in Engine.objects)
            {
                // Only the first T on each object is taken, while Unity returns every matching
                // component.
                if (o.activeInHierarchy && o.GetComponent<T>() != null) found.Add(o.GetComponent<T>());
            }
            return found.ToArray();
        }

        /// <summary>The object leaves the scene at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // A component passed here is ignored, while Unity removes it from its object.
            if (obj is GameObject o && !Engine.doomed.Contains(o)) Engine.doomed.Add(o);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf = true;
        internal bool gone;
        public string tag = "Untagged";

        public Transform transform { get; internal set; }

        /// <summary>A new object joins the scene; a RectTransform among the types becomes its transform.</summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            transform = (Transform)AddComponent(Array.IndexOf(types, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            foreach (Type t in types)
            {
                if (t != typeof(RectTransform)) AddComponent(t);
            }
            Engine.objects.Add(this);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T found) return found;
            }
            return default(T);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // No OnEnable or OnDisable is sent, unlike Unity. Activating only runs Awake for
            // behaviours not yet awoken.
            if (value) Awaken();
        }

        /// <summary>
        /// Matches the bare name only. Unity also accepts a path with slashes, which finds nothing
        /// here.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.Find(o => o.name == name && o.activeInHierarchy);

        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.FindAll(o => o.tag == tag && o.activeInHierarchy).ToArray();

        public void SendMessage(string methodName)
        {
            if (!Engine.SendToAll(this, methodName, null)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>The object and its children, depth first.</summary>
        internal List<GameObject> Tree()
        {
            List<GameObject> all = new List<GameObject> { this };
            foreach (Transform child in transform.children) all.AddRange(child.gameObject.Tree());
            return all;
        }

        /// <summary>Awake, once, for the behaviours of an active object in the scene and of its children.</summary>
        internal void Awaken()
        {
            if (!activeInHierarchy || !Engine.objects.Contains(this)) return;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken)
                {
                    b.awoken = true;
                    Engine.Send(b, "Awake", null);
                }
            }
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Awaken();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public string tag { get => gameObject.tag; set => gameObject.tag = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Transform : Component, IEnumerable
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Vector3 eulerAngles;
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; internal set; }

        public void SetParent(Transform p)
        {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public Transform Find(string n) => children.Find(c => c.name == n);

        /// <summary>The children, as foreach walks them.</summary>
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        /// <summary>
        /// The angles are added without wrapping, so they can go below 0 or past 360. Unity rotates
        /// through a quaternion and reads eulerAngles back within 0 to 360.
        /// </summary>
        public void Rotate(Vector3 eulers) => eulerAngles += eulers;
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs at once up to the first yield, then on later frames while the object is active.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            Routine r = new Routine { owner = this, body = routine };
            if (r.Step()) Engine.routines.Add(r);
        }

        public void Invoke(string methodName, float time) => StartCoroutine(Engine.Invoking(this, methodName, time, -1f));

        public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Engine.Invoking(this, methodName, time, repeatRate));

        public static void print(object message) => Debug.Log(message);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
