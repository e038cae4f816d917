// Stand-in for the maker's client library TorroVel: client settings, custom events and share links.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace TorroVel
{
    /// <summary>The client properties: plain values, or JSON objects and arrays (JToken).</summary>
    public class Settings : Response
    {
        public Dictionary<string, object> properties { get; set; }
    }

    [API("common/settings", description = "Reads the client settings.")]
    public class RequestSettings : Request<Settings>
    {
    }

    public class CommonMethods
    {
        private readonly QueueExecutor executor;

        public CommonMethods(QueueExecutor executor)
        {
            this.executor = executor;
        }

        /// <summary>Null until the first settings reply.</summary>
        public Dictionary<string, object> ClientProperties { get; private set; }

        public void InitOnLogin()
        {
            ReadClientSettings();
        }

        /// <summary>Reads the settings again; the reply is stored and published on the MessageBroker.</summary>
        public void ReadClientSettings()
        {
            executor.QueueRequest(new RequestSettings(), (settings, error) =>
            {
                if (error != null)
                    return;
                ClientProperties = settings.properties ?? new Dictionary<string, object>();
                UniRx.MessageBroker.Default.Publish(settings);
            });
        }

        public bool HasProperty(string key)
        {
            return ClientProperties != null && ClientProperties.ContainsKey(key);
        }

        public object GetProperty(string key)
        {
            object value;
            return ClientProperties != null && ClientProperties.TryGetValue(key, out value) ? value : null;
        }

        /// <summary>The property read as T (objects may also come as JSON text); the default when missing or unreadable.</summary>
        public T GetClientProperty<T>(string key, T defaultValue)
        {
            object value = GetProperty(key);
            if (value == null)
                return defaultValue;
            try
            {
                JToken token = value as JToken ?? JToken.FromObject(value);
                if (token.Type == JTokenType.String && typeof(T) != typeof(string))
                {
                    string text = ((string)token).Trim();
                    if (text.StartsWith("{") || text.StartsWith("["))
                        token = JToken.Parse(text);
                }
                return token.ToObject<T>();
            }
            catch (Exception e)
            {
                Debug.LogWarning("Client property " + key + " is not a " + typeof(T).Name + ": " + e.Message);
                return defaultValue;
            }
        }
    }

    /// <summary>Named values sent with a custom event.</summary>
    public class TrackVars : Dictionary<string, object>
    {
        public static TrackVars Create()
        {
            return new TrackVars();
        }

        public new TrackVars Add(string key, object value)
        {
            this[key] = value;
            return this;
        }
    }

    [API("events/custom", description = "Registers a custom event with its values.", persisted = true)]
    public class RequestRegisterCustomEvent : Request<Response>
    {
        public string eventName { get; set; }
        public Dictionary<string, object> trackVars { get; set; }

        public RequestRegisterCustomEvent TrackVars(TrackVars vars)
        {
            return AddTrackVarsFromDictionary(vars);
        }

        public RequestRegisterCustomEvent AddTrackVarsFromDictionary(Dictionary<string, object> vars)
        {
            if (trackVars == null)
                trackVars = new Dictionary<string, object>();
            if (vars != null)
                foreach (KeyValuePair<string, object> pair in vars)
                    trackVars[pair.Key] = pair.Value;
            return this;
        }
    }

    [API("share/createLink", description = "The user's share link.")]
    public class CreateShareLinkRequest : Request<ShareTheLoveResponse>
    {
        public long userId { get; set; }
    }

    public class ShareTheLoveResponse : Response
    {
        public string link { get; set; }
    }

    [API("share/installCount", description = "How many installs came through the user's share link.")]
    public class InstallCountRequest : Request<InstallCountResponse>
    {
        public long userId { get; set; }
    }

    public class InstallCountResponse : Response
    {
        public long installCount { get; set; }
    }

    /// <summary>Held by the game's provider; the game's own requests go through its Spitfire facade.</summary>
    public class WordBrainMethods
    {
    }
}

// The maker's SDK namespace: game files import it, but its Error is TorroVel.Error (a namespace needs a
// type to exist in the compiled stand-ins).
namespace Velrono
{
    internal static class Sdk
    {
    }
}
