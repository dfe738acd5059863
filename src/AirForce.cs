using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The air support power-up: delay seconds after Active a strike hits every living enemy (any
/// actor not tagged "Fps" or "Irani", as FPSPlayer.KillAll counts them) within radius of the
/// player for damage, shakes the camera, and counts the kills.
/// </summary>
public class AirForce:MonoBehaviour
{
	static AirForce P;
	public float delay = 2f;
	public float radius = 80f;
	public float damage = 1f;
	public AudioClip strikeAudio;

	void Awake ()
	{
		P = this;
	}

	public static void Active ()
	{
		if (P)
			P.StartCoroutine (P._Active ());
	}

	IEnumerator _Active ()
	{
		yield return new WaitForSeconds (delay);
		if (strikeAudio)
			SoundFxManager.Play (strikeAudio);
		if (GameCamera.instance)
			GameCamera.Shake (new Vector3 (3f, 0f, 2f), 10f, 30f, 2f);
		Vector3 center = FPSPlayer.instance ? FPSPlayer.instance.transform.position : Vector3.zero;
		// A copy, since a death may change the live list.
		foreach (Actor actor in new List<Actor> (Actor.GetAllActors ())) {
			if (IsEnemy (actor) && (!FPSPlayer.instance || Vector3.Distance (center, actor.transform.position) <= radius))
				Hit (actor, damage, actor.GetHeadPoint () + Vector3.up * 50f);
		}
	}

	public static bool IsEnemy (Actor actor)
	{
		return actor != null && !actor.isDeath && actor.actorTag != "Fps" && actor.actorTag != "Irani";
	}

	/// <summary>
	/// Damages the actor as a shot from the player coming from source; a kill counts for the
	/// player.
	/// </summary>
	public static void Hit (Actor actor, float amount, Vector3 source)
	{
		Vector3 target = actor.GetHeadPoint ();
		actor.Damage (new Bullet {
			ray = new Ray (source, (target - source).normalized),
			damage = amount,
			from = FPSPlayer.instance,
			damageCollider = actor.GetComponentInChildren<DamageCollider> ()
		});
		if (actor.isDeath)
			GameClass.current.kill++;
	}
}
