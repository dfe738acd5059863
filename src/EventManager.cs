/*
 * Broadcasts game events: OnFighting only on the first Fight call of this instance, and OnFpsFire
 * on every FpsFire call.
 */
using UnityEngine;

public class EventManager : MonoBehaviour
{
	public static EventManager p;

	private bool fighting;

	private void Awake()
	{
		EventManager.p = this;
	}

	public static void Fight()
	{
		if (!EventManager.p.fighting)
		{
			EventManager.p.fighting = true;
			EventNode.BroadcastEvent(EventNode_Events.OnFighting);
		}
	}

	public static void FpsFire()
	{
		EventNode.BroadcastEvent(EventNode_Events.OnFpsFire);
	}
}
