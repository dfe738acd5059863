using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A blood mark for each hit the player takes, turned on the screen toward where the shot came
/// from (up is ahead, down is behind) and fading out over fadeTime.
/// </summary>
public class HUD_DIRECTIONBLOOD:MonoBehaviour
{
	static HUD_DIRECTIONBLOOD P;
	public Image sampleBlood;
	public RectTransform container;
	public float fadeTime = 1.5f;

	class Blood
	{
		public Image image;
		public Vector3 source;
		public float alpha;
	}
	List<Blood> bloods = new List<Blood> ();

	void Awake ()
	{
		P = this;
		sampleBlood.gameObject.SetActive (false);
	}

	public static void AddBlood (Bullet bullet)
	{
		if (P)
			P._addBlood (bullet);
	}

	void _addBlood (Bullet bullet)
	{
		Image image = Instantiate (sampleBlood, container);
		image.gameObject.SetActive (true);
		Blood b = new Blood { image = image, alpha = 1f };
		b.source = bullet.from ? bullet.from.transform.position : bullet.ray.origin;
		bloods.Add (b);
		Refresh (b);
	}

	void Update ()
	{
		bloods.RemoveAll (b => {
			b.alpha -= Time.deltaTime / Mathf.Max (fadeTime, 0.01f);
			if (b.alpha <= 0f || !b.image) {
				if (b.image)
					Destroy (b.image.gameObject);
				return true;
			}
			Refresh (b);
			return false;
		});
	}

	void Refresh (Blood b)
	{
		// The mark keeps pointing at the source while the player turns.
		if (GameCamera.instance) {
			Vector3 local = GameCamera.instance.transform.InverseTransformPoint (b.source);
			float angle = Mathf.Atan2 (local.x, local.z) * Mathf.Rad2Deg;
			b.image.transform.localEulerAngles = new Vector3 (0f, 0f, -angle);
		}
		Color c = b.image.color;
		c.a = b.alpha;
		b.image.color = c;
	}
}
