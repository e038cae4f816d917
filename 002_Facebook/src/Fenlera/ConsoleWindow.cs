using UnityEngine;

namespace Fenlera
{
    /// <summary>
    /// A debug overlay drawn with the immediate-mode GUI, minimized at start. Minimized, it is one
    /// button in the top bar; expanded, the subclass draws its rows of buttons under the bar and the
    /// button to minimize sits under those rows.
    /// </summary>
    public abstract class ConsoleWindow : MonoBehaviour
    {
        private const float TopBarHeight = 100f;

        private bool m_shown = true;
        private bool m_minimized = true;

        protected bool Minimized
        {
            get { return m_minimized; }
        }

        private void Start()
        {
            OnStart();
        }

        protected virtual void OnStart()
        {
        }

        public void ShowConsoleWindow(bool show)
        {
            m_shown = show;
        }

        private void OnGUI()
        {
            if (!m_shown)
            {
                return;
            }

            Rect toggleRect = m_minimized
                ? new Rect(0f, 0f, Screen.width, TopBarHeight)
                : new Rect(0f, TopBarHeight + GetChildButtonRowCount() * GetChildButtonHeight(), Screen.width, GetChildButtonHeight());
            if (GUI.Button(toggleRect, m_minimized ? "CONSOLE" : "MINIMIZE"))
            {
                m_minimized = !m_minimized;
            }
            DrawGui();
        }

        protected abstract void DrawGui();

        protected abstract float GetChildButtonHeight();

        protected abstract int GetChildButtonRowCount();
    }
}
