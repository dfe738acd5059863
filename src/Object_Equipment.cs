/*
 * Asset describing one equipment item, made from the editor menu: its unlock level, price, upgrade
 * costs and bullet purchase terms. During play, scInGamePowerItem switches on its Name, so the
 * name must match a known power-up label.
 */
using UnityEngine;

[CreateAssetMenu( fileName = "New Equipment" , menuName = "Sniper_Objects/New Equipment")]
public class Object_Equipment : ScriptableObject {

	//مشخصات کلی تجهیزات و نحوه تامین سکه برای این تجهیزات
	
	public string Name;
	public string Id;
	public Sprite Sprite;
    public Sprite BulletSprite;
	public int UnlockLevel;
	public int Buy;
    public Task_Data.type_tasks task_type1;
    public Task_Data.type_tasks task_type2;

    public float value;
    public int UpgradeCost;
    public int UpgradeCostRatio;
    public int BuyBulletNumber;
    public int BuyBulletCost;
    public int MaxLevel;
}
