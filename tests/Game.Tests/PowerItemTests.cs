using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The power-item buttons of the level's HUD: bound from the loadout's equipment, each tap
/// spends one and runs its effect for its time, and the revive stops them all.</summary>
public class PowerItemTests : GameTest
{
	static scInGamePowerItem Item(string name)
	{
		return JungleScene.powerItems.GetComponentsInChildren<scInGamePowerItem>(true).First(i => i.itemName == name);
	}

	/// <summary>The player dies and taps Continue (with coins for it).</summary>
	static void Revive()
	{
		SaveData.Coin = 100;
		FPSPlayer.Death();
		Host.Run(2.5f);
		MenuTest.Tap("Continue");
	}

	[Fact]
	public void EveryItemRunsItsEffectForItsTimeThenTurnsOffAndHidesItsButton()
	{
		FPSPlayer p = PlayerTests.StartLevel();
		ImageEffectManager effects = Object.FindObjectOfType<ImageEffectManager>();
		scInGamePowerItem[] items = JungleScene.PowerItemNames.Select(Item).ToArray();
		Assert.All(items, i => Assert.True(i.gameObject.activeSelf && i.TotalItem.text == "1"));
		Human enemy = JungleScene.MakeSoldier(new Vector3(5f, 0f, 10f), Vector3.zero, "Khareji", "Soldier", "Nobody");
		FPSAnimSystem anim = p.GetComponent<FPSAnimSystem>();
		FPSPlayer.GetCurrentWeapon().currentMagazin = 5;

		foreach (scInGamePowerItem i in items) i.GetComponent<Button>().onClick.Invoke();
		Host.Run(2f);
		Assert.All(items, i => Assert.Equal("0", i.TotalItem.text));
		Assert.Equal(0.4f, GameManager.P.timeScale);
		Assert.True(ShieldPowerup.IsActive() && NoReloadedPowerup.IsActive());
		Assert.True(effects.temperatureEffectRenderer.enabled);
		// The grenade's radius is the item's time (value 5 × (upgrade 0 + 1)).
		Assert.Equal(5f, Object.FindObjectOfType<Grenade>().radius);
		// Auto aim turns the view to the enemy, 26.6° to the right.
		Assert.InRange(anim.yAngle, 20f, 30f);
		Assert.False(enemy.isDeath);
		// No reload: the magazine fills at once.
		MenuTest.Tap("btnReload");
		Assert.Equal(12, FPSPlayer.GetCurrentWeapon().currentMagazin);

		// Slow motion stretches the 5 s timers: air support and artillery have struck by now.
		Host.Run(14f);
		Assert.True(enemy.isDeath);
		Assert.All(items, i => Assert.False(i.gameObject.activeSelf));
		Assert.Equal(1f, GameManager.P.timeScale);
		Assert.False(ShieldPowerup.IsActive() || NoReloadedPowerup.IsActive());
		Assert.False(effects.temperatureEffectRenderer.enabled || effects.nightVisionEffectRenderer.enabled);
		anim.yAngle = 0f;
		JungleScene.MakeSoldier(new Vector3(-5f, 0f, 10f), Vector3.zero, "Khareji", "Soldier", "Nobody");
		Host.Run(1f);
		Assert.Equal(0f, anim.yAngle);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ATapWhileRunningIsIgnoredTheReviveStopsItAndTheLastOneHidesTheButton()
	{
		GameClass.StartGame();
		JungleScene.Loadout();
		GameClass.current.EquipmentList[4].CurrentBullet = 2;
		Host.LoadFirstScene("Jungle");
		Host.Run(0.5f);
		scInGamePowerItem shield = Item("Sheild");
		Assert.Equal("2", shield.TotalItem.text);

		shield.GetComponent<Button>().onClick.Invoke();
		Host.Step(0.02f);
		shield.GetComponent<Button>().onClick.Invoke();
		Host.Run(1f);
		Assert.Equal("1", shield.TotalItem.text);
		Assert.InRange(shield.Filler.fillAmount, 0.7f, 0.9f);

		// The revive stops every running item; its own shield stays on for 6 s.
		Revive();
		Host.Step(0.02f);
		Assert.Equal(0f, shield.Filler.fillAmount);
		Assert.True(ShieldPowerup.IsActive());
		Host.Run(6.5f);
		Assert.False(ShieldPowerup.IsActive());
		Assert.True(shield.gameObject.activeSelf);

		// The last one: spent, run, and then there is no button left to tap.
		shield.GetComponent<Button>().onClick.Invoke();
		Host.Step(0.02f);
		Assert.Equal("0", shield.TotalItem.text);
		Assert.True(ShieldPowerup.IsActive());
		Host.Run(5.5f);
		Assert.False(ShieldPowerup.IsActive());
		Assert.False(shield.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void TheReviveTurnsOffARunningItemsEffectAndHidesItsLastOne()
	{
		PlayerTests.StartLevel();
		ImageEffectManager effects = Object.FindObjectOfType<ImageEffectManager>();
		scInGamePowerItem night = Item("NightVisionCamera");
		MenuTest.Tap("NightVisionCamera");
		Host.Run(1f);
		Assert.True(effects.nightVisionEffectRenderer.enabled);

		Revive();
		Host.Step(0.02f);
		Assert.False(effects.nightVisionEffectRenderer.enabled);
		Assert.False(night.gameObject.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AutoAimFindsTheSoldiersTheLevelWasLoadedWith()
	{
		Host.RegisterScene("Jungle", JungleScene.Build); // its two soldiers kept, 0° and 3° to the right
		FPSAnimSystem anim = PlayerTests.StartLevel().GetComponent<FPSAnimSystem>();
		anim.yAngle = 20f;
		MenuTest.Tap("AutoAim");
		Host.Run(1f);
		Assert.InRange(anim.yAngle, -1f, 4f);
		Assert.Empty(Host.Errors);
	}
}
