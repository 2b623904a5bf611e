// Stand-in for the Silverlight 2 runtime (System.Windows.Threading): the plug-in's own clock, 1/60 s a frame.
// Each frame raises CompositionTarget.Rendering once, fires the DispatcherTimers that are due and runs the
// queued work, the completions of WebClient calls among them.
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public sealed class Dispatcher
    {
        internal const int FramesPerSecond = 60;

        private readonly Queue<Action> work = new Queue<Action>();
        private readonly List<DispatcherTimer> timers = new List<DispatcherTimer>();
        private int pendingOperations;

        internal EventHandler Rendering;

        internal long Frame { get; private set; }

        public void BeginInvoke(Action a)
        {
            lock (work)
            {
                work.Enqueue(a);
                Monitor.PulseAll(work);
            }
        }

        internal void Add(DispatcherTimer timer)
        {
            if (!timers.Contains(timer))
                timers.Add(timer);
        }

        internal void OperationStarted() => Interlocked.Increment(ref pendingOperations);

        internal void OperationCompleted() => Interlocked.Decrement(ref pendingOperations);

        internal void RunFrame()
        {
            Frame++;
            Run(() => Rendering?.Invoke(null, EventArgs.Empty));
            foreach (DispatcherTimer timer in timers.ToArray())
            {
                if (timer.Due <= Frame)
                    Run(timer.Fire);
            }

            lock (work)
            {
                // While a request is under way, the frame takes its real time, so that an answer can come in.
                if (work.Count == 0 && Volatile.Read(ref pendingOperations) > 0)
                    Monitor.Wait(work, TimeSpan.FromSeconds(1.0 / FramesPerSecond));
            }
            while (true)
            {
                Action next;
                lock (work)
                {
                    if (work.Count == 0)
                        break;
                    next = work.Dequeue();
                }
                Run(next);
            }
        }

        // Runs the plug-in's call into the application; an exception that it lets through goes to
        // Application.UnhandledException, and ends the plug-in where that leaves it unhandled.
        internal static void Run(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                if (Application.Current == null || !Application.Current.OnUnhandledException(e))
                    throw;
            }
        }
    }

    public class DispatcherTimer
    {
        private readonly Dispatcher dispatcher = Deployment.Current.Dispatcher;

        public TimeSpan Interval { get; set; }

        public event EventHandler Tick;

        internal long Due { get; private set; } = long.MaxValue;

        public void Start()
        {
            Due = dispatcher.Frame + Math.Max(1, (long)Math.Round(Interval.TotalSeconds * Dispatcher.FramesPerSecond));
            dispatcher.Add(this);
        }

        internal void Fire()
        {
            Start();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }

    // Brings the completions of asynchronous calls (WebClient's) back to the plug-in's thread.
    internal sealed class DispatcherSynchronizationContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;

        internal DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state) => dispatcher.BeginInvoke(() => d(state));

        public override void OperationStarted() => dispatcher.OperationStarted();

        public override void OperationCompleted() => dispatcher.OperationCompleted();
    }
}
