/*
 * Serializable pairing of a code string with the action it runs.
 */
using System;
using UnityEngine;

[Serializable]
public class CheatClass
{
	public string code;

	public Action action;
}
