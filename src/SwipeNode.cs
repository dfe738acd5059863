using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Asks the player for a swipe in dir. A swipe in the first direction passes on by nextLines, in
/// the second direction of a two-direction prompt by secondLines; with hasExpire, a prompt left
/// unanswered ends the game (HUD_Swipe) and is asked again after a revive.
/// </summary>
[AddComponentMenu("NodeSystem/SwipeNode")]
public class SwipeNode : NodeBase {
	public HUD_Swipe.SwipeDirection dir;
	public bool hasExpire = true;
	public List<NextLineNode> secondLines = new List<NextLineNode> ();
	static SwipeNode pending;

	public override void Process () {
		isWorking = true;
		pending = this;
		HUD_Swipe.Show (dir, OnSwipe, hasExpire);
	}

	void OnSwipe (int state) {
		pending = null;
		EndProcess (state == 0 ? nextLines : secondLines, false);
	}

	public static void OnSaveMe () {
		if (pending != null)
			pending.Process ();
	}
}
