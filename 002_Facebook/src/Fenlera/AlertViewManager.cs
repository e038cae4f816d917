using System;
using System.Collections.Generic;

using UnityEngine;

namespace Fenlera
{
	/// <summary>
	/// Shows one alert at a time from a queue, and advances to the next one only after the current
	/// alert reports that it has hidden.
	/// </summary>
	public class AlertViewManager : Singleton<AlertViewManager>
	{

		public event Action<AlertView> OnAlertWillShow;
		public event Action<AlertView> OnAlertShown;

		public event Action OnAlertWillHide;
		public event Action OnAlertHidden;

		private AlertView currentAlert;
		private readonly LinkedList<AlertView> alertViewQueue = new LinkedList<AlertView>();

		/// <summary>
		/// Add the alert to the first position in the queue and try to show it.
		/// </summary>
		public void ShowFirst(AlertView alertToShow)
		{
			// Adding to the front does not interrupt an alert already on screen; it only goes
			// next.
			alertViewQueue.AddFirst(alertToShow);
			TryShowNext();
		}

		/// <summary>
		/// Add the alert to the last position in the queue and try to show it.
		/// </summary>
		public void Show(AlertView alertToShow)
		{
			alertViewQueue.AddLast(alertToShow);
			TryShowNext();
		}

		private void TryShowNext()
		{
			if (currentAlert == null)
			{
				if (alertViewQueue.Count > 0)
				{
					// The alert stays in the queue while it is shown and is removed in OnDismiss.
					currentAlert = alertViewQueue.First.Value;
					currentAlert.OnWillHide += OnWillDismiss;
					currentAlert.OnHide += OnDismiss;
					// The closure keeps the alert it showed, even if that one is dismissed before the show
					// finishes.
					AlertView shownAlert = currentAlert;
					currentAlert.Show(() => {
						if (OnAlertShown != null) OnAlertShown(shownAlert);
					});
					// This fires right after Show starts, before the show has finished.
					if (OnAlertWillShow != null) OnAlertWillShow(currentAlert);
				}
			}
		}

		private void OnWillDismiss()
		{
			if (OnAlertWillHide != null)
			{
				OnAlertWillHide();
			}
		}

		private void OnDismiss()
		{
			// This removes the first matching node, so an alert queued twice stays in the queue
			// once more.
			alertViewQueue.Remove(currentAlert);
			currentAlert = null;
			if (OnAlertHidden != null)
			{
				OnAlertHidden();
			}
			// The next alert is chosen only after the hidden event has been raised.
			TryShowNext();
		}

		public bool IsShowingAlert
		{
			get
			{
				return currentAlert != null;
			}
		}

		public void DismissCurrentAlert()
		{
      if (IsShowingAlert) {
        currentAlert.Dismiss();
      }
		}

	}
}
