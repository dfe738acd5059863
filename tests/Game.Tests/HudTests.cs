/*
 * Drives the Jungle level the way the menu starts it and checks that each HUD element reflects
 * game events. JungleLevel starts the level at 1920×1080, so the screen centre is (960, 540); the
 * swipe and locator traces below rely on that point. It builds mission nodes under the scene's
 * mission object and presses the fire button through its EventTrigger. Each test starts the level,
 * adds nodes or soldiers, and then calls them. It advances time with Host.Run or Host.Step and
 * reads the HUD components found under JungleScene.hud. Every test ends by requiring Host.Errors
 * to be empty.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

/// <summary>The Jungle level started as the menu starts it, and nodes added to its mission.</summary>
static class JungleLevel
{
	/// <summary>
	/// Sets the game state before the scene loads: StartGame, then the difficulty, then the
	/// loadout. The half second of running lets the scene's start-up work finish.
	/// </summary>
	public static void Start(GameClass.Difficulty difficulty = GameClass.Difficulty.Easy)
	{
		Screen.SetResolution(1920, 1080, true);
		GameClass.StartGame();
		GameClass.current.difficulty = difficulty;
		JungleScene.Loadout();
		Host.LoadFirstScene("Jungle");
		Host.Run(0.5f);
	}

	/// <summary>
	/// Runs inside Host.Build so the node is created and configured as one build step. It is
	/// parented to the mission, and the node is returned so a test can call it or link it as
	/// another node's next line.
	/// </summary>
	public static T Node<T>(Action<T> setup) where T : NodeBase
	{
		T node = null;
		Host.Build(() => {
			node = new GameObject(typeof(T).Name).AddComponent<T>();
			node.transform.SetParent(JungleScene.mission.transform);
			setup(node);
		});
		return node;
	}

	public static ItemCounterNode Item(ItemCounterNode.Type type, string key)
	{
		// The sprite is named after the key, so a test can identify the counter's icon by sprite
		// name.
		return Node<ItemCounterNode>(n => { n.type = type; n.key = key; n.sprite = new Sprite { name = key }; });
	}

	/// <summary>
	/// Passing true includes inactive children, so HUD elements that are currently hidden are still
	/// found.
	/// </summary>
	public static T Hud<T>() where T : Component { return JungleScene.hud.GetComponentInChildren<T>(true); }

	/// <summary>The fire button pressed (down) or let go.</summary>
	public static void Fire(bool down)
	{
		EventTrigger fire = MenuTest.Find<EventTrigger>("btnFire");
		if (down) fire.OnPointerDown(new PointerEventData(null));
		else fire.OnPointerUp(new PointerEventData(null));
	}

	/// <summary>One tap of the fire button.</summary>
	public static void Shoot()
	{
		// The 0.1 s hold between press and release fires one shot. The 0.3 s afterwards lets the
		// hit, the kill and the HUD responses play out before the caller asserts.
		Fire(true);
		Host.Run(0.1f);
		Fire(false);
		Host.Run(0.3f);
	}
}

/// <summary>The HUD parts show what the game tells them.</summary>
public class HudTests : GameTest
{
	[Fact]
	public void FiringFeedsGunSelectorCrosshairNameViewerHealthBarHeadShotAndXp()
	{
		JungleLevel.Start();
		// Head at the camera's height (1.2), so the centre of the screen is a head shot; it fights nobody.
		Human soldier = JungleScene.MakeSoldier(new Vector3(0f, -0.45f, 5f), Vector3.zero, "Khareji", "Soldier", "Nobody");
		Host.Run(0.5f);
		HudGunSelector gun = HudGunSelector.P;
		HUD_CrossHair cross = JungleLevel.Hud<HUD_CrossHair>();
		HUD_NameViewer names = JungleLevel.Hud<HUD_NameViewer>();
		HUD_HeadShot headShot = JungleLevel.Hud<HUD_HeadShot>();
		Transform bars = JungleLevel.Hud<HUD_HEATHBAR_SYSTEM>().container;
		// The pistol starts with unlimited reserve and a 12-round magazine.
		Assert.Equal(("Pistol", "∞ / 12"), (gun.gunName.text, gun.ammoInfoText.text));
		Assert.Equal((true, 20.0), (cross.parts[0].gameObject.activeSelf, Math.Round(cross.parts[0].localPosition.y, 1)));
		Assert.Equal((true, "Soldier"), (names.panel.activeSelf, names.nameText.text));

		// A friend's bullet in the body: the bar follows the health.
		GameManager.P.Fire(new Ray(new Vector3(0f, 0.75f, 0f), Vector3.forward), JungleScene.player, 1f, "", 0.4f);
		Host.Step(0.02f);
		// The ray at height 0.75 hits the body, not the head. Exactly one health bar exists, and
		// its fill is 0.6.
		Assert.Equal(0.6f, Assert.Single(bars.GetComponentsInChildren<Image>()).fillAmount, 3);

		JungleLevel.Shoot();
		// One shot uses one round (12 → 11) and kills the soldier with a head shot. The head-shot
		// panel appears with an empty combo text because this is the first kill.
		Assert.Equal((true, "∞ / 11", true, ""), (soldier.isDeath, gun.ammoInfoText.text, headShot.panel.activeSelf, headShot.comboText.text));
		HUD_Xp xp = UnityEngine.Object.FindObjectOfType<HUD_Xp>();
		// The XP popup is placed 0.3 above the head of the soldier that was hit. The first kill
		// gives +3 xp.
		Assert.Equal(("+3 xp", soldier.GetHeadPoint() + Vector3.up * 0.3f), (xp.tMesh.text, xp.transform.position));
		Assert.False(names.panel.activeSelf);
		// A dead soldier loses both its name panel and its health bar.
		Assert.Empty(bars.GetComponentsInChildren<Image>());

		// A second head-shot kill within 5 s shows the combo.
		UnityEngine.Object.Destroy(soldier.gameObject);
		JungleScene.MakeSoldier(new Vector3(0f, -0.45f, 5f), Vector3.zero, "Khareji", "Soldier", "Nobody");
		Host.Run(0.3f);
		JungleLevel.Shoot();
		Assert.Equal("x2", headShot.comboText.text);
		// Two head-shot kills at 3 xp each give 6 xp and a head-shot count of 2.
		Assert.Equal((6, 2), (GameClass.current.xp, GameClass.current.headShot));
		Host.Run(1.6f);
		Assert.False(headShot.panel.activeSelf);

		// Changing weapon hides the crosshair until the rifle is up, then shows its ammo.
		MenuTest.Tap("GunSelector");
		Host.Run(0.1f);
		// Mid-switch, 0.1 s after the tap, the crosshair is hidden.
		Assert.False(cross.parts[0].gameObject.activeSelf);
		Host.Run(0.5f);
		// By 0.6 s the rifle is up, showing 90 reserve and a 30-round magazine, and the crosshair
		// is back.
		Assert.Equal(("Rifle", "90 / 30", true), (gun.gunName.text, gun.ammoInfoText.text, cross.parts[0].gameObject.activeSelf));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void NodesShowTheTimerThenTheWaveThenTheItemCounter()
	{
		JungleLevel.Start();
		HUD_Timer hudTimer = JungleLevel.Hud<HUD_Timer>();
		HUD_Wave hudWave = JungleLevel.Hud<HUD_Wave>();
		RectTransform items = JungleLevel.Hud<HUD_ItemCounter>().container;
		ItemCounterNode add = JungleLevel.Item(ItemCounterNode.Type.Add, "gem");
		// Chains the nodes: the timer leads to the wave and the wave leads to the gem counter. One
		// call therefore drives the whole sequence.
		WaveNode wave = JungleLevel.Node<WaveNode>(n => { n.timeOut = 3; n.nextLines.Add(new NextLineNode { node = add }); });
		TimerNode timer = JungleLevel.Node<TimerNode>(n => { n.time = 65.5f; n.hudMode = TimeHudMode.DescAlarm; n.nextLines.Add(new NextLineNode { node = wave }); });

		timer.Call();
		Host.Step(0.02f);
		// Seconds and hundredths only: 65.5 s shows 05' : 50".
		Assert.Equal((true, "05' : 50\""), (hudTimer.gameObject.activeSelf, hudTimer.text.text));
		Assert.False(hudTimer.GetComponent<Animator>().GetBool("alarm"));
		// After 61 s about 4.5 s remain on the timer and the alarm is on. Another 4.6 s runs past
		// the end, and the timer hides itself.
		Host.Run(61f);
		Assert.True(hudTimer.GetComponent<Animator>().GetBool("alarm"));
		Host.Run(4.6f);
		Assert.False(hudTimer.gameObject.activeSelf);

		Assert.Equal(("Wave 1", "3", true), (hudWave.text.text, hudWave.timer.text.text, hudWave.GetComponent<Animator>().GetBool("show")));
		// Each tick counts the wave's 3-second timeout down by one. Three ticks reach "0", and the
		// wave is counted as current wave 1.
		for (int i = 0; i < 3; i++) hudWave.timer.Tick();
		Assert.Equal(("0", 1), (hudWave.timer.text.text, GameManager.P.currentWave));
		Host.Run(0.04f);
		Assert.False(hudWave.GetComponent<Animator>().GetBool("show"));

		// The gem counter created by the chain is the only one. Its object is named "#", and its
		// icon is the sprite from the gem node.
		ItemCounter gem = Assert.Single(items.GetComponentsInChildren<ItemCounter>());
		Assert.Equal(("#", "gem"), (gem.name, gem.GetComponent<Image>().sprite.name));
		Assert.False(gem.doneObject.activeSelf || gem.faildObject.activeSelf);
		JungleLevel.Item(ItemCounterNode.Type.Add, "gem").Call();
		JungleLevel.Item(ItemCounterNode.Type.Faild, "key").Call();
		// A second Add for the same key creates no new counter. A Faild for a key that has no
		// counter shows nothing.
		Assert.Single(items.GetComponentsInChildren<ItemCounter>());
		Assert.False(gem.faildObject.activeSelf);
		JungleLevel.Item(ItemCounterNode.Type.Done, "gem").Call();
		Assert.True(gem.doneObject.activeSelf);
		// RemoveAll with a null key clears every counter, one step later.
		JungleLevel.Item(ItemCounterNode.Type.RemoveAll, null).Call();
		Host.Step(0.02f);
		Assert.Empty(items.GetComponentsInChildren<ItemCounter>());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void SwipePromptAnswersASwipeInTimeAndEndsTheGameWhenLeftUnanswered()
	{
		JungleLevel.Start();
		HUD_Swipe hud = JungleLevel.Hud<HUD_Swipe>();
		// The next lines are taken on a rightward swipe and the second lines on a leftward one.
		// Each branch adds a differently keyed counter, so the counter that appears shows which
		// branch ran.
		SwipeNode swipe = JungleLevel.Node<SwipeNode>(n => {
			n.dir = HUD_Swipe.SwipeDirection.RightOrLeft;
			n.hasExpire = false;
			n.nextLines.Add(new NextLineNode { node = JungleLevel.Item(ItemCounterNode.Type.Add, "right") });
			n.secondLines.Add(new NextLineNode { node = JungleLevel.Item(ItemCounterNode.Type.Add, "left") });
		});
		swipe.Call();
		Assert.True(hud.aArrow.gameObject.activeSelf && hud.bArrow.gameObject.activeSelf);
		// For RightOrLeft, the two arrows are rotated to 270° and 90°.
		Assert.Equal((270.0, 90.0), (Math.Round(hud.aArrow.localEulerAngles.z, 1), Math.Round(hud.bArrow.localEulerAngles.z, 1)));
		// While the prompt waits with no expiry, no timer is shown and normal input is blocked.
		Assert.False(hud.timer.gameObject.activeSelf || InputSystem.CanWork());

		Input.mousePosition = new Vector3(960f, 540f, 0f);
		Input.SetKey(KeyCode.Mouse0, true);
		Host.Run(0.2f);
		// The drag goes from the screen centre 360 px to the left with a slight vertical drift.
		// That counts as a left swipe.
		Input.mousePosition = new Vector3(600f, 560f, 0f);
		Input.SetKey(KeyCode.Mouse0, false);
		Host.Step(0.02f);
		Assert.Equal("left", Assert.Single(JungleLevel.Hud<HUD_ItemCounter>().container.GetComponentsInChildren<ItemCounter>()).key);
		// Answering the prompt gives input back to the game.
		Assert.True(InputSystem.CanWork());

		// Left unanswered until its clock runs out: the order message, then the game ends.
		JungleLevel.Node<SwipeNode>(n => { n.dir = HUD_Swipe.SwipeDirection.Up; }).Call();
		Assert.True(hud.timer.gameObject.activeSelf);
		// Seven ticks run out the default timer of this second prompt.
		for (int i = 0; i < 7; i++) hud.timer.Tick();
		Host.Run(0.5f);
		Assert.True(HUD_Dialogue.P.panel.activeSelf && !HUD_Swipe.IsWorking());
		Host.Run(4f);
		// About 4 s after the order message, the game pauses and offers a continue.
		Assert.True(GameManager.P.pause && JungleScene.inGameMenu.ContinueMenu.activeSelf);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void LocatorMarksATargetOnScreenOrAtTheEdgeAndTheTalkingMarkerFollowsTheHead()
	{
		JungleLevel.Start();
		Human soldier = JungleScene.MakeSoldier(new Vector3(0f, -0.45f, 10f), Vector3.zero, "Khareji", "Soldier", "Nobody");
		RectTransform markers = JungleLevel.Hud<HUD_LOCATOR_SYSTEM>().container;
		LocatorNode set = JungleLevel.Node<LocatorNode>(n => { n.objVar = soldier.gameObject; n.text = "Target"; });
		set.Call();
		Host.Step(0.02f);
		Transform marker = Assert.Single(markers.GetComponentsInChildren<Image>()).transform;
		// A target 10 m straight ahead puts the marker at the screen's horizontal centre. Its
		// label gives the distance in whole metres.
		Assert.Equal((960f, 385.7f), (marker.position.x, (float)Math.Round(marker.position.y, 1)));
		Assert.Equal("Target 10m", marker.GetComponentInChildren<Text>().text);

		soldier.transform.position = new Vector3(0f, -0.45f, -10f);
		Host.Step(0.02f);
		// A target behind the camera is still marked, pinned to the screen edge at height 54,
		// while the node's _360 flag is on. Turning the flag off hides the marker.
		Assert.Equal((true, 54f), (marker.gameObject.activeSelf, (float)Math.Round(marker.position.y, 1)));
		set._360 = false;
		Host.Step(0.02f);
		Assert.False(marker.gameObject.activeSelf);
		// UnSet for the same object removes its marker entirely.
		JungleLevel.Node<LocatorNode>(n => { n.objVar = soldier.gameObject; n.type = LocatorNode.LocatorNodeType.UnSet; }).Call();
		Host.Step(0.02f);
		Assert.Equal(0, markers.childCount);

		// The talking state of the animator puts the marker over the head; a silent one hides it.
		soldier.EnterHumanAnimState(new HumanAnimState { showTalkingHud = true }, 1);
		// The trailing 1 passed to EnterHumanAnimState is also passed to ExitHumanAnimState below.
		Host.Step(0.02f);
		HUD_Talking talking = UnityEngine.Object.FindObjectOfType<HUD_Talking>();
		Assert.Equal((soldier.GetHeadPoint() + Vector3.up * 0.3f, true), (talking.transform.position, talking.GetComponent<Animator>().GetBool("show")));
		soldier.ExitHumanAnimState(new HumanAnimState(), 1);
		Assert.False(talking.GetComponent<Animator>().GetBool("show"));
		// When the soldier is destroyed, its talking marker is destroyed with it. Unity's
		// overloaded bool conversion then reads the marker as false.
		UnityEngine.Object.Destroy(soldier.gameObject);
		Host.Run(0.1f);
		Assert.False(talking);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DialogueTypesItsLineFadeCoversTheScreenAndAVideoHidesTheHud()
	{
		JungleLevel.Start();
		HUD_Dialogue dialogue = HUD_Dialogue.P;
		// In typing mode the line is revealed over time. With no narrator the narrator text stays
		// hidden.
		JungleLevel.Node<DialogueNode>(n => { n.persian = new DialogueNode_DataClass { text = "Move out now", size = 30 }; n.typingMode = true; }).Call();
		Host.Run(0.2f);
		Assert.True(dialogue.panel.activeSelf && !dialogue.narratorText.gameObject.activeSelf);
		// At 0.2 s only part of the 12-character line has been typed.
		Assert.InRange(dialogue.text.text.Length, 1, 11);
		Host.Run(0.5f);
		Assert.Equal("Move out now", dialogue.text.text);
		Host.Run(1.5f);
		Assert.False(dialogue.panel.activeSelf);

		Image black = HUD_FadeSystem.P.image;
		JungleLevel.Node<FadeScreenNode>(n => { n.state = FadeState.FadeIn; n.fastMode = true; }).Call();
		Host.Run(0.26f);
		// In fast mode the fade is about half done at 0.26 s. It is fully black, with the image
		// enabled, by 0.56 s.
		Assert.InRange(black.color.a, 0.45f, 0.55f);
		Host.Run(0.3f);
		Assert.True(black.enabled && black.color.a == 1f);
		JungleLevel.Node<FadeScreenNode>(n => { n.state = FadeState.FadeOut; }).Call();
		// The fade-out disables the black image once it finishes within 1.1 s.
		Host.Run(1.1f);
		Assert.False(black.enabled);

		Canvas canvas = JungleScene.hud.GetComponent<Canvas>();
		VideoPlayer video = JungleLevel.Hud<VideoPlayer>();
		HUD_VideoPlayer.Play(new VideoClip { name = "Briefing", length = 3.0 });
		// Playing a video disables the HUD canvas. Stopping it enables the canvas again.
		Assert.True(HUD_VideoPlayer.IsPlaying() && !canvas.enabled);
		// The HUD's pause button also pauses the video, and Resume continues it.
		MenuTest.Tap("btnPause");
		Assert.True(video.isPaused);
		MenuTest.Tap("Resume");
		Assert.True(HUD_VideoPlayer.IsPlaying());
		HUD_VideoPlayer.Stop();
		Assert.True(!HUD_VideoPlayer.IsPlaying() && canvas.enabled);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AHitFromTheRightMarksBloodOnThatSideAndTheScreenBloodFollowsHealth()
	{
		JungleLevel.Start();
		// The soldier stands 5 m to the player's right on the x axis.
		Human soldier = JungleScene.MakeSoldier(new Vector3(5f, 0f, 0f), Vector3.zero, "Khareji", "Soldier", "Nobody");
		Host.Step(0.02f);
		// The soldier's shot (the AI's firing call) hits the player from his right.
		GameManager.P.Fire(new Ray(new Vector3(5f, 1.2f, 0f), Vector3.left), soldier, 1f, "", 0.5f);
		Host.Step(0.02f);
		RectTransform container = JungleLevel.Hud<HUD_DIRECTIONBLOOD>().container;
		Image blood = Assert.Single(container.GetComponentsInChildren<Image>());
		// A hit from the right places the directional blood at 270°.
		Assert.Equal(270f, blood.transform.localEulerAngles.z, 1);
		float health = FPSPlayer.GetHealth();
		Assert.InRange(health, 0.5f, 0.9f);
		// The screen-blood effect value is the health that has been lost, 1 − health.
		Assert.Equal(1f - health, JungleScene.gameCamera.GetComponentInChildren<UnityStandardAssets.ImageEffects.ScreenBlood>().value, 3);
		Host.Run(1f);
		// The blood mark fades to an alpha of about 0.3 after 1 s. It is destroyed by 1.6 s, and
		// Unity's bool conversion then reads it as false.
		Assert.InRange(blood.color.a, 0.2f, 0.4f);
		Host.Run(0.6f);
		Assert.False(blood);
		Assert.Empty(Host.Errors);
	}
}
