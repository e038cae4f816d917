// Stand-in for the maker's client library TorroVel: users, sign-in and the user's stored state.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace TorroVel
{
    public class User : Response
    {
        public long userId { get; set; }
        public string username { get; set; }
        public List<string> tags { get; set; }
        /// <summary>The maker's other games the user has played; the stand-in server sends none.</summary>
        public List<int> applications { get; set; }
    }

    public class SessionUser : User
    {
        public string session { get; set; }
        /// <summary>Sent on register only: what a later RequestLogin proves the user with.</summary>
        public string secret { get; set; }
    }

    [API("user/register", description = "Creates the user of this device.")]
    public class RequestRegister : Request<SessionUser>, ISignInRequest
    {
        public string deviceId { get; set; }
    }

    [API("user/login", description = "Signs in with the stored user id and secret.")]
    public class RequestLogin : Request<SessionUser>, ISignInRequest
    {
        public long userId { get; set; }
        public string secret { get; set; }
    }

    [API("user/facebookLogin", description = "Signs in with a Facebook access token.")]
    public class RequestFacebookLogin : Request<SessionUser>, ISignInRequest
    {
        public string accessToken { get; set; }
    }

    [API("user/deviceLogin", description = "Signs in the user already registered for this device.")]
    public class RequestDeviceLogin : Request<SessionUser>, ISignInRequest
    {
        public string deviceId { get; set; }
    }

    [API("user/pushToken", description = "Registers the device's push token.", persisted = true)]
    public class RequestRegisterPushToken : Request<Response>
    {
        public string oldToken { get; set; }
        public string newToken { get; set; }
    }

    /// <summary>The game's own state object, kept by the server as JSON text.</summary>
    public class UserStateResponse : Response
    {
        public string userState { get; set; }

        public T GetUserState<T>()
        {
            return userState == null ? default(T) : JsonConvert.DeserializeObject<T>(userState);
        }
    }

    [API("user/state/read", description = "Reads the user's stored state; an error when none was written.")]
    public class ReadStateRequest : Request<UserStateResponse>
    {
    }

    [API("user/state/write", description = "Stores the user's state.", persisted = true)]
    public class RequestWriteUserState : Request<UserStateResponse>
    {
        public string userState { get; set; }
    }

    /// <summary>The state part of the game's genius state reply.</summary>
    public class ServerState
    {
    }

    public class FacebookIdsForBusiness
    {
        public string appId { get; set; }
        public string appScopedUserId { get; set; }
    }

    public class UserMethods
    {
        private const string DeviceIdKey = "TorroVel.DeviceId";
        private const string UserIdKey = "TorroVel.UserId";
        private const string SecretKey = "TorroVel.Secret";

        protected readonly QueueExecutor executor;
        protected readonly IPersistence persistence;

        public UserMethods(QueueExecutor executor, IPersistence persistence)
        {
            this.executor = executor;
            this.persistence = persistence;
        }

        public User Player { get; private set; }

        /// <summary>True once a sign-in reply came and the game has set the executor's session.</summary>
        public bool IsLoggedIn
        {
            get { return Player != null && !string.IsNullOrEmpty(executor.Session); }
        }

        public List<string> VelronoTags
        {
            get { return Player != null && Player.tags != null ? Player.tags : new List<string>(); }
        }

        /// <summary>Device sign-in: register on the first run, log in with the stored id and secret after.</summary>
        public void Login()
        {
            long userId = persistence.Get(UserIdKey, 0L);
            string secret = persistence.Get<string>(SecretKey, null);
            if (userId != 0 && secret != null)
                executor.QueueRequest(new RequestLogin { userId = userId, secret = secret }, OnLogin);
            else
                Register();
        }

        public void FacebookLogin(string accessToken)
        {
            executor.QueueRequest(new RequestFacebookLogin { accessToken = accessToken }, (user, error) =>
            {
                if (error == null)
                    Player = user;
            });
        }

        private void Register()
        {
            string deviceId = persistence.Get<string>(DeviceIdKey, null);
            if (deviceId == null)
            {
                deviceId = Guid.NewGuid().ToString("N");
                persistence.Put(DeviceIdKey, deviceId);
            }
            executor.QueueRequest(new RequestRegister { deviceId = deviceId }, (user, error) =>
            {
                if (error != null)
                    return;
                persistence.Put(UserIdKey, user.userId);
                persistence.Put(SecretKey, user.secret);
                Player = user;
            });
        }

        private void OnLogin(SessionUser user, Error error)
        {
            if (error == null)
            {
                Player = user;
                return;
            }
            // The stored credentials were refused: forget them and register this device again.
            persistence.Put(UserIdKey, 0L);
            persistence.Put(SecretKey, null);
            Register();
        }

        public void RequestRegisterPushNotifcationToken(string oldToken, string newToken, RequestReceiver<Response> receiver = null)
        {
            executor.QueueRequest(new RequestRegisterPushToken { oldToken = oldToken, newToken = newToken }, receiver);
        }

        public void ReadUserState(RequestReceiver<UserStateResponse> receiver)
        {
            executor.QueueRequest(new ReadStateRequest(), receiver);
        }

        public void WriteUserState(object state, RequestReceiver<UserStateResponse> receiver = null)
        {
            executor.QueueRequest(new RequestWriteUserState { userState = JsonConvert.SerializeObject(state) }, receiver);
        }
    }

    public class UserMethodsMobile : UserMethods
    {
        public UserMethodsMobile(QueueExecutor executor, IPersistence persistence) : base(executor, persistence)
        {
        }

        public void RegisterPushId(string token)
        {
            RequestRegisterPushNotifcationToken(null, token);
        }
    }
}
