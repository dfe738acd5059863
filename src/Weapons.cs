/*
 * Fills the weapon and equipment shop from GameData and handles buying, upgrading and refilling
 * ammo. Init runs on each OnEnable and writes every slot's icon, lock state, level, ammo and stat
 * bar. ItemClick records the chosen slot in Item, moves the selection frame onto it and shows the
 * buttons that fit it. Bye, Upgrade and ByeAmmo then act on Item, charging SaveData.Coin and
 * opening the shop page when coins fall short. Slots 0 to 3 map to weapons and later slots to
 * equipment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Weapons : MonoBehaviour
{
    /// <summary>
    /// Slot objects in display order: weapon i sits at index i and equipment j at index j + 4. Each
    /// slot needs a Button and the child layout Init reads.
    /// </summary>
    public List<GameObject> WeaponEquip;
    public Button btnByeAmmo, btnUpgarade, btnBye;

    /// <summary>
    /// Index of the selected slot, set by ItemClick and read by every purchase method.
    /// </summary>
    public int Item;

    public GameObject ActiveFrame;

    public Text txtBuy, txtUpgrade, txtBulletBuy, txtFeeBullet;
    public Image imgBullet;

    private bool creatActiveFrame;
    
    
    /// <summary>
    /// Redraws the slots each time the panel is shown, so changes made elsewhere appear.
    /// </summary>
    private void OnEnable()
    {
        Init();
    }


    /// <summary>
    /// Each slot's children are addressed by position: 0/0 level text, 1 ammo image, 2 ammo count,
    /// 3 item icon, 5 stat slider with its value text at child 2, and 6 the lock overlay with its
    /// text at child 0. Reordering them in the prefab breaks this method.
    /// </summary>
    public void Init()
    {
        // Runs over every GameData weapon, so WeaponEquip needs a slot for each.
        for (int i = 0; i < GameData.instance.weapons_menu.weapon.Count; i++)
        {
            
            WeaponEquip[i].gameObject.transform.GetChild(3).GetComponent<Image>().sprite =
                GameData.instance.weapons_menu.weapon[i].Object_weapon.Sprite;
            // A slot unlocks once SaveData.Level reaches UnlockLevel. With UnlockLevel 5, level 4
            // shows the overlay and a disabled button, while level 5 enables the slot.
            if (SaveData.Level >= GameData.instance.weapons_menu.weapon[i].Object_weapon.UnlockLevel)
            {
                WeaponEquip[i].gameObject.transform.GetComponent<Button>().interactable = true;
                WeaponEquip[i].gameObject.transform.GetChild(6).gameObject.SetActive(false); //unlock lvel option
                if (GameData.instance.weapons_menu.weapon[i].IsOwned == true)
                {
                    // Owned items show their upgrade 1-based, so CurrentUpgrade 0 reads as 1;
                    // unowned items show the raw value.
                    WeaponEquip[i].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
                        (GameData.instance.weapons_menu.weapon[i].CurrentUpgrade + 1).ToString();
                    WeaponEquip[i].gameObject.transform.GetChild(2).GetComponent<Text>().text =
                        GameData.instance.weapons_menu.weapon[i].CurrentBullet.ToString();
                    // The bar shows the item's damage out of MaxDamage; unowned and locked slots
                    // zero both ends and show 0.
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().maxValue =
                        GameData.instance.weapons_menu.weapon[i].MaxDamage;
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().value =
                        GameData.instance.weapons_menu.weapon[i].damage;
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetChild(2).GetComponent<Text>().text =
                        GameData.instance.weapons_menu.weapon[i].damage.ToString();
                }
                else
                {
                    // Unlocked but unowned slots show "-" for ammo and an empty bar.
                    WeaponEquip[i].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
                        GameData.instance.weapons_menu.weapon[i].CurrentUpgrade.ToString();
                    WeaponEquip[i].gameObject.transform.GetChild(2).GetComponent<Text>().text =
                        "-";
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().maxValue = 0;
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().value = 0;
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetChild(2).GetComponent<Text>().text = "0";
                }
            }
            else
            {
                // Locked slots also disable the slot's Button so it cannot be selected.
                WeaponEquip[i].gameObject.transform.GetComponent<Button>().interactable = false;
                WeaponEquip[i].gameObject.transform.GetChild(6).gameObject.SetActive(true); //unlock lvel option
                // The overlay text is the translated "keyunlocklevel" phrase, a space and the
                // level needed.
                WeaponEquip[i].gameObject.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = LanguageManager.Translate("keyunlocklevel") + " " +
                                                           GameData.instance.weapons_menu.weapon[i].Object_weapon.UnlockLevel;
                WeaponEquip[i].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
                    GameData.instance.weapons_menu.weapon[i].CurrentUpgrade.ToString();
                WeaponEquip[i].gameObject.transform.GetChild(2).GetComponent<Text>().text =
                    "-";
                WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().maxValue = 0;
                WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().value = 0;
                WeaponEquip[i].gameObject.transform.GetChild(5).GetChild(2).GetComponent<Text>().text = "0";
            }
            // The ammo image is set for every slot, locked or not.
            WeaponEquip[i].gameObject.transform.GetChild(1).GetComponent<Image>().sprite =
                GameData.instance.weapons_menu.weapon[i].Object_weapon.BulletSprite;
        }

        // Equipment fills slots 4 onward, so index i reads equipment entry i - 4. The bar here
        // shows time out of MaxTime instead of damage.
        for (int i = 4; i < GameData.instance.weapons_menu.equipment.Count+4; i++)
        {
            
            WeaponEquip[i].gameObject.transform.GetChild(3).GetComponent<Image>().sprite =
                GameData.instance.weapons_menu.equipment[i - 4].Object_Equipment.Sprite;
            // Same unlock rule as for weapons, checked against the equipment's UnlockLevel.
            if (SaveData.Level >= GameData.instance.weapons_menu.equipment[i - 4].Object_Equipment.UnlockLevel)
            {
                WeaponEquip[i].gameObject.transform.GetComponent<Button>().interactable = true;
                WeaponEquip[i].gameObject.transform.GetChild(6).gameObject.SetActive(false); //unlock lvel option
                if (GameData.instance.weapons_menu.equipment[i - 4].IsOwned == true)
                {
                    WeaponEquip[i].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
                        (GameData.instance.weapons_menu.equipment[i - 4].CurrentUpgrade + 1).ToString();
                    WeaponEquip[i].gameObject.transform.GetChild(2).GetComponent<Text>().text =
                        GameData.instance.weapons_menu.equipment[i - 4].CurrentBullet.ToString();
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().maxValue =
                        GameData.instance.weapons_menu.equipment[i - 4].MaxTime;
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().value =
                        GameData.instance.weapons_menu.equipment[i - 4].time;
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetChild(2).GetComponent<Text>().text =
                        GameData.instance.weapons_menu.equipment[i - 4].time.ToString();
                }
                else
                {
                    WeaponEquip[i].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
                        GameData.instance.weapons_menu.equipment[i - 4].CurrentUpgrade.ToString();
                    WeaponEquip[i].gameObject.transform.GetChild(2).GetComponent<Text>().text =
                        "-";
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().maxValue = 0;
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().value = 0;
                    WeaponEquip[i].gameObject.transform.GetChild(5).GetChild(2).GetComponent<Text>().text = "0";
                }
            }
            else
            {
                WeaponEquip[i].gameObject.transform.GetComponent<Button>().interactable = false;
                WeaponEquip[i].gameObject.transform.GetChild(6).gameObject.SetActive(true); //unlock lvel option
                WeaponEquip[i].gameObject.transform.GetChild(6).GetChild(0).GetComponent<Text>().text = LanguageManager.Translate("keyunlocklevel") + " " +
                                                           GameData.instance.weapons_menu.equipment[i - 4].Object_Equipment.UnlockLevel;
                WeaponEquip[i].gameObject.transform.GetChild(0).GetChild(0).GetComponent<Text>().text =
                    GameData.instance.weapons_menu.equipment[i - 4].CurrentUpgrade.ToString();
                WeaponEquip[i].gameObject.transform.GetChild(2).GetComponent<Text>().text =
                    "-";
                WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().maxValue = 0;
                WeaponEquip[i].gameObject.transform.GetChild(5).GetComponent<Slider>().value = 0;
                WeaponEquip[i].gameObject.transform.GetChild(5).GetChild(2).GetComponent<Text>().text = "0";
            }
            WeaponEquip[i].gameObject.transform.GetChild(1).GetComponent<Image>().sprite =
                GameData.instance.weapons_menu.equipment[i - 4].Object_Equipment.BulletSprite;
        }
    }

    /// <summary>
    /// Also called after each purchase so the buttons match the new state.
    /// </summary>
    public void ItemClick(int _id)
    {
        Item = _id;
        // Item is stored before anything else, so a following purchase acts on this slot.
        ActiveFrame.transform.SetParent(WeaponEquip[_id].gameObject.transform);

        // Parenting under the slot and zeroing position and size delta makes the frame take the
        // rect its anchors span in that slot, at unit scale.
        RectTransform rt = ActiveFrame.GetComponent<RectTransform>();
        ActiveFrame.transform.SetParent(WeaponEquip[_id].gameObject.transform);
        rt.localScale = Vector2.one;
        rt.localPosition = Vector2.zero;
        rt.anchoredPosition = Vector2.zero;
        rt.sizeDelta = Vector2.zero;
        
        // Ids under 4 are weapons and the rest are equipment. An owned item offers upgrade and
        // ammo, while an unowned one offers only the buy button with its price.
        if(_id < 4) // weapon
        {
            if (GameData.instance.weapons_menu.weapon[_id].IsOwned == true)
            {
                // The upgrade list's last step is the top level: past it no upgrade is offered.
                btnUpgarade.gameObject.SetActive(GameData.instance.weapons_menu.weapon[_id].CurrentUpgrade + 1 < GameData.instance.weapons_menu.weapon[_id].Object_weapon.Upgrade.Length);
                // The cost text is filled only while the button is visible.
                if (btnUpgarade.gameObject.activeSelf)
                    txtUpgrade.text = GameData.instance.weapons_menu.weapon[_id].UpgradeCost.ToString();
                btnBye.gameObject.SetActive(false);

                // Ammo price and pack size come from the weapon's data and are shown next to its
                // bullet sprite.
                btnByeAmmo.gameObject.SetActive(true);
                txtBulletBuy.text = GameData.instance.weapons_menu.weapon[_id].Object_weapon.BuyBulletNumber.ToString();
                txtFeeBullet.text = GameData.instance.weapons_menu.weapon[_id].Object_weapon.BuyBulletCost.ToString();
                imgBullet.sprite = GameData.instance.weapons_menu.weapon[_id].Object_weapon.BulletSprite;
            }
            else
            {
                btnUpgarade.gameObject.SetActive(false);
                btnBye.gameObject.SetActive(true);
                txtBuy.text = GameData.instance.weapons_menu.weapon[_id].Object_weapon.Buy.ToString();

                btnByeAmmo.gameObject.SetActive(false);
            }
        }
        else //bomb
        {
            if (GameData.instance.weapons_menu.equipment[_id-4].IsOwned == true)
            {
                // Owned equipment shows the upgrade button with its cost whatever its current
                // upgrade.
                btnUpgarade.gameObject.SetActive(true);
                txtUpgrade.text = GameData.instance.weapons_menu.equipment[_id-4].UpgradeCost.ToString();
                btnBye.gameObject.SetActive(false);

                btnByeAmmo.gameObject.SetActive(true);
                txtBulletBuy.text = GameData.instance.weapons_menu.equipment[_id-4].Object_Equipment.BuyBulletNumber.ToString();
                txtFeeBullet.text = GameData.instance.weapons_menu.equipment[_id - 4].Object_Equipment.BuyBulletCost.ToString();
                imgBullet.sprite = GameData.instance.weapons_menu.equipment[_id - 4].Object_Equipment.BulletSprite;
            }
            else
            {
                btnUpgarade.gameObject.SetActive(false);
                txtBuy.text = GameData.instance.weapons_menu.equipment[_id - 4].Object_Equipment.Buy.ToString();
                btnBye.gameObject.SetActive(true);

                btnByeAmmo.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Buys the selected item. If its Buy price exceeds SaveData.Coin, the shop page opens and
    /// nothing changes. An equal balance is enough: a 300-coin item bought with 300 coins leaves 0.
    /// </summary>
    public void Bye()
    {
        int coin;
        if(Item < 4) // weapon
        {
            coin = GameData.instance.weapons_menu.weapon[Item].Object_weapon.Buy;
            if(coin > SaveData.Coin)
            {
                MenuManager.instance.GoToPageShop();
                return;
            }
            else
            {
                SaveData.Coin = SaveData.Coin - coin;
                MainMenu.Instance.Read_Data();
                // Ownership is set, one step of task_type1 is reported to Task_Data, and the
                // starting ammo is then assigned.
                GameData.instance.weapons_menu.weapon[Item].IsOwned = true;
                Task_Data.P.OnGain(GameData.instance.weapons_menu.weapon[Item].Object_weapon.task_type1, 1);
                if (Item == 4)
                {
                    GameData.instance.weapons_menu.weapon[Item].CurrentBullet = 10;
                }
                else
                {
                    GameData.instance.weapons_menu.weapon[Item].CurrentBullet = SaveData.DefultBulletWeapons;
                }

                // Init redraws every slot, then ItemClick swaps the buy button for upgrade and
                // ammo on this slot.
                Init();
                ItemClick(Item);
            }
        }
        else //bomb
        {
            // Equipment ids start at slot 4, so slot 5 reads equipment entry 1.
            int Id = Item - 4;
            coin = GameData.instance.weapons_menu.equipment[Id].Object_Equipment.Buy;
            if(coin > SaveData.Coin)
            {
                MenuManager.instance.GoToPageShop();
                return;
            }
            else
            {
                SaveData.Coin = SaveData.Coin - coin;
                MainMenu.Instance.Read_Data();
                GameData.instance.weapons_menu.equipment[Id].IsOwned = true;
                Task_Data.P.OnGain(GameData.instance.weapons_menu.equipment[Id].Object_Equipment.task_type1, 1);
                // Bought equipment starts with SaveData.DefultBulletEquipment charges.
                GameData.instance.weapons_menu.equipment[Id].CurrentBullet = SaveData.DefultBulletEquipment;

                Init();
                ItemClick(Item);
            }
        }
    }

    /// <summary>
    /// Raises the selected item's upgrade by one for its UpgradeCost, read before the increment;
    /// insufficient coins open the shop page instead. Each upgrade reports one step of task_type2
    /// to Task_Data.
    /// </summary>
    public void Upgrade()
    {
        int level, coin;


        if(Item < 4) // weapon
        {
            level = GameData.instance.weapons_menu.weapon[Item].CurrentUpgrade;
            coin = GameData.instance.weapons_menu.weapon[Item].UpgradeCost;
            // The check uses the cost for the current level, and an exact balance passes.
            if(coin > SaveData.Coin)
            {
                MenuManager.instance.GoToPageShop();
                return;
            }
            else
            {
                SaveData.Coin = SaveData.Coin - coin;
                MainMenu.Instance.Read_Data();
                // Example: CurrentUpgrade 1 becomes 2, which Init then shows as level 3.
                level = level + 1;
                GameData.instance.weapons_menu.weapon[Item].CurrentUpgrade = level;
                Task_Data.P.OnGain(GameData.instance.weapons_menu.weapon[Item].Object_weapon.task_type2, 1);

                // Init and ItemClick rerun so the level text, the stat bar and the upgrade
                // button's visibility reflect the new level.
                Init();
                ItemClick(Item);
            }
        }
        else //bomb
        {
            int Id = Item-4;
            level = GameData.instance.weapons_menu.equipment[Id].CurrentUpgrade;
            coin = GameData.instance.weapons_menu.equipment[Id].UpgradeCost;
            if (coin > SaveData.Coin)
            {
                MenuManager.instance.GoToPageShop();
                return;
            }
            else
            {
                SaveData.Coin = SaveData.Coin - coin;
                MainMenu.Instance.Read_Data();
                level = level + 1;
                GameData.instance.weapons_menu.equipment[Id].CurrentUpgrade = level;
                Task_Data.P.OnGain(GameData.instance.weapons_menu.equipment[Id].Object_Equipment.task_type2, 1);

                Init();
                ItemClick(Item);
            }
        }
    }

    /// <summary>
    /// Adds one pack of ammo, BuyBulletNumber rounds for BuyBulletCost coins, with the same shop
    /// redirect when coins fall short.
    /// </summary>
    public void ByeAmmo()
    {
        int Bullet, Coin, BulletNumber;
        if(Item < 4) // weapon
        {
            Bullet = GameData.instance.weapons_menu.weapon[Item].CurrentBullet;
            Coin = GameData.instance.weapons_menu.weapon[Item].Object_weapon.BuyBulletCost;
            BulletNumber = GameData.instance.weapons_menu.weapon[Item].Object_weapon.BuyBulletNumber;
            // As in Bye, a cost equal to the balance is allowed.
            if(Coin > SaveData.Coin)
            {
                MenuManager.instance.GoToPageShop();
                return;
            }
            else
            {
                SaveData.Coin = SaveData.Coin - Coin;
                MainMenu.Instance.Read_Data();
                // Example: 30 rounds held plus a pack of 20 gives 50.
                Bullet = BulletNumber + Bullet;
                GameData.instance.weapons_menu.weapon[Item].CurrentBullet = Bullet;

                Init();
                ItemClick(Item);
            }
        }
        else //bomb
        {
            int Id = Item - 4;
            Bullet = GameData.instance.weapons_menu.equipment[Id].CurrentBullet;
            Coin = GameData.instance.weapons_menu.equipment[Id].Object_Equipment.BuyBulletCost;
            BulletNumber = GameData.instance.weapons_menu.equipment[Id].Object_Equipment.BuyBulletNumber;
            if (Coin > SaveData.Coin)
            {
                MenuManager.instance.GoToPageShop();
                return;
            }
            else
            {
                SaveData.Coin = SaveData.Coin - Coin;
                MainMenu.Instance.Read_Data();
                // Equipment refills add to CurrentBullet the same way, and Init then shows the new
                // count in the slot.
                Bullet = BulletNumber + Bullet;
                GameData.instance.weapons_menu.equipment[Id].CurrentBullet = Bullet;

                Init();
                ItemClick(Item);
            }
        }
    }
}
