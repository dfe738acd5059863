namespace Polybrush
{
	/// <summary>
	/// Which direction to apply brush-based voronoi.
	/// Note that VertexNormal and BrushNormal are volatile - when using them on a plane will have varying results (due to corner tangents).
	/// </summary>
	public enum z_Direction
	{
		/// <summary>
		/// Brush normal is the normal axis caught by shooting a ray at the mouse position and probing for faces.
		/// </summary>
		BrushNormal,
		/// <summary>
		/// VertexNormal is the normal of the vertex closest to the brush position.
		/// </summary>
		VertexNormal,
		/// <summary>
		/// Up aligns vertex color to be "up" (not tangent-space).
		/// </summary>
		Up,
		/// <summary>
		/// Right aligns vertex color to be "right" (not tangent-space).
		/// </summary>
		Right,
		/// <summary>
		/// Forward aligns vertex color to be "forward" (not tangent-space).
		/// </summary>
		Forward
	}
}
