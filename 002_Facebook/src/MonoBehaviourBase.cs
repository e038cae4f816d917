using System;
using UnityEngine;

public class MonoBehaviourBase : MonoBehaviour
{
	// Type-safe replacement to MonoBehaviour.Invoke
	public void Invoke(Action method, float delay)
	{
		// Only the method name is passed on, so the action must be a named method of this
		// component. Lambdas or methods of other objects are not found.
		Invoke(method.Method.Name, delay);
	}

	// Type-safe replacement to MonoBehaviour.InvokeRepeating
	public void InvokeRepeating(Action method, float delay, float repeatRate)
	{
		InvokeRepeating(method.Method.Name, delay, repeatRate);
	}

	// Type-safe replacement to MonoBehaviour.CancelInvoke
	public void CancelInvoke(Action method)
	{
		CancelInvoke(method.Method.Name);
	}
}
