/*
 * Picks the reference frame for mirror axes: World is 0 and Camera is 1.
 */
namespace Polybrush
{
	public enum z_MirrorCoordinateSpace
	{
		/// <summary>
		/// World space - aligned with worldspace world forward, right, or up axis.
		/// </summary>
		World,
		/// <summary>
		/// Camera space - forward is aligned with the scene camera's forward direction, right and up are not modified.
		/// </summary>
		Camera
	}
}
