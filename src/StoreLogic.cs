using UnityEngine;
using UnityEngine.Purchasing;
using Ice;

public class StoreLogic : MonoBehaviour, IStoreListener
{
	public static StoreLogic instance;

	private IStoreController m_StoreController;			// The Unity Purchasing system.
	private IExtensionProvider m_StoreExtensionProvider;	// The store-specific Purchasing subsystems.

	private IAppleExtensions m_AppleExtensions;
	private ISamsungAppsExtensions m_SamsungExtensions;

	private float elapsed;

	public ProductMetadata PremiumMetadata;



	void Awake()
	{
		instance = this;
	}

	void Update()
	{
		elapsed -= Time.deltaTime;
		if (elapsed <= 0) {
			elapsed = 60;
			UpdatePremiumStatus();
		}
	}

	public void UpdatePremiumStatus() {
		if (m_StoreController == null)
			return;

		try {
			for (int i = 0; i < this.m_StoreController.products.all.Length; i++) {
				var product = this.m_StoreController.products.all[i];
				if (!string.Equals(product.definition.id, "premium", System.StringComparison.Ordinal))
					continue;

				if (product.hasReceipt) {
					UnityEngine.Debug.Log(string.Format("UpdatePremiumStatus: PASS. Product: '{0}'", product.definition.id));
					Ice.IceCore.RefreshPremium(true);
				}
			}
		} catch (System.Exception ex) {
			Debug.LogException(ex);
		}
	}

	void Start()
	{
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null) {
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}

	public void InitializePurchasing() {
		// If we have already connected to Purchasing ...
		if (IsInitialized())
		{
			// ... we are done here.
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var module = StandardPurchasingModule.Instance();
		var builder = ConfigurationBuilder.Instance(module);

		builder.AddProduct("premium", ProductType.NonConsumable);

		// Kick off the remainder of the set-up with an asynchrounous call, passing the configuration 
		// and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}


	bool IsInitialized() {
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}


	public void BuyPremium() {
		// Buy the premium product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID("premium");
	}
		
	void BuyProductID(string productId) {
		// If Purchasing has been initialized ...
		if (IsInitialized()) {
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase) {
				Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));

				// Buy the product, expecting a response either through ProcessPurchase or OnPurchaseFailed
				// asynchronously.
				m_StoreController.InitiatePurchase(product);
			} else {
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		} else {
			// ... report the product look-up failure situation  
			Debug.Log ("BuyProductID FAIL. Not initialized.");
		}
	}
		

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases() {
		// If Purchasing has not yet been set up ...
		if (!IsInitialized()) {
			// ... report the situation and stop restoring. Consider either waiting for initialization or retrying initialization.
			Debug.Log ("RestorePurchases FAIL. Not initialized.");
			return;
		}

		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
			// ... begin restoring purchases
			Debug.Log ("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions ((result) => {
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		} else {
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log ("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	// This is called when Unity Purchasing has initialized
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) { 
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
		m_SamsungExtensions = extensions.GetExtension<ISamsungAppsExtensions>();

		m_AppleExtensions.RegisterPurchaseDeferredListener(OnDeferred);

		Debug.Log("Available items:");

		foreach (var item in controller.products.all)
		{
			if (item.availableToPurchase)
			{
				Debug.Log (string.Join (" - ", new[]
					{
						item.metadata.localizedTitle,
						item.metadata.localizedDescription,
						item.metadata.isoCurrencyCode,
						item.metadata.localizedPrice.ToString(),
						item.metadata.localizedPriceString,
						item.transactionID,
						item.receipt
					}));

				if (string.Equals(item.definition.id, "premium", System.StringComparison.Ordinal))
					PremiumMetadata = item.metadata;
			}
		}
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
		Debug.Log("Billing failed to initialize!");

		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				// Ask the user if billing is disabled in device settings.
				Debug.Log("Billing disabled!");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				// Developer configuration error; check product metadata.
				Debug.Log("No products available for purchase!");
				break;
		}
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		// The premium product has been purchased by this user.
		if (string.Equals(args.purchasedProduct.definition.id, "premium", System.StringComparison.Ordinal)) {
			UnityEngine.Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			Ice.IceCore.RefreshPremium(true);
		}
		// Or ... an unknown product has been purchased by this user.
		else {
			UnityEngine.Debug.Log(string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", 
			product.definition.storeSpecificId, failureReason));
	}

	private void OnTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
	}

	private void OnDeferred(Product item)
	{
		Debug.Log("Purchase deferred: " + item.definition.id);
	}
}
