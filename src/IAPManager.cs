/*
 * Sells six consumable packs through Unity IAP. Initialization registers the SKUs, and Unity IAP
 * then calls OnInitialized with the controller, which is kept in static fields so later instances
 * skip setup. Purch remembers the Slot_Shop being bought and starts the purchase. When Unity IAP
 * reports it in ProcessPurchase, the product id is compared with that slot's sku, and on a match
 * the slot's OnBought grants it.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPManager : MonoBehaviour, IStoreListener
{
	public static IAPManager Instance;
	public static string sku_Pack_1 = "sku_pack1";
	public static string sku_Pack_2 = "sku_pack2";
	public static string sku_Pack_3 = "sku_pack3";
	public static string sku_Pack_4 = "sku_pack4";
	public static string sku_Pack_5 = "sku_pack5";
	public static string sku_Pack_6 = "sku_pack6";
	/// <summary>
	/// Static, so it outlives this component and is shared by every instance; Start checks it to
	/// avoid initializing twice.
	/// </summary>
	private static IStoreController m_StoreController;
	private static IExtensionProvider m_StoreExtensionProvider;


    /// <summary>
    /// Only the most recent slot is held, so a second Purch before the first completes replaces it.
    /// </summary>
    Slot_Shop temp;

    void Awake() {
        Instance = this;
    }
    void Start()
	{
		if (m_StoreController == null)
		{
			InitializePurchasing();
		}
	}

	public void InitializePurchasing()
	{
		if (IsInitialized())
		{
			return;
		}
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        builder.AddProduct(sku_Pack_1, ProductType.Consumable);
        builder.AddProduct(sku_Pack_2, ProductType.Consumable);
        builder.AddProduct(sku_Pack_3, ProductType.Consumable);
        builder.AddProduct(sku_Pack_4, ProductType.Consumable);
        builder.AddProduct(sku_Pack_5, ProductType.Consumable);
        builder.AddProduct(sku_Pack_6, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
	}

	private bool IsInitialized()
	{
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

    public void Purch(Slot_Shop _temp) {
        temp = _temp;
        BuyProductID(_temp.sku);
    }

	private void BuyProductID(string productId)
	{
		if (IsInitialized())
		{
			Product product = m_StoreController.products.WithID(productId);

			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		}
		else
		{
			Debug.Log("BuyProductID FAIL. Not initialized.");
			// Starting initialization here doesn't retry the purchase; the caller has to buy again
			// once OnInitialized has run.
			InitializePurchasing();
		}
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");
		m_StoreController = controller;
		m_StoreExtensionProvider = extensions;
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
        // Ordinal comparison against the remembered slot; a purchase for any other product is only
        // logged.
        if (String.Equals(args.purchasedProduct.definition.id, temp.sku, StringComparison.Ordinal))
		{
            temp.OnBought();
		}
		else
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Returning Complete tells Unity IAP the transaction is finished whether or not a slot was
		// rewarded, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
