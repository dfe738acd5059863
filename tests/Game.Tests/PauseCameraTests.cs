/*
 * Tests of the pause menu, the results menu, difficulty, the game camera and image effects, each
 * starting the Jungle level through JungleLevel.Start. The pause test writes the static
 * InputSystem.ControlSensitivity, so Dispose puts it back to 1 before the shared cleanup. Mixer
 * reads an exposed mixer value, or returns NaN when the mixer does not expose that name.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>Pause menu, results and difficulty; camera and image effects.</summary>
public class PauseCameraTests : GameTest, IDisposable
{
	void IDisposable.Dispose()
	{
		// Restored before the base cleanup so a later test starts at sensitivity 1.
		InputSystem.ControlSensitivity = 1f;
		Dispose();
	}

	/// <summary>
	/// NaN never equals a number, so a missing parameter fails any equality check against it.
	/// </summary>
	static float Mixer(AudioMixer mixer, string name) { return mixer.GetFloat(name, out float v) ? v : float.NaN; }

	[Fact]
	public void PauseMenuStopsTheGameSavesSoundMusicAndSensitivityAndBackToMenuShowsTheResults()
	{
		JungleLevel.Start();
		scPauseMenu menu = JungleScene.pauseMenu;
		Canvas hud = JungleScene.hud.GetComponent<Canvas>();
		MenuTest.Tap("btnPause");
		float time = Time.time;
		Host.Run(0.5f);
		// While paused, the 0.5 s run leaves Time.time unchanged and the HUD canvas hidden.
		Assert.Equal((true, 0f, time, false), (menu.gameObject.activeSelf, Time.timeScale, Time.time, hud.enabled));

		// A fresh player has both off: sound on, music left off.
		menu.Sound.isOn = true;
		// A Toggle raises its change event only when its value changes, and music starts off, so
		// it is turned on and then off to record "off".
		menu.Music.isOn = true;
		menu.Music.isOn = false;
		menu.CameraSensitivityImage.value = 2.5f;
		// FX stays at 0 dB on both mixers, while music drops to -80 dB.
		Assert.Equal((0f, 0f, -80f), (Mixer(menu.audioGameHud, "volumeFX"), Mixer(menu.audioGameMain, "volumeFX"), Mixer(menu.audioGameMain, "volumeMusic")));
		Assert.Equal((true, 2.5f), (menu.musicMenu.mute, InputSystem.ControlSensitivity));

		MenuTest.Tap("Resume");
		Host.Run(0.5f);
		Assert.True(!GameManager.P.pause && hud.enabled && !menu.gameObject.activeSelf);
		// Resuming restores time: Time.time moves forward by the 0.5 s run, checked to 3 decimals.
		Assert.Equal(time + 0.5f, Time.time, 3);

		// The next level's menus read the saved settings.
		JungleLevel.Start();
		MenuTest.Tap("btnPause");
		Assert.True(JungleScene.inGameMenu.musicMenu.mute);
		Assert.True(JungleScene.pauseMenu.Sound.isOn && !JungleScene.pauseMenu.Music.isOn);
		Assert.Equal(2.5f, JungleScene.pauseMenu.CameraSensitivityImage.value);

		GameClass.current.LevelIsDone = true;
		MenuTest.Tap("BackToMenu");
		// BackToMenu after a finished level hides the pause menu, shows the final result and
		// clears LevelIsDone.
		Assert.Equal((false, true, false), (JungleScene.pauseMenu.gameObject.activeSelf, JungleScene.inGameMenu.FinalResult.activeSelf, GameClass.current.LevelIsDone));
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ResultsMenuIsMadeFromResourcesWhenTheSceneHasNoneAndContinueComesFirst()
	{
		JungleLevel.Start();
		UnityEngine.Object.Destroy(JungleScene.inGameMenu.gameObject);
		// Destroy takes effect at the end of the frame, so a step is needed before the scene has
		// no results menu.
		Host.Step(0.02f);
		scContinue.UsedContinue = 0;
		GameClass.EndGame(false);
		scInGameMenu made = scInGameMenu.Instance;
		// With no menu in the scene, EndGame(false) builds one from Resources, shows the continue
		// menu first and pauses.
		Assert.Equal(("Results(Clone)", true, false, true), (made.name, made.ContinueMenu.activeSelf, made.FinalResult.activeSelf, GameManager.P.pause));

		GameClass.EndGame(true);
		// The second EndGame reuses the menu it built earlier rather than making another.
		Assert.Same(made, scInGameMenu.Instance);
		Assert.True(!made.ContinueMenu.activeSelf && made.FinalResult.activeSelf && GameClass.current.LevelIsDone);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void DifficultyStartsByLevelRisesOverTimeButNotInPauseAndShotsPullItBack()
	{
		JungleLevel.Start(GameClass.Difficulty.Medium);
		GameManager game = GameManager.P;
		Assert.Equal(0.2f, game.difficultyBase);
		// Medium rises 0.14 a second, up to base + 0.2, from the frame in which the mission's start set the
		// player's place (an FpsClipNode, which resets the rise).
		float risen = game.difficultyChange;
		Assert.InRange(risen, 0.05f, 0.07f);
		MenuTest.Tap("btnPause");
		Host.Run(1f);
		// The rise is frozen while paused: a second in the pause menu leaves it unchanged.
		Assert.Equal(risen, game.difficultyChange);
		MenuTest.Tap("Resume");
		Host.Run(0.5f);
		// Half a second at Medium's 0.14 per second adds 0.07.
		Assert.Equal(risen + 0.07f, game.difficultyChange, 3);
		Host.Run(5f);
		// After 5 s more the value is held at 0.4.
		Assert.Equal(0.4f, game.difficultyChange, 3);
		JungleLevel.Node<WaveNode>(n => { }).Call();
		Assert.Equal(0.63f, game.reslutDifficulty, 3);

		// A shot at nothing pulls the rise 20 percent back.
		JungleLevel.Fire(true);
		Host.Step(0.02f);
		JungleLevel.Fire(false);
		// 20 percent back from 0.4 gives 0.4 × 0.8 = 0.32.
		Assert.Equal(0.32f, game.difficultyChange, 3);

		JungleLevel.Start(GameClass.Difficulty.Expert);
		// A fresh start at Expert takes base 0.9, and after 3 s the resulting difficulty is held
		// at 1.
		Assert.Equal(0.9f, GameManager.P.difficultyBase);
		Host.Run(3f);
		Assert.Equal(1f, GameManager.P.reslutDifficulty);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void GameCameraFollowsTheCurrentLinkShakesSettleAndTheFreeCameraFlies()
	{
		JungleLevel.Start();
		GameCamera cam = JungleScene.gameCamera;
		Assert.Equal(JungleScene.player.camLink.transform.position, cam.transform.position);
		Assert.Equal((36f, 60f, 60f), (cam.fpsCam.fieldOfView, cam.worldCam.fieldOfView, cam.beltCam.fieldOfView));

		CamLink link = null;
		Host.Build(() => {
			var go = new GameObject("CutsceneCam", typeof(Camera));
			go.transform.position = new Vector3(3f, 2f, 1f);
			go.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
			go.GetComponent<Camera>().fieldOfView = 40f;
			link = go.AddComponent<CamLink>();
			link.linkWhenActive = true;
		});
		// A link with linkWhenActive takes over the view: its own camera is switched off and the
		// game camera moves to it.
		Assert.False(link.GetCamera().enabled);
		Assert.Equal(link.transform.position, cam.transform.position);
		// The world camera takes the link's 40 degrees; 24 = 40 × 36 / 60, the fps-to-world ratio
		// from before.
		Assert.Equal((24f, 40f), (cam.fpsCam.fieldOfView, cam.worldCam.fieldOfView));

		GameCamera.Shake(new Vector3(10f, 0f, 0f), 5f, 30f, 2f);
		float most = 0f;
		for (int i = 0; i < 10; i++) { Host.Step(0.02f); most = Mathf.Max(most, Quaternion.Angle(cam.transform.rotation, link.transform.rotation)); }
		// Over ten frames the shake turns the camera by between 1 and 20 degrees from the link.
		Assert.InRange(most, 1f, 20f);
		Host.Run(2f);
		Assert.InRange(Quaternion.Angle(cam.transform.rotation, link.transform.rotation), 0f, 0.1f);
		MenuTest.Tap("btnPause");
		link.transform.position += Vector3.up;
		Host.Step(0.02f);
		// In the pause, the camera stops following the link when the link moves.
		Assert.NotEqual(link.transform.position, cam.transform.position);
		MenuTest.Tap("Resume");

		// The free camera takes the view at its start, flies by scroll speed and turns with the mouse.
		FreeCamera free = null;
		Host.Build(() => {
			free = new GameObject("FreeCamera").AddComponent<FreeCamera>();
			var point = new GameObject("Point", typeof(Camera));
			point.transform.SetParent(free.transform, false);
			free.cPoint = point.AddComponent<CamLink>();
		});
		Host.Step(0.02f);
		Assert.Equal(Vector3.zero, cam.transform.position);
		Input.SetAxis("Vertical", 1f);
		Host.Run(0.5f);
		// The Vertical axis alone does not move the free camera; its speed comes from the scroll
		// wheel.
		Assert.Equal(Vector3.zero, free.transform.position);
		Input.SetAxis("Mouse ScrollWheel", 1f);
		Input.SetAxis("Mouse X", 1f);
		Host.Run(0.5f);
		// With scroll and Mouse X set, the camera flies forward along z and turns about y.
		Assert.True(free.transform.position.z > 0.1f && free.transform.eulerAngles.y > 1f);
		Assert.Equal(free.cPoint.transform.position, cam.transform.position);
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void ImageEffectsFollowVisionItemsAndAreaProfilesAndTheFitterFillsTheView()
	{
		JungleLevel.Start();
		ImageEffectManager fx = JungleScene.gameCamera.GetComponentInChildren<ImageEffectManager>();
		Assert.False(fx.cameraNoize.enabled || fx.nightVisionEffectRenderer.enabled || fx.temperatureEffectRenderer.enabled || fx.bloomOptimized.enabled || fx.upColorSpriteRenderer.enabled);

		MenuTest.Tap("NightVisionCamera");
		Host.Step(0.02f);
		// Night vision switches on noise and its renderer, leaves the temperature renderer off,
		// and sets the rim lerp global to 1.
		Assert.True(fx.cameraNoize.enabled && fx.nightVisionEffectRenderer.enabled && !fx.temperatureEffectRenderer.enabled);
		Assert.Equal(1f, Shader.GetGlobalFloat("_cameraEffectRimLerpValue"));
		Host.Run(5.3f);
		// After 5.3 s the night vision has switched itself off.
		Assert.False(fx.cameraNoize.enabled || fx.nightVisionEffectRenderer.enabled);
		MenuTest.Tap("TemperatureCamera");
		Host.Step(0.02f);
		Assert.True(fx.temperatureEffectRenderer.enabled && !fx.nightVisionEffectRenderer.enabled);

		AreaEffectNode area = JungleLevel.Node<AreaEffectNode>(n => {
			n.blendSpeed = 20f;
			n.data.bloom.enabled = true;
			n.data.bloom.intensity = 0.5f;
			n.data.screenColor.enabled = true;
			n.data.screenColor.upColor = Color.red;
		});
		Host.Run(1f);
		Assert.True(fx.bloomOptimized.enabled && fx.upColorSpriteRenderer.enabled);
		// With blendSpeed 20, one second is enough for the manager to reach the values asserted
		// here.
		Assert.Equal((1f, 1f), ((float)Math.Round(fx.bloomOptimized.intensity, 3), (float)Math.Round(fx.upColorSpriteRenderer.color.r, 3)));
		area.gameObject.SetActive(false);
		Host.Run(10f);
		// Switching the area node off blends the effects back until both renderers are disabled.
		Assert.False(fx.bloomOptimized.enabled || fx.upColorSpriteRenderer.enabled);

		ImageEffectFitter fitter = null;
		Host.Build(() => {
			fitter = new GameObject("Quad").AddComponent<ImageEffectFitter>();
			fitter.imgCamera = fitter.gameObject.AddComponent<Camera>();
		});
		Host.Step(0.02f);
		// The fitter scales the quad to 17.79 wide by 10.01 high, a ratio near 16:9.
		Assert.Equal((17.79f, 10.01f), ((float)Math.Round(fitter.transform.localScale.x, 2), (float)Math.Round(fitter.transform.localScale.y, 2)));
		Assert.Empty(Host.Errors);
	}
}
