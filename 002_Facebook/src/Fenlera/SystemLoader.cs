using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// Systems register themselves in Awake; LoadSystems starts each one after all of its
    /// dependencies have loaded, in registration order otherwise.
    /// </summary>
    public class SystemLoader : Singleton<SystemLoader>
    {
        private readonly List<ILoadableSystem> m_systems = new List<ILoadableSystem>();
        private readonly HashSet<ILoadableSystem> m_started = new HashSet<ILoadableSystem>();
        private bool m_loading;

        public void RegisterLoadable(ILoadableSystem system, string systemName)
        {
            Debug.Log("[SystemLoader] Registered " + systemName);
            if (!m_systems.Contains(system))
            {
                m_systems.Add(system);
            }
        }

        public void LoadSystems()
        {
            if (!m_loading)
            {
                m_loading = true;
                StartCoroutine(LoadInOrder());
            }
        }

        public bool IsInitialised()
        {
            return m_loading && m_systems.All(system => m_started.Contains(system) && system.IsLoaded());
        }

        private IEnumerator LoadInOrder()
        {
            while (m_started.Count < m_systems.Count)
            {
                var ready = m_systems.FirstOrDefault(system => !m_started.Contains(system)
                    && (system.GetDependencies() ?? new ILoadableSystem[0]).All(dependency => dependency.IsLoaded()));
                if (ready == null)
                {
                    // A dependency is still loading.
                    yield return null;
                    continue;
                }
                m_started.Add(ready);
                ready.StartLoad();
            }
        }
    }
}
