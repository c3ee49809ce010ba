/*
 * Event parameters for a read by name: maps NameOffset keys to object values, storing the caller's
 * dictionary itself, so lookups match keys by instance.
 */
using System.Collections.Generic;

namespace Nemesis
{
	public class ReadByNameEventParameters : BaseEventParameters
	{
		private Dictionary<NameOffset, object> parameterList;

		public Dictionary<NameOffset, object> ParameterList
		{
			get
			{
				return parameterList;
			}
			set
			{
				parameterList = value;
			}
		}

		public ReadByNameEventParameters(Dictionary<NameOffset, object> parametersList)
		{
			parameterList = parametersList;
		}
	}
}
