using System;
using System.Collections.Generic;
using Syreza;
using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// Shows alerts one at a time: each is made from its prefab under this object when its turn
    /// comes, filled with its data, and destroyed once hidden.
    /// </summary>
    public class AlertViewManagerNew : Singleton<AlertViewManagerNew>
    {
        public event Action OnAlertWillShow;
        public event Action<AlertViewNew> OnAlertWillHide;

        private AlertViewNew m_currentAlert;
        private readonly Queue<KeyValuePair<AlertViewNew, AlertViewData>> m_queue = new Queue<KeyValuePair<AlertViewNew, AlertViewData>>();

        public AlertViewNew CurrentAlert
        {
            get { return m_currentAlert; }
        }

        public bool IsShowingAlert
        {
            get { return m_currentAlert != null; }
        }

        /// <summary>
        /// Shows the alert after those already waiting.
        /// </summary>
        public void Show(AlertViewNew prefab, AlertViewData data)
        {
            m_queue.Enqueue(new KeyValuePair<AlertViewNew, AlertViewData>(prefab, data));
            TryShowNext();
        }

        public void DismissCurrentAlert()
        {
            if (IsShowingAlert)
            {
                m_currentAlert.Dismiss();
            }
        }

        private void TryShowNext()
        {
            if (m_currentAlert != null || m_queue.Count == 0)
            {
                return;
            }
            var next = m_queue.Dequeue();
            m_currentAlert = Instantiate(next.Key, transform);
            m_currentAlert.gameObject.SetActive(false);
            m_currentAlert.OnWillHide += OnWillHide;
            m_currentAlert.OnHidden += OnHidden;
            m_currentAlert.Init(next.Value);
            if (OnAlertWillShow != null) OnAlertWillShow();
            m_currentAlert.Show();
        }

        private void OnWillHide(AlertViewNew alert)
        {
            if (OnAlertWillHide != null) OnAlertWillHide(alert);
        }

        private void OnHidden(AlertViewNew alert)
        {
            Destroy(alert.gameObject);
            m_currentAlert = null;
            TryShowNext();
        }
    }
}
