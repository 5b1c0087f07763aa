using System;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SocketHelper
{
    /// <summary>
    /// Called for each chunk of a reply as it arrives; msgs holds exactly msgLength bytes.
    /// </summary>
    public delegate void ReceiveMessageHandler(object sender, byte[] msgs, int msgLength, Socket client);

    public class SocketConnection
    {
        /// <summary>
        /// Connects to the app server named by appSettings SocketServer and SocketPort. Returns null
        /// when the server can't be reached.
        /// </summary>
        public static SocketClient Connect(Action<object, Socket> receiveFinish, ReceiveMessageHandler receiveMessage)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(ConfigurationManager.AppSettings["SocketServer"], int.Parse(ConfigurationManager.AppSettings["SocketPort"]));
            }
            catch (SocketException)
            {
                socket.Close();
                return null;
            }
            return new SocketClient(socket, receiveFinish, receiveMessage);
        }
    }

    /// <summary>
    /// Each message on the wire is its length as a 4-byte little-endian integer, then the bytes.
    /// Replies are read on a background thread and handed to the two callbacks.
    /// </summary>
    public class SocketClient
    {
        Socket socket;
        Action<object, Socket> receiveFinish;
        ReceiveMessageHandler receiveMessage;

        public IPAddress LocalIP { get; private set; }

        internal SocketClient(Socket socket, Action<object, Socket> receiveFinish, ReceiveMessageHandler receiveMessage)
        {
            this.socket = socket;
            this.receiveFinish = receiveFinish;
            this.receiveMessage = receiveMessage;
            LocalIP = ((IPEndPoint)socket.LocalEndPoint).Address;
            new Thread(Receive) { IsBackground = true }.Start();
        }

        public void SendMessage(byte[] msg)
        {
            byte[] frame = new byte[msg.Length + 4];
            BitConverter.GetBytes(msg.Length).CopyTo(frame, 0);
            msg.CopyTo(frame, 4);
            socket.Send(frame);
        }

        private void Receive()
        {
            byte[] buffer = new byte[8192];
            try
            {
                while (true)
                {
                    int length = 0;
                    for (int read = 0; read < 4; read++)
                    {
                        if (socket.Receive(buffer, 1, SocketFlags.None) == 0)
                        {
                            return;
                        }
                        length |= buffer[0] << (8 * read);
                    }
                    while (length > 0)
                    {
                        int count = socket.Receive(buffer, Math.Min(buffer.Length, length), SocketFlags.None);
                        if (count == 0)
                        {
                            return;
                        }
                        byte[] chunk = new byte[count];
                        Array.Copy(buffer, chunk, count);
                        receiveMessage(this, chunk, count, socket);
                        length -= count;
                    }
                    receiveFinish(this, socket);
                }
            }
            catch (SocketException)
            {
                // The connection was closed; nothing more will arrive.
            }
        }
    }
}
