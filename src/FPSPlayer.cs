/*
 * Drives the single first-person player actor. Awake stores the instance in a static field, and
 * the static entry points for fire, aim, reload, crouch, cover and weapon switching all act on
 * that instance. Per-weapon settings and ammo counters live in nested WeaponClass records: Start
 * seeds them from GameClass.current.WeaponList, and the GoToWeapon coroutine swaps between them
 * under the isChangeingWeapon guard. Firing is a coroutine that casts a ray through the screen
 * centre with GameManager.FpsFire, spends a magazine round, and then either reloads or re-invokes
 * itself at the weapon's rate. Update turns input and aim assist into look angles on FPSAnimSystem
 * and sets crosshair spread, and LateUpdate pins the body to the current FpsClip and sets the
 * camera field of view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class FPSPlayer : Actor {
    /// <summary>
    /// Assigned in Awake, so the whole static API acts on whichever instance awoke last.
    /// </summary>
    static FPSPlayer p;
    public List<WeaponClass> weapons = new List<WeaponClass>();
    public DamageCollider damageCollider;
    public CamLink camLink;
    FPSAnimSystem animSystem;
    public Animator handAndGunAnimator;
    public Animator rootAnimator;
    public float rootRightPosition = 0f;
    /// <summary>
    /// Smoothed average of the last five per-frame look deltas, kept by UpdateVelocity and read for
    /// crosshair spread.
    /// </summary>
    Vector2 angleVelocity_sample1;
    /// <summary>
    /// Five-slot history of look deltas, allocated in Awake; UpdateVelocity shifts it left one slot
    /// each frame.
    /// </summary>
    Vector2[] sampleDeltaAngle;
    bool isAim = false;
    bool isCrouch = false;
    public FpsClip currentClip;

    /// <summary>
    /// Update clamps pitch to -0.9×xAngleLimit..xAngleLimit and yaw to ±yAngleLimit; SetXLimit and
    /// SetYLimit move these limits gradually.
    /// </summary>
    float yAngleLimit = 90f, xAngleLimit = 90f;
    public AnimationCurve coverMovementCurve;

    Actor myActor;
    [HideInInspector]
    public Vector3 velocity = Vector3.zero;
    [HideInInspector]
    public Vector3 velocityS = Vector3.zero;
    Vector3 lastPosition = Vector3.zero;
    public AudioSource sfxAudioSource;
    public Transform lockTarget = null;

    public FpsParachute parachute;
    public GameObject _bulletTimeEffect;

    bool isGunUp = false;
    bool isReloading = false;
    /// <summary>
    /// Set to 1 on each shot and decayed by 4 per second in Update, so a shot adds spread that
    /// fades within about 0.25 s.
    /// </summary>
    float lagCrossHair = 0f;
    /// <summary>
    /// Point of the target last chosen by AimAssistant; a grenade throw aims at it while
    /// isDetectAimAssist is true.
    /// </summary>
    Vector3 aimAsistTarget;
    bool isDetectAimAssist = false;

    private void Awake() {
        // base.Awake runs before p is assigned, so Actor setup happens before the static API can
        // reach this instance.
        base.Awake();
        p = this;
        animSystem = GetComponent<FPSAnimSystem>();
        sampleDeltaAngle = new Vector2[5];
        myActor = GetComponent<Actor>();
        VariableNode.SetGlobal("FPS", this.gameObject);

        lastPosition = transform.position;
        // Detaching keeps the world position, so lastPosition, recorded just above, still matches
        // the first FixedUpdate.
        transform.parent = null;

    }

    public WeaponClass currentWeapon { get; private set; }

    void Start() {
        parachute.gameObject.SetActive(false);
        // Each registration binds an input-sequence string to an action: kill all enemies, switch
        // to weapon id 2 or 3, throw a radius-5 grenade, or grant full infinite health and
        // infinite ammo.
        CheatManager.Register(() => {
            KillAll();
        }
        ,"RDLDRDL");

        CheatManager.Register(() => {
            StartCoroutine(GoToWeapon(2, false, false));
        }
        ,"URDRURDLULDL");

        
        CheatManager.Register(() => {
            StartCoroutine(GoToWeapon(3, false, false));
        }
        ,"URURDRDLDLUL");

        
        CheatManager.Register(() => {
            StartCoroutine(_ThrowGrenade(5f));
        }
        ,"URDRULDL");

        CheatManager.Register(() => {
            infinityHealth = true;
            health = 1f;
            infinityAmmo = true;
        }
        ,"URDLRULD");

        // Only weapons whose weaponId matches an entry's Object_weapon.Id are updated. The
        // magazine is zeroed and then refilled from the synced reserve. Example: maxMagazin 30 and
        // CurrenBulletInGame 100 leave 30 rounds loaded and 70 in reserve.
        foreach (var weapon in GameClass.current.WeaponList) {
            WeaponClass wc = GetWeaponById(weapon.Object_weapon.Id);
            if(wc != null) {
                wc.maxMagazin = weapon.maxMagazin;
                wc.currentAmmo = weapon.CurrenBulletInGame;
                wc.name = weapon.Object_weapon.Name;
                wc.damage = weapon.damage;
                wc.reloadTime = weapon.reloadTime;
                wc.currentMagazin = 0;
                ReloadWeapon(wc);
            }
        }

        defenceItemsHealth = GameClass.GetDefenceValue();

        
        lastFpsClipPos = transform.position;

        lastPos = transform.position;
        // AimAssistant measures target directions from headPoint, so it is bound to the camera
        // transform.
        headPoint = camLink.transform;

        // Links the hit collider back to this actor so incoming hits can reach OnDamage.
        damageCollider.actor = this;

        if (camLink != null)
            camLink.Set();

        // With a weapon list, switching to the first entry goes through the holster path. With no
        // list, weapon 0 is raised at once with first=true, which skips the holster wait.
        if(GameClass.current.WeaponList.Count > 0) {
            StartCoroutine(GoToWeapon(GameClass.current.WeaponList[0].Object_weapon.Id, false, false));
        } else
            StartCoroutine(GoToWeapon(0, true, false));
    }

    /// <summary>
    /// Disables every renderer and root of every weapon; ShowWeapon then re-enables exactly one.
    /// </summary>
    void HideAllWeapons() {
        foreach (var weapon in weapons) {
            foreach (var r in weapon.renderers)
                r.enabled = false;
            if (weapon.root != null)
                weapon.root.SetActive(false);
        }
    }

    /// <summary>
    /// Unknown ids do nothing. Smoke emission is turned off so a freshly shown weapon never appears
    /// to be smoking.
    /// </summary>
    void ShowWeapon(int id) {
        var wc = GetWeaponById(id);
        if (wc != null) {
            if (wc.smokeParticle) {
                var sEmi = wc.smokeParticle.emission;
                sEmi.enabled = false;
            }
            foreach (var r in wc.renderers)
                r.enabled = true;
            if (wc.root != null)
                wc.root.SetActive(true);
        }
    }


    /// <summary>
    /// Clearing isGunUp makes the fire, aim-in and reload gates fail until GunUp runs again;
    /// WeaponId -1 tells the animator that no weapon is held.
    /// </summary>
    public static void Holster() {
        if (p.isAim) {
            AimOut();
        }
        p.isGunUp = false;
        if (p.handAndGunAnimator != null) {
            p.handAndGunAnimator.SetInteger("WeaponId", -1);
            p.handAndGunAnimator.SetTrigger("holster");
        }
    }

    /// <summary>
    /// Clearing isCustomWeapon on every weapon makes fCurrentAmmo and fCurrentMagazin read the
    /// regular counters again before the current weapon is raised.
    /// </summary>
    public static void GunUp() {
        p.weapons.ForEach(i => i.isCustomWeapon = false);
        FPSPlayer.GunUp(FPSPlayer.GetCurrentWeapon());
    }

    /// <summary>
    /// Last non-custom weapon id, used by GoToPrevWeapon to return after a custom weapon.
    /// </summary>
    static int prevWeaponId;

    public static void GoToCustomWeapon(string customWeapon, int ammo) {
        // Stored only when the current weapon is not custom, so switching from one custom weapon
        // to another still returns to the original regular weapon.
        if (!FPSPlayer.GetCurrentWeapon().isCustomWeapon) {
            prevWeaponId = FPSPlayer.GetCurrentWeapon().weaponId;
        }

        var weaponModule = p.weapons.Find(i => i.name == customWeapon);
        // The custom flag is set before ReloadWeapon so the refill uses the custom counters. An
        // ammo value of -2 keeps the existing custom reserve. Example: ammo 20, maxMagazin 8 and
        // an empty custom magazine give 8 loaded and 12 in reserve.
        weaponModule.isCustomWeapon = true;
        if (ammo != -2)
            weaponModule._customCurrentAmmo = ammo;
        p.ReloadWeapon(weaponModule);
        p.StartCoroutine(p.GoToWeapon(weaponModule.weaponId, false, true));
    }

    public static void GoToPrevWeapon() {
        p.StartCoroutine(p.GoToWeapon(prevWeaponId));
    }

    /// <summary>
    /// Only raises the gun and sets the animator's weapon id; currentWeapon is left unchanged.
    /// </summary>
    public static void GunUp(WeaponClass wc) {
        p.isGunUp = true;
        if (p.handAndGunAnimator != null) {
            p.handAndGunAnimator.SetInteger("WeaponId", wc.animWeaponId);
        }
    }

    /// <summary>
    /// Resolves the id and yields the nested coroutine, so a caller that yields on this waits for
    /// the whole switch. For an unknown id the guard flag is just set and cleared again.
    /// </summary>
    public IEnumerator GoToWeapon(int id, bool first = false, bool isCustom = false) {
        yield return GoToWeapon(GetWeaponById(id), first, isCustom);
    }

    /// <summary>
    /// True during a weapon switch or the start of a grenade throw; fire, aim, reload and grenade
    /// calls all check it, and any GoToWeapon call made meanwhile is dropped.
    /// </summary>
    bool isChangeingWeapon = false;

    public IEnumerator GoToWeapon(WeaponClass wc, bool first = false, bool isCustom = false) {

        if (!IsChangeingWeapon()) {
            if (wc != null)
                wc.isCustomWeapon = isCustom;
            // A switch cancels any pending reload flag.
            p.isReloading = false;
            isChangeingWeapon = true;
            if (wc != null) {
                if (first)
                    GunUp(wc);
                isAim = false;
                if (currentWeapon != null && currentWeapon.smokeParticle) {
                    var sEmi = currentWeapon.smokeParticle.emission;
                    sEmi.enabled = false;
                }
                if (wc.smokeParticle) {
                    var sEmi = wc.smokeParticle.emission;
                    sEmi.enabled = false;
                }


                if (isAim)
                    AimOut();
                // On a normal switch, a raised gun is holstered and given 0.3 s to animate. The
                // models are swapped only after that wait, so the old weapon stays visible while
                // it is put away.
                if (!first) {
                    if (isGunUp) {

                        Holster();
                        yield return new WaitForSeconds(.3f);
                    }
                    isAim = false;
                    GunUp(wc);
                }

                HideAllWeapons();

                ShowWeapon(wc.weaponId);
                currentWeapon = wc;

                HudGunSelector.Refresh();
            }
            isChangeingWeapon = false;
        }
    }

    public static void ThrowGrenade(float radius) {
        p.StartCoroutine(p._ThrowGrenade(radius));
    }

    /// <summary>
    /// End of a 0.5 s window after a throw starts, during which Update runs aim assist at speed 7
    /// with a wide -0.3 detection threshold.
    /// </summary>
    float grenadeAsistTime = 0f;
    /// <summary>
    /// Weapon id 10 supplies the grenade prefab and spawn point. The sequence is a 0.1 s wait, the
    /// cook animation, 0.2 s, hiding all weapons, starting the switch back to the held weapon, the
    /// throw trigger, 0.2 s, then spawning.
    /// </summary>
    public IEnumerator _ThrowGrenade(float radius) {
        WeaponClass w = GetWeaponById(10);
        p.isReloading = false;
        isAim = false;
        if (!IsChangeingWeapon()) {
            grenadeAsistTime = Time.time + 0.5f;

            yield return new WaitForSeconds(.1f);
            WeaponClass weapon = currentWeapon;
            isChangeingWeapon = true;
            if (handAndGunAnimator != null)
                handAndGunAnimator.SetInteger("WeaponId", 10);
            handAndGunAnimator.SetTrigger("coock");
            yield return new WaitForSeconds(.2f);
            HideAllWeapons();
            // The flag is cleared before the switch back starts; otherwise GoToWeapon's guard
            // would drop that switch.
            isChangeingWeapon = false;
            StartCoroutine(GoToWeapon(weapon.weaponId));
            handAndGunAnimator.SetTrigger("throw");
            yield return new WaitForSeconds(.2f);
            var initObject = Instantiate(w.samplePerfab, w.sampleSpawnPoint.position, w.sampleSpawnPoint.rotation);
            Rigidbody r = initObject.GetComponent<Rigidbody>();

            initObject.GetComponent<Grenade>().radius = radius;

            // Without an assist target, the aim point is 10 to 15 units ahead of the camera
            // (integer Random.Range excludes its maximum).
            Vector3 t = aimAsistTarget;
            if (isDetectAimAssist)
                t = aimAsistTarget;
            else
                t = camLink.transform.position + camLink.transform.forward * UnityEngine.Random.Range(10, 16);
            // Launch direction is the target direction plus 0.4 upward, renormalised; speed is 0.8
            // × distance, with distance capped at 30. Example: a target 20 units away gives speed
            // 16, and one 50 units away gives 24.
            float dis = Vector3.Distance(t, w.sampleSpawnPoint.position);
            dis = Mathf.Clamp(dis, 0f, 30f);
            r.velocity = ((t - w.sampleSpawnPoint.position).normalized + Vector3.up * 0.4f).normalized * dis * 0.8f;
        }

    }

    public WeaponClass GetWeaponById(int id) {
        // Returns the first weapon with that id, or null.
        return weapons.Find(i => i.weaponId == id);
    }

    /// <summary>
    /// Index counter for ChangeWeapon. It starts at 0, and Start already uses entry 0, so the first
    /// call moves to entry 1.
    /// </summary>
    int cW = 0;
    public static void ChangeWeapon() {
        // Cycling is blocked while a custom weapon is held. Example: with 3 entries, successive
        // calls pick indexes 1, 2, 0, 1, and so on.
        if (GameClass.current.WeaponList.Count > 0 && !p.currentWeapon.isCustomWeapon) {
            p.cW++;
            p.StartCoroutine(p.GoToWeapon(GameClass.current.WeaponList[p.cW % GameClass.current.WeaponList.Count].Object_weapon.Id, false, false));
        }
    }

    void FixedUpdate() {
        // Regeneration begins 1.8 s after the last hit and adds 0.09 health per second, clamped to
        // 0..1, so an empty bar refills in about 11 s.
        if(!isDeath && Time.fixedTime - lastHitTime > 1.8f) {
            health = Mathf.Clamp01(health + Time.fixedDeltaTime * 0.09f);
        }

        velocity = (lastPosition - transform.position) / Time.fixedDeltaTime;
        velocityS = Vector3.Lerp(velocityS, velocity, Time.fixedDeltaTime * 10f);
        lastPosition = transform.position;
    }



    public static float GetHealth() {
        // Returns 0 when no player exists, so callers can poll safely before Awake.
        if (p == null)
            return 0f;
        return p.health;
    }


    /// <summary>
    /// Fires only on the transition into the pressed state; later automatic shots come from
    /// Invoke("Fire").
    /// </summary>
    public static void FireDown() {
        if (!p.fireState) {
            p.fireState = true;
            p.Fire();
        }
    }

    /// <summary>
    /// Cancelling the pending Invoke stops automatic fire, and clearing fireState makes any
    /// already-running _Fire pass fail its gate.
    /// </summary>
    public static void FireUp() {
        p.CancelInvoke("Fire");
        p.fireState = false;
    }

    /// <summary>
    /// Displacement since the last FixedUpdate, not a per-second rate, unlike the velocity field.
    /// </summary>
    public Vector3 GetVelosity() {
        return transform.position - lastPosition;
    }

    public float GetForwardVelosity() {
        return Vector3.Dot(camLink.transform.forward, GetVelosity());
    }


    bool fireState = false;
    public static float GetFireTime() {
        return Time.time - p.lastFireTime;
    }

    /// <summary>
    /// Named target for Invoke("Fire") from the automatic-fire and instant-reload paths.
    /// </summary>
    private void Fire() {
        StartCoroutine(_Fire());
    }

    IEnumerator _Fire() {
        // A shot needs input enabled, the player alive, the trigger held, no reload animation, no
        // weapon switch, and the gun raised.
        if (InputSystem.CanWork() && !isDeath && fireState && !IsRelaoding() && !IsChangeingWeapon() && p.isGunUp) {

            if (GetCurrentWeapon().type == Weapon.WeaponType.Snipe && instance.isAim) {
                HUD_Scope.P.FpsCamOff();
            }
            if (currentWeapon.fCurrentMagazin > 0) {
                // The ray is cast at the end of the frame, after this frame's look update.
                yield return new WaitForEndOfFrame();

                // Difficulty scales damage from ×1 down to ×0.5. Example: difficultyBase 0.5 and
                // damage 0.4 give 0.3, then a ±10% random factor and ×1.2 when aiming, about 0.32
                // to 0.40.
                float diffcultyToDamage = Mathf.Lerp(1f, 0.5f, GameManager.P.difficultyBase) * currentWeapon.damage;


                var state = GameManager.FpsFire(myActor, GameCamera.instance.worldCam.ScreenPointToRay(new Vector2(Screen.width / 2, Screen.height / 2)), diffcultyToDamage * UnityEngine.Random.Range(0.9f, 1.1f) * (isAim ? 1.2f : 1f), true, actorTag, "Irani");
                if (state.isFired) {

                    if (state.isDeath) {
                        // A kill triggers bullet time if the one-shot status is armed or the
                        // victim carries bulletTimeEffect. The status is consumed, the effect is
                        // spawned at the muzzle aim point, and this player object is deactivated
                        // while the effect plays toward the hit point.
                        if (BulletTimeStatus || (state.targetActor && state.targetActor.bulletTimeEffect)) {
                            BulletTimeStatus = false;
                            var bObj = Instantiate(_bulletTimeEffect);
                            bObj.transform.position = currentWeapon.aimTransform.position;
                            var bullettime = bObj.GetComponent<BulletTimeEffect>();
                            DeActive();
                            bullettime.Run(state.hitPoint);
                        }
                    }
                    
                    lastFireTime = Time.time;
                    // Each shot spends one magazine round and one round of the matching GameClass
                    // entry's CurrenBulletInGame, never taking that below 0; infinity ammo skips
                    // both.
                    if (!infinityAmmo) {
                        currentWeapon.fCurrentMagazin--;
                        var wpData = GameClass.current.WeaponList.Find(i => i.Object_weapon.Id == currentWeapon.weaponId);
                        if (wpData != null)
                            if (wpData.CurrenBulletInGame > 0)
                                wpData.CurrenBulletInGame--;
                    }

                    if (currentWeapon.fireAudioClip) {
                        sfxAudioSource.pitch = UnityEngine.Random.Range(0.9f, 1f);
                        sfxAudioSource.PlayOneShot(currentWeapon.fireAudioClip);
                    }
                    lagCrossHair = 1f;

                    // Higher combo values give shorter assist windows after a shot (0.4, 0.2, 0.1
                    // s); any other combo value leaves assistaantTime unchanged.
                    switch (GameManager.GetCombo()) {
                        case 0:
                            assistaantTime = Time.time + 0.4f;
                            break;
                        case 1:
                            assistaantTime = Time.time + 0.2f;
                            break;
                        case 2:
                            assistaantTime = Time.time + 0.1f;
                            break;
                    }
                    aimAssistantSpeed = 4f;
                    if (currentWeapon.smokeParticle) {
                        var sEmi = currentWeapon.smokeParticle.emission;
                        sEmi.enabled = true;
                    }
                    // Restarting the 3 s timer keeps smoke on until 3 s after the last shot of a
                    // burst.
                    CancelInvoke("SmokeOff");
                    Invoke("SmokeOff", 3f);
                    
                    // rate is in rounds per minute, and a positive rate.x marks the weapon as
                    // automatic.
                    bool isHandAuto = currentWeapon.rate.x > 0;

                    Muzzle muzzle = currentWeapon.muzzle;

                    // The recoil animation starts 0.05 s after the shot.
                    StartCoroutine(FireDelay());
                    GameCamera.SoftShake2(currentWeapon.fireShakeIntensity / 2f);
                    if (muzzle) {
                        muzzle.Fire();
                    }
                    if (currentWeapon.type == Weapon.WeaponType.Snipe) {
                        HUD_Scope.P.Fire();
                    }

                    EventManager.Fight();
                    EventManager.FpsFire();

                    HudGunSelector.Refresh();

                    // An empty magazine with reserve left (or the -1 unlimited marker) triggers a
                    // reload instead of the next shot. Otherwise automatic weapons re-invoke Fire
                    // after 60/rate seconds; example: rate 600 to 700 gives 0.086 to 0.1 s.
                    if (currentWeapon.fCurrentMagazin <= 0 && (currentWeapon.fCurrentAmmo > 0 || currentWeapon.fCurrentAmmo == -1)) {
                        Reload();
                    } else if (isHandAuto) {
                        Invoke("Fire",
                            60f / UnityEngine.Random.Range(currentWeapon.rate.x, currentWeapon.rate.y)
                            );
                    }
                }

            } else {
                // Pulling the trigger on an empty magazine reloads if reserve remains, and
                // otherwise plays the no-ammo sound.
                if (currentWeapon.fCurrentMagazin <= 0 && (currentWeapon.fCurrentAmmo > 0 || currentWeapon.fCurrentAmmo == -1)) {
                    Reload();
                } else if (currentWeapon.noAmmoClip) {
                    sfxAudioSource.pitch = UnityEngine.Random.Range(0.9f, 1f);
                    sfxAudioSource.PlayOneShot(currentWeapon.noAmmoClip);
                }

            }
        }
    }

    /// <summary>
    /// Runs 3 s after the last shot and acts on whichever weapon is current at that moment.
    /// </summary>
    void SmokeOff() {
        WeaponClass w = FPSPlayer.GetCurrentWeapon();
        if (w.smokeParticle) {
            var sEmi = w.smokeParticle.emission;
            sEmi.enabled = false;
        }
    }


    IEnumerator FireDelay() {
        yield return SRUtil.FixedWait(0.05f);
        p.animSystem.Fire();
    }

    public static void AimIn() {
        // Aiming in opens a longer, stronger assist window than firing: 0.7, 0.4 or 0.1 s by
        // combo, at speed 20.
        if (!p.isDeath && !IsRelaoding() && !IsChangeingWeapon() && p.isGunUp) {
            p.isAim = true;

            switch (GameManager.GetCombo()) {
                case 0:
                    p.assistaantTime = Time.time + 0.7f;
                    break;
                case 1:
                    p.assistaantTime = Time.time + 0.4f;
                    break;
                case 2:
                    p.assistaantTime = Time.time + 0.1f;
                    break;
            }

            p.aimAssistantSpeed = 20f;
        }
    }

    public static void AimOut() {
        // Unlike AimIn, this does not require the gun to be raised, so Holster and the death
        // sequence can drop aim.
        if (!p.isDeath && !IsRelaoding() && !IsChangeingWeapon()) {
            p.isAim = false;

        }
    }

    public static void Death() {
        p.ADeath();
        p.rootAnimator.SetBool("Death", true);
        p.handAndGunAnimator.SetBool("Death", true);
    }


    public static void ToggleAim() {
        if (!p.isDeath && !IsRelaoding() && !IsChangeingWeapon() && p.isGunUp) {
            if (p.isAim)
                AimOut();
            else
                AimIn();
        }
    }

    /// <summary>
    /// Revives the player: full health, death animations cleared, reload and switch flags reset,
    /// the weapon pose restored, the magazine refilled from reserve, and aim dropped.
    /// </summary>
    public static void SaveMe() {
        p.SetHeath(1f);

        p.rootAnimator.SetBool("Death", false);
        p.handAndGunAnimator.SetBool("Death", false);
        p.isReloading = false;
        p.isChangeingWeapon = false;

        WeaponClass w = GetCurrentWeapon();
        if (p.handAndGunAnimator != null)
            p.handAndGunAnimator.SetInteger("WeaponId", w.animWeaponId);
        p.ReloadWeapon(w);
        AimOut();
    }

    /// <summary>
    /// Clears crouch without broadcasting OnFpsStand, unlike ToStand.
    /// </summary>
    public static void AimStandOut() {
        if (!p.isDeath) {
            p.isCrouch = false;
        }
    }


    public static void ToggleCrouch() {
        if (!p.isDeath) {
            if (p.isCrouch)
                ToStand();
            else
                ToCrouch();
        }
    }

    /// <summary>
    /// The crouch event is broadcast only on an actual change, and ToStand does the same for
    /// standing.
    /// </summary>
    public static void ToCrouch() {
        if (!p.isDeath) {
            if (!p.isCrouch) {
                p.isCrouch = true;
                EventNode.BroadcastEvent(EventNode_Events.OnFpsCrouch);
            }
        }
    }

    public static void ToStand() {
        if (!p.isDeath) {
            if (p.isCrouch) {
                p.isCrouch = false;
                EventNode.BroadcastEvent(EventNode_Events.OnFpsStand);
            }
        }
    }

    /// <summary>
    /// Counts as in cover only within 0.2 units of the current clip's cover point.
    /// </summary>
    static bool IsInCover() {
        if (p.currentClip && p.currentClip.coverPoint) {
            return Vector3.Distance(p.transform.position, p.currentClip.coverPoint.position) < 0.2f;
        }
        return false;
    }

    public static bool HasFpsClip() {
        return p.currentClip != null;
    }

    public static bool HasCover() {
        // A cover move is offered only when the clip has a cover point or a secondary clip, the
        // clip is not playing, and no cover move is in progress.
        return p.currentClip && (p.currentClip.coverPoint || p.currentClip.secondaryClip) && !p.currentClip.IsPlaying() && p.inCovering == false;
    }

    /// <summary>
    /// True during a cover move. It blocks a second move, and Update uses it to ease both look
    /// angles back to zero.
    /// </summary>
    bool inCovering = false;
    /// <summary>
    /// If a secondary clip exists, it is started and awaited until it stops playing or the player
    /// dies. Otherwise the body moves onto the cover point, or back to lastFpsClipPos when it is
    /// already in cover.
    /// </summary>
    public static IEnumerator ChangeCover() {

        if (p.inCovering == false && p.currentClip) {
            if (p.currentClip.secondaryClip || p.currentClip.coverPoint) {
                p.inCovering = true;

                if (p.currentClip.secondaryClip) {
                    p.currentClip.secondaryClip.Set();
                    yield return true;
                    while (p.currentClip.secondaryClip.IsPlaying() && !p.isDeath) {
                        yield return true;
                    }
                } else {
                    p.rootAnimator.SetTrigger("cover");
                    // Zero weight stops LateUpdate from pulling the body back onto the clip pose
                    // during this scripted move.
                    p.currentClip.weight = 0f;
                    p.isAim = false;
                    Vector3 fromPos = p.transform.position;
                    Vector3 toPos = p.currentClip.coverPoint.position;

                    bool isInCover = false;

                    if (IsInCover()) {
                        isInCover = true;
                        toPos = p.lastFpsClipPos;
                    }

                    Quaternion currentRot = p.transform.rotation;
                    Quaternion targetRot = Quaternion.LookRotation(p.currentClip.coverPoint.position - p.transform.position);

                    // Phase one lasts about 1 s: position follows coverMovementCurve, while
                    // rotation turns only halfway toward facing the cover point (curve value / 2).
                    float t = 0f;
                    while (!p.isDeath) {
                        t += Time.deltaTime;
                        t = Mathf.Clamp01(t);

                        p.transform.position = Vector3.Lerp(fromPos, toPos, p.coverMovementCurve.Evaluate(t));

                        p.transform.rotation = Quaternion.Lerp(currentRot, targetRot, p.coverMovementCurve.Evaluate(t) / 2f);


                        if (t >= 1f) {
                            break;
                        }

                        yield return true;
                    }

                    // Phase two runs twice as fast, about 0.5 s. It turns to the clip root's
                    // rotation when entering cover, or to the cover point's rotation when leaving
                    // it.
                    t = 0f;
                    Quaternion aRot = p.transform.rotation;
                    Quaternion bRot = p.currentClip.root.rotation;
                    if (isInCover)
                        bRot = p.currentClip.coverPoint.rotation;
                    while (!p.isDeath) {
                        t += Time.deltaTime * 2f;
                        t = Mathf.Clamp01(t);

                        p.transform.rotation = Quaternion.Lerp(aRot, bRot, p.coverMovementCurve.Evaluate(t));

                        if (t >= 1f) {
                            break;
                        }
                        yield return true;
                    }
                }



                // Both loops also exit on death, so the flag is still cleared if the player dies
                // mid-move.
                p.inCovering = false;


            }
        }

    }

    public static void Reload() {
        // Reloading requires no reload animation, no weapon switch and a raised gun, plus a
        // magazine that is not full and reserve left (or the -1 unlimited marker).
        if (!IsRelaoding() && !IsChangeingWeapon() && p.isGunUp) {
            WeaponClass w = GetCurrentWeapon();
            if (w != null)
                if (!IsRelaoding() && !p.isDeath && w.fCurrentMagazin != w.maxMagazin && (w.fCurrentAmmo > 0 || w.fCurrentAmmo == -1)) {
                    if (!p.isDeath) {
                        // With either powerup, the refill is instant and automatic weapons are
                        // scheduled to keep firing.
                        if (NoReloadedPowerup.IsActive() || SlowMotionPowerup.IsActive()) {
                            OnReloaded();
                            if (FPSPlayer.GetCurrentWeapon().rate.x > 0)
                                p.Invoke("Fire",
                                    60f / UnityEngine.Random.Range(w.rate.x, w.rate.y)
                                    );
                        } else {
                            p.isAim = false;
                            p.isReloading = true;
                            // Animation speed is the inverse of reloadTime, floored at 0.04 s.
                            // Example: reloadTime 2 plays at 0.5×, and 0.01 is treated as 0.04,
                            // giving 25×.
                            p.handAndGunAnimator.SetFloat("reloadMultiplier", 1f / Mathf.Max(w.reloadTime, 0.04f));
                            p.handAndGunAnimator.SetTrigger("Reload");
                        }
                    }
                }
        }
    }

    /// <summary>
    /// Completes an animated reload: clears the flag and any pending Reload trigger, then refills
    /// the current weapon.
    /// </summary>
    public static void OnReloaded() {
        p.isReloading = false;
        p.handAndGunAnimator.ResetTrigger("Reload");
        WeaponClass w = GetCurrentWeapon();
        p.ReloadWeapon(w);
    }

    void ReloadWeapon(WeaponClass wClass) {
        if (wClass != null)
            if (wClass.fCurrentAmmo > 0 || wClass.fCurrentAmmo == -1) {
                // need is the room left in the magazine. Unlimited reserve (-1) fills it for free;
                // otherwise the smaller of need and reserve is moved. Example: max 30, loaded 12,
                // reserve 10 gives 22 loaded and 0 reserve.
                int need = wClass.maxMagazin - wClass.fCurrentMagazin;
                if (wClass.fCurrentAmmo == -1)
                    wClass.fCurrentMagazin += need;
                else if (wClass.fCurrentAmmo >= need) {
                    wClass.fCurrentMagazin += need;
                    wClass.fCurrentAmmo -= need;
                } else {
                    wClass.fCurrentMagazin += wClass.fCurrentAmmo;
                    wClass.fCurrentAmmo = 0;
                }
            }
        HudGunSelector.Refresh();
    }

    public static bool IsRelaoding() {
        // Reload state is read from the tag of the animator's layer-0 state, not from the
        // isReloading field, so every reload gate follows the animation.
        return p.handAndGunAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Reloading");
    }

    public static bool IsChangeingWeapon() {
        return p.isChangeingWeapon;
    }

    public static WeaponClass GetCurrentWeapon() {
        return p.currentWeapon;
    }

    public Vector2 GetAngleVelocity() {
        return angleVelocity_sample1;
    }

    /// <summary>
    /// Sets the active clip and drops aim. In EditMode.All, if the player is already at the new
    /// clip's cover point, it runs ChangeCover and waits for it.
    /// </summary>
    public static IEnumerator SetFpsClip(FpsClip clip) {
        if (!p.isDeath) {
            p.currentClip = clip;
            p.isAim = false;

            if (clip.editMode == FpsClip.EditMode.All)
                if (IsInCover()) {
                    yield return ChangeCover();
                }
        }

    }


    /// <summary>
    /// Uses fixedTime to match the regeneration check in FixedUpdate.
    /// </summary>
    float lastHitTime = 0f;

    public override void OnDamage(Bullet bullet) {
        // Crouching and reloading each give a 30% chance to ignore a hit, so with both a hit lands
        // 0.7 × 0.7 = 49% of the time.
        if (!isCrouch || UnityEngine.Random.Range(0, 100) < 70)
            if (!IsRelaoding() || UnityEngine.Random.Range(0, 100) < 70) {
                // Camera shake scales with the current weapon's damageToShake. A shield gives a
                // lighter shake and an impact effect; without it, two shakes and a directional
                // blood mark are shown.
                float st = GetCurrentWeapon().damageToShake;
                lastHitTime = Time.fixedTime;
                base.OnDamage(bullet);
                if (shield) {
                    GameCamera.SoftShake(0.4f * st);
                    ShieldPowerup.Impact();
                } else {
                    GameCamera.SoftShake(0.5f * st);
                    GameCamera.SoftShake2(1f * st);
                }
                if (!shield)
                    HUD_DIRECTIONBLOOD.AddBlood(bullet);
            }
    }

    public override void OnDeath(bool isForce) {
        // The base death handler is always called with false, whatever isForce is.
        base.OnDeath(false);
        StartCoroutine("_OnDeath");
        EventNode.BroadcastEvent(EventNode_Events.OnFpsDeath);
    }

    /// <summary>
    /// Death sequence: drop aim, shake the camera, wait 0.2 s, play the body death pose, wait 0.05
    /// s, lower the weapon, notify any node_dyncmic_event, and end the game with false.
    /// </summary>
    IEnumerator _OnDeath() {
        AimOut();
        GameCamera.Shake(new Vector3(5, -4, 3), 5, 30, 2);
        yield return SRUtil.FixedWait(0.2f);

        rootAnimator.SetBool("Death", true);
        yield return SRUtil.FixedWait(0.05f);
        if (handAndGunAnimator != null)
            handAndGunAnimator.SetInteger("WeaponId", -1);
        var deN = GetComponent<node_dyncmic_event>();
        if (deN)
            deN.OnDeath();
        InGameManager.OnEndGame(false);
    }

    public static FPSPlayer instance {
        get {
            return p;
        }
    }

    public static void LandParachute() {
        instance.rootAnimator.SetTrigger("land");
        instance.parachute.Close();
    }

    public static void OpenParachute() {
        instance.parachute.Open();
    }

    /// <summary>
    /// Moves the limit a fraction t toward val. Example: a limit of 90 with val 45 and t 0.5
    /// becomes 67.5, and repeated calls converge on val.
    /// </summary>
    public static void SetYLimit(float val, float t) {
        p.yAngleLimit = Mathf.Lerp(p.yAngleLimit, val, t);
    }

    /// <summary>
    /// Arms one bullet-time effect, which _Fire consumes on the next kill.
    /// </summary>
    public static void BulletTime_1Active() {
        p.BulletTimeStatus = true;
    }
    public static void BulletTime_DeActive() {
        p.BulletTimeStatus = false;
    }
    bool BulletTimeStatus = false;

    public static void SetXLimit(float val, float t) {
        p.xAngleLimit = Mathf.Lerp(p.xAngleLimit, val, t);
    }

    bool autoAimPowerUp = false;

    /// <summary>
    /// While enabled, Update runs aim assist every frame at speed 20 with the wide -0.3 threshold.
    /// </summary>
    public static void AutoAimPowerUp(bool state) {
        instance.autoAimPowerUp = state;
    }


    /// <summary>
    /// Holds one weapon's settings and two sets of counters: regular ones, synced with GameClass,
    /// and non-serialized custom ones. isCustomWeapon picks which set fCurrentAmmo and
    /// fCurrentMagazin use; a reserve of -1 is treated as unlimited.
    /// </summary>
    [System.Serializable]
    public class WeaponClass {

        public string name;
        public Weapon.WeaponType type;
        public int weaponId = 0;
        public int animWeaponId = 0;


        /// <summary>
        /// Not serialized, so it starts false and only GoToWeapon, GoToCustomWeapon and GunUp
        /// change it.
        /// </summary>
        [NonSerialized]
        public bool isCustomWeapon;

        //Gun
        public Transform aimTransform;
        public float damage = 0.4f;
        public float reloadTime = 1f;
        [System.NonSerialized]
        public int _customCurrentAmmo;
        [System.NonSerialized]
        public int _customCurrentMagazin;
        public int currentAmmo = 0;
        public int currentMagazin = 0;
        public int maxAmmo = 0;
        public int maxMagazin = 0;
        public ParticleSystem smokeParticle;
        public float damageToShake = 1f;
        public AudioClip fireAudioClip, noAmmoClip;

        /// <summary>
        /// Rounds-per-minute range; the fire interval is 60 divided by a random value in it, and a
        /// positive x marks automatic fire.
        /// </summary>
        public Vector2 rate = new Vector2(0f, 0f);
        public float noAimFov = 60f;
        public float aimFov = 60f;
        public float aimFov_ZoomMax = 60f;
        public float aimVelocityIntencity = 1;
        public Vector3 lagPower = new Vector3(0, 0, 0.07f);
        public float lagLimitZ = 0.2f;
        public float fireShakeIntensity = 1f;
        public Vector2 offsetAimRot = Vector2.zero;

        public Muzzle muzzle;
        public List<Renderer> renderers = new List<Renderer>();
        public Vector3 handOffsetPosition;
        public Vector3 handOffsetRotation;

        //Other Object
        public GameObject root;
        public Sprite icon;

        public FpsWeaponAnimGeneratorParams walkAnimSettings;
        public FpsWeaponAnimGeneratorParams runAnimSettings;


        public Transform sampleSpawnPoint;
        public GameObject samplePerfab;

        public int fCurrentAmmo {
            get {
                if (isCustomWeapon)
                    return _customCurrentAmmo;
                else
                    return currentAmmo;
            }
            set {
                if (isCustomWeapon)
                    _customCurrentAmmo = value;
                else
                    currentAmmo = value;
            }
        }

        public int fCurrentMagazin {
            get {
                if (isCustomWeapon)
                    return _customCurrentMagazin;
                else
                    return currentMagazin;
            }
            set {
                if (isCustomWeapon)
                    _customCurrentMagazin = value;
                else
                    currentMagazin = value;
            }
        }

        public int getTotalAmmo {
            get {
                return fCurrentAmmo + fCurrentMagazin;
            }
        }


    }

    bool infinityAmmo = false;

    /// <summary>
    /// Body position recorded in LateUpdate while clip weight is positive; ChangeCover moves back
    /// to it when leaving cover.
    /// </summary>
    Vector3 lastFpsClipPos;

    public int setupWeaponId = 0;

    Vector3 lastPos;
    float lastFireTime = 0f;


    public FpsClip fpsClipTest;

    [HideInInspector]
    public float zoomScroll = 0;

    void Update() {
        // While paused, neither aim assist, look input, animator flags nor crosshair is updated.
        if (GameManager.P.pause)
            return;
        if(!isDeath) {
            // Aim-assist priority: the powerup first, then the grenade window, then the fire/aim
            // window. A threshold of 0.993 accepts targets within about 7° of view; -0.3 accepts
            // any target in front.
            if (autoAimPowerUp)
                AimAssistant(Time.deltaTime * 20f, -.3f);
            else if (grenadeAsistTime > Time.time) {
                AimAssistant(Time.deltaTime * 7f, -.3f);
            } else if (assistaantTime > Time.time) {
                AimAssistant(Time.deltaTime * aimAssistantSpeed, 0.993f);
            }
        }

        var deltaAngle = Vector2.zero;
        if (!isDeath) {
            deltaAngle.x = InputSystem.InputDeltaX;
            deltaAngle.y = InputSystem.InputDeltaY;
            // Device tilt moves the lateral offset by 20 units per second per unit of tilt;
            // LateUpdate clamps it to the clip width.
            rootRightPosition += InputSystem.Tilt * 20f * Time.deltaTime;
        }

        UpdateVelocity(deltaAngle);

        // The lower pitch bound is 0.9 of the limit. Example: a limit of 90 allows -81 to 90.
        float oldX = Mathf.Clamp(animSystem.angle + deltaAngle.y, -xAngleLimit * 0.9f, xAngleLimit);

        // When dead, pitch eases to level at 200°/s. During a cover move, yaw eases at 200°/s and
        // pitch at 400°/s, and input is ignored.
        if (isDeath)
            animSystem.angle = Mathf.MoveTowards(animSystem.angle, 0, Time.deltaTime * 200f);
        else if (inCovering) {
            animSystem.yAngle = Mathf.MoveTowards(animSystem.yAngle, 0f, Time.deltaTime * 200f);
            animSystem.angle = Mathf.MoveTowards(animSystem.angle, 0, Time.deltaTime * 400f);
        }
        else {
            animSystem.angle = oldX;
            animSystem.yAngle += deltaAngle.x;
            animSystem.yAngle = Mathf.Clamp(animSystem.yAngle, -yAngleLimit, yAngleLimit);
        }


        rootAnimator.SetBool("aim", isAim);
        rootAnimator.SetBool("crouch", isCrouch);


        lagCrossHair = Mathf.MoveTowards(lagCrossHair, 0f, Time.deltaTime * 4f);
        // The crosshair collapses when input is off, when aiming, reloading, switching or
        // holstered. Otherwise spread is 0.2 plus weighted movement, turn speed and shot lag,
        // capped at 1; example: standing still right after a shot gives 0.2 + 1, so 1.
        if (!InputSystem.isEnable || isAim || IsRelaoding() || IsChangeingWeapon() || !isGunUp)
            HUD_CrossHair.SetTarget(0f);
        else {
            HUD_CrossHair.SetTarget(Mathf.Clamp01(0.2f + velocityS.magnitude * 0.1f + GetAngleVelocity().magnitude * 0.7f + lagCrossHair * (isDeath ? 0f : 1f)));
        }
    }


    /// <summary>
    /// Time when the current fire or aim assist window ends.
    /// </summary>
    float assistaantTime = 0f;
    float aimAssistantSpeed = 4f;

    /// <summary>
    /// Among the assistant colliders, it picks the living one tagged "Khareji" closest to the
    /// camera's forward direction. Because maxDot starts at 0, only targets in front of the camera
    /// can be chosen, so a negative detectAngle accepts any such target.
    /// </summary>
    void AimAssistant(float dt, float detectAngle) {
        Vector3 nearestPoint = transform.position;
        Vector3 fwd = transform.forward;
        Vector3 storeFwd = camLink.transform.forward;
        float nCount = DamageCollider.assitantDamageCollider.Count;
        Vector3 pos = headPoint.position;
        float maxDot = 0f;
        bool isDetect = false;
        if (nCount > 0f) {
            for (int i = 0; i < nCount; i++) {

                if (!DamageCollider.assitantDamageCollider[i].actor.isDeath && DamageCollider.assitantDamageCollider[i].actor.actorTag.Equals("Khareji")) {

                    float dot = Vector3.Dot(storeFwd, (DamageCollider.assitantDamageCollider[i].trans.position - pos).normalized);
                    if (dot > maxDot) {
                        maxDot = dot;
                        isDetect = true;
                        nearestPoint = DamageCollider.assitantDamageCollider[i].trans.position;
                    }
                }
            }
            if (maxDot > detectAngle && isDetect) {
                aimAsistTarget = nearestPoint;
                Vector3 delta = (nearestPoint - headPoint.position).normalized;

                // Yaw is the target's heading minus the body's heading. Pitch uses the
                // up-component of the direction as radians, which is close to the true angle only
                // for small angles. Example: 45° up gives 0.707 rad, about -40.5° instead of -45°.
                float destYAngle = Mathf.Atan2(delta.x, delta.z) * Mathf.Rad2Deg - Mathf.Atan2(fwd.x, fwd.z) * Mathf.Rad2Deg;

                float destXAngle = -Vector3.Dot(transform.up, delta) * Mathf.Rad2Deg;

                // dt is a lerp fraction. Example: at 60 fps with speed 20, about a third of the
                // remaining angle is covered each frame.
                animSystem.yAngle = Mathf.LerpAngle(animSystem.yAngle, destYAngle, dt);
                animSystem.angle = Mathf.LerpAngle(animSystem.angle, destXAngle, dt);

                isDetectAimAssist = true;
            } else
                isDetectAimAssist = false;
        } else
            isDetectAimAssist = false;
    }

    /// <summary>
    /// Shifts the history left, sums the four older samples plus the new delta, and divides by
    /// five. It then eases the smoothed value toward that mean before storing the new delta in the
    /// last slot.
    /// </summary>
    private void UpdateVelocity(Vector2 v) {
        Vector2 vv = Vector2.zero;
        for (int i = 0; i < sampleDeltaAngle.Length - 1; i++) {
            sampleDeltaAngle[i] = sampleDeltaAngle[i + 1];
            vv += sampleDeltaAngle[i];
        }
        vv += v;
        angleVelocity_sample1 = Vector2.Lerp(angleVelocity_sample1, vv / sampleDeltaAngle.Length, Time.deltaTime * 20f);

        sampleDeltaAngle[sampleDeltaAngle.Length - 1] = v;
    }

    void OnDestroy() {
        base.OnDestroy();
    }

    public static Actor GetActor() {
        return p;
    }

    HumanPayload payload = null;
    bool hasPayload = false;
    MatchinGun payLoadMatchinGun;

    AIInteractive aIInteractive = null;

    /// <summary>
    /// Ignored while a payload is held. A mount happens only for a MatchinGun with a fpsPoint: the
    /// gun model is hidden, the player is parented and snapped to the point, stood up, and switched
    /// to weapon 5, remembering the weapon held before.
    /// </summary>
    public void SetPayload(HumanPayload payload) {
        if (!hasPayload) {
            GetPayload();

            payload.fps = this;
            payload.human = null;
            hasPayload = true;
            this.payload = payload;
            if (this.payload.interactiveObject != null && this.payload.interactiveObject is MatchinGun) {
                payLoadMatchinGun = (MatchinGun)this.payload.interactiveObject;
            }

            if (payLoadMatchinGun && payload.fpsPoint) {
                payLoadMatchinGun.Hide();
                transform.SetParent(payload.fpsPoint);
                transform.SetPositionAndRotation(payload.fpsPoint.position, payload.fpsPoint.rotation);
                ToStand();
                lWeaponPayload = currentWeapon;
                StartCoroutine(GoToWeapon(5));
            }
        }
    }

    float payLoadWeight = 0f;

    /// <summary>
    /// Weapon to restore when the mounted gun is released.
    /// </summary>
    WeaponClass lWeaponPayload;
    /// <summary>
    /// Returns the mounted gun's model and the remembered weapon, takes the player off its mount,
    /// then clears payload state.
    /// </summary>
    public void GetPayload() {
        if (hasPayload) {
            payload.fps = null;
            payload.human = null;
            if (payLoadMatchinGun) {
                payLoadMatchinGun.Show();
                payLoadMatchinGun.enabled = false;
                transform.SetParent(null);
                StartCoroutine(GoToWeapon(lWeaponPayload.weaponId));
            }
            payLoadMatchinGun = null;
            hasPayload = false;
            payload = null;
        }
    }

    /// <summary>
    /// The field of view follows the anim system, and shield mirrors the powerup each frame before
    /// OnDamage reads it.
    /// </summary>
    void LateUpdate() {
        if (GameManager.P.pause)
            return;
        camLink.GetCamera().fieldOfView = animSystem.GetFov();
        shield = ShieldPowerup.IsActive();
        if (currentClip) {
            // Keeps the sign of the lateral offset and caps its size at the clip width. Example:
            // width 1.5 and an offset of -2.3 become -1.5.
            rootRightPosition = Mathf.Sign(rootRightPosition) * Mathf.Clamp(Mathf.Abs(rootRightPosition), 0f, currentClip.width);
            // Weight 1 snaps the body onto the clip pose; weight 0 leaves it free, as during a
            // cover move.
            transform.position = Vector3.Lerp(transform.position, currentClip.GetPosition() - currentClip.GetRightDir() * rootRightPosition, currentClip.weight);
            transform.rotation = Quaternion.Lerp(transform.rotation, currentClip.GetRotation(), currentClip.weight);

            if (currentClip.weight > 0)
                lastFpsClipPos = transform.position;
        }
    }

    /// <summary>
    /// Bullet time calls this to hide the player while its effect plays.
    /// </summary>
    public static void DeActive() {
        if(p) {
            p.gameObject.SetActive(false);
        }
    }

    public static void ActiveCam() {
        p.camLink.Set();
    }

    /// <summary>
    /// After re-enabling, the camera link is restored and a switch to the same weapon re-runs,
    /// restoring the visible model and animator pose.
    /// </summary>
    public static void Active() {
        if(p) {
            p.gameObject.SetActive(true);
            p.camLink.Set();
            p.StartCoroutine(p.GoToWeapon(p.currentWeapon.weaponId));
        }
    }

    /// <summary>
    /// Each living actor not tagged "Fps" or "Irani" gets an XP popup above its head, grants 1 XP,
    /// is force-killed and counted. Time scale is then reset to 1.
    /// </summary>
    void KillAll() {
        var actors = Actor.GetAllActors();
        foreach (var actor in actors) {
            if (!actor.isDeath && actor != null && actor.actorTag != "Fps" && actor.actorTag != "Irani") {
                var val = Instantiate(ShareResources.instacnce.xpSourcePerfab,
                   actor.headPoint.position + Vector3.up * 0.4f, Quaternion.identity);
                var PV = val.GetComponent<HUD_Xp>();
                PV.target = actor.headPoint;
                PV.SetXp(1);
                GameClass.IncreaseXP(1);
                actor.DeathForce();
                GameClass.current.kill++;
            }

        }
        GameManager.P.timeScale = 1f;
    }

    public void ScopeOn() {
        // The scope opens only for sniper weapons, but ScopeOff closes it for any weapon.
        if (GetCurrentWeapon().type == Weapon.WeaponType.Snipe)
            HUD_Scope.P.ScopeState(true);
    }

    public void ScopeOff() {
        HUD_Scope.P.ScopeState(false);
    }

    /// <summary>
    /// Ignored when dead. Only the listed commands are marked done, so DoneCommand is not called
    /// for any other command.
    /// </summary>
    public void SetCommandNode(CommandNode cNode) {

        if (isDeath)
            return;
        if(cNode) {
            bool done = false;
            switch (cNode.command) {
                case GameCommands.State_Crouch:
                    ToCrouch();
                    done = true;
                break;
                case GameCommands.State_Stand:
                    ToStand();
                    done = true;
                    break;
                case GameCommands.Death:
                    Death();
                    done = true;
                    break;
                case GameCommands.SetHealth:
                    // The infinity value sets the flag without touching health; a number sets
                    // health and clears the flag.
                    if(cNode.valueCommand == GameCommands.Value_Infinity) {
                        infinityHealth = true;
                    }
                    else {
                        health = cNode._numberValue;
                        infinityHealth = false;
                    }
                    done = true;
                    break;
                case GameCommands.Use:
                    // Resolves a GameObject to its VariableNode, then to the MilitaryObject on the
                    // node's object. The command counts as done even when that lookup finds
                    // nothing.
                    if(cNode._objectValue != null && cNode._objectValue is GameObject) {
                        VariableNode vN = ((GameObject)cNode._objectValue).GetComponent<VariableNode>();
                        if(vN && vN._object) {
                            MilitaryObject ms = vN._object.GetComponent<MilitaryObject>();
                            if(ms != null) {
                                ms.Use(this, -1);
                            }
                        }
                    }
                    done = true;
                    break;
                case GameCommands.UnUse:
                    if (cNode._objectValue != null && cNode._objectValue is GameObject) {
                        VariableNode vN = ((GameObject)cNode._objectValue).GetComponent<VariableNode>();
                        if (vN && vN._object) {
                            MilitaryObject ms = vN._object.GetComponent<MilitaryObject>();
                            if (ms != null) {
                                ms.UnUse(this);
                            }
                        }
                    }
                    done = true;
                    break;
            }
            if (done)
                cNode.DoneCommand(gameObject);
        }
    }

    public static bool IsCrouch() {
        return p.isCrouch;
    }
}
