/*
 * Lets a type reset its own settings to defaults in one call.
 */
namespace Polybrush
{
	public interface z_IHasDefault
	{
		void SetDefaultValues();
	}	
}
