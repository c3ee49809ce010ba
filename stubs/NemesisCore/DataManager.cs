// Stand-in for the core library's parameter table (see README.md). The table file (CBF) is text,
// one parameter a line: hex-id name value, for example 0x00120003 EngineSpeed 800.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace NemesisCore
{
    public class DataManager
    {
        private readonly Dictionary<uint, string> names = new Dictionary<uint, string>();
        private readonly Dictionary<uint, string> values = new Dictionary<uint, string>();

        public DataManager(string filePath)
        {
            FilePath = filePath;
            foreach (string line in File.ReadAllLines(filePath))
            {
                string[] fields = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (fields.Length == 3)
                {
                    uint id = Convert.ToUInt32(fields[0], 16);
                    names[id] = fields[1];
                    values[id] = fields[2];
                }
            }
        }

        internal string FilePath { get; private set; }

        public uint GetParameterId(string name)
        {
            foreach (KeyValuePair<uint, string> entry in names)
            {
                if (entry.Value == name)
                {
                    return entry.Key;
                }
            }

            throw NotFound(name);
        }

        public string GetStringParameterValue(uint id)
        {
            if (values.TryGetValue(id, out string value) == false)
            {
                throw NotFound("0x" + id.ToString("X8", CultureInfo.InvariantCulture));
            }

            return value;
        }

        internal string GetParameterName(uint id)
        {
            names.TryGetValue(id, out string name);
            return name;
        }

        internal void SetValue(uint id, string value)
        {
            values[id] = value;
        }

        private static NemesisException NotFound(string parameter)
        {
            return new NemesisException("Unknown parameter " + parameter, NemesisExceptionCode_t.CORE_ERROR, NemesisErrorType_t.LOGIC_ERROR, nameof(DataManager), 0);
        }
    }

    public class ParameterData
    {
        private readonly DataManager dataManager;
        private uint paramId;
        private string value;

        public ParameterData(DataManager dataManager)
        {
            this.dataManager = dataManager;
        }

        public uint ParamId
        {
            get
            {
                return paramId;
            }
            set
            {
                paramId = value;
                ParamName = dataManager.GetParameterName(value);
            }
        }

        public string ParamName { get; private set; }

        public string ParamFormula { get; set; }

        /// <summary>
        /// Accepts a number in the invariant culture; any other text reads back null.
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out _) ? value : null;
            }
        }
    }
}
