/*
 * Directions for placing objects, the surface normal or a fixed axis, numbered 0 to 6.
 */
namespace Polybrush
{
	/// <summary>
	/// World-space vectors
	/// </summary>
	public enum z_PlacementDirection
	{
		SurfaceNormal,
		Up,
		Down,
		Left,
		Right,
		Forward,
		Backward
	}
}
