/*
 * Builds new NemesisCore events, or updates existing ones, from Nemesis parameter objects, with
 * one helper for each parameter kind. CreateEvent picks the helper by comparing the parameter
 * object's runtime type name with strings fetched through LookupString. Each helper then casts its
 * arguments to its own event and parameter types. With ManipulationType.Create a helper constructs
 * a fresh event bound to the given DataManager; with Modify it overwrites fields of the existing
 * event in place and returns that same object. The by-name helpers turn each name-table key into a
 * numeric parameter ID and produce by-ID events, and the write-by-address and service helpers
 * encode strings to bytes first.
 */
using System.Collections.Generic;
using System.Text;
using Nemesis;
using NemesisCore;
using System.Globalization;

namespace EventBridge
{
    class EventFactory
    {
        /// <summary>
        /// Returns null when the type name matches none of the eight looked-up strings, or when the
        /// chosen helper returns null. The first matching branch wins. Matching uses the simple
        /// Name rather than the full name, so parameter types from different namespaces that share
        /// a simple name go to the same helper.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public NemesisCore.Event CreateEvent(NemesisCore.Event existingEvent, Nemesis.BaseEventParameters parameters, NemesisCore.DataManager dataManager, Nemesis.ManipulationType manipulationType)
        {
            NemesisCore.Event createdEvent = null;
            // GetType throws NullReferenceException when parameters is null, before any lookup
            // happens.
            string typeName = parameters.GetType().Name;
            if (typeName == LookupString(0))
            {
                createdEvent = CreateReadByAddressEvent(existingEvent, parameters, dataManager, manipulationType);
            }
            else if (typeName == LookupString(60))
            {
                createdEvent = CreateReadByIdEvent(existingEvent, parameters, dataManager, manipulationType);
            }
            else if (typeName == LookupString(110))
            {
                createdEvent = CreateReadByNameEvent(existingEvent, parameters, dataManager, manipulationType);
            }
            else if (typeName == LookupString(164))
            {
                createdEvent = CreateReadParameterAddressEvent(existingEvent, parameters, dataManager, manipulationType);
            }
            else if (typeName == LookupString(238))
            {
                createdEvent = CreateServiceEvent(existingEvent, parameters, dataManager, manipulationType);
            }
            else if (typeName == LookupString(286))
            {
                createdEvent = CreateWriteByAddressEvent(existingEvent, parameters, dataManager, manipulationType);
            }
            else if (typeName == LookupString(348))
            {
                createdEvent = CreateWriteByIdEvent(existingEvent, parameters, dataManager, manipulationType);
            }
            else if (typeName == LookupString(400))
            {
                createdEvent = CreateWriteByNameEvent(existingEvent, parameters, dataManager, manipulationType);
            }

            return createdEvent;
        }

        /// <summary>
        /// Every string this class compares against or formats with comes from ResourceLookup by a
        /// fixed integer index, so changing that table changes both dispatch and ID formatting
        /// here.
        /// </summary>
        private static string LookupString(int index)
        {
            return ResourceStrings.ResourceLookup.Gf5Ew6QMJk(index);
        }

        /// <summary>
        /// For Modify, existingEvent must be a WriteByIdEvent; any other type makes the as-cast
        /// yield null, and the assignment then throws NullReferenceException. For a
        /// ManipulationType other than Create or Modify, the cast result is returned untouched, and
        /// that result is null if the type did not match.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static NemesisCore.Event CreateWriteByIdEvent(object existingEvent, object parameters, object dataManager, Nemesis.ManipulationType manipulationType)
        {
            NemesisCore.WriteByIdEvent writeEvent = existingEvent as NemesisCore.WriteByIdEvent;
            Nemesis.WriteByIDEventParameters writeParameters = parameters as Nemesis.WriteByIDEventParameters;
            if (manipulationType == Nemesis.ManipulationType.Create)
            {
                writeEvent = new NemesisCore.WriteByIdEvent((NemesisCore.DataManager)dataManager, writeParameters.ParamList);
            }
            else if (manipulationType == Nemesis.ManipulationType.Modify)
            {
                writeEvent.ParamList = writeParameters.ParamList;
            }

            return writeEvent;
        }

        /// <summary>
        /// Turns a by-name write into a WriteByIdEvent. Each NameOffset key becomes a uint ID, each
        /// string value is kept, and the resulting dictionary either seeds a new event or replaces
        /// the existing event's ParamList.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static NemesisCore.Event CreateWriteByNameEvent(object existingEvent, object parameters, object dataManager, Nemesis.ManipulationType manipulationType)
        {
            NemesisCore.WriteByIdEvent writeEvent = existingEvent as NemesisCore.WriteByIdEvent;
            Nemesis.WriteByNameEventParameters writeParameters = parameters as Nemesis.WriteByNameEventParameters;
            Dictionary<uint, string> parameterIds = new Dictionary<uint, string>();
            foreach (KeyValuePair<Nemesis.NameOffset, string> parameter in writeParameters.ParameterList)
            {
                uint nameTableName = parameter.Key.ParameterNameTableName;
                uint nameTableOffset = parameter.Key.ParameterNameTableOffset;
                // Both halves are formatted with the same looked-up format string under the
                // invariant culture, so the output does not depend on the machine's culture
                // settings.
                string nameText = nameTableName.ToString(LookupString(456), CultureInfo.InvariantCulture);
                string offsetText = nameTableOffset.ToString(LookupString(456), CultureInfo.InvariantCulture);
                // Padding prepends the looked-up prefix and keeps only the last four characters,
                // so a shorter text becomes exactly four characters long. A text that is already
                // four characters or longer is left whole, not trimmed.
                if (nameText.Length < 4)
                {
                    nameText = LookupString(462) + nameText;
                    nameText = nameText.Substring(nameText.Length - 4);
                }

                if (offsetText.Length < 4)
                {
                    offsetText = LookupString(462) + offsetText;
                    offsetText = offsetText.Substring(offsetText.Length - 4);
                }

                // The concatenation is parsed as hex. When both halves are four hex digits, the
                // result holds the name value in the upper 16 bits and the offset in the lower 16;
                // for example, halves 0012 and 0034 give 0x00120034, which is 1179700. A combined
                // text longer than eight hex digits throws OverflowException, and any non-hex
                // character throws FormatException.
                uint parameterId = uint.Parse(nameText + offsetText, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                // Add throws ArgumentException if two keys produce the same ID, so duplicate
                // name/offset pairs abort the whole build.
                parameterIds.Add(parameterId, parameter.Value);
            }

            // The ID map is built before this branch, so on Modify a bad key fails before the
            // existing event is changed at all.
            if (manipulationType == Nemesis.ManipulationType.Create)
            {
                writeEvent = new NemesisCore.WriteByIdEvent((NemesisCore.DataManager)dataManager, parameterIds);
            }
            else if (manipulationType == Nemesis.ManipulationType.Modify)
            {
                writeEvent.ParamList = parameterIds;
            }

            return writeEvent;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static NemesisCore.Event CreateWriteByAddressEvent(object existingEvent, object parameters, object dataManager, Nemesis.ManipulationType manipulationType)
        {
            // The bytes that Encoding.Default produces depend on the platform and runtime, so the
            // same Data string can yield different bytes on different machines.
            Encoding encoding = Encoding.Default;
            NemesisCore.WriteByAddrEvent writeEvent = existingEvent as NemesisCore.WriteByAddrEvent;
            Nemesis.WriteByAddressEventParameters writeParameters = parameters as Nemesis.WriteByAddressEventParameters;
            // The string is encoded once before the branch, and both Create and Modify use the
            // resulting bytes. A null Data string makes GetBytes throw ArgumentNullException.
            byte[] data = encoding.GetBytes(writeParameters.Data);
            if (manipulationType == Nemesis.ManipulationType.Create)
            {
                writeEvent = new NemesisCore.WriteByAddrEvent((NemesisCore.DataManager)dataManager, writeParameters.Address, writeParameters.AddressSize, writeParameters.LengthSize, data);
            }
            else if (manipulationType == Nemesis.ManipulationType.Modify)
            {
                // Modify sets the four fields one at a time rather than rebuilding the event, so
                // any other state the event holds is kept.
                writeEvent.Address = writeParameters.Address;
                writeEvent.AddressSize = writeParameters.AddressSize;
                writeEvent.LengthSize = writeParameters.LengthSize;
                writeEvent.Data = data;
            }

            return writeEvent;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static NemesisCore.Event CreateServiceEvent(object existingEvent, object parameters, object dataManager, Nemesis.ManipulationType manipulationType)
        {
            Encoding encoding = Encoding.Default;
            NemesisCore.ServiceEvent serviceEvent = existingEvent as NemesisCore.ServiceEvent;
            Nemesis.ServiceEventParameters serviceParameters = parameters as Nemesis.ServiceEventParameters;
            // ServiceID is encoded with the same platform-dependent encoding as the write data,
            // before the branch.
            byte[] serviceId = encoding.GetBytes(serviceParameters.ServiceID);
            if (manipulationType == Nemesis.ManipulationType.Create)
            {
                serviceEvent = new NemesisCore.ServiceEvent((NemesisCore.DataManager)dataManager, serviceId, serviceParameters.Argument);
            }
            else if (manipulationType == Nemesis.ManipulationType.Modify)
            {
                // If Argument is not a string at run time, this cast throws InvalidCastException.
                // The Create path passes Argument to the constructor without a cast.
                serviceEvent.Arguments = (string)serviceParameters.Argument;
                serviceEvent.ServiceId = serviceId;
            }

            return serviceEvent;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static NemesisCore.Event CreateReadParameterAddressEvent(object existingEvent, object parameters, object dataManager, Nemesis.ManipulationType manipulationType)
        {
            // Only ParamID is carried over. On Modify, existingEvent must be a ReadParamAddrEvent,
            // or the field assignment throws NullReferenceException.
            NemesisCore.ReadParamAddrEvent readEvent = existingEvent as NemesisCore.ReadParamAddrEvent;
            Nemesis.ReadParameterAddressEventParameters readParameters = parameters as Nemesis.ReadParameterAddressEventParameters;
            if (manipulationType == Nemesis.ManipulationType.Create)
            {
                readEvent = new NemesisCore.ReadParamAddrEvent((NemesisCore.DataManager)dataManager, readParameters.ParamID);
            }
            else if (manipulationType == Nemesis.ManipulationType.Modify)
            {
                readEvent.ParamId = readParameters.ParamID;
            }

            return readEvent;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static NemesisCore.Event CreateReadByIdEvent(object existingEvent, object parameters, object dataManager, Nemesis.ManipulationType manipulationType)
        {
            // Same pattern as CreateWriteByIdEvent, but for reads: ParamList is passed straight
            // through, and on Modify existingEvent must be a ReadByIdEvent.
            NemesisCore.ReadByIdEvent readEvent = existingEvent as NemesisCore.ReadByIdEvent;
            Nemesis.ReadByIDEventParameters readParameters = parameters as Nemesis.ReadByIDEventParameters;
            if (manipulationType == Nemesis.ManipulationType.Create)
            {
                readEvent = new NemesisCore.ReadByIdEvent((NemesisCore.DataManager)dataManager, readParameters.ParamList);
            }
            else if (manipulationType == Nemesis.ManipulationType.Modify)
            {
                readEvent.ParamList = readParameters.ParamList;
            }

            return readEvent;
        }

        /// <summary>
        /// Derives IDs exactly as CreateWriteByNameEvent does, but keeps the values as object and
        /// yields a ReadByIdEvent. Unlike the other helpers, this one is an instance method with
        /// typed parameters, so dataManager needs no cast.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private NemesisCore.Event CreateReadByNameEvent(NemesisCore.Event existingEvent, Nemesis.BaseEventParameters parameters, NemesisCore.DataManager dataManager, Nemesis.ManipulationType manipulationType)
        {
            NemesisCore.ReadByIdEvent readEvent = existingEvent as NemesisCore.ReadByIdEvent;
            Nemesis.ReadByNameEventParameters readParameters = parameters as Nemesis.ReadByNameEventParameters;
            Dictionary<uint, object> parameterIds = new Dictionary<uint, object>();
            foreach (KeyValuePair<Nemesis.NameOffset, object> parameter in readParameters.ParameterList)
            {
                uint nameTableName = parameter.Key.ParameterNameTableName;
                uint nameTableOffset = parameter.Key.ParameterNameTableOffset;
                string nameText = nameTableName.ToString(LookupString(456), CultureInfo.InvariantCulture);
                string offsetText = nameTableOffset.ToString(LookupString(456), CultureInfo.InvariantCulture);
                // Name and offset texts shorter than four characters are left-padded to exactly
                // four; longer ones stay whole and can push the parse below into overflow.
                if (nameText.Length < 4)
                {
                    nameText = LookupString(462) + nameText;
                    nameText = nameText.Substring(nameText.Length - 4);
                }

                if (offsetText.Length < 4)
                {
                    offsetText = LookupString(462) + offsetText;
                    offsetText = offsetText.Substring(offsetText.Length - 4);
                }

                // With two four-digit halves, the name becomes the upper 16 bits and the offset
                // the lower 16, exactly as on the write path.
                uint parameterId = uint.Parse(nameText + offsetText, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                // A repeated ID throws ArgumentException here and discards the partly built map.
                parameterIds.Add(parameterId, parameter.Value);
            }

            // Because the conversion loop runs first, a malformed key stops the method before
            // either branch creates or changes an event.
            if (manipulationType == Nemesis.ManipulationType.Create)
            {
                readEvent = new NemesisCore.ReadByIdEvent(dataManager, parameterIds);
            }
            else if (manipulationType == Nemesis.ManipulationType.Modify)
            {
                readEvent.ParamList = parameterIds;
            }

            return readEvent;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static NemesisCore.Event CreateReadByAddressEvent(object existingEvent, object parameters, object dataManager, Nemesis.ManipulationType manipulationType)
        {
            // On Modify, existingEvent must be a ReadByAddrEvent, or the first field assignment
            // throws NullReferenceException.
            NemesisCore.ReadByAddrEvent readEvent = existingEvent as NemesisCore.ReadByAddrEvent;
            Nemesis.ReadByAddressEventParameters readParameters = parameters as Nemesis.ReadByAddressEventParameters;
            if (manipulationType == Nemesis.ManipulationType.Create)
            {
                // Length comes before LengthSize in this constructor call, whereas the write
                // constructor takes LengthSize followed by the data bytes.
                readEvent = new NemesisCore.ReadByAddrEvent((NemesisCore.DataManager)dataManager, readParameters.Address, readParameters.AddressSize, readParameters.Length, readParameters.LengthSize);
            }
            else if (manipulationType == Nemesis.ManipulationType.Modify)
            {
                // Modify copies all four addressing fields individually, so the returned object is
                // the same instance that was passed in.
                readEvent.Address = readParameters.Address;
                readEvent.AddressSize = readParameters.AddressSize;
                readEvent.Length = readParameters.Length;
                readEvent.LengthSize = readParameters.LengthSize;
            }

            return readEvent;
        }
    }
}
