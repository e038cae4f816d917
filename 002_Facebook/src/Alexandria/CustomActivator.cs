/*
 * Base for components that show and hide themselves, each with an optional callback and delay;
 * disabling a component clears Active.
 */
using System;
using UnityEngine;

namespace Alexandria
{
  public abstract class CustomActivator : MonoBehaviour
  {
    protected bool Active;

    public abstract void Show(Action callback, float? delay);

    public abstract void Hide(Action callback, float? delay);
    
    public abstract bool IsActive { get; }

    protected virtual void OnDisable()
    {
      Active = false;
    }
  }
}
