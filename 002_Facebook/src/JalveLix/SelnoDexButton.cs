using UnityEngine;

namespace JalveLix
{
    public class SelnoDexButton : MonoBehaviour
    {
        [Tooltip("Should we disable the GameObjects in the list below")]
        [SerializeField]
        private bool _disableGameObjects;

        [SerializeField]
        [Tooltip("GameObjects to be disabled when SelnoDex is open (they'll be automatically enabled again)")]
        private GameObject[] _gameObjectsToBeDisabled;

        //Indicates the original state of each GameObject.
        //This is important to revert the GameObjects back to original state after closing SelnoDex
        private bool[] _enabledIndexes;

        private void Start()
        {
            // SelnoDex.OnInteraction is static, so it is paired with the unsubscribe in
            // OnDestroy; otherwise the event would keep calling this button after it is destroyed.
            SelnoDex.OnInteraction += OnInteractionHandler;
        }

        private void OnDestroy()
        {
            SelnoDex.OnInteraction -= OnInteractionHandler;
        }

        /// <summary>
        /// Called when the button is triggered
        /// </summary>
        public void OnClick()
        {
            const long identifier = 59138001;
            // Every instance of this button opens the panel for the same fixed item number.
            SelnoDex.Open(identifier);
        }

        /// <summary>
        /// Receives OnInteraction events from SelnoDex.
        /// This callback is set on Start.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="args">Parameters sent</param>
        private void OnInteractionHandler(object sender, SelnoDexEventArgs args)
        {
            switch (args.Type)
            {
                case SelnoDexEventType.SelnoDexOpen:
                    OnSelnoDexOpen();
                    break;
                case SelnoDexEventType.SelnoDexClose:
                    OnSelnoDexClose();
                    break;
                // Only open and close matter here; the other event types are ignored.
                case SelnoDexEventType.ToggleOn:
                    break;
                case SelnoDexEventType.ToggleOff:
                    break;
                case SelnoDexEventType.Interaction:
                    break;
                default:
                    break;

            }
        }

        /// <summary>
        /// Callback for when the SelnoDex has been open.
        /// We use it to disable the selected GameObjects, if any.
        /// </summary>
        private void OnSelnoDexOpen()
        {
            if (!_disableGameObjects)
            {
                return;
            }

            int length = _gameObjectsToBeDisabled.Length;
            // One flag per list slot, at the same index as its GameObject. It is rebuilt on each
            // open, so it reflects the state at the latest open.
            _enabledIndexes = new bool[length];

            for (int i = 0; i < length; i++)
            {
                if (_gameObjectsToBeDisabled[i] != null)
                {
                    // Record activeSelf before disabling, so objects that were already inactive
                    // stay inactive after close.
                    _enabledIndexes[i] = _gameObjectsToBeDisabled[i].activeSelf;
                    _gameObjectsToBeDisabled[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Callback when the SelnoDex has been closed.
        /// We use it to enable back the previously disabled GameObjects.
        /// </summary>
        private void OnSelnoDexClose()
        {
            // Without an open seen by this button, it disabled nothing and has nothing to restore.
            if (!_disableGameObjects || _enabledIndexes == null)
            {
                return;
            }

            for (int i = 0; i < _gameObjectsToBeDisabled.Length; i++)
            {
                if (_gameObjectsToBeDisabled[i] != null)
                {
                    // Restores the state captured at open. Index i must still refer to the same
                    // GameObject as when the panel opened, and null slots are skipped both times.
                    _gameObjectsToBeDisabled[i].SetActive(_enabledIndexes[i]);
                }
            }
        }
    }
}
