/// <summary>
/// Chooses how a cover action is animated: None, or Gunplay.
/// </summary>
public enum CoverAnimBehaviour
{
    None,
    Gunplay
}
