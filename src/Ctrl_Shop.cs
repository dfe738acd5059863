/*
 * Builds the gold shop list. Awake picks, by publish mode, which pack list to show, the
 * localization key for the price currency and whether the support object is visible. Start then
 * clears the parent and instantiates one Slot_Shop per pack, copying fee, value, icon and the SKU
 * for the current store. Awake must run first because Start reads shopItem and pay.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ctrl_Shop : MonoBehaviour
{
    public Slot_Shop slotDefult;
    public RectTransform Parent;
    private List<GameData.Shop.Gold> shopItem;

    public GameObject Suport;
    string pay;

    private void Awake()
    {
        switch (SaveData.publish_mode)
        {
            case SaveData.Publish_Mode.MCI:
                Suport.SetActive(false);
                break;
            case SaveData.Publish_Mode.Hw_IN:
                Suport.SetActive(false);
                break;
            case SaveData.Publish_Mode.Hw_IR:
                Suport.SetActive(false);
                break;
            case SaveData.Publish_Mode.Google_Store:
                Suport.SetActive(false);
                shopItem = GameData.instance.shop.PacksGoldInternational;
                pay = "keydolar";
                break;
            case SaveData.Publish_Mode.MTN:
                Suport.SetActive(true);
                shopItem = GameData.instance.shop.PacksGoldIran;
                pay = "keytoman";
                break;
            case SaveData.Publish_Mode.Keniya:
                Suport.SetActive(false);
                shopItem = GameData.instance.shop.PacksGoldInternational;
                pay = "keydolar";
                break;
        }
    }

    private void Start()
    {
        // Existing children are removed first so only the instantiated packs remain under Parent.
        foreach (Transform item in Parent)
        {
            Destroy(item.gameObject);
        }
        foreach (var item in shopItem)
        {
            Slot_Shop _clone = Instantiate(slotDefult);
            RectTransform _cloneT = _clone.GetComponent<RectTransform>();
            // SetParent keeps the world position by default, which can change the clone's scale,
            // so localScale is reset to one afterwards.
            _clone.transform.SetParent(Parent);
            _cloneT.localScale = Vector3.one;
            _clone.Fee = item.fee;
            _clone.Value = item.value;
            _clone.icon.sprite = item.icon;
            _clone.txtpay.GetComponent<LanguageText>().key = pay;

            // MTN uses the Irancell SKU, Google_Store and Keniya the Google SKU; other modes leave
            // sku unset.
            if (SaveData.publish_mode == SaveData.Publish_Mode.MTN)
                _clone.sku = item.sku_Irancell;
            else if (SaveData.publish_mode == SaveData.Publish_Mode.Google_Store)
                _clone.sku = item.sku_Google;
            else if (SaveData.publish_mode == SaveData.Publish_Mode.Keniya)
                _clone.sku = item.sku_Google;
        }
    }
}
