// Stand-in for the engine's player loop (UnityEngine is not rebuilt): the host program or a test
// drives the frames; the engine's own lifecycle runs inside them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The frame loop that the host runs. Each frame: posted work, Start, FixedUpdate (one fixed
    /// step a frame), the pointer's messages, Update, timers, coroutines, LateUpdate, then
    /// the destroys queued during the frame.
    /// </summary>
    public static class EngineHost
    {
        private static List<Action> posted = new List<Action>();
        private static readonly List<(float At, Action Action)> timers = new List<(float, Action)>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static GameObject mouseTarget;

        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();

        /// <summary>Runs the action at the start of the next frame, never inside the call.</summary>
        public static void Post(Action action)
        {
            posted.Add(action);
        }

        /// <summary>Runs the action once the given seconds of game time have passed.</summary>
        public static void After(float seconds, Action action)
        {
            timers.Add((Time.time + seconds, action));
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.Advance();

            List<Action> now = posted;
            posted = new List<Action>();
            foreach (Action action in now)
            {
                action();
            }

            foreach (MonoBehaviour behaviour in Running().Where(b => !b.started))
            {
                if (behaviour.isActiveAndEnabled && !behaviour.started)
                {
                    behaviour.RunStart();
                }
            }

            foreach (MonoBehaviour behaviour in Running().Where(b => b.started))
            {
                if (behaviour.isActiveAndEnabled)
                {
                    behaviour.SendMessage("FixedUpdate");
                }
            }

            SendMouseMessages();

            foreach (MonoBehaviour behaviour in Running().Where(b => b.started))
            {
                if (behaviour.isActiveAndEnabled)
                {
                    behaviour.SendMessage("Update");
                }
            }

            foreach (var timer in timers.Where(t => t.At <= Time.time).ToList())
            {
                timers.Remove(timer);
                timer.Action();
            }

            foreach (Coroutine coroutine in Coroutines.ToList())
            {
                if (coroutine.Ready)
                {
                    coroutine.Step();
                }
            }

            foreach (MonoBehaviour behaviour in Running().Where(b => b.started))
            {
                if (behaviour.isActiveAndEnabled)
                {
                    behaviour.SendMessage("LateUpdate");
                }
            }

            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj)
                {
                    obj.DestroyNow();
                }
            }
            SceneManagement.SceneManager.FinishOperations();
        }

        /// <summary>
        /// The pointer's messages to objects, before Update: a press picks the collider under the
        /// pointer as seen by the main camera, and the release sends OnMouseUp to its object.
        /// </summary>
        private static void SendMouseMessages()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Camera view = Camera.main;
                mouseTarget = view && Physics.Raycast(view.PixelRay(Input.mousePosition), out RaycastHit hit) ? hit.collider.gameObject : null;
            }
            if (Input.GetMouseButtonUp(0) && mouseTarget)
            {
                foreach (MonoBehaviour behaviour in mouseTarget.GetComponents<MonoBehaviour>().Where(b => b.isActiveAndEnabled))
                {
                    behaviour.SendMessage("OnMouseUp");
                }
                mouseTarget = null;
            }
        }

        private static List<MonoBehaviour> Running()
        {
            return Behaviours.Where(b => b.isActiveAndEnabled).ToList();
        }

        /// <summary>Runs the given number of frames.</summary>
        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>Runs frames until done is true or maxFrames have run; returns done.</summary>
        public static bool RunUntil(Func<bool> done, int maxFrames = 100000)
        {
            for (int i = 0; i < maxFrames && !done(); i++)
            {
                Frame();
            }
            return done();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void RunSeconds(float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end)
            {
                Frame();
            }
        }

        /// <summary>Destroys every object, unloads the scenes and starts the clock again.</summary>
        public static void Reset()
        {
            foreach (GameObject g in GameObject.Live.Where(g => g.transform.parent == null))
            {
                g.DestroyNow();
            }
            posted.Clear();
            timers.Clear();
            destroyQueue.Clear();
            mouseTarget = null;
            Behaviours.Clear();
            Coroutines.Clear();
            Time.Reset();
            SceneManagement.SceneManager.Reset();
        }
    }
}
