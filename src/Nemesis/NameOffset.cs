/*
 * Holds a parameter name-table name and offset as two unsigned values. As a dictionary key it
 * compares by reference, so two instances with equal values are separate keys.
 */
namespace Nemesis
{
	public class NameOffset
	{
		private uint parameterNameTableName;

		private uint parameterNameTableOffset;

		public uint ParameterNameTableName
		{
			get
			{
				return parameterNameTableName;
			}
			set
			{
				parameterNameTableName = value;
			}
		}

		public uint ParameterNameTableOffset
		{
			get
			{
				return parameterNameTableOffset;
			}
			set
			{
				parameterNameTableOffset = value;
			}
		}
	}
}
