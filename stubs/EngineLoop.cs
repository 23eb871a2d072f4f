// Stand-in for the frame loop that the Unity engine runs, on a simulated clock: nothing waits in real time.
// Each frame: Start once, then Update on every active behaviour, then coroutines, then the continuations
// queued on the loop's SynchronizationContext (due UniTask delays first). An exception thrown there is
// logged and the loop goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal IEnumerator Routine;
        internal MonoBehaviour Owner;
        internal double ResumeAt;
        internal Func<bool> Until;
    }

    public static class EngineLoop
    {
        // The longest frame: 50 frames a second, shortened to land on the next wake-up.
        private const double FrameSeconds = 0.02;

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<(double due, TaskCompletionSource<bool> delay)> Delays = new List<(double, TaskCompletionSource<bool>)>();
        private static readonly List<MonoBehaviour> Scripts = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> Started = new HashSet<MonoBehaviour>();
        private static readonly LoopContext Context = new LoopContext();
        private static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        // The simulated clock, in seconds since the scene was loaded.
        private static double Now { get; set; }

        // A new, empty scene on this thread.
        public static void Reset()
        {
            Objects.Clear();
            Coroutines.Clear();
            Scripts.Clear();
            Delays.Clear();
            Started.Clear();
            Context.Queue.Clear();
            Now = 0;
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        // Runs frames until the clock has moved on by this many seconds (at least one frame).
        public static void Advance(double seconds)
        {
            double end = Now + seconds;
            do
            {
                double next = Math.Min(end, Now + FrameSeconds);
                foreach (Coroutine coroutine in Coroutines)
                {
                    if (coroutine.ResumeAt > Now)
                    {
                        next = Math.Min(next, coroutine.ResumeAt);
                    }
                }
                foreach (var (due, _) in Delays)
                {
                    if (due > Now)
                    {
                        next = Math.Min(next, due);
                    }
                }
                Frame(next);
            }
            while (Now < end);
        }

        // The scene ends: OnDestroy on every behaviour that has it.
        public static void EndScene()
        {
            foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>(true))
            {
                CallMessage(behaviour, "OnDestroy");
            }
            Context.Drain();
        }

        internal static Coroutine StartCoroutine(IEnumerator routine, MonoBehaviour owner)
        {
            Coroutine coroutine = new Coroutine { Routine = routine, Owner = owner, ResumeAt = Now };
            Coroutines.Add(coroutine);
            // As in Unity, a coroutine runs at once up to its first yield.
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            Coroutines.Remove(coroutine);
        }

        internal static void StopCoroutinesOfInactiveObjects()
        {
            Coroutines.RemoveAll(coroutine => coroutine.Owner != null && !coroutine.Owner.gameObject.activeInHierarchy);
        }

        internal static Task Delay(double seconds)
        {
            TaskCompletionSource<bool> delay = new TaskCompletionSource<bool>();
            Delays.Add((Now + seconds, delay));
            return delay.Task;
        }

        // As Unity does, Awake runs as a component is added, and Start and Update from the next frame on.
        internal static void Added(Component component)
        {
            CallMessage(component, "Awake");
            if (component is MonoBehaviour behaviour && (Message(behaviour, "Start") != null || Message(behaviour, "Update") != null))
            {
                Scripts.Add(behaviour);
            }
        }

        // A message method such as Start or Update, private ones too, as Unity calls them.
        private static MethodInfo Message(Component component, string message)
        {
            Type type = component.GetType();
            if (!Messages.TryGetValue((type, message), out MethodInfo method))
            {
                method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                Messages[(type, message)] = method;
            }
            return method;
        }

        private static void CallMessage(Component component, string message)
        {
            try
            {
                Message(component, message)?.Invoke(component, null);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
        }

        private static void Frame(double time)
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            Now = time;
            MonoBehaviour[] behaviours = Scripts.Where(behaviour => behaviour.gameObject.activeInHierarchy).ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (Started.Add(behaviour))
                {
                    CallMessage(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                CallMessage(behaviour, "Update");
            }
            foreach (Coroutine coroutine in Coroutines.ToArray())
            {
                if (Coroutines.Contains(coroutine) && coroutine.ResumeAt <= Now && (coroutine.Until == null || coroutine.Until()))
                {
                    Step(coroutine);
                }
            }
            foreach (var (due, delay) in Delays.Where(entry => entry.due <= Now).ToArray())
            {
                Delays.Remove((due, delay));
                delay.SetResult(true);
            }
            Context.Drain();
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.Until = null;
            try
            {
                if (!coroutine.Routine.MoveNext())
                {
                    Coroutines.Remove(coroutine);
                    return;
                }
            }
            catch (Exception exception)
            {
                Coroutines.Remove(coroutine);
                Debug.LogException(exception);
                return;
            }
            if (coroutine.Routine.Current is WaitForSeconds wait)
            {
                coroutine.ResumeAt = Now + wait.Seconds;
            }
            else if (coroutine.Routine.Current is WaitUntil until)
            {
                coroutine.Until = until.Predicate;
            }
        }

        // The loop's SynchronizationContext: awaits resume, and async void exceptions are thrown, on the loop.
        private sealed class LoopContext : SynchronizationContext
        {
            internal readonly Queue<(SendOrPostCallback callback, object state)> Queue = new Queue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                Queue.Enqueue((d, state));
            }

            internal void Drain()
            {
                while (Queue.Count > 0)
                {
                    var (callback, state) = Queue.Dequeue();
                    try
                    {
                        callback(state);
                    }
                    catch (Exception exception)
                    {
                        Debug.LogException(exception);
                    }
                }
            }
        }
    }
}
