// Stand-in for the Unity engine's player loop: the host steps frames in simulated time; each frame
// runs Start, Update, coroutines, Invoke timers and the end-of-frame destroys. Also Time, Input and
// WaitForSeconds, and the one place where the engine's own lines (sound, Android, URLs) are printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public double resumeAt;
            public int readyFrame;
            public bool stopped;
        }

        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
        }

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Behaviour> behaviours = new List<Behaviour>();
        internal static List<Routine> routines = new List<Routine>();
        internal static List<Timer> invokes = new List<Timer>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static double time;
        internal static int frame;

        /// <summary>Simulated seconds per frame.</summary>
        public static float step = 0.02f;

        /// <summary>Set by Application.Quit; the host stops its loop.</summary>
        public static bool quit;

        /// <summary>Where the engine's lines go (standard output by default).</summary>
        public static System.IO.TextWriter output = Console.Out;

        internal static void Print(string line)
        {
            output.WriteLine(line);
        }

        /// <summary>Runs frames for the given simulated seconds, or until quit.</summary>
        public static void Run(float seconds)
        {
            double end = time + seconds - step / 2;
            while (time < end && !quit)
                Step();
        }

        public static void Step()
        {
            frame++;
            time += step;
            // Here deltaTime is always step, whereas Unity measures each frame's real length. With
            // the default 0.02, fifty frames make one simulated second.
            Time.deltaTime = step;
            Time.time = (float)time;
            Input.BeginFrame();
            foreach (Behaviour behaviour in behaviours.ToArray())
            {
                if (behaviour is MonoBehaviour && IsRunning(behaviour) && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            // Each frame here calls only Start and Update. FixedUpdate, LateUpdate and OnGUI are
            // never called, which Unity would call.
            foreach (Behaviour behaviour in behaviours.ToArray())
            {
                if (behaviour is MonoBehaviour && IsRunning(behaviour) && behaviour.started)
                    Call(behaviour, "Update");
            }
            foreach (Routine routine in routines.ToArray())
            {
                if (!routine.stopped && IsDue(routine))
                    Guard(() => Advance(routine));
            }
            routines.RemoveAll(routine => routine.stopped);
            foreach (Timer timer in invokes.ToArray())
            {
                if (timer.owner == null)
                    invokes.Remove(timer);
                else if (timer.due <= time + 1e-6)
                {
                    if (timer.rate > 0)
                        timer.due += timer.rate;
                    else
                        invokes.Remove(timer);
                    Guard(() => FindMethod(timer.owner.GetType(), timer.method).Invoke(timer.owner, null));
                }
            }
            foreach (Object obj in destroyQueue.ToArray())
                DestroyNow(obj);
            destroyQueue.Clear();
        }

        /// <summary>Empties the world: objects, routines, timers, time, input, loaded resources and
        /// the PlayerPrefs read from file.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                go.destroyed = true;
                go.components.ForEach(component => component.destroyed = true);
            }
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            time = 0;
            frame = 0;
            quit = false;
            Time.time = 0;
            Input.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            UnityEngine.SceneManagement.SceneManager.Reset();
        }

        private static bool IsRunning(Behaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        internal static void Wake(Component component)
        {
            Behaviour behaviour = component as Behaviour;
            if (behaviour == null || behaviour.destroyed)
                return;
            // Here Awake runs whatever the object's active state is, unlike Unity, which holds
            // back Awake on an inactive object until it is activated.
            if (!behaviour.awoken)
            {
                behaviour.awoken = true;
                Call(behaviour, "Awake");
            }
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
                Call(behaviour, "OnEnable");
        }

        private static void Call(Behaviour behaviour, string name)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), name);
            if (method != null && method.GetParameters().Length == 0)
                Guard(() => method.Invoke(behaviour, null));
        }

        /// <summary>As in Unity, an exception in one script is logged and the frame goes on.</summary>
        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                string[] trace = (cause.StackTrace ?? "").Split('\n');
                Print("exception " + cause.GetType().Name + ": " + cause.Message + " " + trace[0].Trim());
            }
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>A method by name on the type or its bases, private ones included, as Unity finds
        /// its messages.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length <= 1)
                    {
                        found = method;
                        break;
                    }
                }
            }
            methods[(type, name)] = found;
            return found;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body)
        {
            Routine routine = new Routine { owner = owner };
            routine.stack.Push(body);
            routines.Add(routine);
            Advance(routine);
        }

        internal static void StopRoutines(Component owner)
        {
            foreach (Routine routine in routines)
            {
                if (routine.owner == (object)owner)
                    routine.stopped = true;
            }
        }

        private static bool IsDue(Routine routine)
        {
            if (routine.owner.destroyed || !routine.owner.gameObject.activeInHierarchy)
            {
                routine.stopped = true;
                return false;
            }
            if (routine.wait is WWW www)
            {
                // The network answers between two frames: the loop waits for it.
                www.Wait();
                return true;
            }
            return frame >= routine.readyFrame && time >= routine.resumeAt - 1e-6;
        }

        /// <summary>Runs the coroutine to its next yield: WaitForSeconds, WWW, a nested IEnumerator,
        /// or anything else for the next frame.</summary>
        private static void Advance(Routine routine)
        {
            routine.wait = null;
            while (routine.stack.Count > 0 && !routine.stopped)
            {
                IEnumerator top = routine.stack.Peek();
                if (!top.MoveNext())
                {
                    routine.stack.Pop();
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator nested)
                {
                    routine.stack.Push(nested);
                    continue;
                }
                // A yielded Coroutine or WaitForEndOfFrame is not recognised here and only waits
                // one frame. Unity instead waits for that coroutine to end, or for the end of the
                // current frame.
                routine.wait = yielded;
                routine.readyFrame = frame + 1;
                routine.resumeAt = yielded is WaitForSeconds wait ? time + wait.seconds : 0;
                return;
            }
            routine.stopped = true;
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                if (go.transform.parent != null)
                    go.transform.SetParent(null, false);
                go.ForTree(child => true, component => DestroyComponent(component), child =>
                {
                    child.destroyed = true;
                    objects.Remove(child);
                });
            }
            else
            {
                DestroyComponent((Component)obj);
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
        }

        /// <summary>
        /// No OnDisable or OnDestroy message is sent here, unlike Unity, which sends them to a
        /// script when it is destroyed.
        /// </summary>
        private static void DestroyComponent(Component component)
        {
            component.destroyed = true;
            StopRoutines(component);
            if (component is Behaviour behaviour)
                behaviours.Remove(behaviour);
        }

        /// <summary>Destroys every root object that is not kept across scene loads.</summary>
        internal static void UnloadScene()
        {
            // This runs at once inside LoadScene, so the old objects are gone before LoadScene
            // returns; Unity instead swaps the scene in the next frame.
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.transform.parent == null && !go.persistent)
                    DestroyNow(go);
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// These are plain fields that the loop writes; in Unity both are read-only properties.
        /// </summary>
        public static float deltaTime;
        public static float time;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Mouse button 0 and the pointer, set by the host.</summary>
    public static class Input
    {
        private static bool held, wasHeld, down, up;

        public static Vector3 mousePosition;

        /// <summary>Presses or releases the button; the press shows at the next frame.</summary>
        public static void SetMouseButton(bool pressed)
        {
            held = pressed;
        }

        internal static void BeginFrame()
        {
            down = held && !wasHeld;
            up = !held && wasHeld;
            wasHeld = held;
        }

        internal static void Reset()
        {
            held = wasHeld = down = up = false;
            mousePosition = Vector3.zero;
        }

        public static bool GetMouseButtonDown(int button)
        {
            // Only button 0 is ever reported; Unity also reports the right (1) and middle (2)
            // buttons.
            return button == 0 && down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && up;
        }
    }
}
