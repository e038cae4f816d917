// Stand-in for the maker's client library TorroVel: the request queue. Requests go in-process to the
// game server stand-in (GameServer.Server), on the frame after they are queued, never inside QueueRequest.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TorroVel
{
    /// <summary>The server path of a request class; persisted requests survive until a session exists.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class APIAttribute : Attribute
    {
        public APIAttribute(string path) { this.path = path; }
        public string path { get; private set; }
        public string description { get; set; }
        public bool persisted { get; set; }
    }

    public class Response
    {
    }

    /// <summary>A request goes out as its own JSON; the reply JSON is read into T.</summary>
    public class Request<T> where T : Response
    {
    }

    public class Error
    {
        public Error(string message) { Message = message; }
        public string Message { get; private set; }
        public override string ToString() { return Message; }
    }

    public delegate void RequestReceiver<T>(T response, Error error) where T : Response;

    // Sign-in requests go out before a session exists; every other request waits for one.
    internal interface ISignInRequest
    {
    }

    public class QueueExecutor
    {
        private const string SavedKey = "TorroVel.PersistedRequests";

        private class Entry
        {
            public object request;
            public string path;
            public Type responseType;
            public Action<Response, Error> callback;
        }

        private class Listener
        {
            public Action<Type, Response> action;
            public Type[] types;
        }

        private readonly IPersistence persistence;
        private readonly List<Entry> queue = new List<Entry>();
        private readonly List<Listener> listeners = new List<Listener>();
        // Receivers of requests saved to disk in this run, by saved id, for when they are replayed.
        private readonly Dictionary<string, Action<Response, Error>> savedCallbacks = new Dictionary<string, Action<Response, Error>>();
        private QueueRunner runner;

        public QueueExecutor(IPersistence persistence)
        {
            this.persistence = persistence;
        }

        public long UserId { get; set; }
        public string Session { get; set; }

        public void QueueRequest<T>(Request<T> request, RequestReceiver<T> receiver = null) where T : Response
        {
            Action<Response, Error> callback = null;
            if (receiver != null)
                callback = (response, error) => receiver(response as T, error);
            Enqueue(request, typeof(T), callback);
        }

        /// <summary>The listener runs after every successful reply to a request of one of these types.</summary>
        public void ListenToRequests(Action<Type, Response> listener, params Type[] requestTypes)
        {
            listeners.Add(new Listener { action = listener, types = requestTypes });
        }

        /// <summary>Queues the persisted requests saved while there was no session (also from earlier runs).</summary>
        public void QueuePersistedRequests()
        {
            List<SavedRequest> saved = persistence.Get<List<SavedRequest>>(SavedKey, null);
            if (saved == null || saved.Count == 0)
                return;
            persistence.Put(SavedKey, new List<SavedRequest>());
            foreach (SavedRequest s in saved)
            {
                Type type = Type.GetType(s.type);
                if (type == null)
                {
                    Debug.LogWarning("TorroVel: dropping saved request of unknown type " + s.type);
                    continue;
                }
                Action<Response, Error> callback;
                savedCallbacks.TryGetValue(s.id, out callback);
                savedCallbacks.Remove(s.id);
                Enqueue(JsonConvert.DeserializeObject(s.json, type), ResponseTypeOf(type), callback);
            }
        }

        private void Enqueue(object request, Type responseType, Action<Response, Error> callback)
        {
            APIAttribute api = (APIAttribute)Attribute.GetCustomAttribute(request.GetType(), typeof(APIAttribute));
            if (api == null)
                throw new ArgumentException(request.GetType().Name + " has no [API] path");
            if (Session == null && api.persisted && !(request is ISignInRequest))
            {
                Save(request, callback);
                return;
            }
            queue.Add(new Entry { request = request, path = api.path, responseType = responseType, callback = callback });
            if (runner == null)
            {
                GameObject go = new GameObject("TorroVel.QueueRunner");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<QueueRunner>();
                runner.executor = this;
            }
        }

        private void Save(object request, Action<Response, Error> callback)
        {
            List<SavedRequest> saved = persistence.Get<List<SavedRequest>>(SavedKey, null) ?? new List<SavedRequest>();
            SavedRequest s = new SavedRequest
            {
                id = Guid.NewGuid().ToString("N"),
                type = request.GetType().AssemblyQualifiedName,
                json = JsonConvert.SerializeObject(request)
            };
            saved.Add(s);
            persistence.Put(SavedKey, saved);
            if (callback != null)
                savedCallbacks[s.id] = callback;
        }

        private static Type ResponseTypeOf(Type requestType)
        {
            for (Type t = requestType; t != null; t = t.BaseType)
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Request<>))
                    return t.GetGenericArguments()[0];
            return typeof(Response);
        }

        /// <summary>Sends what can go now: everything once a session exists, else only sign-in requests.</summary>
        internal void Process()
        {
            List<Entry> ready = queue.FindAll(e => Session != null || e.request is ISignInRequest);
            queue.RemoveAll(ready.Contains);
            foreach (Entry entry in ready)
                Send(entry);
        }

        private void Send(Entry entry)
        {
            string message;
            string reply = GameServer.Server.Handle(entry.path, JsonConvert.SerializeObject(entry.request), UserId, Session, out message);
            Response response = null;
            if (message == null)
            {
                try { response = (Response)JsonConvert.DeserializeObject(reply, entry.responseType); }
                catch (JsonException e) { message = "unreadable reply: " + e.Message; }
            }
            Error error = message == null ? null : new Error(message);
            if (error != null)
                Debug.LogWarning("TorroVel: " + entry.path + " failed: " + message);
            if (entry.callback != null)
                Safely(() => entry.callback(response, error));
            if (error != null)
                return;
            Type requestType = entry.request.GetType();
            foreach (Listener listener in listeners.ToArray())
                if (Array.IndexOf(listener.types, requestType) >= 0)
                    Safely(() => listener.action(requestType, response));
        }

        private static void Safely(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    internal class SavedRequest
    {
        public string id;
        public string type;
        public string json;
    }

    /// <summary>Created by the executor on a hidden object: sends the queue once per frame.</summary>
    public class QueueRunner : MonoBehaviour
    {
        internal QueueExecutor executor;

        private void Update()
        {
            if (executor != null)
                executor.Process();
        }
    }
}
