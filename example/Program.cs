// The start: plays the Unity player's part for the game's scenes.
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
	}
}
