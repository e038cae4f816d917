/*
 * Base alert that shows and hides its game object through CustomActivate. Dismiss does nothing
 * when the alert is not dismissable; otherwise it raises OnWillHide at once and hands OnHide to
 * CustomActivate as the hide callback.
 */
using System;

using UnityEngine;

namespace Fenlera
{
	public class AlertView : MonoBehaviour
	{

		public event Action OnHide;

		public event Action OnWillHide;

		[SerializeField]
		[Tooltip("Can this alert be dismissed? Should only ever be false for things like force update.")]
		protected bool isDismissable = true;

		/// <summary>
		/// Shows the alert view
		/// </summary>
		/// <param name="showCallback">Action to perform when view has finished showing.</param>
		public virtual void Show(Action showCallback = null)
		{
			gameObject.CustomActivate(true, null, showCallback);
		}

		public virtual void Dismiss()
		{
			if (isDismissable)
			{
				if (OnWillHide != null)
				{
					OnWillHide();
				}
				gameObject.CustomActivate(false, null, OnHide);
			}
		}

		/// <summary>
		/// Both events are cleared on disable, so listeners must subscribe again each time.
		/// </summary>
		protected virtual void OnDisable() {
			OnHide = null;
			OnWillHide = null;
		}

	}
}
