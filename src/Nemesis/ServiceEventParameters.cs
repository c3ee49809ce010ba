/*
 * Event parameters for a service call: a service ID and an argument, both kept as strings exactly
 * as passed to the constructor, with no checks for null or empty values.
 */
namespace Nemesis
{
	public class ServiceEventParameters : BaseEventParameters
	{
		private string serviceIdValue;

		private string argumentValue;

		public string ServiceID
		{
			get
			{
				return serviceIdValue;
			}
			set
			{
				serviceIdValue = value;
			}
		}

		public string Argument
		{
			get
			{
				return argumentValue;
			}
			set
			{
				argumentValue = value;
			}
		}

		public ServiceEventParameters(string serviceId, string argument)
		{
			serviceIdValue = serviceId;
			argumentValue = argument;
		}
	}
}
