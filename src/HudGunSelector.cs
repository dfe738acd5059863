/*
 * Shows the current weapon's icon, name and ammo from FPSPlayer when Refresh is called, and
 * switches weapons through OnChange.
 */
using UnityEngine;
using UnityEngine.UI;

public class HudGunSelector:MonoBehaviour
{
	public static HudGunSelector P;
	public Image icon;
	public Text gunName;
	public Slider slider;
	public Text ammoInfoText;



	void Awake ()
	{
		P = this;
	}

	void _refresh()
	{
		FPSPlayer.WeaponClass Gun = FPSPlayer.GetCurrentWeapon ();
		if (Gun != null) {
            
			// The sprite is replaced only when the weapon has one.
			if (Gun.icon != null)
				icon.sprite = Gun.icon;
			
			gunName.text = Gun.name;
			// A currentAmmo of -1 means unlimited ammo, shown as an infinity sign over the
			// magazine count.
			if (Gun.currentAmmo == -1) {
				ammoInfoText.text = "∞ / " + Gun.fCurrentMagazin;
			}
			else {
				ammoInfoText.text = Gun.fCurrentAmmo + " / " + Gun.fCurrentMagazin;
			}
		}
    }

	public static void Refresh()
	{
		P._refresh ();
	}

	public void OnChange()
	{
		FPSPlayer.ChangeWeapon ();
	}
}
