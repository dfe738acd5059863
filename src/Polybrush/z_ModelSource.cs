/*
 * Tells where an edited mesh comes from, numbered 0 to 3.
 */
namespace Polybrush
{
	public enum z_ModelSource
	{
		Imported,
		Asset,
		Scene,
		AdditionalVertexStreams
	}
}
