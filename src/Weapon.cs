/*
 * The gun an AI soldier (Human) carries, spawned from HumanSetup.weaponPerfabs. The soldier aims
 * from aimTransform and holds the gun at mainHandPoint and secHandPoint. A shot needs a round in
 * the magazine and at least 1 / rate seconds since the last one; it goes through
 * GameManager.Fire as a hit with the given chance, and the muzzle flashes. A rocket
 * (FireBullet) strikes at once along the line to its target and tells the collider it hits with
 * OnHitRpgBullet. The lag values shape the kick the soldier's spring gives the gun on each shot.
 */
using System.Collections;
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public enum WeaponType
    {
        Small,
        Medium,
        Rocket,
        Snipe
    }

    public WeaponType type = WeaponType.Medium;
    /// <summary>
    /// Shots per second.
    /// </summary>
    public float rate = 8f;
    public float damage = 0.1f;
    public int magazine = 30;
    public Muzzle muzzle;

    public Transform aimTransform;
    public Transform mainHandPoint;
    public Transform secHandPoint;

    [Header("Kick")]
    /// <summary>
    /// How far each shot moves the kick velocity toward limitLag (0 to 1).
    /// </summary>
    public float lagPower = 0.5f;
    public float limitLag = 0.1f;
    public float lagSpring = 20f;
    public float lagDamping = 10f;

    int currentMagazine;
    float lastFireTime = float.MinValue;

    void Awake()
    {
        currentMagazine = magazine;
        if (aimTransform == null) aimTransform = transform;
        if (mainHandPoint == null) mainHandPoint = transform;
    }

    public bool NeedReload()
    {
        return currentMagazine <= 0;
    }

    /// <summary>
    /// Refills the magazine; the soldier plays the reload animation meanwhile.
    /// </summary>
    public void Reload()
    {
        currentMagazine = magazine;
    }

    bool CanFire()
    {
        return currentMagazine > 0 && (rate <= 0 || Time.time - lastFireTime >= 1f / rate);
    }

    void UseRound()
    {
        currentMagazine--;
        lastFireTime = Time.time;
        if (muzzle)
        {
            muzzle.Fire();
        }
    }

    /// <summary>
    /// One shot along ray; persent is the chance to hit, friendlyFire the shooter's side. Without
    /// a round, or too soon after the last shot, nothing happens.
    /// </summary>
    public void Fire(Ray ray, Actor from, float persent, string friendlyFire)
    {
        if (CanFire())
        {
            UseRound();
            GameManager.P.Fire(ray, from, persent, friendlyFire, damage);
        }
    }

    /// <summary>
    /// A rocket at target: it strikes what lies on the line to it, then the next round may follow
    /// after 1 / rate seconds.
    /// </summary>
    public IEnumerator FireBullet(Transform target, Actor from)
    {
        if (target && CanFire())
        {
            Ray ray = new Ray(aimTransform.position, (target.position - aimTransform.position).normalized);
            UseRound();
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit) && hit.collider)
            {
                hit.collider.SendMessage("OnHitRpgBullet", SendMessageOptions.DontRequireReceiver);
            }
            GameManager.P.Fire(ray, from, 1f, from ? from.actorTag : string.Empty, damage);
            if (rate > 0)
            {
                yield return new WaitForSeconds(1f / rate);
            }
        }
    }
}
