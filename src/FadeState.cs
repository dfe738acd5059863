/// <summary>
/// Picks the fade direction: FadeIn is 0 and FadeOut is 1.
/// </summary>
public enum FadeState { FadeIn, FadeOut }
