using System;

namespace Spitfire
{
    /// <summary>
    /// The game's own requests that are not about a single level.
    /// </summary>
    public static class WordBrainMethods
    {
        /// <summary>
        /// Grants hints for a reason (DepositHintsRequest names them); the balance grows once the
        /// server has taken the deposit.
        /// </summary>
        public static void GiveHints(int amount, string reason, Action<bool> onDone = null)
        {
            QueueExecutor.QueueRequest(new DepositHintsRequest { Hints = amount, Details = reason }, (response, error) =>
            {
                if (error == null)
                {
                    UserProperties.Instance.playerProgress.hints += amount;
                    UserProperties.Instance.Save();
                }
                if (onDone != null) onDone(error == null);
            });
        }

        public static void ReadDynamicLevels(string language, Action<ServerDynamicLevelSetModel> onRead)
        {
            QueueExecutor.QueueRequest(new ReadDynamicLevelsRequest { Language = language }, (response, error) =>
            {
                if (error == null)
                {
                    onRead(response.DynamicLevelSet);
                }
            });
        }
    }
}
