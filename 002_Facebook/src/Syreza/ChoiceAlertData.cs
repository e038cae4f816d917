using System;

namespace Syreza
{
    /// <summary>
    /// Alert data with a call for each button; the alert hides after either.
    /// </summary>
    public class ChoiceAlertData : AlertViewData
    {
        public Action OnConfirm;
        public Action OnCancel;
    }
}
