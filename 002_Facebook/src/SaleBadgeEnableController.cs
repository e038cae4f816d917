using UnityEngine;
using Alexandria;
using TorroVel;
using Fenlera;
using Spitfire;
using QueueExecutor = Spitfire.QueueExecutor;

public class SaleBadgeEnableController : MonoBehaviour
{
    public bool UseMiniBadge;
    public bool UseAnimations = true;
    [SerializeField] private bool _ignoreUserHintAmount;
    [SerializeField] private SaleBadgeController _saleBadgePrefab;
    private SaleBadgeController _saleBadge;
    private float _tryInterval = 60f;
    private readonly Color SpecialOfferColor = new Color(1f, 0.68f, 0f);
    private readonly Color DefaultColor = new Color(1f, 0.3f, 0.6f);

    private void Awake()
    {
#if BW_DEVEL_PACK
        enabled = false;
#endif
    }

    private void Start()
    {
        // If we got new balance, we might want to update badge. The queue keeps its listeners, so
        // a destroyed badge view leaves the replies alone.
        QueueExecutor.ListenToRequests(
            (type, response) => { if (this != null) TryShowBadge(); },
            typeof(RequestGetBalance),
            typeof(DepositHintsRequest),
            typeof(UseHintRequest),
            typeof(RequestSettings),
            typeof(RequestCommerceDetails));

        var viewController = GetComponentInParent<ViewController>();
        viewController.OnWillShow += TryShowBadge;

        if (!ProductModelFactory.IsInitialized())
        {
            ProductModelFactory.OnInitialized += TryShowBadge;
        }
    }

    private void OnEnable()
    {
        CancelInvoke();
        InvokeRepeating("TryShowBadge", 0, _tryInterval);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }

    private void OnDestroy()
    {
        var viewController = GetComponentInParent<ViewController>();
        if (viewController != null)
        {
            viewController.OnWillShow -= TryShowBadge;
        }

        ProductModelFactory.OnInitialized -= TryShowBadge;
    }

    public void TryShowBadge()
    {
        if (!TryCreateBadge())
        {
            return;
        }

        // Do not show badge if player has hints for some reason
        if (!_ignoreUserHintAmount && Singleton<UserProperties>.Instance.playerProgress.hints > 0)
        {
            _saleBadge.gameObject.SetActive(false);
            return;
        }

        // Handle showing/hiding
        bool hasOffer = HasAvailableOffer();
        if (hasOffer)
        {
            bool hasSpecialOffer = HasAvailableSpecialOffer();
            _saleBadge.useFancyAnimations = hasSpecialOffer || UseAnimations;
            _saleBadge.SetColor(hasSpecialOffer ? SpecialOfferColor : DefaultColor);
        }

        _saleBadge.gameObject.SetActive(hasOffer);
    }

    /// <summary>
    /// Created the badge if it does not exists already
    /// </summary>
    /// <returns>True if badge was, or has been created</returns>
    private bool TryCreateBadge()
    {
        // Has already been created?
        if (_saleBadge != null)
        {
            return true;
        }

        var badgeConfig = Common.GetClientProperty("StoreBadge", (BadgeConfig) null);
        if (badgeConfig != null)
        {
            // Instantiate
            if (_saleBadge == null)
            {
                _saleBadge = Instantiate(_saleBadgePrefab.gameObject, transform, true)
                    .GetComponent<SaleBadgeController>();
            }

            _saleBadge.transform.localPosition = Vector3.zero;
            _saleBadge.transform.localScale = Vector3.one;
            _saleBadge.useFancyAnimations = _saleBadge.useParticles = UseAnimations;
            _saleBadge.useMiniBadge = UseMiniBadge;

            _saleBadge.Init(badgeConfig);
            _saleBadge.SetColor(HasAvailableSpecialOffer() ? SpecialOfferColor : DefaultColor);
        }

        return _saleBadge != null;
    }

    private bool HasAvailableOffer()
    {
        return ProductModelFactory.HasAvailableOffer();
    }

    private bool HasAvailableSpecialOffer()
    {
        return ProductModelFactory.HasAvailableSpecialOffer();
    }
}
