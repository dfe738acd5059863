using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>The player in the Jungle level: shooting with the loadout, taking damage, death and
/// revive and the cheat codes drawn by drags.</summary>
public class PlayerTests : GameTest
{
	/// <summary>Starts the level as the menu does: a fresh GameClass with the loadout, then the Jungle scene.</summary>
	public static FPSPlayer StartLevel(GameClass.Difficulty difficulty = GameClass.Difficulty.Easy)
	{
		GameClass.StartGame();
		GameClass.current.difficulty = difficulty;
		JungleScene.Loadout();
		Host.LoadFirstScene("Jungle");
		Host.Run(0.5f);
		return JungleScene.player;
	}

	/// <summary>An enemy (who fights nobody, started) straight ahead at distance z, with its head or its chest on the
	/// line of the camera's centre ray.</summary>
	public static Human Enemy(float z, bool head = false, string tag = "Khareji")
	{
		float y = GameCamera.instance.worldCam.transform.position.y - (head ? 1.65f : 1.2f);
		Human h = JungleScene.MakeSoldier(new Vector3(0f, y, z), new Vector3(0f, y, 0f), tag, "Soldier", "Nobody");
		Host.Step(0.02f);
		return h;
	}

	/// <summary>The fire button pressed for one frame and let go.</summary>
	static void Shoot()
	{
		JungleLevel.Fire(true);
		Host.Step(0.02f);
		JungleLevel.Fire(false);
		Host.Step(0.02f);
	}

	/// <summary>A drag on the look pad that turns the view up by that many degrees in one frame.</summary>
	static void LookUp(float degrees)
	{
		EventTrigger pad = MenuTest.Find<EventTrigger>("LookPad");
		pad.OnPointerDown(new PointerEventData(null));
		pad.OnDrag(new PointerEventData(null) { delta = new Vector2(0f, degrees / InputSystem.ControlSensitivity) });
		Host.Step(0.02f);
		pad.OnPointerUp(new PointerEventData(null));
		Host.Step(0.02f);
	}

	static bool HeadShotSoundAt(float pitch)
	{
		return Object.FindObjectsOfType<AudioSource>().Any(a => a.clip == ShareResources.instacnce.headShotAudioFx && Mathf.Abs(a.pitch - pitch) < 0.001f);
	}

	static string XpLabel() { return Object.FindObjectsOfType<HUD_Xp>().Last().tMesh.text; }

	[Fact]
	public void LoadoutWeaponKillsWithHeadShotsCountingComboXpAndBullets()
	{
		// Upgraded once, the pistol's damage (2 ±10%) kills with a body shot too.
		SaveData.SetCurrentUpgradeWeapons(0, 1);
		SaveData.SetCurrentUpgradeWeapons(1, 2);
		FPSPlayer p = StartLevel();
		FPSPlayer.WeaponClass pistol = FPSPlayer.GetCurrentWeapon(), rifle = p.GetWeaponById(1);
		Assert.Equal("Pistol", pistol.name);
		Assert.Equal(GameClass.current.WeaponList[1].damage, rifle.damage);
		Assert.Equal(new[] { 30, 90 }, new[] { rifle.currentMagazin, rifle.currentAmmo });
		Assert.Equal(2f, rifle.reloadTime);

		// The chest is in the crosshair; a look drag of atan(0.45 / 12) up puts the head there.
		Human a = Enemy(12f);
		LookUp(2.15f);
		Shoot();
		Assert.True(a.isDeath);
		Assert.Equal(new[] { 1, 1, 3, 1 }, new[] { GameClass.current.kill, GameClass.current.headShot, GameClass.current.xp, GameClass.current.useBullet });
		Assert.Equal(1, GameManager.GetCombo());
		Assert.Equal("+3 xp", XpLabel());
		Assert.True(HeadShotSoundAt(0.95f));
		Assert.Equal(11, pistol.currentMagazin);
		Assert.Equal(-1, GameClass.current.WeaponList[0].CurrenBulletInGame);

		LookUp(-2.15f);
		Host.Run(1f);
		Human b = Enemy(9f, head: true);
		Shoot();
		Assert.True(b.isDeath);
		Assert.Equal(2, GameManager.GetCombo());
		Assert.True(HeadShotSoundAt(1.15f));

		// More than 5 s after the last head shot the combo starts again; the level keeps its best.
		Host.Run(5.5f);
		Human c = Enemy(6f, head: true);
		Shoot();
		Assert.True(c.isDeath);
		Assert.Equal(1, GameManager.GetCombo());
		Assert.Equal(2, GameClass.current.combo);

		// A body kill ends the combo and gives 1 XP.
		Human d = Enemy(4f);
		Shoot();
		Assert.True(d.isDeath);
		Assert.Equal(0, GameManager.GetCombo());
		Assert.Equal("+1 xp", XpLabel());
		Assert.Equal(new[] { 4, 3, 10, 4 }, new[] { GameClass.current.kill, GameClass.current.headShot, GameClass.current.xp, GameClass.current.useBullet });
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void BodyHitWoundsByDifficultyAndFriendsAreNotFiredAt()
	{
		StartLevel(GameClass.Difficulty.Expert);
		GameManager.P.difficultyBase = 1f;
		Human friend = Enemy(5f, tag: "Irani");
		Human enemy = Enemy(10f);
		Shoot();
		Assert.Equal(1f, friend.health);
		Assert.Equal(0, GameClass.current.useBullet);
		Assert.Equal(12, FPSPlayer.GetCurrentWeapon().currentMagazin);

		friend.transform.position += Vector3.right * 3f;
		Shoot();
		// Full damage 1 halved at the top difficulty, within the ±10% spread.
		Assert.InRange(enemy.health, 0.44f, 0.56f);
		Assert.False(enemy.isDeath);
		Assert.Equal(new[] { 0, 0, 1 }, new[] { GameClass.current.kill, GameClass.current.xp, GameClass.current.useBullet });
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void MagazineEmptiesIntoReloadAndAnEmptyGunDoesNotFire()
	{
		FPSPlayer p = StartLevel();
		MenuTest.Tap("GunSelector");
		Host.Run(0.5f);
		FPSPlayer.WeaponClass rifle = FPSPlayer.GetCurrentWeapon();
		Assert.Equal("Rifle", rifle.name);

		// The rifle is automatic: it fires while the button is held.
		JungleLevel.Fire(true);
		Host.Run(0.5f);
		JungleLevel.Fire(false);
		int shots = 30 - rifle.currentMagazin;
		Assert.InRange(shots, 3, 8);
		Assert.Equal(shots, GameClass.current.useBullet);
		Assert.Equal(120 - shots, GameClass.current.WeaponList[1].CurrenBulletInGame);

		MenuTest.Tap("btnReload");
		Assert.True(p.handAndGunAnimator.GetBool("Reload"));
		Assert.Equal(0.5f, p.handAndGunAnimator.GetFloat("reloadMultiplier"));
		// While the reload clip plays the gun holds fire; the clip ends after the rifle's 2 s reload time.
		Host.Step(0.02f);
		JungleLevel.Fire(true);
		Host.Run(0.3f);
		JungleLevel.Fire(false);
		Host.Run(1.58f);
		Assert.Equal(30 - shots, rifle.currentMagazin);
		Host.Run(0.2f);
		Assert.Equal(new[] { 30, 90 - shots }, new[] { rifle.currentMagazin, rifle.currentAmmo });

		// An empty magazine with ammo left reloads instead of firing.
		rifle.currentMagazin = 0;
		JungleLevel.Fire(true);
		Host.Step(0.02f);
		JungleLevel.Fire(false);
		Assert.True(p.handAndGunAnimator.GetBool("Reload"));
		Host.Run(2.1f);
		Assert.Equal(30, rifle.currentMagazin);

		// With nothing left the trigger only clicks: no shot, no bullet, no reload.
		rifle.currentMagazin = rifle.currentAmmo = 0;
		Human enemy = Enemy(10f);
		Shoot();
		MenuTest.Tap("btnReload");
		Assert.Equal(1f, enemy.health);
		Assert.Equal(shots, GameClass.current.useBullet);
		Assert.False(p.handAndGunAnimator.GetBool("Reload"));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void WeaponsChangeHolsterAndGoToACustomWeaponAndBack()
	{
		FPSPlayer p = StartLevel();
		MenuTest.Tap("GunSelector");
		Host.Step(0.1f);
		Assert.True(FPSPlayer.IsChangeingWeapon());
		Assert.Equal(-1, p.handAndGunAnimator.GetInteger("WeaponId"));
		Host.Run(0.4f);
		Assert.Equal("Rifle", FPSPlayer.GetCurrentWeapon().name);
		Assert.True(p.GetWeaponById(1).root.activeSelf);
		Assert.False(p.GetWeaponById(0).root.activeSelf);
		Assert.Equal(1, p.handAndGunAnimator.GetInteger("WeaponId"));

		// Holstered, the gun does not fire; GunUp raises it again.
		Human enemy = Enemy(10f);
		FPSPlayer.Holster();
		Shoot();
		Assert.Equal(1f, enemy.health);
		FPSPlayer.GunUp();
		Assert.Equal(1, p.handAndGunAnimator.GetInteger("WeaponId"));

		FPSPlayer.GoToCustomWeapon("MachineGun", 50);
		Host.Run(0.5f);
		FPSPlayer.WeaponClass custom = FPSPlayer.GetCurrentWeapon();
		Assert.Equal("MachineGun", custom.name);
		Assert.True(custom.isCustomWeapon);
		Assert.Equal(new[] { 50, 0 }, new[] { custom.fCurrentMagazin, custom.fCurrentAmmo });
		MenuTest.Tap("GunSelector");
		Host.Run(0.5f);
		Assert.Same(custom, FPSPlayer.GetCurrentWeapon());

		FPSPlayer.GoToPrevWeapon();
		Host.Run(0.5f);
		Assert.Equal("Rifle", FPSPlayer.GetCurrentWeapon().name);
		Assert.Equal(30, FPSPlayer.GetCurrentWeapon().fCurrentMagazin);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AimScopeCrouchCameraLimitsAndNodeCommands()
	{
		FPSPlayer p = StartLevel();
		MenuTest.Tap("GunSelector");
		Host.Run(0.5f);
		MenuTest.Tap("GunSelector");
		Host.Run(0.5f);
		Assert.Equal(Weapon.WeaponType.Snipe, FPSPlayer.GetCurrentWeapon().type);
		// The aim clip zooms the sniper from 60 to its 20 degrees and shows the scope at its end, and back.
		MenuTest.Tap("btnAim");
		Host.Step(0.1f);
		Assert.True(p.rootAnimator.GetBool("aim"));
		Assert.False(HUD_Scope.P.scope.activeSelf);
		Host.Run(0.2f);
		Assert.Equal(20f, GameCamera.instance.worldCam.fieldOfView, 2);
		Assert.True(HUD_Scope.P.scope.activeSelf);
		Assert.False(GameCamera.instance.fpsCam.enabled);
		MenuTest.Tap("btnAim");
		Host.Step(0.02f);
		Assert.False(p.rootAnimator.GetBool("aim"));
		Assert.False(HUD_Scope.P.scope.activeSelf);
		Host.Run(0.3f);
		Assert.Equal(60f, GameCamera.instance.worldCam.fieldOfView, 2);

		// Looking is clamped by the limits a node sets: pitch to the limit one way, 90% of it the other.
		FPSAnimSystem anim = p.GetComponent<FPSAnimSystem>();
		FPSPlayer.SetXLimit(30f, 1f);
		FPSPlayer.SetYLimit(40f, 1f);
		InputSystem.SetDeltaAxis(new Vector2(500f, 500f));
		Host.Step(0.02f);
		Assert.Equal(new[] { 30f, 40f }, new[] { anim.angle, anim.yAngle });
		InputSystem.SetDeltaAxis(new Vector2(-900f, -900f));
		Host.Step(0.02f);
		Assert.Equal(new[] { -27f, -40f }, new[] { anim.angle, anim.yAngle }, new FloatNear());
		InputSystem.SetDeltaAxis(Vector2.zero);

		// Node commands: crouch and stand report done; a command the player does not take waits.
		CommandNode node = null;
		Host.Build(() => node = new GameObject("Command", typeof(CommandNode)).GetComponent<CommandNode>());
		node.targets.Add(p.gameObject);
		node.command = GameCommands.State_Crouch;
		node.Process();
		Host.Step(0.02f);
		Assert.True(FPSPlayer.IsCrouch() && p.rootAnimator.GetBool("crouch"));
		Assert.False(node.isWorking);
		MenuTest.Tap("btnCrouch");
		Assert.False(FPSPlayer.IsCrouch());
		node.command = GameCommands.SetHealth;
		node._numberValue = 0.4f;
		node.Process();
		Assert.Equal(0.4f, p.health);
		node.command = GameCommands.Move;
		node.Process();
		Assert.True(node.isWorking);
		Assert.Empty(Host.Errors);
	}

	class FloatNear : System.Collections.Generic.IEqualityComparer<float>
	{
		public bool Equals(float a, float b) { return Mathf.Abs(a - b) < 0.01f; }
		public int GetHashCode(float f) { return 0; }
	}

	[Fact]
	public void CoverChangeWalksToTheCoverPointAndBack()
	{
		// The mission's start sets the player on his place, whose cover point is 2 m to his left.
		FPSPlayer p = StartLevel();
		Assert.True(FPSPlayer.HasFpsClip() && FPSPlayer.HasCover());
		MenuTest.Tap("btnCover");
		Host.Run(1.7f);
		Assert.Equal(-2f, p.transform.position.x, 2);
		Assert.True(FPSPlayer.HasCover());
		MenuTest.Tap("btnCover");
		Host.Run(1.7f);
		Assert.Equal(0f, p.transform.position.x, 2);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GrenadeHurtsEnemiesWithinItsRadiusAndBulletTimeFollowsAKill()
	{
		FPSPlayer p = StartLevel();
		Human near = JungleScene.MakeSoldier(new Vector3(0f, 0f, 3f), Vector3.zero, "Khareji", "Near", "Nobody");
		Human far = JungleScene.MakeSoldier(new Vector3(0f, 0f, 30f), Vector3.zero, "Khareji", "Far", "Nobody");
		FPSPlayer.ThrowGrenade(5f);
		Host.Run(0.6f);
		Grenade grenade = Object.FindObjectOfType<Grenade>();
		Assert.Equal(5f, grenade.radius);
		Assert.Equal("Pistol", FPSPlayer.GetCurrentWeapon().name);
		Host.Run(2.1f);
		Assert.True(near.isDeath);
		Assert.False(far.isDeath);
		Assert.Equal(1, GameClass.current.kill);
		Assert.Null(Object.FindObjectOfType<Grenade>());

		// Bullet time armed: the killing shot hides the player and slows time until the round has landed.
		Object.Destroy(near.gameObject);
		FPSPlayer.BulletTime_1Active();
		Human target = Enemy(10f, head: true);
		Shoot();
		Assert.True(target.isDeath);
		Assert.False(p.gameObject.activeSelf);
		Assert.Equal(0.1f, GameManager.P.timeScale);
		Host.Run(7f);
		Assert.True(p.gameObject.activeSelf);
		Assert.Equal(1f, GameManager.P.timeScale);
		Assert.Null(Object.FindObjectOfType<BulletTimeEffect>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void EnemyFireHurtsByDifficultyAndTagTheShieldBlocksAndBloodShows()
	{
		FPSPlayer p = StartLevel(GameClass.Difficulty.Hard);
		Human enemy = Enemy(10f), friend = Enemy(-10f, tag: "Irani");
		Ray toPlayer = new Ray(new Vector3(0f, p.camLink.transform.position.y, 5f), Vector3.back);
		GameManager.P.difficultyChange = 0f;
		GameManager.P.Fire(toPlayer, enemy, 2f, "Soldier", 0.4f);
		// Difficulty 0.5: an enemy deals 0.25..0.8 of the damage by it, 0.525.
		Assert.Equal(1f - 0.4f * 0.525f, p.health, 3);
		Transform bloods = Object.FindObjectOfType<HUD_DIRECTIONBLOOD>().container;
		Assert.Equal(1, bloods.Cast<Transform>().Count(t => t.gameObject.activeSelf));

		// A friend's stray shot deals 0.7..0.4 of it, 0.55.
		p.health = 1f;
		GameManager.P.difficultyChange = 0f;
		GameManager.P.Fire(toPlayer, friend, 2f, "Soldier", 0.4f);
		Assert.Equal(1f - 0.4f * 0.55f, p.health, 3);

		ShieldPowerup.Active();
		Host.Step(0.02f);
		p.health = 1f;
		GameManager.P.Fire(toPlayer, enemy, 2f, "Soldier", 0.4f);
		Assert.Equal(1f, p.health);
		Assert.True(Object.FindObjectOfType<ShieldPowerup>().impactFlash.enabled);
		Assert.Equal(2, bloods.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DeathFadesToTheContinueMenuAndAPaidContinueRevivesWithAShield()
	{
		scContinue.UsedContinue = scContinue.currentRequiredGem = 0;
		SaveData.Coin = 250;
		FPSPlayer p = StartLevel();
		FPSPlayer.GetCurrentWeapon().animWeaponId = 7; // the pistol's hands play animation set 7
		FPSPlayer.Death();
		Host.Run(2.5f);
		Assert.True(GameManager.P.pause);
		Assert.True(JungleScene.continueMenu.gameObject.activeSelf);
		Assert.Equal("100", JungleScene.continueMenu.txtRequiredGem.text);
		Assert.True(JungleScene.continueMenu.btnContinue.interactable);

		JungleScene.continueMenu.btnContinue.onClick.Invoke();
		Host.Run(0.5f);
		Assert.False(GameManager.P.pause);
		Assert.False(p.isDeath);
		Assert.Equal(1f, p.health);
		Assert.Equal(7, p.handAndGunAnimator.GetInteger("WeaponId"));
		Assert.Equal(150, SaveData.Coin);
		Assert.Equal(new[] { 1, 200 }, new[] { scContinue.UsedContinue, scContinue.currentRequiredGem });
		Assert.True(ShieldPowerup.IsActive() && InputSystem.isEnable);
		Host.Run(6f);
		Assert.False(ShieldPowerup.IsActive());

		// The second continue costs 200: too dear with 150 coins, so the menu stays and the player gives up.
		FPSPlayer.Death();
		Host.Run(2.5f);
		Assert.False(JungleScene.continueMenu.btnContinue.interactable);
		JungleScene.continueMenu.btnContinue.onClick.Invoke();
		Assert.True(p.isDeath && JungleScene.continueMenu.gameObject.activeSelf);
		Assert.Equal(150, SaveData.Coin);
		MenuTest.Tap("GiveUp");
		Assert.True(JungleScene.inGameMenu.FinalResult.activeSelf);
		Assert.Equal(0, scContinue.UsedContinue);
		Assert.Empty(Host.Errors);
	}

	/// <summary>A press, drags of 20 px in the code's directions (U, D, L, R), and the release.</summary>
	static void Draw(string code)
	{
		EventTrigger cheats = JungleScene.cheatManager.GetComponent<EventTrigger>();
		cheats.OnPointerDown(new PointerEventData(null));
		foreach (char c in code)
			for (int i = 0; i < 2; i++)
				cheats.OnDrag(new PointerEventData(null) { delta = c == 'U' ? new Vector2(0f, 20f) : c == 'D' ? new Vector2(0f, -20f) : c == 'L' ? new Vector2(-20f, 0f) : new Vector2(20f, 0f) });
		cheats.OnPointerUp(new PointerEventData(null));
	}

	[Fact]
	public void CheatDragsKillAllGiveWeaponsAGrenadeAndGodMode()
	{
		FPSPlayer p = StartLevel();
		Human enemy = Enemy(10f), friend = Enemy(-10f, tag: "Irani");
		Draw("RDLDRD");
		Assert.False(enemy.isDeath);
		Draw("RDLDRDL");
		Assert.True(enemy.isDeath);
		Assert.False(friend.isDeath);
		Assert.Equal(new[] { 1, 1 }, new[] { GameClass.current.kill, GameClass.current.xp });

		Draw("URDRURDLULDL");
		Host.Run(0.5f);
		Assert.Equal(2, FPSPlayer.GetCurrentWeapon().weaponId);
		Draw("URURDRDLDLUL");
		Host.Run(0.5f);
		Assert.Equal(3, FPSPlayer.GetCurrentWeapon().weaponId);
		Draw("URDRULDL");
		Host.Run(1f);
		Assert.NotNull(Object.FindObjectOfType<Grenade>());

		Draw("URDLRULD");
		int magazine = FPSPlayer.GetCurrentWeapon().currentMagazin;
		Shoot();
		GameManager.P.Fire(new Ray(new Vector3(0f, p.camLink.transform.position.y, 5f), Vector3.back), enemy, 2f, "Soldier", 1f);
		Assert.Equal(magazine, FPSPlayer.GetCurrentWeapon().currentMagazin);
		Assert.Equal(1, GameClass.current.useBullet);
		Assert.False(p.isDeath);
		Assert.Empty(Host.Errors);
	}
}
