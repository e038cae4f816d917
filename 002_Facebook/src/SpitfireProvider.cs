using System;
using Fenlera;
using TorroVel;
using UnityEngine;

public abstract class SpitfireProvider : Singleton<SpitfireProvider>
{
  public QueueExecutor QueueExecutor { get; protected set; }
  public IPersistence Persistence { get; protected set; }
  public UserMethods UserMethods { get; protected set; }
  public CommerceMethods Commerce { get; protected set; }
  public CommonMethods Common { get; protected set; }
  public WordBrainMethods WordBrainMethods { get; protected set; }
  public VelronoEvents VelronoEvents { get; protected set; }
  public ShareTheLoveMethods ShareTheLove { get; protected set; }

  protected SpitfireProvider() : base()
  {
  }

  /// <summary>
  /// The backend's client parts are made when the component wakes, so others can listen from
  /// their Start; the player signs in with this device on start.
  /// </summary>
  protected virtual void Awake()
  {
    Persistence = new FilePersistence(Application.persistentDataPath + "/spitfire/", new byte[32]);
    QueueExecutor = new QueueExecutor(Persistence);
    UserMethods = new UserMethods(QueueExecutor, Persistence);
    Commerce = new CommerceMethods(QueueExecutor);
    Common = new CommonMethods(QueueExecutor);
    WordBrainMethods = new WordBrainMethods();
    VelronoEvents = new VelronoEvents();
    ShareTheLove = new ShareTheLoveMethods();
    SetupListeners();
  }

  protected virtual void Start()
  {
    UserMethods.Login();
  }

  /// <summary>
  /// True once the client parts are made (in Awake), before the player signs in, so that listeners
  /// waiting for it still hear the sign-in.
  /// </summary>
  public bool IsLoaded()
  {
    return UserMethods != null;
  }

  public virtual bool IsSupportedOnPlatform()
  {
    return false;
  }

  public virtual void Initialise(int applicationId, string apiUrl, Action onCompleted)
  {
  }

  /// <summary>
  /// Register, plain login and Facebook login all end in the same OnLogin handling.
  /// </summary>
  protected void SetupListeners()
  {
    QueueExecutor.ListenToRequests(OnLogin, typeof(RequestLogin), typeof(RequestRegister), typeof(RequestFacebookLogin));
  }

  /// <summary>
  /// Order matters: user id and session must be set before the persisted requests are queued, so
  /// the replayed calls carry the new session. State is fetched after the replay so it reflects the
  /// queued changes.
  /// </summary>
  protected void OnLogin(Type request, Response response)
  {
    // A direct cast: it throws if a listened request returns something other than SessionUser.
    SessionUser sessionUser = (SessionUser) response;
    QueueExecutor.UserId = sessionUser.userId;
    QueueExecutor.Session = sessionUser.session;
    QueueExecutor.QueuePersistedRequests();
    Commerce.InitOnLogin();
    Common.InitOnLogin();
    ShareTheLove.InitOnLogin(sessionUser);
    QueueExecutor.QueueRequest<StateResponse>(new StateRequest());
    Commerce.RequestPurchaseHistory();
  }
}
