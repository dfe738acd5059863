/*
 * A shop slot that shows a coin pack's value and price and, once a purchase goes through, adds
 * Value to SaveData.Coin. Buy branches on SaveData.publish_mode: one mode hands the slot to
 * IAPManager, another credits the coins at once, and the MTN mode chains three events (setup,
 * purchase, consume). In that chain each handler unsubscribes itself before subscribing the next
 * step, and the helper is destroyed at the end or when no purchase comes back.
 */
using UnityEngine;
using UnityEngine.UI;

public class Slot_Shop : MonoBehaviour
{
	public int id;

	public string sku;

	public Text txtValue;

	public Text txtFee;

	public Image icon;

	public Text txtpay;

	public int Fee;

	public int Value;

	private void Start()
	{
		base.gameObject.SetActive(false);
		base.gameObject.SetActive(true);
		txtValue.text = this.Value.ToString();
		txtFee.text = this.Fee.ToString();
	}

	public void Buy()
	{
		switch (SaveData.publish_mode)
		{
			case  SaveData.Publish_Mode.Google_Store:
				IAPManager.Instance.Purch(this);
				break;
			case  SaveData.Publish_Mode.MTN:
				MenuManager.instance.Wait.SetActive(true);
				InAppEvents.OnSetupFinished += this.onSetupFinished;
				InAppHelper.initHelper(SaveData.RSA, SaveData.secret1, SaveData.secret2, false);
				break;case SaveData.Publish_Mode.Keniya:
				MenuManager.instance.Wait.SetActive(false);
				this.OnBought();
				break;
		}
	}

	public void OnBought()
	{
		SaveData.Coin += this.Value;
        Message.Instance.Show_Message(0,1,0 ,Value,1);
    }

	public void onSetupFinished(IabResult result)
	{
		InAppEvents.OnSetupFinished -= this.onSetupFinished;
		InAppEvents.OnPurchaseFinished += this.onPurchaseFinished;
		InAppHelper.launchPurchase(this.sku, this.sku);
	}

	public void onPurchaseFinished(IabResult result, Purchase purchase)
	{
		InAppEvents.OnPurchaseFinished -= this.onPurchaseFinished;
		if (purchase != null)
		{
			InAppEvents.OnConsumeFinished += this.onConsumeFinished;
			InAppHelper.consumePurchase(purchase);
		}
		else
		{
			MenuManager.instance.Wait.SetActive(false);
			InAppHelper.destroyHelper();
		}
	}

	public void onConsumeFinished(IabResult result, Purchase purchase)
	{
		MenuManager.instance.Wait.SetActive(false);
		InAppEvents.OnConsumeFinished -= this.onConsumeFinished;
		// Coins are credited only when the consumed purchase carries a token; the wait panel is
		// hidden and the helper destroyed either way.
		if (purchase.getToken() != null)
		{
			this.OnBought();
		}
		InAppHelper.destroyHelper();
	}
}
