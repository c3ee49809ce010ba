/*
 * Event parameters for a read by ID: maps unsigned parameter IDs to object values, keeping the
 * caller's dictionary rather than a copy.
 */
using System.Collections.Generic;

namespace Nemesis
{
	public class ReadByIDEventParameters : BaseEventParameters
	{
		private Dictionary<uint, object> paramList;

		public Dictionary<uint, object> ParamList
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

		public ReadByIDEventParameters(Dictionary<uint, object> parametersList)
		{
			paramList = parametersList;
		}
	}
}
