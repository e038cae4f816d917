using System;
using System.Collections.Generic;
using Fenlera;
using Spitfire;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store screen: a row per hint pack the store has priced, and a tap on a row buys it. Opened
/// from the main menu, or from a level when the player has run out of hints.
/// </summary>
[RequireComponent(typeof(ViewController))]
public class StoreController : MonoBehaviour
{
    public enum StoreType
    {
        All
    }

    private const string ABTestKey = "StoreABTest";

    [SerializeField] private Transform m_productList;
    [SerializeField] private Button m_productRowPrefab;
    [SerializeField] private HintsPurchasedAnimation m_hintsPurchasedAnimationPrefab;

    private static StoreController s_instance;
    private readonly List<GameObject> m_rows = new List<GameObject>();

    /// <summary>
    /// Ties the store's events together in analytics; set by whoever opens the store.
    /// </summary>
    public static string StoreSessionId { get; set; }

    /// <summary>
    /// The level the store was last opened from.
    /// </summary>
    public static int currentLevel { get; set; }
    public static int currentPack { get; set; }

    /// <summary>
    /// Whether the client settings put the player in the store test ("StoreABTest").
    /// </summary>
    public static bool AB_TEST_ENABLED
    {
        get { return Common.GetClientProperty(ABTestKey, false); }
    }

    public static void Open(StoreType storeType)
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiShown, "store", storeType.ToString(), StoreSessionId);
        s_instance.ShowStore();
    }

    /// <summary>
    /// Opens the store from a level; the source names the place in analytics.
    /// </summary>
    public static void OpenFrom(string source)
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiShown, source, (currentPack * 100 + currentLevel).ToString(), StoreSessionId);
        s_instance.ShowStore();
    }

    private void Awake()
    {
        s_instance = this;
        GetComponent<ViewController>().OnWillShow += OnWillShow;
        MessageBroker.Default.Receive<PurchaseResult>().Subscribe(OnPurchaseResult).AddTo(this);
    }

    public void ShowStore()
    {
        Singleton<NavigationManager>.Instance.Push(GetComponent<ViewController>());
    }

    /// <summary>
    /// The rows fill in once the store has its products.
    /// </summary>
    private void OnWillShow()
    {
        ShowProducts();
        if (!ProductModelFactory.IsInitialized())
        {
            ProductModelFactory.OnInitialized += ShowProducts;
        }
    }

    private void ShowProducts()
    {
        foreach (GameObject row in m_rows)
        {
            Destroy(row);
        }
        m_rows.Clear();

        foreach (ProductModel productModel in ProductModelFactory.GetProductModels())
        {
            Button row = Instantiate(m_productRowPrefab, m_productList, false);
            row.gameObject.SetActive(true);
            row.GetComponentInChildren<Text>(true).text = productModel.labelText + "  " + productModel.priceText
                + (productModel.badgeModel != null ? "  " + productModel.badgeModel.labelText : string.Empty);
            string productId = productModel.productId;
            row.onClick.AddListener(() => Buy(productId));
            m_rows.Add(row.gameObject);
        }
    }

    private void Buy(string productId)
    {
        VelronoEvents.LogEvent(VelronoEventType.GuiInteraction, "store", productId, StoreSessionId);
        FindObjectOfType<IAPManager>().BuyProduct(productId);
    }

    /// <summary>
    /// Hints granted at once fly to the counter; the rows are built again afterwards, as a bought
    /// offer may be over.
    /// </summary>
    private void OnPurchaseResult(PurchaseResult purchaseResult)
    {
        if (purchaseResult.Success && !purchaseResult.IsAsynchronous)
        {
            HintsPurchasedAnimation hintsPurchasedAnimation = Instantiate(m_hintsPurchasedAnimationPrefab, transform, false);
            hintsPurchasedAnimation.gameObject.SetActive(true);
            hintsPurchasedAnimation.Animate(ShowProducts);
        }
    }
}
