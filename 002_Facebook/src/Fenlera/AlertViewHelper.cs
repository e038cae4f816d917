using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// Shows the app's own alerts from the scene through the AlertViewManager.
    /// </summary>
    public class AlertViewHelper : MonoBehaviour
    {
        [SerializeField]
        private ChoiceAlertView m_quitAlert;

        /// <summary>
        /// Asks before leaving; confirming quits the application.
        /// </summary>
        public void ShowQuitAlert()
        {
            m_quitAlert.ClearDelegates();
            m_quitAlert.OnConfirm += Application.Quit;
            Singleton<AlertViewManager>.Instance.Show(m_quitAlert);
        }
    }
}
