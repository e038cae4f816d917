// Stand-in for the game's backend server: answers each request path in-process from its own state
// (kept in memory and saved to game-server.json under Application.persistentDataPath) and its
// shipped data (Data/ServerData.cs). TorroVel's QueueExecutor is its only client in the game.
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameServer
{
    public class ReceivedRequest
    {
        public string Path;
        public string Json;
        public long UserId;
    }

    public static class Server
    {
        private class Refused : Exception
        {
            public Refused(string message) : base(message) { }
        }

        private static State state;
        private static string loadedFrom;
        private static readonly System.Random random = new System.Random();

        /// <summary>Stand-in only: every request received in this process, in order.</summary>
        public static readonly List<ReceivedRequest> Received = new List<ReceivedRequest>();

        private static string FilePath
        {
            get { return System.IO.Path.Combine(Application.persistentDataPath, "game-server.json"); }
        }

        /// <summary>Answers one request: the reply JSON, or null with the error message.</summary>
        public static string Handle(string path, string requestJson, long userId, string session, out string error)
        {
            error = null;
            Load();
            Received.Add(new ReceivedRequest { Path = path, Json = requestJson, UserId = userId });
            try
            {
                JObject request = string.IsNullOrEmpty(requestJson) ? new JObject() : JObject.Parse(requestJson);
                JObject reply = Answer(path, request, userId, session);
                Save();
                return reply.ToString(Formatting.None);
            }
            catch (Refused e)
            {
                error = e.Message;
            }
            catch (Exception e)
            {
                error = "bad request: " + e.Message;
            }
            return null;
        }

        // ---- Stand-in only: helpers for tests ----

        /// <summary>Forgets all state and deletes its file.</summary>
        public static void Reset()
        {
            state = new State();
            loadedFrom = FilePath;
            Received.Clear();
            if (File.Exists(FilePath))
                File.Delete(FilePath);
        }

        public static void AddOffer(string productName, DateTime endUtc)
        {
            Load();
            state.offers.Add(new JObject { { "product", productName }, { "endTime", new DateTimeOffset(endUtc, TimeSpan.Zero).ToUnixTimeMilliseconds() } });
            Save();
        }

        /// <summary>Counts one install that came through the user's share link.</summary>
        public static void RecordInstall(long userId)
        {
            Load();
            UserOf(userId).installCount++;
            Save();
        }

        /// <summary>Merges a JSON value into one client setting of the settings reply.</summary>
        public static void SetSetting(string key, string json)
        {
            Load();
            state.settings.Merge(new JObject { { key, JToken.Parse(json) } });
            Save();
        }

        public static void SetTags(long userId, params string[] tags)
        {
            Load();
            UserOf(userId).tags = new List<string>(tags);
            Save();
        }

        // ---- State ----

        private static void Load()
        {
            if (state != null && loadedFrom == FilePath)
                return;
            loadedFrom = FilePath;
            state = File.Exists(FilePath) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(FilePath)) : new State();
        }

        private static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(state));
        }

        private static UserRecord UserOf(long userId)
        {
            UserRecord user = state.users.Find(u => u.userId == userId);
            if (user == null)
                throw new ArgumentException("No user " + userId);
            return user;
        }

        // ---- Requests ----

        private static JObject Answer(string path, JObject q, long userId, string session)
        {
            switch (path)
            {
                case "user/register": return Register(q.Value<string>("deviceId"));
                case "user/login": return SignIn(state.users.Find(u => u.userId == (q.Value<long?>("userId") ?? 0) && u.secret == q.Value<string>("secret")), false);
                case "user/deviceLogin": return SignIn(FindDevice(q.Value<string>("deviceId")), false);
                case "user/facebookLogin": return FacebookLogin(q.Value<string>("accessToken"));
            }
            UserRecord user = state.users.Find(u => u.userId == userId);
            if (user == null || user.session == null || user.session != session)
                throw new Refused("invalid session");

            string language = q.Value<string>("language");
            switch (path)
            {
                case "game/syreza/events":
                    return new JObject { { "serverTime", NowMs() }, { "status", "ok" } };
                case "game/syreza/state":
                    return WithState(user);
                case "game/syreza/levelStarted":
                    Reach(user, language, Int(q, "packInChapter"), Int(q, "levelInPack"));
                    return WithState(user);
                case "game/syreza/levelCompleted":
                    Completed(user, language, Int(q, "packInChapter"), Int(q, "levelInPack"));
                    user.brainSize = Math.Max(user.brainSize, Int(q, "brainSize"));
                    return WithState(user);
                case "game/syreza/readLevelStats":
                    return new JObject { { "levelStats", LevelStats(language, Int(q, "packInChapter"), Int(q, "numberOfLevels")) } };
                case "game/syreza/useHint":
                    UseHints(user, q);
                    return WithState(user);
                case "game/syreza/depositHints":
                    user.hints += NotNegative(Int(q, "hints"));
                    return WithState(user);
                case "game/syreza/createPuzzle":
                    return new JObject { { "puzzle", CreatePuzzle(user, q["puzzle"] as JObject) } };
                case "game/syreza/readPuzzle":
                    return new JObject { { "puzzle", FindPuzzle(q.Value<string>("puzzleId")) } };
                case "game/syreza/getDailyBoards":
                    return new JObject { { "dailyBoards", DailyBoards(language, q.Value<long?>("clientTime") ?? 0) } };
                case "game/syreza/syncUserState":
                    Sync(user, q.Value<long?>("syncSourceUserId") ?? 0);
                    return WithState(user);
                case "game/syreza/stampsDeposit":
                    user.stamps += NotNegative(Int(q, "stamps"));
                    return WithState(user);
                case "game/syreza/stampsConvert":
                    int stamps = NotNegative(Int(q, "stamps"));
                    if (stamps > user.stamps)
                        throw new Refused("not enough stamps");
                    user.stamps -= stamps;
                    user.hints += NotNegative(Int(q, "hints"));
                    return WithState(user);
                case "game/syreza/readDynamicLevelDatabase":
                    return new JObject { { "dynamicLevelSet", DynamicLevelSet(language) } };

                case "game/genius/state":
                    return new JObject { { "state", StateOf(user) } };
                case "game/genius/weekly":
                    JObject weekly = q["weekly"] as JObject;
                    if (weekly != null)
                        user.weekly[weekly.Value<string>("language") ?? ""] = weekly;
                    return new JObject();
                case "game/genius/levelStarted":
                    Reach(user, language, Int(q, "pack"), Int(q, "levelInPack"));
                    return new JObject();
                case "game/genius/levelCompleted":
                    Completed(user, language, Int(q, "pack"), Int(q, "levelInPack"));
                    return new JObject();
                case "game/genius/levelSolvedBy":
                    JArray counts = new JArray();
                    foreach (JObject stat in LevelStats(language, Int(q, "pack"), Int(q, "numberOfLevels")))
                        counts.Add(stat["solvedBy"]);
                    return new JObject { { "status", "ok" }, { "language", language }, { "pack", Int(q, "pack") }, { "levelSolvedBy", counts } };
                case "game/genius/getPuzzle":
                    return new JObject { { "puzzle", FindPuzzle(q.Value<string>("puzzleId")) } };

                case "user/pushToken":
                    user.pushToken = q.Value<string>("newToken");
                    return Ok();
                case "user/state/read":
                    if (user.userState == null)
                        throw new Refused("no user state");
                    return new JObject { { "userState", user.userState } };
                case "user/state/write":
                    user.userState = q.Value<string>("userState");
                    return new JObject { { "userState", user.userState } };
                case "common/settings":
                    JObject settings = JObject.Parse(ServerData.Settings);
                    settings.Merge(state.settings);
                    return new JObject { { "properties", settings } };
                case "commerce/details":
                    long now = NowMs();
                    return new JObject { { "products", JArray.Parse(ServerData.Products) }, { "offers", new JArray(state.offers.Where(o => (long)o["endTime"] > now)) } };
                case "commerce/balance":
                    return Wallet("hints", user.hints);
                case "commerce/exchangeRate":
                    JToken rate = JObject.Parse(ServerData.ExchangeRates)[q.Value<string>("purchaseCurrency") ?? ""];
                    if (rate == null)
                        throw new Refused("unknown currency");
                    return new JObject { { "rate", rate } };
                case "commerce/purchaseHistory":
                    return new JObject { { "purchases", new JArray(user.purchases) } };
                case "commerce/verifyPurchase":
                    return VerifyPurchase(user, q);
                case "share/createLink":
                    if ((q.Value<long?>("userId") ?? 0) != user.userId)
                        throw new Refused("not the signed-in user");
                    if (user.shareCode == null)
                        user.shareCode = NewCode(8, code => !state.users.Exists(u => u.shareCode == code));
                    return new JObject { { "link", "https://share.example/puzzle/" + user.shareCode } };
                case "share/installCount":
                    if ((q.Value<long?>("userId") ?? 0) != user.userId)
                        throw new Refused("not the signed-in user");
                    return new JObject { { "installCount", user.installCount } };
                case "events/custom":
                    return Ok();
            }
            throw new Refused("unknown path: " + path);
        }

        // ---- Sign-in ----

        private static JObject Register(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId))
                throw new Refused("no device id");
            UserRecord user = FindDevice(deviceId);
            if (user == null)
            {
                user = NewUser();
                user.deviceId = deviceId;
            }
            return SignIn(user, true);
        }

        private static JObject FacebookLogin(string accessToken)
        {
            if (string.IsNullOrEmpty(accessToken))
                throw new Refused("no access token");
            UserRecord user = state.users.Find(u => u.facebookToken == accessToken);
            if (user == null)
            {
                user = NewUser();
                user.facebookToken = accessToken;
            }
            return SignIn(user, false);
        }

        private static UserRecord FindDevice(string deviceId)
        {
            return deviceId == null ? null : state.users.Find(u => u.deviceId == deviceId);
        }

        private static UserRecord NewUser()
        {
            UserRecord user = new UserRecord { userId = state.nextUserId++ };
            user.username = "Player" + user.userId;
            user.secret = Guid.NewGuid().ToString("N");
            state.users.Add(user);
            return user;
        }

        // A new session on every sign-in; the earlier one stops working.
        private static JObject SignIn(UserRecord user, bool withSecret)
        {
            if (user == null)
                throw new Refused("invalid credentials");
            user.session = Guid.NewGuid().ToString("N");
            JObject reply = new JObject
            {
                { "userId", user.userId }, { "username", user.username }, { "tags", new JArray(user.tags) }, { "session", user.session }
            };
            if (withSecret)
                reply["secret"] = user.secret;
            return reply;
        }

        // ---- Game state ----

        private static JObject StateOf(UserRecord user)
        {
            JArray progress = new JArray();
            foreach (KeyValuePair<string, int[]> p in user.progress)
                progress.Add(new JObject { { "language", p.Key }, { "currentPack", p.Value[0] }, { "currentLevelInPack", p.Value[1] } });
            return new JObject { { "brainSize", user.brainSize }, { "progress", progress }, { "usedHints", new JArray(user.usedHints) } };
        }

        private static JObject WithState(UserRecord user)
        {
            return new JObject { { "state", StateOf(user) }, { "hintWallet", Wallet("hints", user.hints) }, { "stampWallet", Wallet("stamps", user.stamps) } };
        }

        private static JObject Wallet(string currency, int amount)
        {
            return new JObject { { "currency", currency }, { "amount", amount } };
        }

        private static JObject Ok()
        {
            return new JObject { { "status", "ok" } };
        }

        // Moves the user's place forward; fetched puzzles (pack -1) and daily challenges (pack 1000+day) are no progress.
        private static void Reach(UserRecord user, string language, int pack, int level)
        {
            if (language == null || pack < 0 || pack >= 1000)
                return;
            int[] at;
            if (!user.progress.TryGetValue(language, out at) || pack > at[0] || (pack == at[0] && level > at[1]))
                user.progress[language] = new[] { pack, level };
        }

        private static void Completed(UserRecord user, string language, int pack, int level)
        {
            Reach(user, language, pack, level + 1);
            if (pack < 0)
                return;
            string key = language + "/" + pack + "/" + level;
            List<long> solvers;
            if (!state.solvedBy.TryGetValue(key, out solvers))
                state.solvedBy[key] = solvers = new List<long>();
            if (!solvers.Contains(user.userId))
                solvers.Add(user.userId);
        }

        private static JArray LevelStats(string language, int pack, int count)
        {
            JArray stats = new JArray();
            for (int level = 0; level < count; level++)
            {
                List<long> solvers;
                state.solvedBy.TryGetValue(language + "/" + pack + "/" + level, out solvers);
                stats.Add(new JObject
                {
                    { "language", language }, { "chapter", 0 }, { "pack", pack }, { "level", level }, { "solvedBy", solvers == null ? 0 : solvers.Count }
                });
            }
            return stats;
        }

        private static void UseHints(UserRecord user, JObject q)
        {
            user.hints = Math.Max(0, user.hints - NotNegative(Int(q, "hints")));
            string perWord = q.Value<string>("usedHintsPerWord");
            if (perWord == null)
                return;
            string language = q.Value<string>("language");
            int pack = Int(q, "packInChapter"), level = Int(q, "levelInPack");
            user.usedHints.RemoveAll(h => h.Value<string>("language") == language && (int)h["pack"] == pack && (int)h["levelInPack"] == level);
            user.usedHints.Add(new JObject { { "language", language }, { "pack", pack }, { "levelInPack", level }, { "usedHints", perWord } });
        }

        // Takes over what the other (device) user reached; this user keeps whichever is more.
        private static void Sync(UserRecord user, long sourceUserId)
        {
            UserRecord source = state.users.Find(u => u.userId == sourceUserId);
            if (source == null)
                throw new Refused("unknown user to sync from");
            if (source == user)
                return;
            foreach (KeyValuePair<string, int[]> p in source.progress)
                Reach(user, p.Key, p.Value[0], p.Value[1]);
            user.brainSize = Math.Max(user.brainSize, source.brainSize);
            user.hints = Math.Max(user.hints, source.hints);
            user.stamps = Math.Max(user.stamps, source.stamps);
            foreach (JObject h in source.usedHints)
                if (!user.usedHints.Exists(m => JToken.DeepEquals(m["language"], h["language"]) && JToken.DeepEquals(m["pack"], h["pack"]) && JToken.DeepEquals(m["levelInPack"], h["levelInPack"])))
                    user.usedHints.Add((JObject)h.DeepClone());
            if (user.userState == null)
                user.userState = source.userState;
        }

        // ---- Puzzles ----

        private static JObject CreatePuzzle(UserRecord user, JObject puzzle)
        {
            string board = puzzle == null ? null : puzzle.Value<string>("board");
            List<string> words = puzzle == null ? new List<string>() : Words(puzzle["words"]);
            if (string.IsNullOrEmpty(board) || words.Count == 0 || words.Sum(w => w.Length) > board.Length)
                throw new Refused("invalid puzzle");
            JObject stored = (JObject)puzzle.DeepClone();
            stored["puzzleId"] = NewCode(5, code => FindPuzzleOrNull(code) == null);
            stored["createdByUserId"] = user.userId;
            stored["created"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
            stored["words"] = new JArray(words);
            state.puzzles.Add(stored);
            return stored;
        }

        private static JObject FindPuzzle(string puzzleId)
        {
            JObject puzzle = FindPuzzleOrNull(puzzleId);
            if (puzzle == null)
                throw new Refused("puzzle not found");
            return puzzle;
        }

        private static JObject FindPuzzleOrNull(string puzzleId)
        {
            return state.puzzles.Find(p => string.Equals(p.Value<string>("puzzleId"), (puzzleId ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private static List<string> Words(JToken token)
        {
            if (token == null || token.Type == JTokenType.Null)
                return new List<string>();
            if (token.Type == JTokenType.Array)
                return token.Values<string>().Where(w => !string.IsNullOrEmpty(w)).ToList();
            return new List<string> { (string)token };
        }

        // ---- Boards ----

        private static JArray BoardsFor(string language)
        {
            JObject all = JObject.Parse(ServerData.Boards);
            return (JArray)(all[language ?? ""] ?? all["en"]);
        }

        private static JObject DailyBoards(string language, long clientTime)
        {
            // clientTime may come in seconds or milliseconds; the day is the client's local day of year.
            DateTime local = clientTime <= 0 ? DateTime.Now
                : (clientTime > 100000000000L ? DateTimeOffset.FromUnixTimeMilliseconds(clientTime) : DateTimeOffset.FromUnixTimeSeconds(clientTime)).LocalDateTime;
            int day = local.DayOfYear;
            JArray pool = BoardsFor(language);
            JArray boards = new JArray();
            for (int i = 0; i < Math.Min(ServerData.DailyBoardCount, pool.Count); i++)
            {
                JToken board = pool[(day + i) % pool.Count];
                boards.Add(new JObject { { "board", board["board"] }, { "words", board["words"] } });
            }
            return new JObject
            {
                { "language", language }, { "day", day }, { "boards", boards },
                { "hintsGivenByStamps", JArray.Parse(ServerData.HintsGivenByStamps) }, { "stampsGivenByLevel", JArray.Parse(ServerData.StampsGivenByLevel) }
            };
        }

        /// <summary>levelHash is the lower-case hex MD5 of the board's letters.</summary>
        private static JObject DynamicLevelSet(string language)
        {
            JArray levels = new JArray();
            foreach (JToken board in BoardsFor(language))
                levels.Add(new JObject { { "levelHash", Md5((string)board["board"]) }, { "difficulty", board["difficulty"] } });
            return new JObject { { "language", language }, { "applicationId", 1 }, { "namespace", "levels" }, { "levels", levels } };
        }

        // ---- Purchases ----

        // Grants a completed Facebook payment not used before. The receipt is Unity IAP's, holding the
        // payment's signed request as its Payload: "signature.payload", both base64url, the signature
        // being HMAC-SHA256 of the payload with the app secret this server shares with Facebook.
        private static JObject VerifyPurchase(UserRecord user, JObject q)
        {
            string name = q.Value<string>("product");
            JToken product = JArray.Parse(ServerData.Products).FirstOrDefault(p => name != null && ((string)p["name"] == name || (string)p["foreignId"] == name));
            string[] signed = (JObject.Parse(q.Value<string>("receipt") ?? "{}").Value<string>("Payload") ?? "").Split('.');
            JObject payment = signed.Length == 2 && signed[0] == Facebook.Unity.FacebookStandIn.Signature(signed[1]) ? JObject.Parse(Encoding.UTF8.GetString(Base64Url.DecodeFromChars(signed[1]))) : null;
            string key = payment != null && payment.Value<string>("status") == "completed" ? payment.Value<string>("payment_id") : null;
            if (product == null || key == null || state.consumed.Contains(key))
                return new JObject { { "verified", false } };
            state.consumed.Add(key);
            int hints = (int)product["walletAmount"]["amount"];
            user.hints += hints;
            user.purchases.Add(new JObject
            {
                { "product", name }, { "price", Int(q, "price") }, { "currency", q.Value<string>("currency") }, { "hints", hints }, { "time", NowMs() }
            });
            return new JObject { { "verified", true }, { "hintWallet", Wallet("hints", user.hints) } };
        }

        // ---- Small helpers ----

        private static int Int(JObject q, string name)
        {
            return q.Value<int?>(name) ?? 0;
        }

        private static int NotNegative(int value)
        {
            if (value < 0)
                throw new Refused("negative amount");
            return value;
        }

        private static long NowMs()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        private static string NewCode(int length, Func<string, bool> isFree)
        {
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            while (true)
            {
                StringBuilder code = new StringBuilder();
                for (int i = 0; i < length; i++)
                    code.Append(letters[random.Next(letters.Length)]);
                if (isFree(code.ToString()))
                    return code.ToString();
            }
        }

        private static string Md5(string text)
        {
            using (MD5 md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLowerInvariant();
        }
    }

    internal class State
    {
        public long nextUserId = 1;
        public List<UserRecord> users = new List<UserRecord>();
        public List<JObject> puzzles = new List<JObject>();
        public Dictionary<string, List<long>> solvedBy = new Dictionary<string, List<long>>();
        public List<string> consumed = new List<string>();
        public List<JObject> offers = new List<JObject>();
        public JObject settings = new JObject();
    }

    internal class UserRecord
    {
        public long userId;
        public string username, deviceId, secret, session, facebookToken, pushToken, shareCode;
        /// <summary>The game's own state object (TorroVel user state) as JSON text.</summary>
        public string userState;
        public List<string> tags = new List<string>();
        public int brainSize, hints, stamps;
        public long installCount;
        /// <summary>Language to [pack, level in pack].</summary>
        public Dictionary<string, int[]> progress = new Dictionary<string, int[]>();
        public List<JObject> usedHints = new List<JObject>();
        public Dictionary<string, JObject> weekly = new Dictionary<string, JObject>();
        public List<JObject> purchases = new List<JObject>();
    }
}
