using UnityEngine;

namespace Alexandria
{
    /// <summary>
    /// A component that is the one of its type: it makes itself known to SingletonManager when it
    /// wakes. Subclasses do their waking work in OnAwake.
    /// </summary>
    public abstract class SingletonBehaviour : MonoBehaviour
    {
        private void Awake()
        {
            SingletonManager.Register(this);
            OnAwake();
        }

        protected virtual void OnAwake()
        {
        }
    }
}
