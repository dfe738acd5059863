/// <summary>
/// Classifies a hit collider as head, body or vehicle, numbered 0 to 2.
/// </summary>
public enum DamageColliderType
{
    Head,
    Body,
    Vehicle
}
