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

        [SerializeField]
        private bool m_useBackButton;

        public event Action OnWillShow;
        public event Action OnWillHide;
        public event Action OnShown;
        public event Action OnHidden;
        public event Action OnBackPressed;

        public bool isModal
        {
            get { return m_isModal; }
        }

        public bool useBackButton
        {
            get { return m_useBackButton; }
        }

        /// <summary>
        /// The screen on top of the navigation.
        /// </summary>
        public static ViewController activeViewController
        {
            get { return NavigationManager.Instance.CurrentView; }
        }

        /// <summary>
        /// Back: a screen that handles it itself (the main menu asks to quit) gets it, any other
        /// goes back to the screen beneath.
        /// </summary>
        public void PopViewOrCloseModal()
        {
            if (OnBackPressed != null)
            {
                OnBackPressed();
            }
            else
            {
                NavigationManager.Instance.Pop();
            }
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
