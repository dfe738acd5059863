/*
 * Kind of mesh data a value indexes, numbered 0 to 2.
 */
namespace Polybrush
{
	/// <summary>
	/// Vector = vertex normals, tangents
	/// Color = colors
	/// Index = uv
	/// </summary>
	public enum z_ComponentIndexType 
	{
		Vector,
		Color,
		Index
	}
}
