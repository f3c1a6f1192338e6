namespace Evdarex.C5100.Communication
{
    using System;
	using System.Collections;
	using System.IO.Ports;
	using System.Threading;
    using log4net;
    using System.Reflection;
    /// <summary>
    /// This class will open, close and write to the serial port.
    /// </summary>
    public class CommPort
    {
        private static readonly ILog log = LogManager.
                                    GetLogger(MethodBase.GetCurrentMethod().
                                    DeclaringType);

        #region "Member Variables"
        SerialPort _serialPort = null;
        byte[] _buffer = new byte[500];
        /// <summary>
        /// Used both as the port's read and write timeout in milliseconds and as the polling budget
        /// in Read: 1000 ms at 50 ms per pass gives 20 passes.
        /// </summary>
        Int32 _timeout = 1000;
        string _port = "";
        #endregion
        #region "Constructors and destructors"
        /// <summary>
        /// Constructor
        /// </summary>
        public CommPort()
		{
            // Created unconfigured; Open applies the port name and line settings.
            _serialPort = new SerialPort();
		}
        /// <summary>
        /// Destructor
        /// </summary>
        ~CommPort()
        {
            // Close swallows its own exceptions, so finalization does not fail on a port that was
            // never opened.
            Close();
            _serialPort = null;
        }
        #endregion
        #region "Properties"
        public Int32 BaudRate
        {
            get
            {
                return _serialPort.BaudRate;
            }
            set
            {
                _serialPort.BaudRate = value;
            }
        }
        /// <summary>
        /// Also false once the finalizer has set the port to null.
        /// </summary>
        public bool PortOpen
        {
            get
            {
                if ((_serialPort != null) && (_serialPort.IsOpen))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
        }
        #endregion
        #region "Methods"
        /// <summary>
        /// Purpose: This function will open and configure the comm port. Configures 
        ///          for 1 start bit, 1 stop bit, no parity, no flow control. 
        ///          8 bits.  
        /// </summary>
		public bool Open(string port, Int32 baud)
		{
			bool retValue = true;
			try
			{
                _port = port;
                _serialPort.PortName = port;
				_serialPort.BaudRate = baud;
				_serialPort.Parity = Parity.None;
				_serialPort.DataBits = 8;
				_serialPort.StopBits = StopBits.One;
				_serialPort.Handshake = Handshake.None;
				//
				// Set the read/write timeouts
				//
				_serialPort.ReadTimeout = _timeout ;
				_serialPort.WriteTimeout = _timeout ;
                //
                // Stop garbage collection on output stream
                //
                System.GC.SuppressFinalize(_serialPort);
				// Settings are applied before opening; BaseStream, suppressed next, exists only
				// while the port is open.
				_serialPort.Open();
                //
                // Stop garbage collection on output stream
                //
                System.GC.SuppressFinalize(_serialPort.BaseStream);
                log.Info("Port Opened:" + port);
			}
			catch(Exception serialException)
            {
                log.Debug("Error opening port", serialException);    
                // Any failure, such as a missing or busy port, is logged at Debug level and
                // reported as false.
                return false;
            }
			return retValue;
		}

        public void Close()
        {
            try
            {
                if (_serialPort != null)
                {
                    // Undoes the finalization suppression from Open. BaseStream is read before
                    // Close because it is unavailable on a closed port; if the port was never
                    // opened this throws and the catch ends the method.
                    System.GC.ReRegisterForFinalize(_serialPort.BaseStream);
                    _serialPort.Close();
                    System.GC.ReRegisterForFinalize(_serialPort);
                }

            }
            catch(Exception)
            {
            }

        }

        /// <summary>
        /// This function will send a command and read the subsequent response.
        /// The calling function should make sure that a response is expected. If
        /// no response is expected, then you will have a timeout exception.
        /// </summary>
		public bool SendAndReadData( byte[] data, ref byte[] response)
		{
			try
			{
				// Discards stale bytes first so an old reply is not taken as the answer to this
				// command.
				this.Flush();
				if (_serialPort.IsOpen == false)
				{
					return false;
				}
				//
				// Write data to the intrument,data length starts with 1
				//
				_serialPort.Write(data,0, data.GetLength(0));
                //
                // Read the response.
                //
                if (!Read(ref response))
                {
                    return false;
                }

			}
			catch(TimeoutException timeEx)
			{
				return false;
			}
			
			return true;
		}

        /// <summary>
        /// Send Data to the instrument.
        /// </summary>
        public bool Send(byte[] data)
        {
            try
            {
                this.Flush();
                if (_serialPort.IsOpen == false)
                {
                    return false;
                }
                //
                // Write data to the intrument,data length starts with 1
                //
                _serialPort.Write(data, 0, data.GetLength(0));

            }
            catch (TimeoutException timeEx)
            {
                return false;
            }

            return true;

        }
        /// <summary>
        /// Discarding buffers on a closed port would throw, so a closed port is left alone.
        /// </summary>
        public void Flush()
        {
            if (_serialPort.IsOpen == false)
            {
                return ;
            }
            _serialPort.DiscardInBuffer();
            _serialPort.DiscardOutBuffer();
        }

        /// <summary>
        /// Polls every 50 ms and takes one byte at a time until a newline arrives; the newline
        /// stays in response. Returns false with response unchanged if none arrives within about
        /// _timeout ms or within the buffer's 500 bytes. Bytes after the newline stay in the port's
        /// input buffer.
        /// </summary>
        public bool Read(ref byte[] response)
        {
            bool done = false;
            if (_serialPort.IsOpen == true)
            {
                try
                {
                    int num = 0;
                    int total = 0;
                    int timer = _timeout;
                    while (timer > 0 && !done)
                    {
                        Thread.Sleep(50);
                        num = 1;    // 1 byte at a time
                        while (_serialPort.BytesToRead > 0 && total < _buffer.Length)
                        {
                            _serialPort.Read(_buffer, total, num);
                            total += num;
                            if (_buffer[total - 1] == '\n')
                            {
                                done = true;
                                break;
                            }
                        }
                        timer -= 50;
                    }

                    if (done)
                    {
                        response = new byte[total];
                        Array.Copy(_buffer, response, total);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                catch (TimeoutException timeEx)
                {
                    log.Error("Read Timeout Exception");
                }
            }
           
            return false;
        }
        /// <summary>
        /// Returns port names as strings, skipping null or empty entries.
        /// </summary>
        public static ArrayList GetAllPortNames()
        {
            ArrayList list = new ArrayList();
            string[] ports = SerialPort.GetPortNames();
            foreach (string s in ports)
            {
                if (string.IsNullOrEmpty(s))
                    continue;
                list.Add(s);
            }
            return list;
        }
        #endregion
	}
}
