/*
 * Asset describing one weapon, made from the editor menu: price, unlock level, damage, magazine
 * size, reload time and bullet purchase terms.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "New Weapon",menuName = "Sniper_Objects/New Weapon")]
public class Object_Weapons : ScriptableObject {

	//مشخصات کلی تجهیزات و نحوه تامین سکه برای این تجهیزات

	public string Name;
	public int Id;

	public Sprite Sprite;
    public Sprite BulletSprite;

	public int UnlockLevel;
	public int Buy;

    public Task_Data.type_tasks task_type1;
    public Task_Data.type_tasks task_type2;

	public float Damage;

	public int BuyBulletCost;
	public int BuyBulletNumber;
	
	public int MaxMagazin;

	public float ReloadTime;

	/// <summary>
	/// Each element holds the cost of one upgrade step. The player's reached upgrade level is
	/// stored separately, through SaveData, under this weapon's int Id.
	/// </summary>
	public Properties[] Upgrade;

	[System.Serializable]
	public class Properties 
	{
		public int UpgradeCost;
	}
}
