using UnityEngine;

namespace Syreza
{
    public static class ScreenUtils
    {
        /// <summary>
        /// Twice the 160 dpi base density or more, where the double-size sprites are used.
        /// </summary>
        public static bool IsRetina()
        {
            return Screen.dpi >= 320f;
        }
    }
}
