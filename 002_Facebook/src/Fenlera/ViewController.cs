using System;
using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// A screen that the NavigationManager shows and hides; its events tell the screen's
    /// controllers when.
    /// </summary>
    public class ViewController : MonoBehaviour
    {
        [SerializeField]
        private bool m_isModal;

        public event Action OnWillShow;
        public event Action OnWillHide;
        public event Action OnShown;
        public event Action OnHidden;
        public event Action OnBackPressed;

        public bool isModal
        {
            get { return m_isModal; }
        }

        public void Show()
        {
            if (OnWillShow != null) OnWillShow();
            gameObject.SetActive(true);
            if (OnShown != null) OnShown();
        }

        public void Hide()
        {
            if (OnWillHide != null) OnWillHide();
            gameObject.SetActive(false);
            if (OnHidden != null) OnHidden();
        }
    }
}
