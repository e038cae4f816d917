/*
 * Shows how a button opens SelnoDex and how its open and close events hide a chosen set of
 * GameObjects and later restore them. Start subscribes to SelnoDex.OnInteraction and OnDestroy
 * unsubscribes, while the handler routes open events to OnSelnoDexOpen and close events to
 * OnSelnoDexClose. Opening records each object's activeSelf into _enabledIndexes before
 * deactivating it, and closing writes those recorded states back, so an object that was already
 * inactive stays inactive.
 */
using System;
using UnityEngine;

namespace JalveLix
{
    public class SelnoDexButtonExample : MonoBehaviour
    {
        [SerializeField] 
        [Tooltip("Should we disable the GameObjects in the list below")]
        private bool _disableGameObjects = false;
        
        [Tooltip("GameObjects to be disabled when SelnoDex is open (they'll be automatically enabled again)")]
        [SerializeField] 
        private GameObject[] _gameObjectsToBeDisabled;
        /// <summary>
        /// Snapshot of activeSelf per slot, parallel to _gameObjectsToBeDisabled; it stays null
        /// until the first open with disabling on, which OnSelnoDexClose checks before restoring.
        /// </summary>
        private bool[] _enabledIndexes;
        
        void Start()
        {
            SelnoDex.OnInteraction += OnInteractionHandler;  
        }

        void OnDestroy()
        {
            // The event is reached through the type, so without this the handler would keep being
            // called on a destroyed component.
            SelnoDex.OnInteraction -= OnInteractionHandler;
        }

        /// <summary>
        /// A callback for a button called to open SelnoDex 
        /// </summary>
        public void OnClick()
        {
            var courseId = 59138001L;
            SelnoDex.Open(courseId);
        }

        /// <summary>
        /// You can use this event handler to react to certain events happening inside the SelnoDex.
        /// </summary>
        private void OnInteractionHandler(System.Object sender, SelnoDexEventArgs args)
        {
            switch (args.Type)
            {
                case SelnoDexEventType.SelnoDexOpen: 
                    OnSelnoDexOpen();
                break;
                case SelnoDexEventType.SelnoDexClose: 
                    OnSelnoDexClose();
                break;
            }
        }

        /// <summary>
        /// Disables the provided gameObjects
        /// </summary>
        private void OnSelnoDexOpen()
        {
            if (!_disableGameObjects) { return;}

            var len = _gameObjectsToBeDisabled.Length;
            // A fresh array is made on each open; slots for null entries keep false, and the close
            // loop skips those same slots.
            _enabledIndexes = new bool[len];
            for (int i = 0; i < len; ++i)
            {
                if (_gameObjectsToBeDisabled[i] != null)
                {
                    _enabledIndexes[i] = _gameObjectsToBeDisabled[i].activeSelf;
                    _gameObjectsToBeDisabled[i].SetActive(false);
                }    
            }
        }

        /// <summary>
        /// Re-enables the gameObjects.
        /// </summary>
        private void OnSelnoDexClose()
        {
            if (!_disableGameObjects || _enabledIndexes == null) { return;}

            for (int i = 0; i < _gameObjectsToBeDisabled.Length; ++i)
            {
                if (_gameObjectsToBeDisabled[i] != null)
                {
                    Debug.Log(_enabledIndexes[i]);
                    Debug.Log(_gameObjectsToBeDisabled[i]);
                    _gameObjectsToBeDisabled[i].SetActive(_enabledIndexes[i]);
                }    
            }
        }
    }
}
