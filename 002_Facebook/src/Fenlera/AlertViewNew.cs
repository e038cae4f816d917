using System;
using Syreza;
using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// An alert made from a prefab by AlertViewManagerNew, filled from its data, and destroyed by
    /// the manager once hidden.
    /// </summary>
    public class AlertViewNew : MonoBehaviour
    {
        public event Action<AlertViewNew> OnWillHide;
        public event Action<AlertViewNew> OnHidden;

        private AlertViewData m_data;

        public virtual void Init(AlertViewData data)
        {
            m_data = data;
        }

        public void Show()
        {
            if (m_data.OnWillShow != null) m_data.OnWillShow();
            gameObject.CustomActivate(true);
        }

        /// <summary>
        /// Hides the alert; the hidden calls run once the hide has finished.
        /// </summary>
        public virtual void Dismiss()
        {
            if (m_data.OnWillHide != null) m_data.OnWillHide(this);
            if (OnWillHide != null) OnWillHide(this);
            gameObject.CustomActivate(false, null, () =>
            {
                if (m_data.OnHidden != null) m_data.OnHidden();
                if (OnHidden != null) OnHidden(this);
            });
        }
    }
}
