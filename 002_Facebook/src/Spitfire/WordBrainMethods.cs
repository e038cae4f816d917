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

        /// <summary>
        /// Uploads a player-made puzzle; the callback gets the code the server gave it, or null
        /// when the upload failed.
        /// </summary>
        public static void CreatePuzzle(string creator, string board, System.Collections.Generic.List<string> words, string size, string language, string name, Action<string> onCreated)
        {
            var puzzle = new ServerPuzzleModel { Creator = creator, Board = board, Words = words, Size = size, Language = language, Name = name };
            QueueExecutor.QueueRequest(new CreatePuzzleRequest { Puzzle = puzzle }, (response, error) =>
            {
                onCreated(error == null && response.Puzzle != null ? response.Puzzle.PuzzleId : null);
            });
        }

        /// <summary>
        /// Reads a puzzle by its code; the callback gets null when no puzzle has that code.
        /// </summary>
        public static void GetPuzzle(string puzzleId, Action<ServerPuzzleModel> onRead)
        {
            QueueExecutor.QueueRequest(new ReadPuzzleRequest { PuzzleId = puzzleId }, (response, error) =>
            {
                onRead(error == null ? response.Puzzle : null);
            });
        }

        /// <summary>
        /// Emits today's boards once they arrive, then completes; completes without a value when the
        /// request failed.
        /// </summary>
        public static IObservable<global::DailyBoardsResponse> GetDailyBoards(string language)
        {
            UniRx.Subject<global::DailyBoardsResponse> boards = new UniRx.Subject<global::DailyBoardsResponse>();
            UserMethods.GetDailyBoards(language, response =>
            {
                if (response != null)
                    boards.OnNext(response);
                boards.OnCompleted();
            });
            return boards;
        }

        /// <summary>
        /// Turns stamps into hints; the hint balance grows once the server has taken it.
        /// </summary>
        public static void ConvertStamps(int stamps, int hints, string language)
        {
            QueueExecutor.QueueRequest(new StampConvertRequest { stamps = stamps, hints = hints, language = language }, (response, error) =>
            {
                if (error == null)
                {
                    UserProperties.Instance.playerProgress.hints += hints;
                    UserProperties.Instance.Save();
                }
            });
        }

        /// <summary>
        /// Deposits stamps found on a level; the caller keeps its own stamp balance.
        /// </summary>
        public static void DepositStamps(int stamps, int levelInPack, int pack, string language)
        {
            QueueExecutor.QueueRequest(new StampDepositRequest { stamps = stamps, levelInPack = levelInPack, pack = pack, language = language });
        }

        /// <summary>
        /// A hint used on a challenge level; the caller has counted it on the word.
        /// </summary>
        public static void UseHints(int hints, Level level, int wordIndex, string language, Action<ServerUserStateModel, TorroVel.CommerceWallet> onDone)
        {
            QueueExecutor.QueueRequest(new UseHintRequest { Hints = hints, Pack = level.PackId, LevelInPack = level.Id, Language = language }, (response, error) =>
            {
                if (error == null)
                    onDone(response.State, response.HintWallet);
            });
        }
    }
}
