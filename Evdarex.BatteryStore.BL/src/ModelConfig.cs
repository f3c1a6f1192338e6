using System.Collections;
using System.Text;

namespace Evdarex.BatteryStore.BL
{
    /// <summary>
    /// Checks the lines of a model configuration file.
    /// </summary>
    public class ModelConfig
    {
        /// <summary>
        /// CRC-32 (IEEE 802.3) over the UTF-8 text of the lines, each followed by a line feed.
        /// </summary>
        public uint CalculateCRC(ArrayList lines)
        {
            uint crc = 0xFFFFFFFF;
            foreach (object line in lines)
            {
                foreach (byte b in Encoding.UTF8.GetBytes(line + "\n"))
                {
                    crc ^= b;
                    for (int i = 0; i < 8; i++)
                    {
                        crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                    }
                }
            }
            return ~crc;
        }
    }
}
