/*
 * Holds match state in a static instance. A base difficulty comes from the chosen level, a drift
 * value rises each frame and is pulled down by player shots, and both are combined with a wave
 * curve. Player shots go through FpsFire, which keeps the kill, headshot, combo, bullet and XP
 * counts; other shooters go through Fire. The pause flag drives Time.timeScale and mixer pitch
 * every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameManager : MonoBehaviour
{
	public static GameManager P;

	public static GameObject mask;

	public LayerMask characterGroundMask;

	public LayerMask eyeLayerMask;

	public LayerMask fireLayerMask;

	public LayerMask nameViewerMask;

	public FPSPlayer fpsPlayer;

	public GameObject hudGameObject;

	public GameClass gclass;

	private float startTime;

	private int combo;

	private float lastComboTime;

	public bool pause
	{get; set;}

	public float difficultyBase
	{
		get; set;
	}

	public float difficultyChange
	{
		get; set;
	}

	/// <summary>
	/// This is the sum of the base, the drift and the wave curve at currentWave, clamped to 0..1.
	/// For example, base 0.5, drift 0.3 and curve 0.4 give 1.2, which is clamped to 1.
	/// </summary>
	public float reslutDifficulty
	{
		get
		{
			return Mathf.Clamp01(this.difficultyBase + this.difficultyChange + ShareResources.instacnce.waveToDifficulty.Evaluate(this.currentWave));
		}
	}

	public int currentWave
	{
		get; set;
	}

	private void Awake()
	{
		Random.InitState(DateTime.Now.Millisecond);

		WaveNode.lastWaveNumber = 0;
		GameManager.P = this;
		this.fpsPlayer.gameObject.SetActive(true);
		this.hudGameObject.SetActive(true);
		// Sets the base difficulty for each level; Update also caps difficultyChange at this base
		// plus 0.2.
		switch (GameClass.current.difficulty)
		{
		case GameClass.Difficulty.Easy:
			this.difficultyBase = 0f;
			break;
		case GameClass.Difficulty.Medium:
			this.difficultyBase = 0.2f;
			break;
		case GameClass.Difficulty.Hard:
			this.difficultyBase = 0.5f;
			break;
		case GameClass.Difficulty.Expert:
			this.difficultyBase = 0.9f;
			break;
		}
	}

    private void Start()
    {
        this.gclass = GameClass.current;

        if (NodeSystem.instance)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
		this.startTime = Time.time;
    }

    public float timeScale = 1f;

	public int targetFrameRate = 40;

	public bool autoSavemeShieldDeactive = true;

	private void Update()
	{
		switch (QualitySettings.GetQualityLevel())
		{
		case 0:
			Time.fixedDeltaTime = 0.03f;
			break;
		case 1:
			Time.fixedDeltaTime = 0.032f;
			break;
		case 2:
			Time.fixedDeltaTime = 0.04f;
			break;
		}
		// The drift grows at a rate between 0.05 and 0.5 per second, set by the base. For example,
		// Hard (0.5) grows at 0.275 per second up to a cap of 0.7.
		this.difficultyChange += Mathf.Lerp(0.05f, 0.5f, this.difficultyBase) * Time.deltaTime;
		this.difficultyChange = Mathf.Clamp(this.difficultyChange, 0f, this.difficultyBase + 0.2f);
		// Reapplied every frame so changes to the timeScale field or to pause take effect. Effects
		// pitch follows the time scale, and music pitch drops to zero while paused.
		Time.timeScale = this.timeScale * ((!this.pause) ? 1 : 0);
		ShareResources.instacnce.mainMixer.SetFloat("pitchFx", Time.timeScale);
		ShareResources.instacnce.mainMixer.SetFloat("pitchMusic", (!this.pause) ? 1 : 0);
	}

	public static float GetElaplsedTime()
	{
		return Time.time - GameManager.P.startTime;
	}

	public static void Pause()
	{
		GameManager.P.pause = true;
		// Set here as well as in Update so the game stops at once instead of on the next frame.
		Time.timeScale = GameManager.P.timeScale * ((!GameManager.P.pause) ? 1 : 0);
		GAME_HUD.instance.GetComponent<Canvas>().enabled = false;
		HUD_VideoPlayer.OnGamePasue(true);
	}

	public static void UnPause()
	{
		GameManager.P.pause = false;
		Time.timeScale = GameManager.P.timeScale * ((!GameManager.P.pause) ? 1 : 0);
		GAME_HUD.instance.GetComponent<Canvas>().enabled = true;
		HUD_VideoPlayer.OnGamePasue(false);
	}

	/// <summary>
	/// Resolves one player shot up to 400 units against fireLayerMask. A friendly target returns
	/// isFired false and uses no bullet; any other outcome, including a miss, counts as fired. A
	/// head hit with headShot set deals 1.5 times the damage, so 40 becomes 60.
	/// </summary>
	public static GameManager.FpsFireResult FpsFire(Actor fromActor, Ray ray, float damage, bool headShot, string fromTag, string firendlyTag)
	{
		GameManager.FpsFireResult fpsFireResult = new GameManager.FpsFireResult();
		// Each shot pulls the drift 20% toward zero, and a hit on a live hostile pulls it a
		// further 60%.
		GameManager.P.difficultyChange = Mathf.Lerp(GameManager.P.difficultyChange, 0f, 0.2f);
		RaycastHit raycastHit;
		bool headShotKill = false;
		if (Physics.Raycast(ray, out raycastHit, 400f, GameManager.P.fireLayerMask))
		{
			if (raycastHit.collider)
			{
				fpsFireResult.hitPoint = raycastHit.point;
				DamageCollider component = raycastHit.collider.GetComponent<DamageCollider>();
				if (component && component.actor && !component.actor.isDeath)
				{
					fpsFireResult.targetActor = component.actor;
					if (component.actor.actorTag.Equals(firendlyTag))
					{
						fpsFireResult.isFired = false;
					}
					else
					{
						fpsFireResult.isFired = true;
						GameObject hitParticlePerfab = ShareResources.GetHitParticlePerfab(raycastHit.transform.tag);
						if (hitParticlePerfab)
						{
							GameObject hitParticle = UnityEngine.Object.Instantiate<GameObject>(hitParticlePerfab, raycastHit.point, Quaternion.LookRotation(raycastHit.normal));
							hitParticle.transform.SetParent(raycastHit.transform, true);
						}
						raycastHit.collider.SendMessage("OnHitBullet", SendMessageOptions.DontRequireReceiver);
						GameManager.P.difficultyChange = Mathf.Lerp(GameManager.P.difficultyChange, 0f, 0.6f);
						component.actor.Damage(new Bullet
						{
							ray = ray,
							damage = ((!headShot || component.type != DamageColliderType.Head) ? damage : (damage * 1.5f)),
							from = fromActor,
							damageCollider = component
						});
						if (component.actor.isDeath)
						{
							fpsFireResult.isDeath = true;
						}
						if (headShot)
						{
							if (component.type == DamageColliderType.Head)
							{
								if (component.HasBonus)
								{
									// The combo lapses when more than 5 seconds pass between bonus
									// head hits.
									if (Time.time - GameManager.P.lastComboTime > 5f)
									{
										GameManager.P.combo = 0;
									}
									GameManager.P.lastComboTime = Time.time;
									if (component.actor.isDeath)
									{
										GameClass.current.kill++;
										headShotKill = true;
										GameManager.P.combo++;
										GameClass.current.headShot++;
									}
									GameClass.current.combo = Mathf.Max(GameClass.current.combo, GameManager.P.combo);
									// A head hit that does not kill still shows the HUD with the
									// unchanged combo; the check at the end of the method then
									// resets the combo to zero.
									HUD_HeadShot.Show(GameManager.P.combo);
									GameCamera.Shake(Vector3.up, 30f, 30f, 2f);
									// Pitch rises 0.2 per combo step from 0.95, capped at 1.55;
									// for example, combo 3 plays at 1.35.
									SoundFxManager.Play(ShareResources.instacnce.headShotAudioFx, 0.95f + Mathf.Min((GameManager.P.combo - 1) * 0.2f, 0.6f));
								}
							}
							else
							{
								if (component.actor.isDeath)
								{
									GameClass.current.kill++;
								}
								GameManager.P.combo = 0;
							}
						}
						else if (component.actor.isDeath)
						{
							GameClass.current.kill++;
						}
						if (component.actor.isDeath && component.HasBonus)
						{
							GameObject xpSource = UnityEngine.Object.Instantiate<GameObject>(ShareResources.instacnce.xpSourcePerfab, component.actor.GetHeadPoint() + Vector3.up * 0.4f, Quaternion.identity);
							HUD_Xp hudXp = xpSource.GetComponent<HUD_Xp>();
							hudXp.target = component.actor.headPoint;
							// A headshot kill earns 3 XP, and any other kill on a bonus collider
							// earns 1.
							int xp = (!headShotKill) ? 1 : 3;
							hudXp.SetXp(xp);
							GameClass.IncreaseXP(xp);
						}
					}
				}
				else
				{
					fpsFireResult.isFired = true;
				}
			}
			else
			{
				fpsFireResult.isFired = true;
			}
		}
		else
		{
			fpsFireResult.isFired = true;
		}
		if (fpsFireResult.isFired)
		{
			GameClass.current.useBullet++;
		}
		// Any headshot that did not kill, including a miss, breaks the combo.
		if (headShot && !headShotKill)
		{
			GameManager.P.combo = 0;
		}
		return fpsFireResult;
	}

	/// <summary>
	/// Resolves an enemy or ally shot. It hits only when a random roll is below persent and the
	/// unlimited raycast finds a collider, and it returns the hit point or a point 1000 units along
	/// the ray. Targets with the friendlyFire tag take no damage.
	/// </summary>
	public Vector3 Fire(Ray ray, Actor from, float persent, string friendlyFire, float damage)
	{
		Vector3 endPoint = ray.origin + ray.direction * 1000f;
		Debug.DrawRay(ray.origin, ray.direction * 100f, Color.green, 0.2f);
		RaycastHit raycastHit;
		if (UnityEngine.Random.Range(0f, 1f) < persent && Physics.Raycast(ray, out raycastHit) && raycastHit.collider)
		{
			endPoint = raycastHit.point;
			DamageCollider component = raycastHit.collider.GetComponent<DamageCollider>();
			if (component && component.actor && !component.actor.actorTag.Equals(friendlyFire))
			{
				float damageScale;
				// The damage scale depends on the shooter tag and follows reslutDifficulty:
				// "Khareji" goes from 0.25 up to 0.8, and "Irani" from 0.7 down to 0.4. At
				// difficulty 0.5 these are 0.525 and 0.55.
				if (from.actorTag == "Khareji")
				{
					damageScale = Mathf.Lerp(0.25f, 0.8f, GameManager.P.reslutDifficulty);
				}
				else if (from.actorTag == "Irani")
				{
					damageScale = Mathf.Lerp(0.7f, 0.4f, GameManager.P.reslutDifficulty);
				}
				else
				{
					damageScale = 1f;
				}
				component.actor.Damage(new Bullet
				{
					ray = ray,
					damage = damage * damageScale,
					from = from,
					damageCollider = component
				});
				Debug.DrawLine(ray.origin, raycastHit.point, Color.red, 0.4f);
			}
		}
		EventManager.Fight();
		return endPoint;
	}

	public static int GetCombo()
	{
		return GameManager.P.combo;
	}

	public static void SaveMe()
	{
		// Stopping by name first means a repeat call restarts the sequence rather than running two
		// copies.
		GameManager.P.StopCoroutine("_SaveMe");
		GameManager.P.StartCoroutine("_SaveMe");
	}

	/// <summary>
	/// The revive sequence unpauses, clears power items, turns the shield on, revives the player
	/// and ends slow motion. After 0.2 seconds it restores input, the HUD and the fade; 6 seconds
	/// later it drops the shield if autoSavemeShieldDeactive is set.
	/// </summary>
	private IEnumerator _SaveMe()
	{
		GameManager.P.pause = false;
		Time.timeScale = GameManager.P.timeScale * ((!GameManager.P.pause) ? 1 : 0);
		scInGamePowerItems.DeActiveAll();
		ShieldPowerup.Active();
		FPSPlayer.SaveMe();
		SlowMotionPowerup.ForceDeActive();
		yield return new WaitForSeconds(0.2f);
		InputSystem.SetInputActive(true);
		GAME_HUD.instance.GetComponent<Canvas>().enabled = true;
		GAME_HUD.Show();
		SwipeNode.OnSaveMe();
		HUD_FadeSystem.P.fastMode = false;
		HUD_FadeSystem.P.FadeOut();
		yield return new WaitForSeconds(6f);
		if (this.autoSavemeShieldDeactive)
		{
			ShieldPowerup.DeActive();
		}
		yield break;
	}

	public class FpsFireResult
	{
		public bool isFired;
		public bool isDeath;
		public Actor targetActor;
		public Vector3 hitPoint;
	}
}
