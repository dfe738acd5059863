/*
 * Exposes a read-only flag by which a type reports whether it is valid.
 */
namespace Polybrush
{
	public interface z_IValid
	{
		bool IsValid { get; }
	}
}
