// Stand-in for the Facebook SDK (Facebook.Unity.FB): sign-in, Graph API, canvas payments and feed posts,
// answered locally. Answers arrive on a later frame, as the SDK's do, through a hidden game object.
// Not logged in until a login call; payments answer cancelled unless FacebookStandIn.PayAnswersPaid is set.
// The HTTP method is taken as any enum value (the game's HttpMethod) and callbacks as plain delegates,
// since the game holds the SDK's own delegate and result types.
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    // Switches and local data of the stand-in, for tests and the example host.
    public static class FacebookStandIn
    {
        public static bool PayAnswersPaid = false;
        public static string PaidStatus = "completed";
        public static string UserId = "10000000001";
        public static string UserName = "Test Player";
        public static string Currency = "USD";
        public static double UsdExchangeInverse = 1.0;
        public static string AppSecret = "stand-in-secret";

        /// <summary>A signed request's signature of its payload: HMAC-SHA256 with the app secret, base64url.</summary>
        public static string Signature(string payload)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(AppSecret)))
                return Base64Url.EncodeToString(hmac.ComputeHash(Encoding.UTF8.GetBytes(payload)));
        }

        // Graph products by object id: page url and USD price.
        public static readonly Dictionary<string, KeyValuePair<string, double>> Products = new Dictionary<string, KeyValuePair<string, double>>
        {
            { "FACEBOOK_GRAPH_ID_HINT_PACK_1", Product("HintPack1", 0.99) },
            { "FACEBOOK_GRAPH_ID_HINT_PACK_2", Product("HintPack2", 2.99) },
            { "FACEBOOK_GRAPH_ID_HINT_PACK_3", Product("HintPack3", 4.99) },
            { "FACEBOOK_GRAPH_ID_HINT_PACK_4", Product("HintPack4", 9.99) },
            { "FACEBOOK_GRAPH_ID_HINT_PACK_1_SALE", Product("HintPack1sale", 0.99) },
            { "FACEBOOK_GRAPH_ID_HINT_PACK_2_SALE", Product("HintPack2sale", 1.99) },
            { "FACEBOOK_GRAPH_ID_HINT_PACK_3_SALE", Product("HintPack3sale", 2.99) },
            { "FACEBOOK_GRAPH_ID_HINT_PACK_4_SALE", Product("HintPack4sale", 4.99) },
            { "FACEBOOK_GRAPH_ID_WELCOME_SALE", Product("WelcomeSale", 0.99) },
            { "FACEBOOK_GRAPH_ID_PACK_COMPLETED_SALE", Product("PackCompletedSale", 1.99) },
        };

        // Every feed post or photo upload made: the Graph path and its form data.
        public static readonly List<KeyValuePair<string, IDictionary<string, string>>> Posts = new List<KeyValuePair<string, IDictionary<string, string>>>();

        static KeyValuePair<string, double> Product(string page, double usd)
        {
            return new KeyValuePair<string, double>("https://payments.facebook.example/products/" + page + ".html", usd);
        }
    }

    public static class FB
    {
        static readonly Queue<Action> pending = new Queue<Action>();
        static FacebookCallbackRunner runner;
        static int nextId = 1;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(Action onInitComplete = null, Action<bool> onHideUnity = null)
        {
            Answer(delegate
            {
                IsInitialized = true;
                if (onInitComplete != null) onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, Action<LoginResult> callback = null)
        {
            Answer(delegate
            {
                AccessToken token = new AccessToken("standin-token-" + FacebookStandIn.UserId, FacebookStandIn.UserId,
                    DateTime.UtcNow.AddDays(60), permissions ?? new string[] { "public_profile" });
                AccessToken.CurrentAccessToken = token;
                Dictionary<string, object> answer = new Dictionary<string, object>();
                answer["user_id"] = token.UserId;
                answer["access_token"] = token.TokenString;
                if (callback != null) callback(new LoginResult(new ResultContainer(answer), token));
            });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void API(string query, Enum method, Action<GraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            string verb = method.ToString();
            Answer(delegate
            {
                GraphResult result = new GraphResult(new ResultContainer(Graph(query, verb, formData)));
                if (callback != null) callback(result);
            });
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, Action<ShareResult> callback = null)
        {
            Dictionary<string, string> post = new Dictionary<string, string>();
            post["link"] = contentURL == null ? "" : contentURL.ToString();
            post["name"] = contentTitle;
            post["description"] = contentDescription;
            post["picture"] = photoURL == null ? "" : photoURL.ToString();
            Answer(delegate
            {
                ShareResult result = new ShareResult(new ResultContainer(Graph("me/feed", "POST", post)));
                if (callback != null) callback(result);
            });
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null,
                int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null,
                Action<PayResult> callback = null)
            {
                Answer(delegate
                {
                    PayResult result = new PayResult(new ResultContainer(PayAnswer(product, quantity, requestId)));
                    if (callback != null) callback(result);
                });
            }
        }

        // Graph paths answered: "me" (profile and currency), "<id>" and "?ids=a,b" (products),
        // POST "me/feed" and "me/photos" (posts).
        static IDictionary<string, object> Graph(string query, string verb, IDictionary<string, string> formData)
        {
            string path = query.Split('?')[0].Trim('/');
            Dictionary<string, string> args = new Dictionary<string, string>();
            if (query.Contains("?"))
            {
                foreach (string pair in query.Substring(query.IndexOf('?') + 1).Split('&'))
                {
                    string[] kv = pair.Split('=');
                    args[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : "";
                }
            }

            if (verb == "POST" && (path == "me/feed" || path == "me/photos"))
            {
                FacebookStandIn.Posts.Add(new KeyValuePair<string, IDictionary<string, string>>(path, formData ?? new Dictionary<string, string>()));
                Dictionary<string, object> posted = new Dictionary<string, object>();
                posted["id"] = FacebookStandIn.UserId + "_" + (nextId++);
                return posted;
            }
            if (verb == "GET" && path == "me")
            {
                Dictionary<string, object> currency = new Dictionary<string, object>();
                currency["user_currency"] = FacebookStandIn.Currency;
                currency["usd_exchange_inverse"] = FacebookStandIn.UsdExchangeInverse;
                currency["usd_exchange"] = 1.0 / FacebookStandIn.UsdExchangeInverse;
                currency["currency_offset"] = 100L;
                Dictionary<string, object> me = new Dictionary<string, object>();
                me["id"] = FacebookStandIn.UserId;
                me["name"] = FacebookStandIn.UserName;
                me["currency"] = currency;
                return me;
            }
            if (verb == "GET" && path == "" && args.ContainsKey("ids"))
            {
                Dictionary<string, object> byId = new Dictionary<string, object>();
                foreach (string id in args["ids"].Split(','))
                {
                    if (!FacebookStandIn.Products.ContainsKey(id)) return Error("(#803) Some of the aliases you requested do not exist: " + id);
                    byId[id] = ProductObject(id);
                }
                return byId;
            }
            if (verb == "GET" && FacebookStandIn.Products.ContainsKey(path))
            {
                return ProductObject(path);
            }
            return Error("Unknown path components: /" + path);
        }

        static Dictionary<string, object> ProductObject(string id)
        {
            Dictionary<string, object> price = new Dictionary<string, object>();
            price["amount"] = FacebookStandIn.Products[id].Value;
            price["currency"] = "USD";
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["price"] = new List<object> { price };
            Dictionary<string, object> product = new Dictionary<string, object>();
            product["id"] = id;
            product["url"] = FacebookStandIn.Products[id].Key;
            product["data"] = data;
            return product;
        }

        static Dictionary<string, object> PayAnswer(string productUrl, int quantity, string requestId)
        {
            Dictionary<string, object> answer = new Dictionary<string, object>();
            if (!FacebookStandIn.PayAnswersPaid)
            {
                answer["error_code"] = 1383010L;
                answer["error_message"] = "User canceled the order.";
                answer["cancelled"] = true;
                return answer;
            }
            // The product is found by its page name, so a page kept under another host still prices.
            double usd = 0;
            foreach (KeyValuePair<string, double> product in FacebookStandIn.Products.Values)
            {
                if (productUrl != null && productUrl.EndsWith(product.Key.Substring(product.Key.LastIndexOf('/')))) usd = product.Value;
            }
            // Random, so an id stays unique across runs: the server refuses one it has seen.
            answer["payment_id"] = System.Random.Shared.NextInt64(1000000000000000L, 10000000000000000L);
            answer["amount"] = (usd * quantity * FacebookStandIn.UsdExchangeInverse).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            answer["currency"] = FacebookStandIn.Currency;
            answer["quantity"] = quantity.ToString();
            answer["request_id"] = requestId;
            answer["status"] = FacebookStandIn.PaidStatus;
            answer["signed_request"] = SignedRequest(answer);
            return answer;
        }

        // "signature.payload", both base64url; the signature is HMAC-SHA256 of the payload with the app secret.
        static string SignedRequest(Dictionary<string, object> payment)
        {
            Dictionary<string, object> payload = new Dictionary<string, object>(payment);
            payload["algorithm"] = "HMAC-SHA256";
            payload["issued_at"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string body = Base64Url.EncodeToString(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(payload)));
            return FacebookStandIn.Signature(body) + "." + body;
        }

        static Dictionary<string, object> Error(string message)
        {
            Dictionary<string, object> error = new Dictionary<string, object>();
            error["message"] = message;
            error["type"] = "OAuthException";
            Dictionary<string, object> answer = new Dictionary<string, object>();
            answer["error"] = error;
            return answer;
        }

        // Queues an answer for the next frame, run by the SDK's hidden game object. Answers left
        // from a destroyed object (an engine reset) are dropped.
        static void Answer(Action answer)
        {
            if (runner == null)
            {
                pending.Clear();
                GameObject go = new GameObject("UnityFacebookSDKPlugin");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<FacebookCallbackRunner>();
            }
            pending.Enqueue(answer);
        }

        internal static void RunPending()
        {
            int count = pending.Count;
            for (int i = 0; i < count; i++)
            {
                pending.Dequeue()();
            }
        }
    }

    public class FacebookCallbackRunner : MonoBehaviour
    {
        void Update()
        {
            FB.RunPending();
        }
    }
}
