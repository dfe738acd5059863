// The scenes the game loads by name, built as the Unity player would deserialize them: just the objects
// and inspector fields that each scene's scripts read, with blank placeholders for art.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Registers a builder for every scene the game loads by name.</summary>
	public static void Register()
	{
		Host.RegisterScene("Logo", Logo);
		Host.RegisterScene("FirstVideo", FirstVideo);
		Host.RegisterScene("MainMenus", MainMenus);
		Host.RegisterScene("Loader", Loader);
		Host.RegisterScene("Jungle", Jungle);
	}
}
