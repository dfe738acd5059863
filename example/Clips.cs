// The start: plays the part of the level's Animator clips whose curves and events the scripts wait for (the player's own part, not game code).
using UnityEngine;

/// <summary>The wave timer's clip: while the Animator's work flag is on it sends Tick to its object once a second.</summary>
public class TickClip : MonoBehaviour
{
	float played;

	void Update()
	{
		if (!GetComponent<Animator>().GetBool("work"))
		{
			played = 0f;
			return;
		}
		played += Time.deltaTime;
		if (played >= 1f)
		{
			played -= 1f;
			SendMessage("Tick");
		}
	}
}

/// <summary>The hands' reload clip: once the Animator's Reload trigger is set its state, tagged Reloading on layer 0,
/// plays for 1 / reloadMultiplier seconds, and its end event reaches the player's static FPSPlayer.OnReloaded (which
/// resets the trigger).</summary>
public class ReloadClip : MonoBehaviour
{
	float played;

	void Update()
	{
		Animator animator = GetComponent<Animator>();
		if (!animator.GetBool("Reload"))
		{
			played = 0f;
			animator.SetStateTag(0, null);
			return;
		}
		animator.SetStateTag(0, "Reloading");
		played += Time.deltaTime;
		if (played * animator.GetFloat("reloadMultiplier") >= 1f)
		{
			played = 0f;
			animator.SetStateTag(0, null);
			FPSPlayer.OnReloaded();
		}
	}
}

/// <summary>The aim clip: its curve moves FPSAnimSystem.anim_amingAlignment to 1 in <see cref="seconds"/> while the
/// Animator's aim flag is on and back to 0 when off; its events send ScopeOn at the aimed end and ScopeOff on leaving it.</summary>
public class AimClip : MonoBehaviour
{
	public float seconds = 0.2f;

	void Update()
	{
		FPSAnimSystem anim = GetComponent<FPSAnimSystem>();
		float was = anim.anim_amingAlignment;
		anim.anim_amingAlignment = Mathf.MoveTowards(was, GetComponent<Animator>().GetBool("aim") ? 1f : 0f, Time.deltaTime / seconds);
		if (was < 1f && anim.anim_amingAlignment == 1f)
			SendMessage("ScopeOn");
		else if (was == 1f && anim.anim_amingAlignment < 1f)
			SendMessage("ScopeOff");
	}
}
