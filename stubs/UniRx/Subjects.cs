// Stand-in for UniRx: Subject (a thin wrapper over System.Reactive's) and the MessageBroker that passes
// published messages to the subscribers of their type.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public sealed class Subject<T> : IObserver<T>, IObservable<T>, IDisposable
    {
        readonly System.Reactive.Subjects.Subject<T> inner = new System.Reactive.Subjects.Subject<T>();

        public void OnNext(T value) { inner.OnNext(value); }
        public void OnError(Exception error) { inner.OnError(error); }
        public void OnCompleted() { inner.OnCompleted(); }
        public IDisposable Subscribe(IObserver<T> observer) { return inner.Subscribe(observer); }
        public void Dispose() { inner.Dispose(); }
    }

    public class MessageBroker
    {
        static readonly MessageBroker defaultBroker = new MessageBroker();
        readonly Dictionary<Type, object> subjects = new Dictionary<Type, object>();

        public static MessageBroker Default { get { return defaultBroker; } }

        // A restart of the engine is a new process: no subscriber is left.
        static MessageBroker() { UnityEngine.Engine.Resetting += () => defaultBroker.subjects.Clear(); }

        // Goes to the subscribers of exactly T, at once.
        public void Publish<T>(T message)
        {
            object subject;
            if (subjects.TryGetValue(typeof(T), out subject)) ((Subject<T>)subject).OnNext(message);
        }

        public IObservable<T> Receive<T>()
        {
            object subject;
            if (!subjects.TryGetValue(typeof(T), out subject))
            {
                subject = new Subject<T>();
                subjects.Add(typeof(T), subject);
            }
            return (Subject<T>)subject;
        }
    }
}
