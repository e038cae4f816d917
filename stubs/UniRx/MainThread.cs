// Stand-in for UniRx: the main-thread scheduler. Work is queued on a hidden runner object (created on first
// use) whose Update runs each item on the first later frame where Time.time has reached its due time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace UniRx
{
    internal sealed class MainThreadScheduler : IScheduler, ISchedulerPeriodic, IServiceProvider
    {
        internal static readonly MainThreadScheduler Instance = new MainThreadScheduler();
        static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        // Time.time in 0.1 ms steps, so that float sums such as 30 x 1/60 s count as 0.5 s.
        internal static long NowTicks { get { return (long)Math.Round(Time.time * 10000.0) * 1000; } }

        public DateTimeOffset Now { get { return Epoch.AddTicks(NowTicks); } }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, TimeSpan.Zero, action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Schedule(state, dueTime - Now, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            WorkItem item = new WorkItem(NowTicks + Math.Max(0L, dueTime.Ticks), 0L);
            item.run = () => item.inner = action(this, state);
            MainThreadDispatcher.Get().Enqueue(item);
            return item;
        }

        // Ticks keep to dueTime + n * period (no drift), at most one tick per frame.
        public IDisposable SchedulePeriodic<TState>(TState state, TimeSpan period, Func<TState, TState> action)
        {
            WorkItem item = new WorkItem(NowTicks + period.Ticks, Math.Max(1L, period.Ticks));
            item.run = () => state = action(state);
            MainThreadDispatcher.Get().Enqueue(item);
            return item;
        }

        public object GetService(Type serviceType) { return serviceType == typeof(ISchedulerPeriodic) ? this : null; }
    }

    internal sealed class WorkItem : IDisposable
    {
        internal long due, period;
        internal int frame;
        internal Action run;
        internal IDisposable inner;
        internal bool cancelled;

        internal WorkItem(long due, long period)
        {
            this.due = due;
            this.period = period;
            frame = Time.frameCount;
        }

        public void Dispose()
        {
            cancelled = true;
            if (inner != null) inner.Dispose();
        }
    }

    internal sealed class MainThreadDispatcher : MonoBehaviour
    {
        static MainThreadDispatcher instance;
        readonly List<WorkItem> queue = new List<WorkItem>();

        internal static MainThreadDispatcher Get()
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[UniRx MainThreadDispatcher]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<MainThreadDispatcher>();
            }
            return instance;
        }

        internal void Enqueue(WorkItem item) { queue.Add(item); }

        void Update()
        {
            long now = MainThreadScheduler.NowTicks;
            int frame = Time.frameCount;
            ExceptionDispatchInfo first = null;
            foreach (WorkItem item in queue.OrderBy(i => i.due).ToArray())
            {
                if (item.cancelled) { queue.Remove(item); continue; }
                if (item.frame >= frame || item.due > now) continue;
                if (item.period > 0) { item.due += item.period; item.frame = frame; }
                else queue.Remove(item);
                try { item.run(); }
                catch (Exception e) { if (first == null) first = ExceptionDispatchInfo.Capture(e); }
            }
            if (first != null) first.Throw();
        }
    }
}
