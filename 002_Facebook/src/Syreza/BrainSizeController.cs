using Fenlera;
using UnityEngine;
using UnityEngine.UI;

namespace Syreza
{
    public class BrainSizeController : MonoBehaviourBase
    {
        private Text brainText;

        private void Awake()
        {
            // Fetched in Awake because Unity runs Awake before OnEnable, so the label is already
            // set when OnEnable writes to it.
            brainText = GetComponent<Text>();
        }

        private void Start()
        {
            Spitfire.QueueExecutor.ListenToRequests((request, response) => {
                // Any state or sync request refreshes the label one second later rather than at
                // once. The queue keeps its listeners, so a destroyed label is left alone.
                if (this != null)
                    Invoke(SetBrainSize, 1f);
            }, typeof(StateRequest), typeof(SyncUserStateRequest));
        }

        private void OnEnable()
        {
            SetBrainSize();
        }

        public void OnUserStateRead(StateResponse response)
        {
            Invoke(SetBrainSize, 1f);
        }

        private void SetBrainSize()
        {
            brainText.text = UserProperties.Instance.playerProgress.brainSize.ToString();
        }
    }
}
