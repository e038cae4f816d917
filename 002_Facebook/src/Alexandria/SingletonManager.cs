using System;
using System.Collections.Generic;
using UnityEngine;

namespace Alexandria
{
    /// <summary>
    /// Finds the one SingletonBehaviour of a type, making it on a new object when none has woken.
    /// </summary>
    public static class SingletonManager
    {
        private static readonly Dictionary<Type, SingletonBehaviour> s_instances = new Dictionary<Type, SingletonBehaviour>();

        public static T Get<T>() where T : SingletonBehaviour
        {
            SingletonBehaviour instance;
            if (!s_instances.TryGetValue(typeof(T), out instance) || instance == null)
            {
                // Waking registers the new component.
                instance = new GameObject(typeof(T).Name).AddComponent<T>();
            }
            return (T)instance;
        }

        /// <summary>
        /// The latest to wake of a type is the one handed out.
        /// </summary>
        internal static void Register(SingletonBehaviour instance)
        {
            s_instances[instance.GetType()] = instance;
        }
    }
}
