using System;
using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// Animates an object in and out; GameObject.CustomActivate uses it when present.
    /// </summary>
    public abstract class CustomActivator : MonoBehaviour
    {
        public abstract void Show(float? delay, Action callback);
        public abstract void Hide(float? delay, Action callback);

        public virtual bool isActive
        {
            get { return gameObject.activeInHierarchy; }
        }
    }
}
