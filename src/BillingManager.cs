/*
 * Wraps OpenIAB in-app billing for the one product mapped here, which turns ads off. Awake
 * publishes the component as the static Instance, and OnEnable and OnDisable attach and detach its
 * handlers for the OpenIAB events. MapSKU and Init configure and start the store connection. The
 * billing-supported event sets the initialized flag; until it fires, purchase requests only start
 * Init. A successful purchase of the ad product calls DisableAdmob, and the other handlers only
 * log.
 */
using UnityEngine;
using System.Collections.Generic;
using OnePF;

public class BillingManager : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so a later instance replaces an earlier one.
	/// </summary>
	public static BillingManager Instance;

	public const string SKU_ADMOB = "admob";

	private const string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
	private Inventory _inventory;
	private bool _isInitialized;

	public bool IsInitialized
	{
		get { return _isInitialized; }
	}

	private void Awake()
	{
		Instance = this;
	}

    private void OnEnable()
    {
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    private void OnDisable()
    {
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        OpenIABEventManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    /// <summary>
    /// Maps the ad identifier to the same name on each of the three store constants.
    /// </summary>
    public void MapSKU()
    {
        OpenIAB.mapSku(SKU_ADMOB, OpenIAB_Android.STORE_GOOGLE, SKU_ADMOB);
        OpenIAB.mapSku(SKU_ADMOB, OpenIAB_iOS.STORE, SKU_ADMOB);
        OpenIAB.mapSku(SKU_ADMOB, OpenIAB_WP8.STORE, SKU_ADMOB);
    }

    public void Init()
    {
        // Waits up to 20 s for the inventory check and 10 s for store discovery. It skips the
        // inventory check at startup, verifies purchases only for stores with known keys, and
        // tries the installing store before the best match.
        Options options = new Options();
        options.checkInventoryTimeoutMs = 20000;
        options.discoveryTimeoutMs = 10000;
        options.checkInventory = false;
        options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
        options.storeKeys = new Dictionary<string, string> { { OpenIAB_Android.STORE_GOOGLE, PUBLIC_KEY } };
        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

        OpenIAB.init(options);
    }

	public void Purchase(string SKU)
	{
		// Before billingSupportedEvent has fired, the request is dropped and Init is started
		// instead, so the caller must ask again later.
		if (_isInitialized)
		{
			OpenIAB.purchaseProduct(SKU, string.Empty);
		}
		else
		{
			Init();
		}
	}

	public void PurchaseSubscription(string SKU)
	{
		if (_isInitialized)
		{
			OpenIAB.purchaseSubscription(SKU, string.Empty);
		}
		else
		{
			Init();
		}
	}

	//EVENTS
	private void billingSupportedEvent()
	{
		_isInitialized = true;
		Debug.Log("billingSupportedEvent");
	}

	private void billingNotSupportedEvent(string error)
	{
		Debug.Log("billingNotSupportedEvent: " + error);
	}

	/// <summary>
	/// A null inventory keeps the previous one.
	/// </summary>
	private void queryInventorySucceededEvent(Inventory inventory)
	{
		Debug.Log("queryInventorySucceededEvent: " + inventory);
		if (inventory != null)
		{
			_inventory = inventory;
		}
	}

	private void queryInventoryFailedEvent(string error)
	{
		Debug.Log("queryInventoryFailedEvent: " + error);
	}

	private void purchaseSucceededEvent(Purchase purchase)
	{
		Debug.Log("purchaseSucceededEvent: " + purchase);

		// Unmatched identifiers are only logged.
		switch (purchase.Sku)
		{
			case SKU_ADMOB: //AD ADMOB DISABLED

				ManagerGoogle.Instance.DisableAdmob();

				break;
		}
	}

	private void purchaseFailedEvent(int errorCode, string errorMessage)
	{
		Debug.Log("purchaseFailedEvent: " + errorMessage);
	}

	private void consumePurchaseSucceededEvent(Purchase purchase)
	{
		Debug.Log("consumePurchaseSucceededEvent: " + purchase);
	}

	private void consumePurchaseFailedEvent(string error)
	{
		Debug.Log("consumePurchaseFailedEvent: " + error);
	}
}
