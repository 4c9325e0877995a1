/*
 * Adapts a System.IO.Ports.SerialPort to ISerialPort, so code written against the interface can
 * drive a real port while tests substitute a double. Each member forwards straight to the single
 * wrapped port, which the constructor creates and the class keeps for its whole life. Open must
 * succeed before reads and writes.
 */
namespace GarriDor
{
    using System.IO.Ports;
    using Enums;
    using interfaces;

    /// <summary>
    /// ISerialPort over System.IO.Ports.SerialPort.
    /// </summary>
    public class DeviceSerialPort : ISerialPort
    {
        private readonly SerialPort _serialPort;

        public DeviceSerialPort(string portName, BaudRate baudRate)
        {
            // The enum's value is the rate in bits per second, so Baud38400 passes 38400; parity,
            // data bits and stop bits keep SerialPort's defaults.
            _serialPort = new SerialPort(portName, (int)baudRate);
        }

        public bool DataTerminalReady
        {
            get { return _serialPort.DtrEnable; }
            set { _serialPort.DtrEnable = value; }
        }

        public bool RequestToSendEnable
        {
            get { return _serialPort.RtsEnable; }
            set { _serialPort.RtsEnable = value; }
        }

        public bool IsOpen
        {
            get { return _serialPort.IsOpen; }
        }

        public void Open()
        {
            _serialPort.Open();
        }

        public void Close()
        {
            _serialPort.Close();
        }

        public void WriteLine(string text)
        {
            _serialPort.WriteLine(text);
        }

        public void Write(byte[] buffer, int offset, int count)
        {
            _serialPort.Write(buffer, offset, count);
        }

        public int Read(byte[] buffer, int offset, int count)
        {
            // Returns the number of bytes actually read, which can be fewer than count.
            return _serialPort.Read(buffer, offset, count);
        }

        public override string ToString()
        {
            return string.Format("Port:{0},BaudRate:{1},Parity:{2},DataBits:{3},StopBits:{4},DTR:{5},RTS:{6}",
                                 _serialPort.PortName, _serialPort.BaudRate, _serialPort.Parity, _serialPort.DataBits,
                                 _serialPort.StopBits, _serialPort.DtrEnable, _serialPort.RtsEnable);
        }
    }
}
