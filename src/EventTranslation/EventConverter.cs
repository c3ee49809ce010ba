/*
 * Builds an event from a parameters object or rewrites the fields of an existing event from one.
 * TranslateEvent picks a helper by the runtime class name of the parameters. Each helper casts the
 * existing event and the parameters to its own pair of types. On Create it constructs a new event
 * with the data manager; on Modify it copies the parameter values into the cast existing event;
 * any other ManipulationType returns the cast existing event unchanged. Name-based reads and
 * writes are first turned into dictionaries keyed by a numeric parameter ID, so they yield the
 * same ID-based event types as ID requests.
 */
using Nemesis;
using NemesisCore;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace EventTranslation
{
	internal class EventConverter
	{
		/// <summary>
		/// Returns whatever the chosen helper returns, or null when no case matches.
		/// </summary>
		public Event TranslateEvent(Event existingEvent, BaseEventParameters parameters, DataManager dataManager, ManipulationType manipulationType)
		{
			Event result = null;
			// Matching is on the exact class name without namespace, so a subclass of one of these
			// parameter types falls through and the result stays null.
			switch (parameters.GetType().Name)
			{
				case "ReadByIDEventParameters":
					result = CreateReadById(existingEvent, parameters, dataManager, manipulationType);
					break;

				case "WriteByIDEventParameters":
					result = CreateWriteById(existingEvent, parameters, dataManager, manipulationType);
					break;

				case "ReadByAddressEventParameters":
					result = CreateReadByAddress(existingEvent, parameters, dataManager, manipulationType);
					break;

				case "WriteByAddressEventParameters":
					result = CreateWriteByAddress(existingEvent, parameters, dataManager, manipulationType);
					break;

				case "ReadParameterAddressEventParameters":
					result = CreateReadParamAddress(existingEvent, parameters, dataManager, manipulationType);
					break;

				case "WriteByNameEventParameters":
					result = CreateWriteByName(existingEvent, parameters, dataManager, manipulationType);
					break;

				case "ServiceEventParameters":
					result = CreateService(existingEvent, parameters, dataManager, manipulationType);
					break;

				case "ReadByNameEventParameters":
					result = CreateReadByName(existingEvent, parameters, dataManager, manipulationType);
					break;
			}

			return result;
		}

		private Event CreateWriteById(Event existingEvent, BaseEventParameters parameters, DataManager dataManager, ManipulationType manipulationType)
		{
			// The 'as' casts give null for a mismatched or null input. Create ignores
			// existingEvent, so it may be null there; Modify needs it to be a WriteByIdEvent.
			var writeEvent = existingEvent as WriteByIdEvent;
			var writeParameters = parameters as WriteByIDEventParameters;
			switch (manipulationType)
			{
				case ManipulationType.Create:
					writeEvent = new WriteByIdEvent(dataManager, writeParameters.ParamList);
					break;
				case ManipulationType.Modify:
					writeEvent.ParamList = writeParameters.ParamList;
					break;
			}
			return writeEvent;
		}
		private Event CreateWriteByName(Event existingEvent, BaseEventParameters parameters, DataManager dataManager, ManipulationType manipulationType)
		{
			// Name-based writes produce a WriteByIdEvent, so on Modify the existing event must
			// already be one.
			var writeEvent = existingEvent as WriteByIdEvent;

			var writeParameters = parameters as WriteByNameEventParameters;
			var paramList = new Dictionary<uint, string>();
			foreach (var parameter in writeParameters.ParameterList)
			{
				var tableName = parameter.Key.ParameterNameTableName;
				var tableOffset = parameter.Key.ParameterNameTableOffset;
				// Each part becomes uppercase hex and is padded to four digits. For example, table
				// 0x1A gives "1A", then "0001A", then "001A"; offset 0x5 gives "0005"; together
				// they form "001A0005", parsed as 0x001A0005.
				var tableNameHex = tableName.ToString("X", CultureInfo.InvariantCulture);
				var tableOffsetHex = tableOffset.ToString("X", CultureInfo.InvariantCulture);
				// Prepending three zeros makes even a one-digit string four long, and the
				// Substring keeps the last four. A part already four or more digits long is used
				// unpadded.
				if (tableNameHex.Length < 4)
				{
					tableNameHex = "000" + tableNameHex;
					tableNameHex = tableNameHex.Substring(tableNameHex.Length - 4);
				}
				if (tableOffsetHex.Length < 4)
				{
					tableOffsetHex = "000" + tableOffsetHex;
					tableOffsetHex = tableOffsetHex.Substring(tableOffsetHex.Length - 4);
				}
				// The ID equals (table << 16) | offset when both fit in 16 bits. A combined string
				// over eight hex digits makes uint.Parse throw an OverflowException.
				var paramId = uint.Parse(tableNameHex + tableOffsetHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				// Dictionary.Add throws ArgumentException if two names map to the same ID.
				paramList.Add(paramId, parameter.Value);
			}
			switch (manipulationType)
			{
				case ManipulationType.Create:
					writeEvent = new WriteByIdEvent(dataManager, paramList);
					break;
				case ManipulationType.Modify:
					writeEvent.ParamList = paramList;
					break;
			}
			return writeEvent;
		}
		private Event CreateWriteByAddress(Event existingEvent, BaseEventParameters parameters, DataManager dataManager, ManipulationType manipulationType)
		{
			// Encoding.Default depends on the runtime, so the bytes produced from the same string
			// can differ between platforms.
			var encoding = Encoding.Default;
			var writeEvent = existingEvent as WriteByAddrEvent;
			var writeParameters = parameters as WriteByAddressEventParameters;
			var data = encoding.GetBytes(writeParameters.Data);

			switch (manipulationType)
			{
				case ManipulationType.Create:
					// Constructor order is address, address size, length size, then data.
					writeEvent = new WriteByAddrEvent(dataManager, writeParameters.Address, writeParameters.AddressSize, writeParameters.LengthSize, data);
					break;
				case ManipulationType.Modify:
					// On Modify all four fields are overwritten, including Data with the newly
					// encoded bytes.
					writeEvent.Address = writeParameters.Address;
					writeEvent.AddressSize = writeParameters.AddressSize;
					writeEvent.LengthSize = writeParameters.LengthSize;
					writeEvent.Data = data;
					break;
			}
			return writeEvent;
		}
		private Event CreateService(Event existingEvent, BaseEventParameters parameters, DataManager dataManager, ManipulationType manipulationType)
		{
			var encoding = Encoding.Default;
			var serviceEvent = existingEvent as ServiceEvent;
			var serviceParameters = parameters as ServiceEventParameters;
			// The service ID string is encoded to bytes before the switch, so both Create and
			// Modify use the same byte array.
			var serviceId = encoding.GetBytes(serviceParameters.ServiceID);

			switch (manipulationType)
			{
				case ManipulationType.Create:
					serviceEvent = new ServiceEvent(dataManager, serviceId, serviceParameters.Argument);
					break;
				case ManipulationType.Modify:
					serviceEvent.Arguments = serviceParameters.Argument;
					serviceEvent.ServiceId = serviceId;
					break;
			}
			return serviceEvent;
		}
		private Event CreateReadParamAddress(Event existingEvent, BaseEventParameters parameters, DataManager dataManager, ManipulationType manipulationType)
		{
			var readEvent = existingEvent as ReadParamAddrEvent;
			var readParameters = parameters as ReadParameterAddressEventParameters;

			switch (manipulationType)
			{
				case ManipulationType.Create:
					// The parameter's ParamID is passed unchanged, with no conversion.
					readEvent = new ReadParamAddrEvent(dataManager, readParameters.ParamID);
					break;
				case ManipulationType.Modify:
					readEvent.ParamId = readParameters.ParamID;
					break;
			}
			return readEvent;
		}
		private Event CreateReadById(Event existingEvent, BaseEventParameters parameters, DataManager dataManager, ManipulationType manipulationType)
		{
			var readEvent = existingEvent as ReadByIdEvent;
			var readParameters = parameters as ReadByIDEventParameters;

			switch (manipulationType)
			{
				case ManipulationType.Create:
					readEvent = new ReadByIdEvent(dataManager, readParameters.ParamList);
					break;
				case ManipulationType.Modify:
					readEvent.ParamList = readParameters.ParamList;
					break;
			}
			return readEvent;
		}
		private Event CreateReadByName(Event existingEvent, BaseEventParameters parameters, DataManager dataManager, ManipulationType manipulationType)
		{
			// As with name-based writes, a ReadByIdEvent is produced, and on Modify the existing
			// event must be one.
			var readEvent = existingEvent as ReadByIdEvent;
			var readParameters = parameters as ReadByNameEventParameters;
			// Values are kept as object here, whereas the write path stores strings.
			var paramList = new Dictionary<uint, object>();

			foreach (var parameter in readParameters.ParameterList)
			{
				var tableName = parameter.Key.ParameterNameTableName;
				var tableOffset = parameter.Key.ParameterNameTableOffset;
				var tableNameHex = tableName.ToString("X", CultureInfo.InvariantCulture);
				var tableOffsetHex = tableOffset.ToString("X", CultureInfo.InvariantCulture);
				if (tableNameHex.Length < 4)
				{
					tableNameHex = "000" + tableNameHex;
					tableNameHex = tableNameHex.Substring(tableNameHex.Length - 4);
				}
				if (tableOffsetHex.Length < 4)
				{
					tableOffsetHex = "000" + tableOffsetHex;
					tableOffsetHex = tableOffsetHex.Substring(tableOffsetHex.Length - 4);
				}
				// Same ID derivation as the write path: four hex digits each for table and offset,
				// e.g. table 0x2 and offset 0x10 give "00020010", which is 0x00020010.
				var paramId = uint.Parse(tableNameHex + tableOffsetHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
				// Duplicate IDs throw here as well, before any event is created or changed.
				paramList.Add(paramId, parameter.Value);
			}
			switch (manipulationType)
			{
				case ManipulationType.Create:
					readEvent = new ReadByIdEvent(dataManager, paramList);
					break;
				case ManipulationType.Modify:
					readEvent.ParamList = paramList;
					break;
			}
			return readEvent;
		}
		private Event CreateReadByAddress(Event existingEvent, BaseEventParameters parameters, DataManager dataManager, ManipulationType manipulationType)
		{
			var readEvent = existingEvent as ReadByAddrEvent;
			var readParameters = parameters as ReadByAddressEventParameters;

			switch (manipulationType)
			{
				case ManipulationType.Create:
					// Argument order here is address, address size, length, length size, which
					// differs from the write constructor.
					readEvent = new ReadByAddrEvent(dataManager, readParameters.Address, readParameters.AddressSize, readParameters.Length, readParameters.LengthSize);
					break;
				case ManipulationType.Modify:
					readEvent.Address = readParameters.Address;
					readEvent.AddressSize = readParameters.AddressSize;
					readEvent.Length = readParameters.Length;
					readEvent.LengthSize = readParameters.LengthSize;
					break;
			}
			return readEvent;
		}
	}
}
