using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.Unity;
using Fenlera;
using GameServer;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class StoreTests : GameStart, IDisposable
{
    private readonly List<PurchaseResult> m_results = new List<PurchaseResult>();
    private readonly IDisposable m_subscription;

    public StoreTests()
    {
        // Every purchase result published during a test is collected in order.
        m_subscription = MessageBroker.Default.Receive<PurchaseResult>().Subscribe(m_results.Add);
    }

    void IDisposable.Dispose()
    {
        m_subscription.Dispose();
        // The FacebookStandIn settings are static, so they are set back to their defaults for the
        // next test.
        FacebookStandIn.PayAnswersPaid = false;
        FacebookStandIn.PaidStatus = "completed";
        FacebookStandIn.Currency = "USD";
        FacebookStandIn.UsdExchangeInverse = 1.0;
        Dispose();
    }

    /// <summary>
    /// Starts the game and waits for the store to have its products.
    /// </summary>
    private void StartWithStore()
    {
        StartGame();
        Assert.True(Engine.RunUntil(ProductModelFactory.IsInitialized, 1f));
    }

    private static void Press(string button)
    {
        GameObject.Find(button).GetComponent<Button>().onClick.Invoke();
        Engine.Step();
    }

    private static Button[] RowButtons()
    {
        return Object.FindObjectOfType<StoreController>().GetComponentsInChildren<Button>().Where(row => row.name == "ProductRow").ToArray();
    }

    private static string[] Rows()
    {
        return RowButtons().Select(row => row.GetComponentInChildren<Text>().text).ToArray();
    }

    private static void Tap(string row)
    {
        RowButtons().Single(button => button.GetComponentInChildren<Text>().text.StartsWith(row)).onClick.Invoke();
    }

    /// <summary>
    /// The receipt of the product's payment once Facebook has answered it.
    /// </summary>
    private static string PaidReceipt(string sku)
    {
        Product product = Object.FindObjectOfType<IAPManager>().GetProducts().Single(p => p.definition.id == sku);
        // A transaction id appears only once Facebook has answered, and the receipt holds that
        // answer.
        Assert.True(Engine.RunUntil(() => product.transactionID != null, 1f));
        return product.receipt;
    }

    /// <summary>
    /// Sends a receipt for the product to the server, as the game does, and waits for its answer.
    /// </summary>
    private static bool Verified(string sku, string receipt)
    {
        bool? verified = null;
        Spitfire.Commerce.VerifyHintInAppPurchase(Object.FindObjectOfType<IAPManager>().GetCommerceProduct(sku), receipt, 0, null, 0, ok => verified = ok);
        Assert.True(Engine.RunUntil(() => verified != null, 1f));
        return verified.Value;
    }

    /// <summary>
    /// The messages on screen or waiting for their turn.
    /// </summary>
    private static string[] Snackbars()
    {
        // Inactive snackbars are included, so messages waiting for their turn count too.
        return Object.FindObjectOfType<Syreza.SnackbarManager>().GetComponentsInChildren<Syreza.Snackbar>(true).Select(snackbar => snackbar.GetMessage()).ToArray();
    }

    private static bool Shown(string name)
    {
        GameObject gameObject = GameObject.Find(name);
        // Find returns only active objects, but activeInHierarchy is checked as well.
        return gameObject != null && gameObject.activeInHierarchy;
    }

    private static int Hints
    {
        get { return UserProperties.Instance.playerProgress.hints; }
    }

    [Fact]
    public void AHintPackPricedInThePlayersCurrencyIsPaidVerifiedAndItsHintsFlyIn()
    {
        FacebookStandIn.Currency = "EUR";
        // Prices are converted from USD and cut to the cent: 0.99 × 0.9 = 0.891 gives €0.89, 2.99
        // × 0.9 = 2.691 gives €2.69.
        FacebookStandIn.UsdExchangeInverse = 0.9;
        StartWithStore();
        Press("StoreButton");
        Assert.Equal("Store", CurrentView);
        Assert.Equal(new[] { "25 Hints  €0.89", "75 Hints  €2.69", "200 Hints  €4.49", "500 Hints  €8.99" }, Rows());
        Assert.Equal(new[] { "CloseButton", "ProductRow", "ProductRow", "ProductRow", "ProductRow" },
            Object.FindObjectOfType<StoreController>().GetComponentsInChildren<Button>(true).Select(button => button.name).OrderBy(name => name));

        FacebookStandIn.PayAnswersPaid = true;
        Tap("25 Hints");

        Assert.True(Engine.RunUntil(() => Hints == 25, 1f));
        // The price goes to the server in minor units: €0.89 is sent as 89 with EUR.
        Assert.Contains(Server.Received, request => request.Path == "commerce/verifyPurchase"
            && request.Json.Contains("\"price\":89,\"currency\":\"EUR\"") && request.Json.Contains("Facebook Store"));
        Assert.True(m_results.Single().Success);
        Assert.True(UserProperties.Instance.IsPayer);
        Assert.Contains("YOU GOT 25 NEW HINTS!", Snackbars());
        Assert.NotNull(Object.FindObjectOfType<HintsPurchasedAnimation>());
        Assert.Equal(2, Server.Received.Count(request => request.Path == "commerce/details"));
        // The same signed payment sent again is refused.
        Assert.False(Verified("hint_pack_1", PaidReceipt("hint_pack_1")));
        Press("CloseButton");
        Assert.Equal("MainMenu", CurrentView);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APurchaseNotPaidGrantsNoHintsAndAPendingOneWaitsForTheServer()
    {
        StartWithStore();
        Press("StoreButton");

        // The stand-in's payment dialog is closed without paying.
        Tap("25 Hints");
        Assert.True(Engine.RunUntil(() => m_results.Count == 1, 1f));
        // A payment closed without paying fails with Unknown, shows no message and does not make
        // the player a payer.
        Assert.Equal(PurchaseFailureReason.Unknown, m_results[0].FailureReason);
        Assert.Empty(Snackbars());
        Assert.False(UserProperties.Instance.IsPayer);

        // Facebook confirms this one later, to the server.
        FacebookStandIn.PayAnswersPaid = true;
        FacebookStandIn.PaidStatus = "initiated";
        Tap("25 Hints");
        Assert.True(Engine.RunUntil(() => m_results.Count == 2, 1f));
        // A pending payment counts as a success, marked asynchronous, and makes the player a payer
        // at once.
        Assert.True(m_results[1].Success && m_results[1].IsAsynchronous);
        Assert.Contains("YOUR PURCHASE OF 25 HINTS IS PENDING", Snackbars());
        Assert.True(UserProperties.Instance.IsPayer);
        Engine.Step();
        // For a pending payment the game sends nothing to verify; the server is left to hear from
        // Facebook.
        Assert.DoesNotContain(Server.Received, request => request.Path == "commerce/verifyPurchase");
        // Its signed request says it is not paid yet, so the server grants nothing for it, nor when
        // the request is changed to say it is.
        string receipt = PaidReceipt("hint_pack_1");
        Assert.False(Verified("hint_pack_1", receipt));
        // A Facebook signed request is signature.payload, both base64url. Here the payload is
        // edited and the old signature kept.
        string[] signed = JObject.Parse(receipt).Value<string>("Payload").Split('.');
        string paid = Encoding.UTF8.GetString(Base64Url.DecodeFromChars(signed[1])).Replace("initiated", "completed");
        Assert.False(Verified("hint_pack_1", new JObject { { "Payload", signed[0] + "." + Base64Url.EncodeToString(Encoding.UTF8.GetBytes(paid)) } }.ToString()));
        Assert.Null(Object.FindObjectOfType<HintsPurchasedAnimation>());
        Assert.Equal(0, Hints);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AServerOfferSwapsTheHintButtonBadgesTheStoreAndPutsTheSalePackInIt()
    {
        StartWithStore();
        Engine.Step();
        Assert.True(Shown("HintButton"));
        Assert.False(Shown("OfferHintButton") || Shown("SaleBadge"));

        // The offer starts taking effect only after the products are requested again; two frames
        // are allowed for the reply.
        Server.AddOffer("hint_pack_2", DateTime.UtcNow.AddHours(2));
        Spitfire.Commerce.RequestProducts();
        Engine.Step();
        Engine.Step();

        Assert.True(Shown("OfferHintButton"));
        Assert.False(Shown("HintButton") || Shown("SpecialOfferEffect"));
        // An offer ending 2 h from now shows 1 H 59 M, because some time has passed since it was
        // added.
        Assert.Equal("ENDS IN\n1 H 59 M", GameObject.Find("TimeRemaining").GetComponent<Text>().text);
        Assert.True(Shown("SaleBadge"));
        Press("OfferHintButton");
        // The offer on hint_pack_2 lowers 75 Hints from $2.99 to $1.99.
        Assert.Equal(new[] { "25 Hints  $0.99", "75 Hints  $1.99", "200 Hints  $4.99", "500 Hints  $9.99" }, Rows());
        Assert.False(Shown("ABTestBanner"));

        // No badge for a player who has hints again.
        Spitfire.WordBrainMethods.GiveHints(3, DepositHintsRequest.SHAKE_IN_ANGER);
        Engine.Run(0.5f);
        Assert.False(Shown("SaleBadge"));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ADestroyedStoreButtonBadgesNothingOnLaterReplies()
    {
        StartWithStore();
        // The store button is destroyed before the offer reply, so the reply has nothing to badge.
        Object.Destroy(GameObject.Find("StoreButton"));
        Engine.Step();

        Server.AddOffer("hint_pack_2", DateTime.UtcNow.AddHours(2));
        Spitfire.Commerce.RequestProducts();
        Engine.Step();
        Engine.Step();
        Assert.Empty(Object.FindObjectsOfType<SaleBadgeController>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ASpecialOfferForTaggedPlayersRunsOnItsOwnCountdownAndIsOverOnceBought()
    {
        StartGame();
        Server.SetTags(Spitfire.UserMethods.Player.userId, "special_sale");
        // The player's tag takes effect only after the restart that follows it.
        Restart();
        Assert.True(Engine.RunUntil(ProductModelFactory.IsInitialized, 1f));
        Engine.Step();
        Assert.True(Shown("OfferHintButton") && Shown("SpecialOfferEffect"));
        Assert.Equal("ENDS IN\n1 DAY", GameObject.Find("TimeRemaining").GetComponent<Text>().text);
        Press("OfferHintButton");
        // The special pack goes from $4.99 to $2.99; 2.99 / 4.99 ≈ 0.60, shown as -40%.
        Assert.Equal(new[] { "25 Hints  $0.99", "75 Hints  $2.99", "200 Hints SPECIAL  $2.99  -40%", "500 Hints  $9.99" }, Rows());

        FacebookStandIn.PayAnswersPaid = true;
        Tap("200 Hints SPECIAL");
        Assert.True(Engine.RunUntil(() => Hints == 200, 1f));

        Engine.Step();
        Assert.False(Shown("SpecialOfferEffect") || Shown("OfferHintButton"));
        NavigationManager.Instance.Pop();
        Press("StoreButton");
        // After it is bought, the special offer is over and the pack has its usual price again.
        Assert.Contains("200 Hints  $4.99", Rows());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void APriceWithoutAStoreCurrencyTakesTheCurrencyOfThePhonesCountry()
    {
        // The currency follows the country part of the locale, not the language: de_LI gives CHF.
        Assert.Equal(new[] { "CAD", "CAD", "CHF", "CHF", "CHF" },
            new[] { "en_CA", "fr_CA", "de_CH", "it_CH", "de_LI" }.Select(CurrencyHelper.GetCurrencyCode));
    }

    [Fact]
    public void MobileBillingStaysOffOnTheWebBuild()
    {
        StartWithStore();
        // The billing manager is added after the store is ready, so it also receives the commerce
        // products that are requested next.
        var billing = new GameObject("IABManager").AddComponent<Syreza.GeniusIABManager>();
        Engine.Step();
        Spitfire.Commerce.RequestProducts();
        Engine.Step();
        Engine.Step();

        // The commerce products reached it, but it set up no billing with them.
        Assert.Empty(billing.productIds);
        Assert.Empty(Engine.Exceptions);
    }
}
