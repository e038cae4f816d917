using System;
using Fenlera;

namespace Syreza
{
    /// <summary>
    /// What an alert shown by AlertViewManagerNew is filled with, and the calls made as it shows
    /// and hides. OnHidden runs however the alert was closed.
    /// </summary>
    public class AlertViewData
    {
        public Action OnWillShow;
        public Action<AlertViewNew> OnWillHide;
        public Action OnHidden;
    }
}
