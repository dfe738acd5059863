// The level scene "Jungle", built as the Unity player would deserialize it: the level's managers, the HUD
// singletons, the player with his weapons, two enemy soldiers ahead and a NodeSystem with one level and mission
// (Start -> the player's place with its cover point, and both soldiers' deaths -> gate -> LevelDone).
// Blank placeholders stand in for art. Tests reach the objects through JungleScene's fields and add enemies and nodes.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
	static void Jungle() { JungleScene.Build(); }
}

/// <summary>The Jungle level's objects that tests reach, and helpers to fill the loadout and add soldiers.</summary>
public static class JungleScene
{
	/// <summary>
	/// Layer indices that SetLayers names and that Build turns into bit masks by shifting 1, so
	/// DamageColliderLayer 8 becomes bit 256 and GroundLayer 10 becomes bit 1024.
	/// </summary>
	public const int DamageColliderLayer = 8, TriggersLayer = 9, GroundLayer = 10;
	/// <summary>The power-up names scInGamePowerItem switches on, one slot each.</summary>
	public static readonly string[] PowerItemNames = { "Grenade", "SlowMotion", "AirSupport", "Artillery", "Sheild", "NoReload", "NightVisionCamera", "TemperatureCamera", "AutoAim" };

	/// <summary>
	/// These statics are set by Build and its helpers, and each Build call overwrites them. Tests
	/// read the objects here instead of searching the scene.
	/// </summary>
	public static ShareResources shareResources;
	public static GameCamera gameCamera;
	public static FPSPlayer player;
	public static GameObject hud;
	public static scInGamePowerItems powerItems;
	public static scInGameMenu inGameMenu;
	public static scContinue continueMenu;
	public static scPauseMenu pauseMenu;
	public static CheatManager cheatManager;
	public static NodeSystem nodeSystem;
	public static Level level;
	public static Mission mission;
	/// <summary>Start -> the player's place (FpsClipNode), and each soldier's death (DynamicEventNode OnDeath -> CheckFlagNode State) -> gate (CheckFlagNode, all
	/// input states on) -> LevelDone.</summary>
	public static MissionNode startNode;
	/// <summary>
	/// Its only incoming lines come from the per-soldier Dead nodes that BuildNodeSystem links in.
	/// Its single next line leads to the LevelDone node.
	/// </summary>
	public static CheckFlagNode gateNode;
	/// <summary>The two enemy soldiers ahead of the player: the nearer in the crosshair's line, the farther 1 m aside, where
	/// the aim assist of the shot that kills the nearer turns the crosshair.</summary>
	public static Human[] soldiers;
	/// <summary>The Weapon prefab soldiers made by <see cref="MakeSoldier"/> carry.</summary>
	public static GameObject soldierWeaponPrefab;

	/// <summary>
	/// Build creates this placeholder font before BuildHud runs. Label and the LanguageManager both
	/// read it, so a Label made before Build would get a null font.
	/// </summary>
	static Font font;

	/// <summary>Names the layers the game looks up by name, as the project's tag manager does (idempotent).</summary>
	public static void SetLayers()
	{
		LayerMask.SetLayerName(DamageColliderLayer, "DamageCollider");
		LayerMask.SetLayerName(TriggersLayer, "Triggers");
		LayerMask.SetLayerName(GroundLayer, "Ground");
	}

	/// <summary>The loadout the menu's StartGame would hand over: weapons 0 (pistol, unlimited ammo), 1 (rifle)
	/// and 3 (sniper), and one of each power item, into GameClass.current (after GameClass.StartGame).</summary>
	public static void Loadout()
	{
		// Replaces the whole list, so GameClass.current must already exist. The ids 0, 1 and 3
		// match Gun ids in BuildPlayer. For example, the rifle has damage 0.4, a 30-round
		// magazine, a 2-second reload and 120 bullets in game.
		GameClass.current.WeaponList = new List<GameData.Weapons_Menu.Weapons> {
			NewWeapon(0, "Pistol", 1f, 12, 1f, -1),
			NewWeapon(1, "Rifle", 0.4f, 30, 2f, 120),
			NewWeapon(3, "Sniper", 1f, 5, 2.5f, 20),
		};
		GameClass.current.EquipmentList = new List<GameData.Weapons_Menu.Equipments>();
		// Makes one Equipment per power-item name, in the same order as the HUD buttons BuildHud
		// makes from the same array.
		foreach (string n in PowerItemNames)
		{
			var e = new GameData.Weapons_Menu.Equipments { Object_Equipment = ScriptableObject.CreateInstance<Object_Equipment>() };
			// Sets the object name, Name and Id to the same string. A lookup by any of them then
			// matches the itemName that BuildHud gives the power-item button of that slot.
			e.Object_Equipment.name = e.Object_Equipment.Name = e.Object_Equipment.Id = n;
			e.Object_Equipment.value = 5f;
			// Sets one charge per item, matching the summary's one of each.
			e.CurrentBullet = 1;
			GameClass.current.EquipmentList.Add(e);
		}
	}

	/// <summary>One loadout weapon as the menu's data holds it; bulletsInGame -1 is unlimited ammo.</summary>
	public static GameData.Weapons_Menu.Weapons NewWeapon(int id, string name, float damage, int magazine, float reloadTime, int bulletsInGame)
	{
		var o = ScriptableObject.CreateInstance<Object_Weapons>();
		// Gives the Unity object name and the data Name the same value.
		o.name = o.Name = name;
		o.Id = id;
		o.Damage = damage;
		o.MaxMagazin = magazine;
		o.ReloadTime = reloadTime;
		// Starts Upgrade as an empty array rather than null, so the weapon carries zero upgrade
		// properties.
		o.Upgrade = new Object_Weapons.Properties[0];
		return new GameData.Weapons_Menu.Weapons { Object_weapon = o, CurrenBulletInGame = bulletsInGame };
	}

	/// <summary>An AI soldier (Human with HumanSetup, a Weapon prefab, bones and DamageColliders with SphereColliders
	/// on the DamageCollider layer: body on the Spine, head on the Head bone), standing at position and facing
	/// lookAt. It fights the actor tags in enemies. Built like a scene object, so it wakes when this returns.</summary>
	public static Human MakeSoldier(Vector3 position, Vector3 lookAt, string actorTag = "Khareji", string actorName = "Soldier", params string[] enemies)
	{
		// The Human is assigned inside the build callback and read after Host.Build returns, so
		// the result relies on the callback having run by then.
		Human human = null;
		Host.Build(() =>
		{
			var go = new GameObject(actorName);
			go.transform.position = position;
			Vector3 dir = lookAt - position;
			// Flattens the direction so the soldier only turns about the vertical axis. For the
			// default soldier at (0,0,12) looking at the origin, dir is (0,0,-12) and he faces
			// back toward the player.
			dir.y = 0f;
			// A horizontal distance under 1 cm (squared length 0.0001) leaves the rotation at
			// identity and avoids LookRotation on a near-zero vector.
			if (dir.sqrMagnitude > 0.0001f)
				go.transform.rotation = Quaternion.LookRotation(dir);
			// Offsets add up in height because only yaw is applied. The hips sit at 1 m, the spine
			// at 1.2 m and the head at 1.65 m; the feet end at 0.05 m.
			Transform hips = Child("Hips", go.transform, new Vector3(0f, 1f, 0f));
			Transform spine = Child("Spine", hips, new Vector3(0f, 0.2f, 0f));
			Transform head = Child("Head", spine, new Vector3(0f, 0.45f, 0f));
			Child("RightHand", spine, new Vector3(0.25f, 0.2f, 0.35f));
			Child("LeftHand", spine, new Vector3(-0.2f, 0.2f, 0.45f));
			Child("LeftFoot", Child("LeftLowerLeg", hips, new Vector3(-0.1f, -0.5f, 0f)), new Vector3(0f, -0.45f, 0f));
			Child("RightFoot", Child("RightLowerLeg", hips, new Vector3(0.1f, -0.5f, 0f)), new Vector3(0f, -0.45f, 0f));
			// The body sphere spans 0.85 to 1.55 m and the head sphere 1.5 to 1.8 m. Both are on
			// layer 8, which fireLayerMask includes, so shots can reach them.
			Hit(spine.gameObject, DamageColliderType.Body, 0.35f);
			Hit(head.gameObject, DamageColliderType.Head, 0.15f);
			human = go.AddComponent<Human>();
			human.actorTag = actorTag;
			human.actorName = actorName;
			// Copies the passed tags, or falls back to Fps and Irani when none are given. Fps is
			// the player's actorTag, so default soldiers fight the player.
			human.enamyTags = new List<string>(enemies.Length > 0 ? enemies : new[] { "Fps", "Irani" });
			// Reads soldierWeaponPrefab at call time, so BuildShareResources must have run first
			// or the list holds a null entry.
			human.setup.weaponPerfabs = new List<GameObject> { soldierWeaponPrefab };
			human.setup.hudHeathbar = true;
		});
		return human;
	}

	static void Hit(GameObject go, DamageColliderType type, float radius)
	{
		// Moves the bone itself to the DamageCollider layer and gives it a sphere and a typed
		// DamageCollider, so a ray hit on the sphere finds the DamageCollider on the same object.
		go.layer = DamageColliderLayer;
		go.AddComponent<SphereCollider>().radius = radius;
		go.AddComponent<DamageCollider>().type = type;
	}

	public static void Build()
	{
		// Names the layers before any object that might look them up by name is created.
		SetLayers();
		// Must come before the LanguageManager and BuildHud, which both read the font.
		font = new Font("Placeholder");

		// Managers.
		var managers = new GameObject("GameManager", typeof(GameManager), typeof(InGameManager), typeof(EventManager), typeof(EventSystem), typeof(InputSystem));
		GameManager gameManager = managers.GetComponent<GameManager>();
		// The fire mask covers bits 0, 8 and 10 (1 + 256 + 1024 = 1281), so shots hit default
		// geometry, ground and damage colliders. The eye and ground masks leave out layer 8
		// (1025). The name viewer sees only layer 8 (256).
		gameManager.fireLayerMask = (1 << 0) | (1 << DamageColliderLayer) | (1 << GroundLayer);
		gameManager.eyeLayerMask = (1 << 0) | (1 << GroundLayer);
		gameManager.nameViewerMask = 1 << DamageColliderLayer;
		gameManager.characterGroundMask = (1 << 0) | (1 << GroundLayer);
		InputSystem input = managers.GetComponent<InputSystem>();
		input.eventSystem = managers.GetComponent<EventSystem>();
		// Sets mobile input to match the touch pad and buttons BuildHud makes.
		input.type = InputSystem.Type.Mobile;

		var language = new GameObject("LanguageManager", typeof(LanguageManager)).GetComponent<LanguageManager>();
		language.enFont = language.faFont = font;
		// Adds a single localized entry under the key keywave, with one value per language field.
		language.items = new List<LanguageManager.Items> { new LanguageManager.Items { key = "keywave", en_value = "Wave", fa_value = "موج", ar_value = "موجة", kn_value = "Wave", fr_value = "Vague" } };

		// The order matters: shareResources must exist before BuildInGameMenu reads its mixer and
		// before MakeSoldier reads the weapon prefab. The soldiers must exist before
		// BuildNodeSystem loops over them.
		BuildShareResources();
		BuildCamera();
		BuildSound();
		hud = BuildHud();
		gameManager.hudGameObject = hud;
		BuildInGameMenu();
		player = BuildPlayer();
		gameManager.fpsPlayer = player;
		// The player stands at the origin facing +z with his eye at 1.5 m. The nearer soldier is
		// 12 m straight ahead, where a level ray passes through his body sphere. The farther one
		// is 18 m out and 1 m to the side. Both face the origin.
		soldiers = new[] { MakeSoldier(new Vector3(0f, 0f, 12f), Vector3.zero), MakeSoldier(new Vector3(1f, 0f, 18f), Vector3.zero) };
		BuildNodeSystem();
	}

	static void BuildShareResources()
	{
		shareResources = new GameObject("ShareResources", typeof(ShareResources)).GetComponent<ShareResources>();
		ShareResources s = shareResources;
		// Adds one hit-particle entry, for the tag muscle. The decal list is left empty rather
		// than null.
		s.bullet_hitParticles = new List<ShareResources.HitParticleClass> {
			new ShareResources.HitParticleClass { tag = "muscle", particlePerfabs = new List<GameObject> { Host.NewPrefab("BloodHit", typeof(ParticleSystem)) } } };
		s.decals = new List<ShareResources.DecalClass>();
		s.sfxSourcePerfab = Host.NewPrefab("SfxSource", typeof(AudioSource), typeof(node_soundFx));
		s.sfxVocalSourcePerfab = Host.NewPrefab("VocalSource", typeof(AudioSource));
		s.camLinkSourcePerfab = Host.NewPrefab("CamLink", typeof(Camera), typeof(CamLink));
		s.hudTalkingPerfab = Host.NewPrefab("HudTalking", typeof(Animator), typeof(HUD_Talking));
		s.characterShadow = Host.NewPrefab("CharacterShadow", typeof(SpriteRenderer));
		GameObject xp = Host.NewPrefab("XpLabel", typeof(Animator), typeof(HUD_Xp));
		HUD_Xp xpLabel = xp.GetComponent<HUD_Xp>();
		// The XP label prefab gets two TextMesh children, one for the text and one for its shadow.
		xpLabel.tMesh = Child("Text", xp.transform, Vector3.zero).gameObject.AddComponent<TextMesh>();
		xpLabel.sTmesh = Child("Shadow", xp.transform, Vector3.zero).gameObject.AddComponent<TextMesh>();
		s.xpSourcePerfab = xp;
		// Builds an animator controller with four named layers in this order.
		s.baseChracterAnimContorl = new RuntimeAnimatorController { name = "BaseCharacter", layerNames = new[] { "Main", "Ovveride", "IK", "IK2" } };
		s.headShotAudioFx = AudioClip.Create("HeadShot", 1f);
		s.swipeAudioFx = AudioClip.Create("Swipe", 0.5f);
		s.mainMixer = new AudioMixer { name = "Main" };
		s.carGroundLayerMask = (1 << 0) | (1 << GroundLayer);
		// Maps wave to difficulty in a straight line from 0 at wave 0 to 0.3 at wave 10, so wave 5
		// gives 0.15.
		s.waveToDifficulty = AnimationCurve.Linear(0f, 0f, 10f, 0.3f);
		// Maps speed to steering from 1 at speed 0 down to 0.3 at speed 30, so speed 15 gives
		// 0.65.
		s.speedToSteerCar = AnimationCurve.Linear(0f, 1f, 30f, 0.3f);
		soldierWeaponPrefab = Host.NewPrefab("AK", typeof(Weapon));
		Weapon w = soldierWeaponPrefab.GetComponent<Weapon>();
		w.type = Weapon.WeaponType.Medium;
		// Puts the soldier gun's aim point 1.4 m up and 0.5 m forward from the prefab root.
		w.aimTransform = Child("Aim", soldierWeaponPrefab.transform, new Vector3(0f, 1.4f, 0.5f));
	}

	static void BuildCamera()
	{
		var camObj = new GameObject("GameCamera", typeof(GameCamera), typeof(FpsNameViewer));
		gameCamera = camObj.GetComponent<GameCamera>();
		// Adds three cameras as children at the camera root's origin. Only the world camera gets
		// the image effects.
		gameCamera.fpsCam = Child("FpsCamera", camObj.transform, Vector3.zero).gameObject.AddComponent<Camera>();
		GameObject world = Child("WorldCamera", camObj.transform, Vector3.zero).gameObject;
		gameCamera.worldCam = world.AddComponent<Camera>();
		gameCamera.beltCam = Child("BeltCamera", camObj.transform, Vector3.zero).gameObject.AddComponent<Camera>();

		// All the effect components sit on the world camera object. The color sprites and the
		// thermal and night-vision renderers are its children.
		var effects = world.AddComponent<ImageEffectManager>();
		effects.screenSpaceAmbientOcclusion_DefCamera = world.AddComponent<ScreenSpaceAmbientOcclusion>();
		effects.bloomOptimized = world.AddComponent<BloomOptimized>();
		effects.cameraNoize = world.AddComponent<NoiseAndGrain>();
		effects.screenBlood = world.AddComponent<ScreenBlood>();
		effects.motionBlur = new MotionBlur();
		effects.upColorSpriteRenderer = Child("UpColor", world.transform, Vector3.zero).gameObject.AddComponent<SpriteRenderer>();
		effects.midColorSpriteRenderer = Child("MidColor", world.transform, Vector3.zero).gameObject.AddComponent<SpriteRenderer>();
		effects.downColorSpriteRenderer = Child("DownColor", world.transform, Vector3.zero).gameObject.AddComponent<SpriteRenderer>();
		effects.temperatureEffectRenderer = Child("Thermal", world.transform, Vector3.zero).gameObject.AddComponent<MeshRenderer>();
		effects.nightVisionEffectRenderer = Child("NightVision", world.transform, Vector3.zero).gameObject.AddComponent<MeshRenderer>();
		effects.temperatureRimTexture = new Texture2D(4, 4) { name = "ThermalRim" };
		effects.nightVisionRimTexture = new Texture2D(4, 4) { name = "NightVisionRim" };
		new GameObject("CameraEffectSystem", typeof(CameraEffectSystem));
	}

	static void BuildSound()
	{
		var music = new GameObject("MusicManager", typeof(MusicManager)).GetComponent<MusicManager>();
		// Each sound manager gets an inactive AudioSource child from Template. Both fields use the
		// name musicTemp as it stands.
		music.musicTemp = Template("MusicTemp", music.transform);
		var sfx = new GameObject("SoundFxManager", typeof(SoundFxManager)).GetComponent<SoundFxManager>();
		sfx.musicTemp = Template("SfxTemp", sfx.transform);
		new GameObject("Audio_DialogueManager", typeof(AudioSource), typeof(Audio_DialogueManager));
	}

	static GameObject Template(string name, Transform parent)
	{
		GameObject t = Child(name, parent, Vector3.zero).gameObject;
		t.AddComponent<AudioSource>();
		// Leaves the template inactive, so its own AudioSource stays idle.
		t.SetActive(false);
		return t;
	}

	static GameObject BuildHud()
	{
		// A root canvas with no parent. Every HUD part below is built under it.
		GameObject root = Scenes.Ui("GAME_HUD", null, typeof(Canvas), typeof(GAME_HUD));
		Transform r = root.transform;
		GAME_HUD gh = root.GetComponent<GAME_HUD>();
		gh.tutorial = Scenes.Ui("Tutorial", r);
		gh.tiltTutorial = Scenes.Ui("TiltTutorial", r);
		gh.standCrouch = Scenes.Ui("StandCrouch", r);

		var fade = Scenes.Ui("Fade", r, typeof(HUD_FadeSystem)).GetComponent<HUD_FadeSystem>();
		fade.image = Img("Black", fade.transform);
		// The fade image starts as fully transparent black.
		fade.image.color = new Color(0f, 0f, 0f, 0f);

		var dialogue = Scenes.Ui("Dialogue", r, typeof(HUD_Dialogue)).GetComponent<HUD_Dialogue>();
		dialogue.panel = Scenes.Ui("Panel", dialogue.transform);
		dialogue.text = Label("Text", dialogue.panel.transform);
		dialogue.narratorText = Label("Narrator", dialogue.panel.transform);

		var scope = Scenes.Ui("Scope", r, typeof(Animator), typeof(HUD_Scope)).GetComponent<HUD_Scope>();
		scope.scope = Scenes.Ui("ScopeImage", scope.transform, typeof(Image));
		scope.animator = scope.GetComponent<Animator>();

		var cross = Scenes.Ui("CrossHair", r, typeof(HUD_CrossHair)).GetComponent<HUD_CrossHair>();
		// Places the four crosshair arms 10 units from the centre, one on each side.
		cross.parts = new Transform[] {
			Child("Up", cross.transform, new Vector3(0f, 10f, 0f), typeof(RectTransform), typeof(Image)),
			Child("Down", cross.transform, new Vector3(0f, -10f, 0f), typeof(RectTransform), typeof(Image)),
			Child("Left", cross.transform, new Vector3(-10f, 0f, 0f), typeof(RectTransform), typeof(Image)),
			Child("Right", cross.transform, new Vector3(10f, 0f, 0f), typeof(RectTransform), typeof(Image)) };

		var locator = Scenes.Ui("Locator", r, typeof(HUD_LOCATOR_SYSTEM)).GetComponent<HUD_LOCATOR_SYSTEM>();
		locator.container = (RectTransform)Scenes.Ui("Container", locator.transform).transform;
		// The sample marker gets its own Text child, like the other samples built here.
		locator.sampleMarker = Scenes.Ui("Marker", locator.transform, typeof(Image));
		Label("Text", locator.sampleMarker.transform);

		var names = Scenes.Ui("NameViewer", r, typeof(HUD_NameViewer)).GetComponent<HUD_NameViewer>();
		names.panel = Scenes.Ui("Panel", names.transform);
		names.nameText = Label("Name", names.panel.transform);

		var headShot = Scenes.Ui("HeadShot", r, typeof(HUD_HeadShot)).GetComponent<HUD_HeadShot>();
		headShot.panel = Scenes.Ui("Panel", headShot.transform, typeof(Image));
		headShot.comboText = Label("Combo", headShot.panel.transform);

		var bars = Scenes.Ui("HealthBars", r, typeof(HUD_HEATHBAR_SYSTEM)).GetComponent<HUD_HEATHBAR_SYSTEM>();
		bars.container = Scenes.Ui("Container", bars.transform).transform;
		bars.sampleBar = Img("Bar", bars.transform);
		// Filled type lets the bar's fillAmount crop it.
		bars.sampleBar.type = Image.Type.Filled;

		var blood = Scenes.Ui("DirectionBlood", r, typeof(HUD_DIRECTIONBLOOD)).GetComponent<HUD_DIRECTIONBLOOD>();
		blood.container = (RectTransform)Scenes.Ui("Container", blood.transform).transform;
		blood.sampleBlood = Img("Blood", blood.transform);

		var timer = Scenes.Ui("Timer", r, typeof(Animator), typeof(HUD_Timer)).GetComponent<HUD_Timer>();
		timer.text = Label("Text", timer.transform);

		var wave = Scenes.Ui("Wave", r, typeof(Animator), typeof(HUD_Wave)).GetComponent<HUD_Wave>();
		wave.text = Label("Text", wave.transform);
		// Each wave timer carries a TickClip. While the object's Animator has its work flag on,
		// TickClip sends it Tick once a second.
		wave.timer = WaveTimer(wave.transform);

		var swipe = Scenes.Ui("Swipe", r, typeof(Animator), typeof(HUD_Swipe)).GetComponent<HUD_Swipe>();
		swipe.timer = WaveTimer(swipe.transform);
		swipe.aArrow = (RectTransform)Scenes.Ui("ArrowA", swipe.transform, typeof(Image)).transform;
		swipe.bArrow = (RectTransform)Scenes.Ui("ArrowB", swipe.transform, typeof(Image)).transform;
		swipe.expireDialugeColor = Color.red;

		var items = Scenes.Ui("ItemCounter", r, typeof(HUD_ItemCounter)).GetComponent<HUD_ItemCounter>();
		items.container = (RectTransform)Scenes.Ui("Container", items.transform).transform;
		// The sample item sits inside the container, with Done and Faild image children.
		GameObject sample = Scenes.Ui("Item", items.container, typeof(Image), typeof(ItemCounter));
		items.sampleItem = sample.GetComponent<ItemCounter>();
		items.sampleItem.doneObject = Scenes.Ui("Done", sample.transform, typeof(Image));
		items.sampleItem.faildObject = Scenes.Ui("Faild", sample.transform, typeof(Image));

		var gun = Scenes.Ui("GunSelector", r, typeof(Image), typeof(Button), typeof(HudGunSelector)).GetComponent<HudGunSelector>();
		// Wires the click by code, the way a serialized onClick entry would be.
		gun.GetComponent<Button>().onClick.AddListener(gun.OnChange);
		gun.icon = Img("Icon", gun.transform);
		gun.gunName = Label("Name", gun.transform);
		gun.ammoInfoText = Label("Ammo", gun.transform);
		gun.slider = Scenes.Ui("Slider", gun.transform, typeof(Slider)).GetComponent<Slider>();

		var video = Scenes.Ui("VideoPlayer", r, typeof(Animator), typeof(VideoPlayer), typeof(HUD_VideoPlayer)).GetComponent<HUD_VideoPlayer>();
		video.videoPlayer = video.GetComponent<VideoPlayer>();
		video._animator = video.GetComponent<Animator>();

		powerItems = Scenes.Ui("PowerItems", r, typeof(scInGamePowerItems)).GetComponent<scInGamePowerItems>();
		foreach (string n in PowerItemNames)
		{
			// Makes one button per power-item name. Its itemName matches the Equipment Name and Id
			// that Loadout makes, and a click calls Use.
			var item = Scenes.Ui(n, powerItems.transform, typeof(Button), typeof(scInGamePowerItem)).GetComponent<scInGamePowerItem>();
			item.itemName = n;
			item.TotalItem = Label("Total", item.transform);
			item.Filler = Img("Filler", item.transform);
			item.Filler.type = Image.Type.Filled;
			item.GetComponent<Button>().onClick.AddListener(item.Use);
		}

		var shield = Scenes.Ui("ShieldPowerup", r, typeof(ShieldPowerup)).GetComponent<ShieldPowerup>();
		shield.shield = Scenes.Ui("Shield", shield.transform, typeof(Image));
		shield.impactFlash = Img("Flash", shield.transform);
		// r.Find returns the object Ui just made, because no other direct child of the HUD root
		// has that name.
		Scenes.Ui("SlowMotionPowerup", r, typeof(SlowMotionPowerup)).GetComponent<SlowMotionPowerup>().overlay = Scenes.Ui("Overlay", r.Find("SlowMotionPowerup"), typeof(Image));
		Scenes.Ui("NoReloadedPowerup", r, typeof(NoReloadedPowerup)).GetComponent<NoReloadedPowerup>().icon = Scenes.Ui("Icon", r.Find("NoReloadedPowerup"), typeof(Image));
		Scenes.Ui("AirForce", r, typeof(AirForce)).GetComponent<AirForce>().strikeAudio = AudioClip.Create("AirStrike", 2f);
		var artillery = Scenes.Ui("Artillery", r, typeof(Artillery)).GetComponent<Artillery>();
		artillery.explosionAudio = AudioClip.Create("Explosion", 1.5f);
		artillery.explosionPerfab = Host.NewPrefab("Explosion", typeof(ParticleSystem));

		cheatManager = Scenes.Ui("CheatPanel", r, typeof(Image), typeof(EventTrigger), typeof(CheatManager)).GetComponent<CheatManager>();
		EventTrigger cheats = cheatManager.GetComponent<EventTrigger>();
		// The cheat panel receives pointer down, drag and up, in the order they are listed.
		On(cheats, EventTriggerType.PointerDown, cheatManager.Event_Down);
		On(cheats, EventTriggerType.Drag, cheatManager.Event_Drag);
		On(cheats, EventTriggerType.PointerUp, cheatManager.Event_Up);

		// The touch controls: the look area first, under the buttons.
		EventTrigger look = Scenes.Ui("LookPad", r, typeof(Image), typeof(EventTrigger)).GetComponent<EventTrigger>();
		// A drag sets the look delta, and lifting the finger resets it to zero so no drag delta
		// stays set.
		On(look, EventTriggerType.Drag, Look);
		On(look, EventTriggerType.PointerUp, e => InputSystem.SetDeltaAxis(Vector2.zero));
		EventTrigger fire = Scenes.Ui("btnFire", r, typeof(Image), typeof(EventTrigger)).GetComponent<EventTrigger>();
		// Fire is held: pointer down starts it and pointer up stops it. That is why an
		// EventTrigger is used instead of a click Button.
		On(fire, EventTriggerType.PointerDown, e => FPSPlayer.FireDown());
		On(fire, EventTriggerType.PointerUp, e => FPSPlayer.FireUp());
		Scenes.Btn("btnAim", r, FPSPlayer.ToggleAim);
		Scenes.Btn("btnReload", r, FPSPlayer.Reload);
		Scenes.Btn("btnCrouch", r, FPSPlayer.ToggleCrouch);
		// The cover change runs as a coroutine on FPSPlayer.instance, which BuildPlayer creates
		// later in Build, before any click can happen.
		Scenes.Btn("btnCover", r, () => FPSPlayer.instance.StartCoroutine(FPSPlayer.ChangeCover()));
		// One click runs both listeners in the order they were added: GameManager.Pause first,
		// then the pause menu is shown.
		Scenes.Btn("btnPause", r, GameManager.Pause).onClick.AddListener(() => scInGameMenu.Instance.ShowPauseMenu());
		return root;
	}

	/// <summary>A look pad drag turns the view as the mouse does: y negated, so a drag up looks up.</summary>
	static void Look(BaseEventData e)
	{
		// Only pointer events are routed here, so the cast holds. A drag delta of (5, 3) becomes
		// (5, -3).
		Vector2 delta = ((PointerEventData)e).delta;
		InputSystem.SetDeltaAxis(new Vector2(delta.x, -delta.y));
	}

	/// <summary>An EventTrigger entry calling the handler, as the trigger's list in the scene holds it.</summary>
	static void On(EventTrigger trigger, EventTriggerType id, UnityEngine.Events.UnityAction<BaseEventData> call)
	{
		var entry = new EventTrigger.Entry { eventID = id };
		entry.callback.AddListener(call);
		// Appends the entry. A trigger may hold several entries for the same event id.
		trigger.triggers.Add(entry);
	}

	static Hud_wave_timer WaveTimer(Transform parent)
	{
		// The wave timer object carries its own Animator, which TickClip reads for the work flag.
		var t = Scenes.Ui("WaveTimer", parent, typeof(Animator), typeof(Hud_wave_timer), typeof(TickClip)).GetComponent<Hud_wave_timer>();
		t.text = Label("Text", t.transform);
		t.soundFx = AudioClip.Create("Tick", 0.2f);
		return t;
	}

	static void BuildInGameMenu()
	{
		// The same menu as the prefab scInGameMenu.Instance makes from Resources.Load("Results") when a scene has none.
		Host.RegisterPrefab("Results", InGameMenu(Host.NewPrefab("Results", typeof(RectTransform), typeof(AudioSource), typeof(scInGameMenu))).gameObject);
		inGameMenu = InGameMenu(Scenes.Ui("InGameMenu", null, typeof(AudioSource), typeof(scInGameMenu)));
		// The continue and pause references come from the scene copy, not the registered prefab.
		continueMenu = inGameMenu.ContinueMenu.GetComponent<scContinue>();
		pauseMenu = inGameMenu.PauseMenu.GetComponent<scPauseMenu>();
	}

	static scInGameMenu InGameMenu(GameObject root)
	{
		var inGameMenu = root.GetComponent<scInGameMenu>();
		inGameMenu.musicMenu = root.GetComponent<AudioSource>();
		inGameMenu.FinalResult = Scenes.Ui("FinalResult", root.transform, typeof(Image), typeof(MenuLevel));
		Label("Title", inGameMenu.FinalResult.transform);
		MenuLevel results = inGameMenu.FinalResult.GetComponent<MenuLevel>();
		// The results button loads the MainMenus scene through the MenuLevel on the same panel.
		Scenes.Btn("btnMenu", inGameMenu.FinalResult.transform, () => results.GotoMenu("MainMenus"));
		// Each submenu is built active, so its children are set up, then hidden.
		inGameMenu.FinalResult.SetActive(false);

		inGameMenu.ContinueMenu = Scenes.Ui("ContinueMenu", root.transform, typeof(Image), typeof(scContinue));
		var continueMenu = inGameMenu.ContinueMenu.GetComponent<scContinue>();
		continueMenu.txtRequiredGem = Label("RequiredGem", continueMenu.transform);
		continueMenu.btnContinue = Scenes.Btn("Continue", continueMenu.transform, continueMenu.Continue);
		Scenes.Btn("GiveUp", continueMenu.transform, continueMenu.GiveUp);
		inGameMenu.ContinueMenu.SetActive(false);

		inGameMenu.PauseMenu = Scenes.Ui("PauseMenu", root.transform, typeof(Image), typeof(AudioSource), typeof(scPauseMenu));
		var pauseMenu = inGameMenu.PauseMenu.GetComponent<scPauseMenu>();
		pauseMenu.musicMenu = pauseMenu.GetComponent<AudioSource>();
		pauseMenu.audioGameHud = new AudioMixer { name = "GameHud" };
		// Reads shareResources, so BuildShareResources must run before either call of this helper.
		pauseMenu.audioGameMain = shareResources.mainMixer;
		pauseMenu.CameraSensitivityImage = Scenes.Ui("CameraSensitivity", pauseMenu.transform, typeof(Slider)).GetComponent<Slider>();
		// The sensitivity slider runs from 0.5 to 5.
		pauseMenu.CameraSensitivityImage.minValue = 0.5f;
		pauseMenu.CameraSensitivityImage.maxValue = 5f;
		pauseMenu.Sound = Scenes.Ui("Sound", pauseMenu.transform, typeof(Toggle)).GetComponent<Toggle>();
		pauseMenu.Music = Scenes.Ui("Music", pauseMenu.transform, typeof(Toggle)).GetComponent<Toggle>();
		// The listeners discard the passed value and call the parameterless handlers.
		pauseMenu.CameraSensitivityImage.onValueChanged.AddListener(v => pauseMenu.ChangeCameraSensitivity());
		pauseMenu.Sound.onValueChanged.AddListener(on => pauseMenu.ChangeSound());
		pauseMenu.Music.onValueChanged.AddListener(on => pauseMenu.ChangeMusic());
		// Resume runs first, then the second listener hides the pause menu object.
		Scenes.Btn("Resume", pauseMenu.transform, pauseMenu.Resume).onClick.AddListener(() => pauseMenu.gameObject.SetActive(false));
		Scenes.Btn("BackToMenu", pauseMenu.transform, pauseMenu.BackToMainMenu);
		inGameMenu.PauseMenu.SetActive(false);
		return inGameMenu;
	}

	static FPSPlayer BuildPlayer()
	{
		// The player is built at the origin. AimClip on the same object drives
		// FPSAnimSystem.anim_amingAlignment from this Animator's aim flag.
		var go = new GameObject("FPSPlayer", typeof(Animator), typeof(AudioSource), typeof(FPSPlayer), typeof(FPSAnimSystem), typeof(AimClip));
		FPSPlayer p = go.GetComponent<FPSPlayer>();
		FPSAnimSystem anim = go.GetComponent<FPSAnimSystem>();
		// The Fps tag is the one default soldiers list as their enemy.
		p.actorTag = "Fps";
		p.actorName = "Player";
		p.rootAnimator = go.GetComponent<Animator>();
		p.sfxAudioSource = go.GetComponent<AudioSource>();
		// Cover moves ease in and out from 0 to 1 over one unit of time.
		p.coverMovementCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

		// Bones: height -> yaw -> pitch, with the camera point and the hands under the pitch bone.
		anim.heightBone = Child("Height", go.transform, Vector3.zero);
		// The yaw bone sits 1.5 m up, and the camera is at the pitch bone's origin, so the eye
		// height is 1.5 m.
		anim.yAngleBone = Child("YAngle", anim.heightBone, new Vector3(0f, 1.5f, 0f));
		anim.angleBone = Child("Angle", anim.yAngleBone, Vector3.zero);
		Transform cam = Child("CamLink", anim.angleBone, Vector3.zero);
		cam.gameObject.AddComponent<Camera>();
		p.camLink = cam.gameObject.AddComponent<CamLink>();
		anim.animatorRoot = Child("Hands", anim.angleBone, new Vector3(0f, -0.2f, 0.2f));
		// The hands object gets its own Animator and a ReloadClip. ReloadClip reads this
		// Animator's Reload flag and reloadMultiplier.
		p.handAndGunAnimator = anim.animatorRoot.gameObject.AddComponent<Animator>();
		anim.animatorRoot.gameObject.AddComponent<ReloadClip>();
		anim.rightHand = Child("RightHand", anim.animatorRoot, new Vector3(0.15f, 0f, 0.2f));
		anim.leftHand = Child("LeftHand", anim.animatorRoot, new Vector3(-0.1f, 0f, 0.4f));

		// Hit zone around the head (a ray cast from the camera starts inside it and does not hit it).
		Transform hit = Child("DamageCollider", cam, Vector3.zero);
		hit.gameObject.layer = DamageColliderLayer;
		hit.gameObject.AddComponent<SphereCollider>().radius = 0.4f;
		// The player's DamageCollider uses layer 8, like the soldiers' colliders.
		p.damageCollider = hit.gameObject.AddComponent<DamageCollider>();

		p.parachute = Child("Parachute", go.transform, Vector3.zero).gameObject.AddComponent<FpsParachute>();
		p.parachute.gameObject.AddComponent<Animator>();
		// The parachute targets the player root with an offset 2 m up.
		p.parachute.target = go.transform;
		p.parachute.offsetPos = new Vector3(0f, 2f, 0f);

		GameObject bullet = Host.NewPrefab("BulletTime", typeof(BulletTimeEffect));
		Transform bulletCam = Child("CamLink", bullet.transform, Vector3.zero);
		bulletCam.gameObject.AddComponent<Camera>();
		// The bullet-time prefab has its own camera and CamLink, separate from the player's.
		bullet.GetComponent<BulletTimeEffect>().camLink = bulletCam.gameObject.AddComponent<CamLink>();
		p._bulletTimeEffect = bullet;

		// The guns the rig holds, by the ids the loadout's Object_weapon.Id names (5 is the mounted gun, 10 the grenade).
		p.weapons.Add(Gun(anim.animatorRoot, 0, "Pistol", Weapon.WeaponType.Small, 12, new Vector2(0f, 0f)));
		// Ids 0 to 4 are the hand guns, and the loadout only hands out 0, 1 and 3. Rate is passed
		// as a Vector2, left at zero for single-shot guns.
		p.weapons.Add(Gun(anim.animatorRoot, 1, "Rifle", Weapon.WeaponType.Medium, 30, new Vector2(500f, 600f)));
		p.weapons.Add(Gun(anim.animatorRoot, 2, "Shotgun", Weapon.WeaponType.Medium, 6, new Vector2(0f, 0f)));
		p.weapons.Add(Gun(anim.animatorRoot, 3, "Sniper", Weapon.WeaponType.Snipe, 5, new Vector2(0f, 0f)));
		p.weapons.Add(Gun(anim.animatorRoot, 4, "MachineGun", Weapon.WeaponType.Medium, 100, new Vector2(600f, 700f)));
		FPSPlayer.WeaponClass mounted = Gun(anim.animatorRoot, 5, "MountedGun", Weapon.WeaponType.Medium, 200, new Vector2(600f, 700f));
		// Sets currentAmmo to -1 for the mounted gun only; Gun leaves currentAmmo unset.
		mounted.currentAmmo = -1;
		p.weapons.Add(mounted);
		FPSPlayer.WeaponClass grenade = Gun(anim.animatorRoot, 10, "Grenade", Weapon.WeaponType.Small, 1, Vector2.zero);
		// The grenade spawns 0.1 m up and 0.5 m ahead of the hands, from a prefab with a
		// Rigidbody.
		grenade.sampleSpawnPoint = Child("GrenadeSpawn", anim.animatorRoot, new Vector3(0f, 0.1f, 0.5f));
		grenade.samplePerfab = Host.NewPrefab("Grenade", typeof(Rigidbody), typeof(Grenade));
		p.weapons.Add(grenade);
		return p;
	}

	static FPSPlayer.WeaponClass Gun(Transform hands, int id, string name, Weapon.WeaponType type, int magazine, Vector2 rate)
	{
		GameObject root = Child(name, hands, Vector3.zero).gameObject;
		// maxAmmo is ten magazines: the rifle gets 30 × 10 = 300 and the pistol 120. Each gun gets
		// new fire and no-ammo clips.
		var w = new FPSPlayer.WeaponClass {
			name = name, type = type, weaponId = id, animWeaponId = id, maxMagazin = magazine, maxAmmo = magazine * 10, rate = rate,
			root = root, aimTransform = Child("Aim", root.transform, new Vector3(0f, 0.2f, 0.3f)), icon = Scenes.Art(name),
			fireAudioClip = AudioClip.Create(name + "Fire", 0.3f), noAmmoClip = AudioClip.Create("NoAmmo", 0.2f),
			walkAnimSettings = new FpsWeaponAnimGeneratorParams(), runAnimSettings = new FpsWeaponAnimGeneratorParams() };
		// Only Snipe guns get an aim field of view of 20 and a zoom maximum of 8; other types keep
		// the class defaults.
		if (type == Weapon.WeaponType.Snipe)
		{
			w.aimFov = 20f;
			w.aimFov_ZoomMax = 8f;
		}
		// The gun root's MeshRenderer is the single entry in its renderers list.
		w.renderers.Add(root.AddComponent<MeshRenderer>());
		return w;
	}

	static void BuildNodeSystem()
	{
		var ns = new GameObject("NodeSystem", typeof(NodeSystem));
		nodeSystem = ns.GetComponent<NodeSystem>();
		// Level and mission 1 match the ids given to Level1 and Mission1 below.
		nodeSystem.level = 1;
		nodeSystem.mission = 1;
		// The hierarchy runs NodeSystem, then Levels, then Level1, then Mission1, and every node
		// is a child of the mission.
		Transform levels = Child("Levels", ns.transform, Vector3.zero, typeof(Levels));
		level = Child("Level1", levels, Vector3.zero, typeof(Level)).GetComponent<Level>();
		level.id = 1;
		mission = Child("Mission1", level.transform, Vector3.zero, typeof(Mission)).GetComponent<Mission>();
		mission.id = 1;
		startNode = Child("OnStartMission", mission.transform, Vector3.zero, typeof(MissionNode)).GetComponent<MissionNode>();
		startNode.type = MissionNode.MissionNodeType.Start;
		gateNode = Child("AllDead", mission.transform, Vector3.right * 2f, typeof(CheckFlagNode)).GetComponent<CheckFlagNode>();
		gateNode.type = CheckFlagNode.Type.CheakActiveAllInputStates;
		MissionNode levelDoneNode = Child("LevelDone", mission.transform, Vector3.right * 3f, typeof(MissionNode)).GetComponent<MissionNode>();
		levelDoneNode.type = MissionNode.MissionNodeType.LevelDone;
		// The gate's only next line is LevelDone.
		gateNode.nextLines.Add(new NextLineNode { node = levelDoneNode });
		// The player's place: an FpsClip of no path where he stands, with a cover point 2 m to his left, set at the mission's start.
		FpsClip place = Child("PlayerPlace", mission.transform, Vector3.zero, typeof(FpsClip)).GetComponent<FpsClip>();
		// A length of 0 gives a clip with no path. Its cover point is a child offset 2 m along
		// local left.
		place.length = 0f;
		place.coverPoint = Child("Cover", place.transform, Vector3.left * 2f);
		FpsClipNode placeNode = Child("SetPlayerPlace", mission.transform, Vector3.right, typeof(FpsClipNode)).GetComponent<FpsClipNode>();
		placeNode.clip = place;
		// Start's first line goes to the place node. The soldier loop adds more lines to Start
		// after it.
		startNode.nextLines.Add(new NextLineNode { node = placeNode });
		foreach (Human s in soldiers)
		{
			// Both default soldiers are named Soldier, so their node objects share the names
			// SoldierDeath and SoldierDead.
			var death = Child(s.name + "Death", mission.transform, Vector3.right, typeof(DynamicEventNode), typeof(VariableNode)).GetComponent<DynamicEventNode>();
			death.varObject = death.GetComponent<VariableNode>();
			// The VariableNode on the same object holds the soldier's GameObject as an Inspector
			// value. The OnDeath event node reads it through varObject.
			death.varObject.varType = VariableNode.VariableType.Inspector;
			death.varObject._object = s.gameObject;
			death.type = DynamicEventNode.Type.OnDeath;
			CheckFlagNode dead = Child(s.name + "Dead", mission.transform, Vector3.right, typeof(CheckFlagNode)).GetComponent<CheckFlagNode>();
			// Start links to each death node, and each death leads through its own Dead flag node
			// to the shared gate. Two soldiers give the gate two inputs.
			startNode.nextLines.Add(new NextLineNode { node = death });
			death.nextLines.Add(new NextLineNode { node = dead });
			dead.nextLines.Add(new NextLineNode { node = gateNode });
		}
		// Adds a Functions child directly under the NodeSystem, beside Levels.
		Child("Functions", ns.transform, Vector3.zero, typeof(Functions));
	}

	static Transform Child(string name, Transform parent, Vector3 localPosition, params Type[] types)
	{
		var go = new GameObject(name, types);
		// With no parent the object stays at the scene root, and localPosition is then its world
		// position.
		if (parent != null)
			go.transform.SetParent(parent, false);
		go.transform.localPosition = localPosition;
		return go.transform;
	}

	static Text Label(string name, Transform parent)
	{
		Text t = Scenes.Ui(name, parent, typeof(Text)).GetComponent<Text>();
		// Uses the font Build created; before Build runs it is null.
		t.font = font;
		return t;
	}

	static Image Img(string name, Transform parent)
	{
		Image i = Scenes.Ui(name, parent, typeof(Image)).GetComponent<Image>();
		// The sprite comes from Scenes.Art under the same name as the image object.
		i.sprite = Scenes.Art(name);
		return i;
	}
}
