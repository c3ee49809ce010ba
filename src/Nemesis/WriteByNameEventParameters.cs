/*
 * Event parameters for a write by name: maps NameOffset keys to string values; the caller's
 * dictionary is kept as is, so lookups match keys by instance.
 */
using System.Collections.Generic;

namespace Nemesis
{
	public class WriteByNameEventParameters : BaseEventParameters
	{
		private Dictionary<NameOffset, string> parameterListValue;

		public Dictionary<NameOffset, string> ParameterList
		{
			get
			{
				return parameterListValue;
			}
			set
			{
				parameterListValue = value;
			}
		}

		public WriteByNameEventParameters(Dictionary<NameOffset, string> parameterList)
		{
			parameterListValue = parameterList;
		}
	}
}
