// Stand-in for UniRx: the UniRx operator names the game calls, handed on to System.Reactive. Timers, delays and
// coroutines run on the engine's frame loop (MainThread.cs), not on threads. Unit is System.Reactive.Unit.
using System;
using System.Collections;
using System.Reactive;
using System.Reactive.Disposables;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class Observable
    {
        // Emits 0 once dueTime of Time.time has passed (on a later frame, even for a zero dueTime).
        public static IObservable<long> Timer(TimeSpan dueTime) { return Rx.Timer(dueTime, MainThreadScheduler.Instance); }

        // Emits 0, 1, 2... at dueTime, then every period.
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period) { return Rx.Timer(dueTime, period, MainThreadScheduler.Instance); }

        // Runs the coroutine on the hidden runner object; emits one Unit when it ends, then completes.
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine)
        {
            return Rx.Create<Unit>(observer =>
            {
                BooleanDisposable cancel = new BooleanDisposable();
                MainThreadDispatcher.Get().StartCoroutine(RunCoroutine(coroutine(), observer, cancel));
                return cancel;
            });
        }

        static IEnumerator RunCoroutine(IEnumerator routine, IObserver<Unit> observer, BooleanDisposable cancel)
        {
            while (!cancel.IsDisposed)
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { observer.OnError(e); yield break; }
                if (!more)
                {
                    observer.OnNext(Unit.Default);
                    observer.OnCompleted();
                    yield break;
                }
                yield return routine.Current;
            }
        }

        // Emits the operation once it is done, then completes.
        public static IObservable<AsyncOperation> AsObservable(this AsyncOperation operation)
        {
            return Rx.Create<AsyncOperation>(observer =>
            {
                BooleanDisposable cancel = new BooleanDisposable();
                operation.completed += op =>
                {
                    if (cancel.IsDisposed) return;
                    observer.OnNext(op);
                    observer.OnCompleted();
                };
                return cancel;
            });
        }

        public static IObservable<T> AsObservable<T>(this IObservable<T> source) { return Rx.AsObservable(source); }
        public static IObservable<TResult> Select<T, TResult>(this IObservable<T> source, Func<T, TResult> selector) { return Rx.Select(source, selector); }
        public static IObservable<TResult> SelectMany<T, TResult>(this IObservable<T> source, Func<T, IObservable<TResult>> selector) { return Rx.SelectMany(source, selector); }
        public static IObservable<T> Last<T>(this IObservable<T> source) { return Rx.LastAsync(source); }

        // A count of zero or less gives an empty sequence.
        public static IObservable<T> Take<T>(this IObservable<T> source, int count) { return Rx.Take(source, Math.Max(0, count)); }

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime) { return Rx.Delay(source, dueTime, MainThreadScheduler.Instance); }
        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) { return Rx.Do(source, onNext); }
        public static IObservable<T> DoOnError<T>(this IObservable<T> source, Action<Exception> onError) { return Rx.Do(source, _ => { }, onError); }
        public static IObservable<T> DoOnCompleted<T>(this IObservable<T> source, Action onCompleted) { return Rx.Do(source, _ => { }, onCompleted); }
    }

    public sealed class CompositeDisposable : IDisposable
    {
        readonly System.Collections.Generic.List<IDisposable> items = new System.Collections.Generic.List<IDisposable>();
        bool disposed;

        public void Add(IDisposable item)
        {
            if (disposed) item.Dispose();
            else items.Add(item);
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            foreach (IDisposable d in items.ToArray()) d.Dispose();
            items.Clear();
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component component) where T : IDisposable
        {
            return disposable.AddTo(component == null ? null : component.gameObject);
        }

        // Disposed when the object is destroyed (at once if it already is).
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null) { disposable.Dispose(); return disposable; }
            ObservableDestroyTrigger trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null) trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            trigger.disposables.Add(disposable);
            return disposable;
        }
    }

    internal sealed class ObservableDestroyTrigger : MonoBehaviour
    {
        internal readonly CompositeDisposable disposables = new CompositeDisposable();

        void OnDestroy() { disposables.Dispose(); }
    }
}
