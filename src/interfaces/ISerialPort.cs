namespace GarriDor.interfaces
{
    /// <summary>
    /// The serial port members that Program and GPSPortHandler use.
    /// </summary>
    public interface ISerialPort
    {
        bool DataTerminalReady { get; set; }
        bool RequestToSendEnable { get; set; }
        bool IsOpen { get; }

        void Open();
        void Close();
        void WriteLine(string text);
        void Write(byte[] buffer, int offset, int count);
        int Read(byte[] buffer, int offset, int count);
    }
}
