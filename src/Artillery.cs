using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The artillery power-up: delay seconds after Active, shells land one every interval seconds,
/// each within spread metres of a random living enemy (any actor not tagged "Fps" or "Irani").
/// A shell damages every enemy within blastRadius, full at the centre and falling to nothing at
/// the edge, and counts the kills; the barrage stops early once no enemy is left.
/// </summary>
public class Artillery:MonoBehaviour
{
	static Artillery P;
	public float delay = 1.5f;
	public int shells = 6;
	public float interval = 0.5f;
	public float spread = 4f;
	public float blastRadius = 6f;
	public float damage = 1.2f;
	public GameObject explosionPerfab;
	public AudioClip explosionAudio;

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
		for (int i = 0; i < shells; i++) {
			var enemies = new List<Actor> ();
			foreach (Actor actor in Actor.GetAllActors ()) {
				if (AirForce.IsEnemy (actor))
					enemies.Add (actor);
			}
			if (enemies.Count == 0)
				yield break;
			Vector3 point = enemies [Random.Range (0, enemies.Count)].transform.position
				+ new Vector3 (Random.Range (-spread, spread), 0f, Random.Range (-spread, spread));
			if (explosionPerfab)
				Instantiate (explosionPerfab, point, Quaternion.identity);
			if (explosionAudio)
				SoundFxManager.Play (explosionAudio, Random.Range (0.9f, 1.1f));
			if (GameCamera.instance)
				GameCamera.SoftShake (0.5f);
			foreach (Actor actor in enemies) {
				float d = Vector3.Distance (point, actor.transform.position);
				if (d < blastRadius && AirForce.IsEnemy (actor))
					AirForce.Hit (actor, damage * (1f - d / blastRadius), point);
			}
			yield return new WaitForSeconds (interval);
		}
	}
}
