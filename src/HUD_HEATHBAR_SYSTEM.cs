using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A health bar over each actor that asks for one (Human with setup.hudHeathbar): a copy of the
/// hidden sample whose fill follows the actor's health (0 to 1), kept offset above the head and
/// turned toward the game camera. The bar goes when its actor dies or is destroyed.
/// </summary>
public class HUD_HEATHBAR_SYSTEM:MonoBehaviour
{
	static HUD_HEATHBAR_SYSTEM P;
	/// <summary>
	/// A filled Image; its fillAmount shows the health.
	/// </summary>
	public Image sampleBar;
	public Transform container;
	public float heightOffset = 0.5f;

	class Bar
	{
		public Actor actor;
		public Image image;
	}
	List<Bar> bars = new List<Bar> ();

	void Awake ()
	{
		P = this;
		sampleBar.gameObject.SetActive (false);
	}

	public static void Make (Actor actor)
	{
		if (P)
			P._make (actor);
	}

	void _make (Actor actor)
	{
		if (bars.Exists (b => b.actor == actor))
			return;
		Image image = Instantiate (sampleBar, container);
		image.gameObject.SetActive (true);
		bars.Add (new Bar { actor = actor, image = image });
	}

	void LateUpdate ()
	{
		bars.RemoveAll (b => {
			if (!b.actor || b.actor.isDeath || !b.image) {
				if (b.image)
					Destroy (b.image.gameObject);
				return true;
			}
			return false;
		});
		foreach (Bar b in bars) {
			b.image.fillAmount = Mathf.Clamp01 (b.actor.health);
			b.image.transform.position = b.actor.GetHeadPoint () + Vector3.up * heightOffset;
			if (GameCamera.instance)
				b.image.transform.LookAt (GameCamera.instance.transform);
		}
	}
}
