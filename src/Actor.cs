/*
 * Base of every character that can be shot: the AI soldiers (Human) and the player (FPSPlayer).
 * Each live actor is kept in a static list, added in Awake and removed in OnDestroy, which the AI
 * and the power-ups search for targets. Health runs from 0 to 1; Damage lowers it by the bullet's
 * damage less the defence share, never while infinityHealth or the shield is on, and reaching zero
 * ends in OnDeath(false). DeathForce kills at once as a forced death (OnDeath(true)).
 */
using System.Collections.Generic;
using UnityEngine;

public class Actor : MonoBehaviour {
    static List<Actor> allActors = new List<Actor>();

    /// <summary>
    /// Side of the actor: "Fps" for the player, "Irani" for his friends, "Khareji" for the enemy.
    /// </summary>
    public string actorTag = string.Empty;
    public string actorName = string.Empty;
    /// <summary>
    /// The actor tags this actor fights; copied into _enamyTags in Awake (and again by the AI's
    /// SetEnamyTags command).
    /// </summary>
    public List<string> enamyTags = new List<string>();
    protected string[] _enamyTags = new string[0];

    [Range(0, 1)]
    public float health = 1f;
    public bool infinityHealth = false;
    /// <summary>
    /// Share of each hit that the equipped defence items absorb, 0 (none) to 1 (all).
    /// </summary>
    [HideInInspector]
    public float defenceItemsHealth = 0f;
    /// <summary>
    /// While on, hits still arrive (OnDamage) but take no health.
    /// </summary>
    [HideInInspector]
    public bool shield = false;
    /// <summary>
    /// A killing shot by the player on this actor plays the bullet time effect.
    /// </summary>
    public bool bulletTimeEffect = false;
    /// <summary>
    /// Where the actor is aimed at and where its name, health bar and XP appear; set by the
    /// subclass (head bone, camera).
    /// </summary>
    [HideInInspector]
    public Transform headPoint;

    public bool isDeath {
        get;
        private set;
    }

    protected virtual void Awake() {
        allActors.Add(this);
        if (enamyTags != null) {
            _enamyTags = enamyTags.ToArray();
        }
    }

    protected virtual void OnDestroy() {
        allActors.Remove(this);
    }

    /// <summary>
    /// The live list itself: every actor that has woken and is not yet destroyed, dead or alive.
    /// </summary>
    public static List<Actor> GetAllActors() {
        return allActors;
    }

    public Vector3 GetHeadPoint() {
        if (headPoint) {
            return headPoint.position;
        }
        return transform.position;
    }

    /// <summary>
    /// A hit on a dead actor does nothing. Otherwise health drops, the subclass reacts in
    /// OnDamage, listeners of a DynamicEventNode hear OnDamage, and at zero the actor dies.
    /// </summary>
    public void Damage(Bullet bullet) {
        if (isDeath) {
            return;
        }
        if (!infinityHealth && !shield) {
            health = Mathf.Max(0f, health - bullet.damage * Mathf.Clamp01(1f - defenceItemsHealth));
        }
        OnDamage(bullet);
        var dynamicEvent = GetComponent<node_dyncmic_event>();
        if (dynamicEvent) {
            dynamicEvent.OnDamage();
        }
        if (health <= 0f) {
            Die(false);
        }
    }

    /// <summary>
    /// Called for every hit that reaches a living actor, after its health has dropped.
    /// </summary>
    public virtual void OnDamage(Bullet bullet) {
    }

    /// <summary>
    /// Called once when the actor dies; isDeath is already set and health is 0. isForce tells a
    /// death by command or cheat from a death by damage.
    /// </summary>
    public virtual void OnDeath(bool isForce) {
    }

    /// <summary>
    /// Kills the actor at once, whatever its health or infinite health, as a forced death.
    /// </summary>
    public void DeathForce() {
        Die(true);
    }

    /// <summary>
    /// Kills the actor at once as an ordinary death.
    /// </summary>
    public void ADeath() {
        Die(false);
    }

    /// <summary>
    /// Sets the health; above zero the actor lives again (the revive), at zero it dies.
    /// </summary>
    public void SetHeath(float value) {
        health = Mathf.Clamp01(value);
        if (health > 0f) {
            isDeath = false;
        } else {
            Die(false);
        }
    }

    void Die(bool isForce) {
        if (isDeath) {
            return;
        }
        isDeath = true;
        health = 0f;
        OnDeath(isForce);
    }
}
