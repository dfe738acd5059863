/*
 * Applies the order field to this object's Renderer sorting order on Awake or Refresh.
 */
using UnityEngine;

public class HUDOrder:MonoBehaviour
{
	public int order;
	void Awake ()
	{
		Refresh ();
	}

	public void Refresh()
	{
		GetComponent<Renderer> ().sortingOrder = order;
	}
}
