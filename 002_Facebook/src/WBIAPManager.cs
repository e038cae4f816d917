/*
 * Adapts IAPManager to Spitfire.Commerce. Products come from its hint list, and receipts are
 * verified through it with the player's position encoded as one number. The store name is chosen
 * by the Android install source.
 */
using System.Collections.Generic;
using Syreza;
using TorroVel;
using Fenlera;

public class WBIAPManager : IAPManager {
	public const string AppStoreName = "App Store";
	public const string FacebookStoreName = "Facebook Store";
	public const string GooglePlayStoreName = "Google Play";
	public const string AmazonStoreName = "Amazon Appstore";

	public string StoreName {
		get {
			// Only Amazon or Google Play is returned; the other name constants are not used here.
			return IsAmazon () ? AmazonStoreName : GooglePlayStoreName;
		}
	}

	protected override void FetchCommerceProducts(System.Action onCommerceProductsReceived)
	{
		//if products were already received, doesn't fetch them again.
		if (GetAllCommerceProducts().Count > 0)
		{
			onCommerceProductsReceived();
		}

		// The listener is registered even when products already exist, so
		// onCommerceProductsReceived can run again on a later RequestCommerceDetails response.
		Spitfire.QueueExecutor.ListenToRequests
		((System.Type request, Response response) =>
			{
				onCommerceProductsReceived();
			},
			typeof (RequestCommerceDetails));
	}

	protected override List<CommerceProduct> GetAllCommerceProducts()
	{
		return Spitfire.Commerce.HintProducts;
	}

	protected override void ServerVerifyPurchase(CommerceProduct product, string receipt,
		string receiptTransactionId, int price, string currency,
		System.Action<bool> onServerVerificationSuccess)
	{
		// Pack 3, level 7 gives 307. The number stays unambiguous only while levels within a pack
		// are below 100.
		int levelInGame = Singleton<UserProperties>.Instance.playerProgress.GetCurrentPack()*100 +
		                  Singleton<UserProperties>.Instance.playerProgress.GetCurrentLevelInPack();

		Spitfire.Commerce.VerifyHintInAppPurchase (product, receipt, receiptTransactionId, price, currency,
			levelInGame, serverVerificationSucess =>
				{
					onServerVerificationSuccess(serverVerificationSucess);

					// Tracking runs after the result is passed on, for failed verifications as
					// well.
					SherlockTracking.TrackPurchase(price, currency, serverVerificationSucess, product);
				}
		);
	}

	protected override bool IsAmazon () {
		return Syreza.Environment.Instance.AndroidInstalledFrom == AndroidStore.Amazon;
	}

	private void OnDestroy () {
	}

}
