/*
 * Bit flags for drawing a selection: Wireframe|Outline is 3 and draws both.
 */
namespace Polybrush
{
	[System.Flags]
	public enum z_SelectionRenderState
	{
		None 		= 0,
		Wireframe 	= 1 << 0,
		Outline		= 1 << 1
	}
}
