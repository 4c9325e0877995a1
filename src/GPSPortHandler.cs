/*
 * Owns a serial port and a background reader thread for a GPS receiver. Enable opens the port and,
 * if it is open, starts a thread that reads one byte at a time, logs the bytes in chunks of 16,
 * and hands each byte to ValidateByteDelegate along with the parser state in the thread's locals
 * and the ParseReceivedData event. Disable sets the shared _stopListening flag and closes the
 * port, which ends the loop. The thread then clears IsListeningForData and raises ReadPortStopped
 * with a reason.
 */
namespace GarriDor
{
    using System;
    using System.IO;
    using System.Text;
    using System.Threading;
    using Enums;
    using Exceptions;
    using eventArgs;
    using interfaces;

    public class GPSPortHandler : IGPSPortHandler
    {
        private readonly IDeviceLogger                  _logger;
        private readonly ISerialPort                    _serialPort;
        /// <summary>
        /// Stop request shared with the reader thread: Enable and Disable write it on the caller's
        /// thread, and the read loop checks it before every byte and again in its exception
        /// handler.
        /// </summary>
        private          bool                           _stopListening;
        private          Thread                         _thread;

        /// <summary>
        /// Both dependencies are required; the port is opened only in Enable, not here.
        /// </summary>
        public GPSPortHandler(ISerialPort serialPort, IDeviceLogger logger)
        {
            if (serialPort == null)
            {
                throw new ArgumentNullException("serialPort");
            }

            _serialPort = serialPort;

            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            _logger             = logger;
            _stopListening      = false;
        }

        #region IGPSPortHandler Members

        public event EventHandler<ParseReceivedDataEventArgs>   ParseReceivedData;
        public event EventHandler<ReadPortStoppedEventArgs    > ReadPortStopped;

        /// <summary>
        /// Reflects the port's own open state, so it turns false as soon as Disable closes the
        /// port, possibly before the reader thread has exited.
        /// </summary>
        public bool IsEnabled
        {
            get { return (_serialPort.IsOpen); }
        }

        public bool EmulationEnabled
        {
            get;
            set;
        }

        /// <summary>
        /// The reader thread sets this to true when it starts and back to false just before it
        /// raises ReadPortStopped.
        /// </summary>
        public bool IsListeningForData
        {
            get;
            private set;
        }

        public void Enable()
        {
            // Cleared first so that a stop requested by an earlier Disable does not end the new
            // reader thread at its first loop check.
            _stopListening = false;
            EnableSerialPort();

            // The reader starts only when the port reports open; if Open threw, the
            // GPSEnablePortException has already left this method.
            if (_serialPort.IsOpen)
            {
                EnableSerialReadThread();
            }
        }

        public void Disable()
        {
            try
            {
                // The flag is set before Close so that a read interrupted by the closing port is
                // reported as RequestStopEventTriggered rather than SerialPortReadFailed.
                _stopListening = true;
                _serialPort.Close();
            }
            catch (InvalidOperationException)
            {
                _logger.Info("Trying to close serial port when port already closed.");
            }
        }

        public void WriteCommand(string command)
        {
            // An empty string is rejected the same way as null, with ArgumentNullException.
            if (string.IsNullOrEmpty(command))
            {
                throw new ArgumentNullException("command");
            }

            if (_serialPort.IsOpen)
            {
                try
                {
                    _serialPort.WriteLine(command);
                }
                catch (ArgumentNullException ex)
                {
                    _logger.Error(ex.Message);
                    throw new ArgumentNullException("command");
                }
                catch (InvalidOperationException ex)
                {
                    _logger.Error(ex.Message);
                    throw new GPSWritePortException("The specified serial port is not open.");
                }
                catch (TimeoutException ex)
                {
                    _logger.Error(ex.Message);
                    throw new GPSWritePortException("Unable to send command, write command timed out.");
                }
            }
            else
            {
                throw new GPSWritePortException("GPS handler is not enabled.");
            }
        }

        /// <summary>
        /// Unlike the string overload, an empty array passes this check, and length is handed to
        /// Write unchanged.
        /// </summary>
        public void WriteCommand(byte[] command, int length)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            if (_serialPort.IsOpen)
            {
                try
                {
                    _serialPort.Write(command, 0, length);
                }
                catch (ArgumentNullException ex)
                {
                    _logger.Error(ex.Message);
                    throw new ArgumentNullException("command");
                }
                catch (InvalidOperationException ex)
                {
                    _logger.Error(ex.Message);
                    throw new GPSWritePortException("The specified serial port is not open.");
                }
                catch (TimeoutException ex)
                {
                    _logger.Error(ex.Message);
                    throw new GPSWritePortException("Unable to send command, write command timed out.");
                }
            }
            else
            {
                throw new GPSWritePortException("GPS handler is not enabled.");
            }
        }

        /// <summary>
        /// Per-byte parser supplied by the receiver side; while it is null, the reader still
        /// consumes and logs bytes but nothing is parsed.
        /// </summary>
        public ValidateByte ValidateByteDelegate
        {
            get;
            set;
        }

        #endregion

        #region Private Methods

        private void EnableSerialPort()
        {
            LogSerialPortSettings();
            string messagePrefix = "An error occurred enabling device. Check settings and try again.\n";

            try
            {
                _serialPort.Open();
            }
            catch (InvalidOperationException ex)
            {
                _logger.Error(ex.Message);
                throw new GPSEnablePortException(messagePrefix + "The specified port is open.", ex);
            }
            catch (ArgumentOutOfRangeException ex)
            {
                _logger.Error(ex.Message);
                throw new GPSEnablePortException(messagePrefix + "A port option specified is out of range.", ex);
            }
            catch (ArgumentException ex)
            {
                _logger.Error(ex.Message);
                throw new GPSEnablePortException(messagePrefix + "The port name does not contain 'COM' or file type is not supported.", ex);
            }
            catch (IOException ex)
            {
                _logger.Error(ex.Message);
                throw new GPSEnablePortException(messagePrefix + "The port is in an invalid state or an attempt to set the state or port failed.", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                _logger.Error(ex.Message);
                throw new GPSEnablePortException(messagePrefix + "Unable to access port. Either the port is in use or is not present.", ex);
            }
        }

        private void LogSerialPortSettings()
        {
            _logger.Info(_serialPort.ToString());
        }

        private void EnableSerialReadThread()
        {
            if (!EmulationEnabled)
            {
                _thread      = new Thread(ReadSerialPortByByteThread);
                _thread.Name = "ReadSerialPortThread";
                _thread.IsBackground = true;
                _thread.Start();
            }
            else
            {
                throw new NotImplementedException("No emulator built in yet.");
            }
        }

        /// <summary>
        /// This method will check to see if there is any data to be read.  If there
        /// is it will call the Rx data event to check for a valid command response.
        /// </summary>
        private void ReadSerialPortByByteThread()
        {
            // Defaults to a requested stop; it is replaced only when a read fails without one.
            ReadPortStopReason stopReason     = ReadPortStopReason.RequestStopEventTriggered;
            Exception    stopReasonException = null;

            IsListeningForData = true;

            try
            {
                // The parser state lives in these locals and is passed by ref on every byte, so it
                // persists across bytes within one thread and starts fresh whenever Enable starts
                // a new thread.
                BinaryReadState    readState   = BinaryReadState.WaitingForData;
                StringBuilder      stringData  = new StringBuilder();
                byte[]             byteBuffer  = new byte[5120];
            	byte[]             logByteData = new byte[5120];
                byte[]             tempByte    = new byte[2];
                int                byteBufferSize  = 5120;
                int                byteBufferLength = 0;
                int                headerLength     = 0;
                int                dataLength       = 0;
            	int                count            = 0;

                while (!_stopListening && _serialPort.IsOpen)
                {
                    // Reads a single byte into tempByte[0]; the loop rechecks the stop flag and
                    // the port state between reads.
                    int bytesRead = _serialPort.Read(tempByte, 0, 1);

                    if ( bytesRead == 1 )
                    {
                        logByteData[count] = tempByte[0];
                        count++;

                        // When count reaches 16, the chunk is logged and count resets, so count
                        // never exceeds 16 and up to 15 bytes left at the stop are not logged.
                        if ((count % 16) == 0)
                        {
                            // Encoding.ASCII shows bytes above 0x7F as '?', so binary frames are
                            // only partly readable in the log.
                            _logger.Info(Encoding.ASCII.GetString(logByteData, 0, count));
                            count = 0;
                        }

            			if (ValidateByteDelegate != null)
            			{
            				// ParseReceivedData is passed as its current delegate value, which is
            				// null when nothing has subscribed.
            				ValidateByteDelegate(tempByte[0], ref readState, ref byteBuffer, byteBufferSize, ref byteBufferLength, ref headerLength, ref dataLength, ref stringData, ParseReceivedData);
            			}
                    }
                }

                if (_stopListening || !_serialPort.IsOpen)
                {
                    stopReason = ReadPortStopReason.RequestStopEventTriggered;
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex.Message, ex);
                // Closing the port in Disable ends a blocked Read with an exception; that is a
                // requested stop, not a read failure.
                if (!_stopListening)
                {
                    stopReason = ReadPortStopReason.SerialPortReadFailed;
                    stopReasonException = ex;
                }
            }

            // Cleared before the event so ReadPortStopped handlers already see IsListeningForData
            // as false; the event is raised on the reader thread.
            IsListeningForData = false;

            if (ReadPortStopped != null)
            {
                ReadPortStopped(this, new ReadPortStoppedEventArgs(stopReason, stopReasonException));
            }
        }

        #endregion
    }
}
