/*
 * Event parameters for a write by ID: maps unsigned parameter IDs to string values, using the
 * caller's dictionary rather than a copy.
 */
using System.Collections.Generic;

namespace Nemesis
{
	public class WriteByIDEventParameters : BaseEventParameters
	{
		private Dictionary<uint, string> paramList;

		public Dictionary<uint, string> ParamList
		{
			get
			{
				return paramList;
			}
			set
			{
				paramList = value;
			}
		}

		public WriteByIDEventParameters(Dictionary<uint, string> parameterList)
		{
			paramList = parameterList;
		}
	}
}
