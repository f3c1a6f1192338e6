using System;

namespace Evdarex.BatteryStore.DataAccess
{
    /// <summary>
    /// Raised for any failure to reach or use the database.
    /// </summary>
    [Serializable]
    public class EvdarexDataAccessException : Exception
    {
        public EvdarexDataAccessException()
        {
        }

        public EvdarexDataAccessException(string message)
            : base(message)
        {
        }

        public EvdarexDataAccessException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
