using System.Collections.Generic;
using Fenlera;
using TorroVel;

namespace Spitfire
{
    /// <summary>
    /// The signed-in player and the game's player requests.
    /// </summary>
    public static class UserMethods
    {
        private static TorroVel.UserMethods Methods
        {
            get { return Singleton<SpitfireProvider>.Instance.UserMethods; }
        }

        public static bool IsLoggedIn
        {
            get { return Methods != null && Methods.IsLoggedIn; }
        }

        public static User Player
        {
            get { return Methods.Player; }
        }

        public static List<string> VelronoTags
        {
            get { return Methods.VelronoTags; }
        }

        public static void RequestRegisterPushNotifcationToken(string oldToken, string newToken)
        {
            Methods.RequestRegisterPushNotifcationToken(oldToken, newToken);
        }

        /// <summary>
        /// Today's boards for the language, as the player's clock dates them; the callback gets
        /// null when the request failed.
        /// </summary>
        public static void GetDailyBoards(string language, System.Action<global::DailyBoardsResponse> onRead)
        {
            QueueExecutor.QueueRequest(new DailyBoardsRequest { language = language, clientTime = TorroVel.Utils.GetEpochTimestamp() }, (response, error) =>
            {
                onRead(error == null ? response : null);
            });
        }

        public static void LevelStarted(int pack, int levelInPack, int hintsBalance, string language)
        {
            QueueExecutor.QueueRequest(new LevelStartedRequest { Pack = pack, LevelInPack = levelInPack, HintsBalance = hintsBalance, Language = language });
        }

        public static void LevelCompleted(int pack, int levelInPack, int hintsBalance, string language, int hintsUsed, int duration)
        {
            QueueExecutor.QueueRequest(new LevelCompletedRequest { Pack = pack, LevelInPack = levelInPack, HintsBalance = hintsBalance, Language = language, Hints = hintsUsed, Duration = duration });
        }

        /// <summary>
        /// Reports the brain size the completed level gave.
        /// </summary>
        public static void ReportLevelCompleted(int pack, int levelInPack, string language, int brainSize)
        {
            QueueExecutor.QueueRequest(new LevelCompletedRequest { Pack = pack, LevelInPack = levelInPack, Language = language, BrainSize = brainSize });
        }

        public static void UseHints(int hints, int pack, int levelInPack, string language)
        {
            QueueExecutor.QueueRequest(new UseHintRequest { Hints = hints, Pack = pack, LevelInPack = levelInPack, Language = language });
        }

        /// <summary>
        /// Reports the hints used on each word of a level ("0,2,1"); no hint is taken.
        /// </summary>
        public static void ReportHintsUsed(int pack, int levelInPack, string language, string usedHintsPerWord)
        {
            QueueExecutor.QueueRequest(new UseHintRequest { Pack = pack, LevelInPack = levelInPack, Language = language, UsedHintsPerWord = usedHintsPerWord });
        }

        /// <summary>
        /// Tells the server that stamps became hints; the caller has already moved the balances.
        /// </summary>
        public static void ConvertStamps(int stamps, int hints, string language)
        {
            QueueExecutor.QueueRequest(new StampConvertRequest { stamps = stamps, hints = hints, language = language });
        }

        /// <summary>
        /// The game's state object as the server keeps it; null when none was written yet or the
        /// read failed.
        /// </summary>
        public static System.IObservable<TorroVel.UserStateResponse> ReadUserState()
        {
            UniRx.Subject<TorroVel.UserStateResponse> state = new UniRx.Subject<TorroVel.UserStateResponse>();
            Methods.ReadUserState((response, error) =>
            {
                state.OnNext(error == null ? response : null);
                state.OnCompleted();
            });
            return state;
        }

        public static void WriteUserState(object state)
        {
            Methods.WriteUserState(state);
        }
    }
}
