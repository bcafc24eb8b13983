// Stand-in for the fiscal register SDK (Hugin): a plain in-process stand-in, no device and no
// network traffic. This file: the connection and device description types (Hugin.Common).
using System.Net;

namespace Hugin.Common
{
    /// <summary>How the program talks to the register.</summary>
    public enum IPProtocol
    {
        TCP = 0,
    }

    /// <summary>A link to the register.</summary>
    public interface IConnection
    {
        bool IsOpen { get; }
        int BufferSize { get; set; }
        void Open();
        void Close();
        object ToObject();
    }

    /// <summary>
    /// Keeps the address it is given; Open only marks it open. Nothing is sent anywhere.
    /// </summary>
    public class TCPConnection : IConnection
    {
        public TCPConnection(string ip, int port)
        {
            IP = ip;
            Port = port;
            BufferSize = 1024;
        }

        public string IP { get; private set; }
        public int Port { get; private set; }
        public bool IsOpen { get; private set; }
        public int BufferSize { get; set; }

        public void Open()
        {
            IsOpen = true;
        }

        public void Close()
        {
            IsOpen = false;
        }

        public object ToObject()
        {
            return this;
        }
    }

    /// <summary>What the program tells the register about itself.</summary>
    public class DeviceInfo
    {
        public IPAddress IP { get; set; }
        public IPProtocol IPProtocol { get; set; }
        public string Brand { get; set; }
        public string Model { get; set; }
        public int Port { get; set; }
        public string TerminalNo { get; set; }
        public string Version { get; set; }
        public string SerialNum { get; set; }
    }
}
