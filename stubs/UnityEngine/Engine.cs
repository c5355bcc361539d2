// Stand-in for the Unity engine, not Unity: a windowless runtime that lets the game's scripts run.
// This file is the engine's loop: the scene, frames, coroutines, messages, and the host's entry points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static int activeScene = -1;
        static int pendingScene = -1;
        internal static double now;

        public static bool Quitted { get; internal set; }

        /// <summary>Registers the next scene of the build: its name and what builds its objects.</summary>
        public static void AddScene(string name, Action build) => scenes.Add(new KeyValuePair<string, Action>(name, build));

        /// <summary>Takes an object out of the scene and serves it to Resources.Load under path.</summary>
        public static void AddPrefab(string path, GameObject prefab)
        {
            foreach (GameObject o in prefab.Tree()) objects.Remove(o);
            prefabs[path] = prefab;
        }

        /// <summary>Forgets the scenes, prefabs, objects and time of an earlier run.</summary>
        public static void Reset()
        {
            objects.Clear(); doomed.Clear(); routines.Clear(); prefabs.Clear(); scenes.Clear();
            activeScene = pendingScene = -1;
            now = 0;
            Time.timeScale = 1f;
            Quitted = false;
        }

        internal static string SceneName(int index) => scenes[index].Key;

        internal static int SceneIndex(string name) => scenes.FindIndex(s => s.Key == name);

        internal static void RequestLoad(int index) => pendingScene = index;

        /// <summary>Loads a scene at once: the old objects go, the new ones are built and awoken.</summary>
        public static void LoadNow(int index)
        {
            pendingScene = -1;
            foreach (GameObject o in objects) o.gone = true;
            objects.Clear(); doomed.Clear(); routines.Clear();
            activeScene = index;
            Console.WriteLine("scene " + index + " (" + SceneName(index) + ") loaded");
            scenes[index].Value();
            foreach (GameObject o in objects.ToArray()) o.Awaken();
        }

        /// <summary>
        /// One frame: Start for behaviours that have not started, the host's input, Update, the bodies'
        /// moves, the coroutines that are due, then destructions and a requested scene load.
        /// </summary>
        public static void Frame(Action input = null)
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;
            bool started = true;
            while (started)
            {
                started = false;
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (b.awoken && !b.started && b.enabled && b.gameObject.activeInHierarchy)
                    {
                        b.started = started = true;
                        Send(b, "Start", null);
                    }
                }
            }
            input?.Invoke();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.started && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update", null);
            }
            foreach (GameObject o in objects.ToArray())
            {
                Rigidbody2D body = o.GetComponent<Rigidbody2D>();
                if (body != null && !body.isKinematic && o.activeInHierarchy)
                    o.transform.position += new Vector3(body.velocity.x, body.velocity.y, 0f) * Time.deltaTime;
            }
            foreach (Routine r in routines.ToArray())
            {
                GameObject o = r.owner.gameObject;
                if (o.gone || !o.activeInHierarchy || (r.wake <= now + 1e-6 && !r.Step())) routines.Remove(r);
            }
            foreach (GameObject o in doomed)
            {
                foreach (GameObject d in o.Tree()) { d.gone = true; objects.Remove(d); }
                o.transform.SetParent(null);
            }
            doomed.Clear();
            if (pendingScene >= 0) LoadNow(pendingScene);
        }

        /// <summary>Plays frames for the given seconds, or until the game quits.</summary>
        public static void Play(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime) && !Quitted; i++) Frame();
        }

        /// <summary>Calls a script's message on each behaviour of an object that has it.</summary>
        public static bool SendToAll(GameObject o, string method, object arg)
        {
            bool received = false;
            foreach (Component c in o.components.ToArray())
            {
                if (c is MonoBehaviour b) received |= Send(b, method, arg);
            }
            return received;
        }

        /// <summary>Contacts as physics reports them: both objects hear of the other.</summary>
        public static void Trigger(GameObject a, GameObject b, bool enter)
        {
            string message = enter ? "OnTriggerEnter2D" : "OnTriggerExit2D";
            SendToAll(a, message, b.GetComponent<Collider2D>());
            SendToAll(b, message, a.GetComponent<Collider2D>());
        }

        public static void Collide(GameObject a, GameObject b)
        {
            SendToAll(a, "OnCollisionEnter2D", new Collision2D { gameObject = b });
            SendToAll(b, "OnCollisionEnter2D", new Collision2D { gameObject = a });
        }

        static MonoBehaviour[] Behaviours()
        {
            List<MonoBehaviour> all = new List<MonoBehaviour>();
            foreach (GameObject o in objects.ToArray())
            {
                foreach (Component c in o.components) if (c is MonoBehaviour b) all.Add(b);
            }
            return all.ToArray();
        }

        internal static bool Send(MonoBehaviour b, string method, object arg)
        {
            MethodInfo m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null) return false;
            try
            {
                m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Report(e.InnerException, b, method);
            }
            return true;
        }

        internal static void Report(Exception e, MonoBehaviour b, string where)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + " (" + b.GetType().Name + "." + where + ")");
        }

        internal static IEnumerator Invoking(MonoBehaviour b, string method, float delay, float repeat)
        {
            yield return new WaitForSeconds(delay);
            Send(b, method, null);
            while (repeat >= 0)
            {
                yield return new WaitForSeconds(repeat);
                Send(b, method, null);
            }
        }
    }

    internal class Routine
    {
        internal MonoBehaviour owner;
        internal IEnumerator body;
        internal double wake;

        /// <summary>Runs to the next yield; false once the coroutine has ended or failed.</summary>
        internal bool Step()
        {
            try
            {
                if (!body.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Engine.Report(e, owner, "coroutine");
                return false;
            }
            wake = Engine.now + (body.Current is WaitForSeconds w ? w.seconds : 0f);
            return true;
        }
    }
}
