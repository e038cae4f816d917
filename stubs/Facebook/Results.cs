// Stand-in for the Facebook SDK (Facebook.Unity): access token, result container and the result objects
// the stand-in's FB calls answer with. The game holds the SDK's result interfaces and delegates itself,
// so these classes carry the same members (Error, Cancelled, RawResult, ResultDictionary, ...) by name.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Facebook.Unity
{
    public interface IFacebookCallbackHandler
    {
    }

    public interface IFacebookResultHandler
    {
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions)
        {
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = permissions;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    // The raw answer of one call: the JSON text and its parsed dictionary.
    public class ResultContainer
    {
        public ResultContainer(IDictionary<string, object> resultDictionary)
        {
            ResultDictionary = resultDictionary;
            RawResult = JsonConvert.SerializeObject(resultDictionary);
        }

        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
    }

    public class ResultBase
    {
        internal ResultBase(ResultContainer container)
        {
            RawResult = container.RawResult;
            ResultDictionary = container.ResultDictionary;
            object value;
            if (ResultDictionary.TryGetValue("error", out value))
            {
                IDictionary<string, object> error = value as IDictionary<string, object>;
                Error = error != null && error.ContainsKey("message") ? (string)error["message"] : Convert.ToString(value);
            }
            if (ResultDictionary.TryGetValue("cancelled", out value))
            {
                Cancelled = (bool)value;
            }
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
    }

    public class GraphResult : ResultBase
    {
        internal GraphResult(ResultContainer container) : base(container)
        {
        }
    }

    public class LoginResult : ResultBase
    {
        internal LoginResult(ResultContainer container, AccessToken accessToken) : base(container)
        {
            AccessToken = accessToken;
        }

        public AccessToken AccessToken { get; private set; }
    }

    public class PayResult : ResultBase
    {
        internal PayResult(ResultContainer container) : base(container)
        {
            object code;
            if (container.ResultDictionary.TryGetValue("error_code", out code))
            {
                ErrorCode = Convert.ToInt64(code);
            }
        }

        public long ErrorCode { get; private set; }
    }

    public class ShareResult : ResultBase
    {
        internal ShareResult(ResultContainer container) : base(container)
        {
            object id;
            if (container.ResultDictionary.TryGetValue("id", out id))
            {
                PostId = (string)id;
            }
        }

        public string PostId { get; private set; }
    }
}
