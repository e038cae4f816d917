using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// A stack of screens: the top one is active. A modal screen opens over the one beneath,
    /// which stays visible.
    /// </summary>
    public class NavigationManager : Singleton<NavigationManager>
    {
        [SerializeField]
        private ViewController m_initialView;

        private readonly List<ViewController> m_stack = new List<ViewController>();

        public event Action<ViewController> OnModalWillShow;
        public event Action<ViewController> OnModalWillHide;

        public ViewController CurrentView
        {
            get { return m_stack.Count > 0 ? m_stack[m_stack.Count - 1] : null; }
        }

        /// <summary>
        /// Every screen starts awake, as the scene holds them; all but the first are then put away.
        /// </summary>
        private void Start()
        {
            foreach (ViewController view in FindObjectsOfType<ViewController>())
            {
                if (view != m_initialView)
                {
                    view.gameObject.SetActive(false);
                }
            }
            if (m_initialView != null)
            {
                Push(m_initialView);
            }
        }

        public bool IsActiveView(ViewController viewController)
        {
            return CurrentView == viewController;
        }

        public void Push(ViewController viewController)
        {
            if (viewController.isModal)
            {
                if (OnModalWillShow != null) OnModalWillShow(viewController);
            }
            else if (CurrentView != null)
            {
                CurrentView.Hide();
            }
            m_stack.Add(viewController);
            InvokePushOnViewController(viewController);
        }

        protected virtual void InvokePushOnViewController(ViewController pushedViewController)
        {
            pushedViewController.Show();
        }

        /// <summary>
        /// The first screen is never popped.
        /// </summary>
        public void Pop()
        {
            if (m_stack.Count < 2)
            {
                return;
            }
            ViewController top = CurrentView;
            m_stack.RemoveAt(m_stack.Count - 1);
            if (top.isModal)
            {
                if (OnModalWillHide != null) OnModalWillHide(top);
                top.Hide();
            }
            else
            {
                // The screen beneath comes back as if pushed, so its header is set up again.
                top.Hide();
                InvokePushOnViewController(CurrentView);
            }
        }
    }
}
