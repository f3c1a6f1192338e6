/*
 * Keeps one process-wide table of connected C5100 analyzers, keyed by a name the caller chooses
 * and reached through GetInstance. Add opens the port and stores the analyzer only after Connect
 * succeeds. Find and Remove look an analyzer up by name. GetAllDevices and ToString walk the table
 * under the same lock that Add and Remove use.
 */
using System;
using System.Collections.Generic;
using System.Collections;

using Evdarex.C5100;

using log4net;
using System.Reflection;

namespace Evdarex.BatteryStore.BL
{
	public class DeviceManager
	{
		private static DeviceManager _singleton;
        private ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		/// <summary>
		/// Maps a name to a C5100Analyzer; a Hashtable allows one entry per key.
		/// </summary>
		private Hashtable _deviceTable;
        private object _lock = new object();

        private DeviceManager()
		{
			_deviceTable = new Hashtable();

            log.Debug("DeviceManager completed");
		}

		~DeviceManager()
		{
			_deviceTable.Clear();
			_deviceTable = null;
			_singleton = null;

            log.Debug("~DeviceManager completed");
		}

		public static DeviceManager GetInstance()
		{
			if (_singleton == null)
			{
				_singleton = new DeviceManager();
			}

			return _singleton;
		}

		/// <summary>
		/// Returns null when Connect fails, in which case nothing is stored, and also when the name
		/// is already present. In that second case, Find returns the stored analyzer.
		/// </summary>
		public C5100Analyzer Add(string name, string port)
		{
			// The check, the connect and the insert are one step, so two calls with the same
			// name connect one analyzer.
			lock (_lock)
			{
				if (!_deviceTable.Contains(name))
				{
					C5100Analyzer c5100 = new C5100Analyzer(port);
					if (c5100.Connect())
					{
						_deviceTable.Add(name, c5100);

						log.Debug("Adding C5100 device " + name);

						return c5100;
					}
					else
					{
						c5100 = null;
					}
				}
			}

			return null;
		}

		public C5100Analyzer Find(string name)
		{
			if (_deviceTable.Contains(name))
				return _deviceTable[name] as C5100Analyzer;

			return null;
		}

		public bool Remove(string name)
		{
			if (_deviceTable.Contains(name))
			{
                lock (_lock)
                {
                    _deviceTable.Remove(name);
                }

                log.Debug("Removing C5100 device " + name);
                return true;
			}

			return false;
		}

		/// <summary>
		/// Copies the analyzers into a new list so callers can iterate it without holding the lock.
		/// </summary>
		public ArrayList GetAllDevices()
		{
            ArrayList list = new ArrayList();
			if (_deviceTable != null)
			{
				lock (_lock)
				{
					IDictionaryEnumerator de = _deviceTable.GetEnumerator();
					while (de.MoveNext())
					{
						C5100Analyzer c5100 = de.Value as C5100Analyzer;
						list.Add(c5100);
					}
				}
			}

			return list;
		}

        /// <summary>
        /// Joins the ToString of each analyzer with a trailing comma, e.g. two devices give "A,B,";
        /// an empty table gives an empty string.
        /// </summary>
        public override string ToString()
        {
            string ret = "";
            if (_deviceTable != null)
            {
                lock (_lock)
                {
                    IDictionaryEnumerator de = _deviceTable.GetEnumerator();
                    while (de.MoveNext())
                    {
                        C5100Analyzer c5100 = de.Value as C5100Analyzer;
                        ret += c5100.ToString() + ",";
                    }
                }
            }

            return ret;
        }
	}
}
