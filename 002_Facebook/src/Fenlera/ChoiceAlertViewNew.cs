using Syreza;

namespace Fenlera
{
    /// <summary>
    /// An alert with confirm and cancel buttons; each runs its call from the data, then hides
    /// the alert.
    /// </summary>
    public class ChoiceAlertViewNew : AlertViewNew
    {
        private ChoiceAlertData m_choiceData;

        public override void Init(AlertViewData data)
        {
            base.Init(data);
            m_choiceData = data as ChoiceAlertData;
        }

        public virtual void Confirm()
        {
            if (m_choiceData != null && m_choiceData.OnConfirm != null) m_choiceData.OnConfirm();
            Dismiss();
        }

        public virtual void Cancel()
        {
            if (m_choiceData != null && m_choiceData.OnCancel != null) m_choiceData.OnCancel();
            Dismiss();
        }
    }
}
