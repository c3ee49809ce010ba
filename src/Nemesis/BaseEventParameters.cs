/*
 * Abstract base for the event parameter classes; only subclasses can construct it.
 */
namespace Nemesis
{
	public abstract class BaseEventParameters
	{
		protected BaseEventParameters()
		{
		}
	}
}
