/*
 * Holds the data types used in exchanges with the instrument: a battery configuration record, a
 * wrapper that classifies and splits raw reply bytes, and a cell-count and capacity range. A
 * Response is built from received bytes. Parse then checks the first byte for NAK, STX or ACK,
 * reads two hex characters as the command number, and splits the rest at commas into Fields.
 * ParseData splits every byte without those checks. Command and Fields keep their defaults until a
 * parse call has run. CCode derives a nominal pack voltage from battery type and cell count, and
 * can log its settings.
 */
namespace Evdarex.C5100.Communication
{
    using System;
    using System.Collections;
    using System.Reflection;
    using log4net;

    public class CCode
    {
        public Int32 BatteryType;
        public Int32 Resolution;
        public Int32 Cells;
        public Int32 Rating;
        public Int32 CRateCharge;
        public Int32 CRateDischarge;
        public Int32 TrickleChargeCurrent;
        public Int32 TrickleDischargeCurrent;
        public Int32 CapacityOffset;
        public Int32 TempLowSetpt;
        public Int32 TempHighSetpt = 50;
        public Int32 Temperature;
        public Int32 NegSlope;

        /// <summary>
        /// These four index fields start at -1, unlike the zero-initialised numeric fields around
        /// them.
        /// </summary>
        public Int32 MaxChargeVoltage_Idx = -1;
        public Int32 MaxStandbyVoltage_Idx = -1;
        public Int32 EndofCharge_Idx = -1;
        public Int32 EndDischargeVoltage_Idx = -1;

        /// <summary>
        /// Nominal pack voltage is the per-cell voltage times Cells. For example, SLA (2 V) with
        /// Cells 6 gives 12. If BatteryType matches no case, GetCellVoltage throws, and the catch
        /// turns that into 0.
        /// </summary>
        public double Voltage
        {
            get
            {
                try
                {
                    return GetCellVoltage((BatteryTypes)BatteryType) * Cells;
                }
                catch(Exception ex)
                {
                    return 0;
                }
                
            }
        }

        public Int32 MaxChargeVoltage_mV;
        public Int32 MaxStandbyVoltage_mV;        
        public Int32 EndofCharge_mV;
        public Int32 EndDischargeVoltage_mV;
        public Int32 EndReconditionVoltage;
        public Int32 TargetCapacity = 80;
        public Int32 ChargeMethod;
        public Int32 ReverseLoad;
        public Int32 Program = 2;

        public Int32 Flags;
        public bool Extended;        

        public string Name = "BATSTORECC";
        protected String _ccodeString = "";
        protected String _defaultCCodeStr = "11040080000565043646";

        public CCode()
		{
        }

        /// <summary>
        /// Returns the stored code string, which starts empty. It is not rebuilt from the numeric
        /// fields.
        /// </summary>
        public override string ToString()
        {
            return _ccodeString;
        }
        /// <summary>
        /// NiMH and NiCd share 1.2 V per cell. Any other value, including an integer cast to the
        /// enum that matches no case, falls through to the throw.
        /// </summary>
        public double GetCellVoltage(BatteryTypes bat)
        {
            switch (bat)
            {
                case BatteryTypes.NiMH:
                case BatteryTypes.NiCd:
                    return 1.2;
                case BatteryTypes.SLA:
                    return 2;
                case BatteryTypes.LiIon:
                    return 3.6;
            }
            throw new Exception("Unknown battery type");
        }

        /// <summary>
        /// Writes one Info line per setting. Temperature, NegSlope, ChargeMethod, ReverseLoad,
        /// EndReconditionVoltage, the trickle currents and the index fields are not included.
        /// </summary>
        public void Log()
        {
            log.Info("BatteryType =" + BatteryType);
            log.Info("Resolution =" + Resolution);
            log.Info("Cells =" + Cells);
            log.Info("Rating =" + Rating);
            log.Info("CRateCharge =" + CRateCharge);
            log.Info("CRateDischarge =" + CRateDischarge);
            log.Info("CapacityOffset =" + CapacityOffset);
            log.Info("TempLowSetpt =" + TempLowSetpt);
            log.Info("TempHighSetpt =" + TempHighSetpt);
            log.Info("MaxStandyVoltage_mV =" + MaxStandbyVoltage_mV);
            log.Info("MaxChargeVoltage_mV =" + MaxChargeVoltage_mV);
            log.Info("EndofCharge_mV =" + EndofCharge_mV);
            log.Info("EndDischargeVoltage_mV =" + EndDischargeVoltage_mV);
            log.Info("TargetCapacity =" + TargetCapacity);
            log.Info("Program =" + Program);
            log.Info("Name =" + Name);
            log.Info("Flags =" + Flags);
            log.Info("Extended =" + Extended);
        }
        /// <summary>
        /// Being protected and static, one logger named after CCode serves all instances and any
        /// subclasses.
        /// </summary>
        protected static readonly ILog log = LogManager.
                                    GetLogger(MethodBase.GetCurrentMethod().
                                    DeclaringType);
    }

    /// <summary>
    /// Wraps one raw reply. Its first byte is compared with the control constants below. Fields
    /// stays null and Command stays 0 until a parse method runs.
    /// </summary>
    public class Response
    {        
        public Int32 Command
        {
            get
            {
                return _command;
            }
        }

        public string[] Fields
        {
            get
            {
                return _fields;
            }
        }

        /// <summary>
        /// True when the reply starts with ACK followed by the characters '0' and 'B', the same
        /// command Parse would read as 0x0B. It indexes _data directly, so it needs at least three
        /// bytes.
        /// </summary>
        public bool IsReadDisplayData
        {
            get
            {
                if (_data[0] == ACK
                    && Convert.ToChar(_data[1]) == '0'
                    &&Convert.ToChar(_data[2]) == 'B')
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Checks only the first byte, so it needs a non-empty buffer.
        /// </summary>
        public bool IsNAK
        {
            get
            {
                if (_data[0] == NAK)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// A null array leaves _data null. ToString then returns an empty string and
        /// IsEventResponse returns false, while the other readers need a buffer.
        /// </summary>
        public Response(byte[] data)
        {
            
            if (data != null)
                _data = data;
            
            _fields = null;
        }

        /// <summary>
        /// CopyTo into a byte array needs every element of the list to be a boxed byte.
        /// </summary>
        public Response(ArrayList data)
        {
            _data = new byte[data.Count];
            data.CopyTo(_data);
        }

        /// <summary>
        /// Gives a dash-separated hex dump; for example, bytes 06 30 42 give "06-30-42".
        /// </summary>
        public override string ToString()
        {
            if (_data != null)
            {
                return System.BitConverter.ToString(_data);
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// The value checkLen, which is Length minus 3, is passed to CRC8.GetCRC. The two uppercase
        /// hex digits of the result must equal the last two bytes of the frame. For example, with a
        /// 10-byte frame, checkLen is 7 and the digits are compared with bytes 8 and 9, while byte
        /// 7 takes no part. Lowercase digits in the frame never match.
        /// </summary>
        private bool ValidateCRC()
        {
            if (_data == null)
            {
                return false;
            }

            Int32 dataLength = _data.Length ;
            //
            // Get crc of the data.
            //
            Int32 checkLen = dataLength - 3;
            byte calcCRC = CRC8.GetCRC(_data, checkLen);
            //
            // Convert to Hex String
            //
            string crc = this.ByteToHexString(calcCRC);
            //
            // Compare 
            //
            if ((crc[0] == (char)_data[checkLen+1])
                && (crc[1] == (char)_data[checkLen+2]))
            {
                return true;
            }
            else
            {
                return false;
            }          
        }
        /// <summary>
        /// Only frames led by STX or ACK are parsed. A NAK or any other first byte returns false
        /// and leaves Fields and Command unchanged.
        /// </summary>
        public bool Parse()
        {
            char[] split = new char[1];
			split[0] = ',';
            //
            // Check if NAK response
            //
            if (_data[0] == NAK)
            {
                //
                //Nothing to parse
                //
                return false;
            }
            //
            // All responses begin with STX (02) or ACK (06)
            //
            if (_data[0] != STX && _data[0] != ACK)
            {
                return false;
            }

            string sCmd;
            // Characters 1 and 2 form a hex command number; for example, '0' and 'B' give 11.
            // Non-hex characters make ToInt16 throw, which is logged, and the method returns
            // false.
            char cmd = Convert.ToChar(_data[1]);
            sCmd = cmd.ToString();
            sCmd += Convert.ToChar(_data[2]).ToString();
            try
            {
                _command = Convert.ToInt16(sCmd, 16);
            }
            catch (Exception cmdException)
            {
                log.Debug(String.Format("Invalid command byte. {0}",this.ToString()),cmdException);
                return false;
            }

            string strData="";
            //
            // Copy the command specific data.
            //
            for (Int32 i = 1; i < _data.Length; i ++)
            {
                strData += Convert.ToChar(_data[i]).ToString();
            }

            _fields = strData.Split(split);
            return true;
        }

        /// <summary>
        /// Splits the whole buffer at commas from byte 0, with no NAK, framing or command checks.
        /// It always returns true and leaves Command unchanged.
        /// </summary>
        public bool ParseData()
        {
            char[] split = new char[1];
			split[0] = ',';

            string strData = "";
            //
            // Copy the command specific data.
            //
            for (int i = 0; i < _data.Length; i++)
            {
                strData += Convert.ToChar(_data[i]).ToString();
            }
            _fields = strData.Split(split);            
            return true;
        }   
        /// <summary>
        /// Only the first byte is tested. A null buffer gives false, but an empty array cannot be
        /// indexed.
        /// </summary>
        public bool IsEventResponse()
        {
            if (_data != null)
            {
                if (_data[0] == STX)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Formats one byte as two uppercase hex digits; for example, 0x3C gives "3C". A single
        /// byte produces no dash for Replace to remove.
        /// </summary>
        private string ByteToHexString(byte i)
        {
            try
            {
                byte[] b = new byte[1];
                b[0] = i;
                string str = System.BitConverter.ToString(b);
                str = str.Replace("-", String.Empty);
                return str;
            }
            catch(Exception ex)
            {
                log.Error("Failed to convert " + i + " to hex string",ex);
                return null;
            }
        }

        private const byte ESC = 0x1B;
        private const byte ACK = 0x06;
        private const byte NAK = 0x15;
        private const byte STX = 0x02;     
        private const byte LF = 0x0A;       
        private const byte COMMA = 0x2C;
        private byte[] _data;
        private Int32 _command;
        private string[] _fields;
	    private static readonly ILog log = LogManager.
                                   GetLogger(MethodBase.GetCurrentMethod().
                                    DeclaringType);
    }

    /// <summary>
    /// Pairs a cell count with a capacity window in mAh. The only constructor overwrites all three
    /// field initialisers.
    /// </summary>
    public class QuickSortRange
    {
        public int CellCount = 1;
        public int MinmAh = 500; // 500mah
        public int MaxmAh = 1500; // 1500mah
        public QuickSortRange(int cell, int min, int max)
        {
            CellCount = cell;
            MinmAh = min;
            MaxmAh = max;
        }
    }
}
