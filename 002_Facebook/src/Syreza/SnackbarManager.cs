/*
 * Queues snackbars and shows them one at a time, in the order they were added. Each snackbar is
 * instantiated inactive as soon as it is queued. The head of the list becomes current, and when
 * its OnHide fires it is removed and the next one starts. A message that matches any queued or
 * showing snackbar is ignored.
 */
using Fenlera;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Syreza
{
    public class SnackbarManager : Singleton<SnackbarManager>
    {
        [SerializeField] private GameObject snackbarInfoPrefab;
        [SerializeField] private GameObject snackbarInfoGiftPrefab;
        [SerializeField] private GameObject snackbarErrorPrefab;
        [SerializeField] private Transform snackbarParentTransform;
        private Snackbar currentSnackbar;
        private readonly List<Snackbar> snackbarQueue = new List<Snackbar>();

        public void Show(SnackbarData data)
        {
            // Only keep one of each snackbar message, compared as Snackbar.Init shows it
            var sameMessageExistingSnackbar = snackbarQueue.Find(x => x.GetMessage() == Regex.Unescape(data.message.ToLower()).ToUpper());
            // For example, two no-network errors in a row yield one snackbar. Once it has hidden
            // and left the list, the same message can show again.
            if (sameMessageExistingSnackbar == null)
            {
                var snackbar = Create(data);
                snackbarQueue.Add(snackbar);
                TryShowNext();
            }
        }

        private Snackbar Create(SnackbarData data)
        {
            GameObject snackbarObject = null;

            switch (data.type)
            {
                case SnackbarType.Error:
                    snackbarObject = SpawningHelper.InstantiateUnderWithIdentityTransforms(snackbarErrorPrefab, snackbarParentTransform);
                    break;
                case SnackbarType.Info:
                    snackbarObject = SpawningHelper.InstantiateUnderWithIdentityTransforms(snackbarInfoPrefab, snackbarParentTransform);
                    break;
                case SnackbarType.Gift:
                    snackbarObject = SpawningHelper.InstantiateUnderWithIdentityTransforms(snackbarInfoGiftPrefab, snackbarParentTransform);
                    break;
                // Any other type falls back to the info prefab.
                default:
                    snackbarObject = SpawningHelper.InstantiateUnderWithIdentityTransforms(snackbarInfoPrefab, snackbarParentTransform);
                    break;
            }

            // Kept inactive so queued snackbars stay hidden until Show activates them.
            snackbarObject.SetActive(false);
            var snackbar = snackbarObject.GetComponent<Snackbar>();
            snackbar.Init(data);
            return snackbar;
        }

        private void TryShowNext()
        {
            // A non-null current snackbar means one is on screen, so new entries wait.
            if (currentSnackbar == null && snackbarQueue.Count > 0)
            {
                currentSnackbar = snackbarQueue[0];
                currentSnackbar.OnHide += OnSnackbarHidden;
                currentSnackbar.Show();
            }
        }

        private void OnSnackbarHidden()
        {
            // Removing the snackbar and clearing current before TryShowNext lets the next queued
            // snackbar become current.
            snackbarQueue.Remove(currentSnackbar);
            currentSnackbar = null;
            TryShowNext();
        }
    }
}
