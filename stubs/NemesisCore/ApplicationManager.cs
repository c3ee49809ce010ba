// Stand-in for the core library's application manager and datalink adapter list (see README.md).
// No datalink hardware is here: the adapters are read from DatalinkAdapters.txt beside this assembly.
using System;
using System.Collections.Generic;
using System.IO;

namespace NemesisCore
{
    public class ApplicationManager
    {
        private static readonly ApplicationManager s_instance = new ApplicationManager();

        public static ApplicationManager Instance
        {
            get { return s_instance; }
        }

        public DatalinkConfiguration DatalinkConfiguration { get; private set; }

        public void Initialize()
        {
            DatalinkConfiguration = DatalinkConfiguration.CreateInstance();
        }

        public void Uninitialize()
        {
            DatalinkConfiguration = null;
        }
    }

    public class DatalinkConfiguration
    {
        private static DatalinkConfiguration s_instance;
        private readonly List<string[]> adapters = new List<string[]>();

        private DatalinkConfiguration(string filePath)
        {
            // One adapter a line: vendor;device;id
            foreach (string line in File.ReadAllLines(filePath))
            {
                string[] fields = line.Split(';');
                if (fields.Length == 3)
                {
                    adapters.Add(fields);
                }
            }
        }

        public static DatalinkConfiguration CreateInstance()
        {
            if (s_instance == null)
            {
                string directory = Path.GetDirectoryName(typeof(DatalinkConfiguration).Assembly.Location);
                s_instance = new DatalinkConfiguration(Path.Combine(directory, "DatalinkAdapters.txt"));
            }

            return s_instance;
        }

        public int GetDeviceId(string vendor, string device)
        {
            foreach (string[] adapter in adapters)
            {
                if (adapter[0] == vendor && adapter[1] == device)
                {
                    return int.Parse(adapter[2], System.Globalization.CultureInfo.InvariantCulture);
                }
            }

            return -1;
        }
    }
}
