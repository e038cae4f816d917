/*
 * Shows one snackbar message. Init sets the text, and Show activates the object. Once activation
 * completes, the snackbar waits holdDuration seconds, deactivates, calls OnHide and destroys
 * itself. SnackbarManager subscribes to OnHide before calling Show.
 */
using Fenlera;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Syreza
{
    public class SnackbarData
    {
        public string message;
        public SnackbarType type;
    }

    public class Snackbar : MonoBehaviour
    {
        public Action OnHide;

        [SerializeField] private Text messageText;
        [Tooltip("Duration in seconds to show the notification"), SerializeField]
        private float holdDuration = 3f;

        public string GetMessage()
        {
            return messageText.text;
        }

        public void Init(SnackbarData data)
        {
            messageText.supportRichText = true;
            // The shown text is made by lowercasing, unescaping sequences such as \n, then
            // uppercasing. SnackbarManager repeats this exact transform to find duplicates.
            messageText.text = Regex.Unescape(data.message.ToLower()).ToUpper();
        }

        public void Show()
        {
            gameObject.CustomActivate(true, callback: () =>
            {
                StartCoroutine(HideAfterDelay());
            });
        }

        private IEnumerator HideAfterDelay()
        {
            yield return new WaitForSeconds(holdDuration);
            gameObject.CustomActivate(false, callback: () =>
            {
                OnHide();
                Destroy(gameObject);
            });
        }
    }
}
