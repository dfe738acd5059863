/*
 * Face-culling choices numbered 1, 2 and 4, with no member for 0.
 */
namespace Polybrush
{
	public enum Culling
	{
		Back = 1,
		Front = 2,
		FrontBack = 4
	}
}
