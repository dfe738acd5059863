/*
 * Turns a press, drag and release gesture into a code of direction letters and runs the action
 * registered for that code. Event_Down clears the code, Event_Drag appends R, L, U or D, and
 * Event_Up looks the code up.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class CheatManager : MonoBehaviour
{
	private static CheatManager P;

	public string enterdCode;

	private float lastSwipeTime;

	private Dictionary<string, Action> registerCheats = new Dictionary<string, Action>();

	private string typeCode = string.Empty;

	private float lastSwipeChar = 32f;

	private void Awake()
	{
		CheatManager.P = this;
	}

	public static void Register(Action action, string code)
	{
		// Removing first lets a later registration replace an earlier one instead of throwing on a
		// duplicate key.
		CheatManager.P.registerCheats.Remove(code);
		CheatManager.P.registerCheats.Add(code, action);
	}

	private void OnSwipe(char swipeChar)
	{
		// Repeats of the same direction are dropped, so a drag read as R, R, U gives RU.
		if (this.lastSwipeChar != swipeChar)
		{
			this.lastSwipeChar = swipeChar;
			this.lastSwipeTime = Time.time;
			this.enterdCode += swipeChar;
		}
	}

	public void Event_Drag(BaseEventData e)
	{
		PointerEventData pointerEventData = (PointerEventData)e;
		Vector2 delta = pointerEventData.delta;
		// The larger axis decides the direction, and movement of 10 or less along it adds nothing.
		if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
		{
			if (delta.x > 10f)
			{
				this.OnSwipe('R');
			}
			else if (delta.x < -10f)
			{
				this.OnSwipe('L');
			}
		}
		else if (delta.y > 10f)
		{
			this.OnSwipe('U');
		}
		else if (delta.y < -10f)
		{
			this.OnSwipe('D');
		}
	}

	public void Event_Down(BaseEventData e)
	{
		this.enterdCode = string.Empty;
		this.lastSwipeChar = 32f;
	}

	public void Event_Up(BaseEventData e)
	{
		if (this.enterdCode.Length > 0 && this.registerCheats.ContainsKey(this.enterdCode))
		{
			Action action = this.registerCheats[this.enterdCode];
			if (action != null)
			{
				action();
			}
		}
	}
}
