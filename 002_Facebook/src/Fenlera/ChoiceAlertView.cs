/*
 * Alert with confirm and cancel actions: each raises its event, if any listener is attached, and
 * then tries to dismiss the alert.
 */
using System;

namespace Fenlera
{
	public class ChoiceAlertView : AlertView
	{

		public event Action OnConfirm;

		public event Action OnCancel;

		public virtual void Confirm()
		{
			if (OnConfirm != null)
			{
				OnConfirm();
			}
			Dismiss();
		}

		public virtual void Cancel()
		{
			if (OnCancel != null)
			{
				OnCancel();
			}
			Dismiss();
		}

		public void ClearDelegates() {
			OnConfirm = null;
			OnCancel = null;
		}

	}
}
