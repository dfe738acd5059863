namespace Polybrush
{
	/// <summary>
	/// How to calculate the vertex transform.
	/// </summary>
	public enum z_PaintMode
	{
		/// <summary>
		/// Paint the vertices nearby the mouse within a particular brush radius.
		/// </summary>
		Brush,
		/// <summary>
		/// Paint all vertices where the brush position ray hits.
		/// </summary>
		Fill,
		/// <summary>
		/// Paint the vertices of all faces under the mouse cursor.
		/// </summary>
		Flood
	}
}
