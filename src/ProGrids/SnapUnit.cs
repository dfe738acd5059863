/*
 * Units a snap size can be given in, from Meter to Parsec.
 */
namespace ProGrids
{
	public enum SnapUnit
	{
		Meter,
		Centimeter,
		Millimeter,
		Inch,
		Foot,
		Yard,
		Parsec
	}
}
