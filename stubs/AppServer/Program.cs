// Stand-in for the app server (a server that can't be had here). Listens on 127.0.0.1:8031 and
// speaks what TelveLia's SocketHelper speaks: each message is its length as a 4-byte little-endian
// integer, then a MessageModel as MessageAnalytical writes it. Answers GetAppInfo and
// GetAppInfo_Inner by CustID and GetCustRegNo by Phone from the customers file, and GetYPNews
// with the news file's text.
// Usage: mono AppServer.exe [customers.txt] [news.txt]
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MessageModel;

namespace AppServer
{
    class Program
    {
        const string UnknownCustomer = "客户编号不正确或客户信息配置不正确";
        static string customersFile, newsFile;

        static void Main(string[] args)
        {
            customersFile = args.Length > 0 ? args[0] : "customers.txt";
            newsFile = args.Length > 1 ? args[1] : "news.txt";
            TcpListener listener = new TcpListener(IPAddress.Loopback, 8031);
            listener.Start();
            Console.WriteLine("App server stand-in on 127.0.0.1:8031");
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        static void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                byte[] head = new byte[4];
                while (ReadFull(stream, head))
                {
                    byte[] body = new byte[BitConverter.ToInt32(head, 0)];
                    if (!ReadFull(stream, body))
                    {
                        return;
                    }
                    byte[] reply = MessageAnalytical.MessageAnalytical.DeAnalytical(Answer(MessageAnalytical.MessageAnalytical.Analytical(body)));
                    stream.Write(BitConverter.GetBytes(reply.Length), 0, 4);
                    stream.Write(reply, 0, reply.Length);
                }
            }
        }

        static bool ReadFull(Stream stream, byte[] buffer)
        {
            for (int read = 0, count; read < buffer.Length; read += count)
            {
                count = stream.Read(buffer, read, buffer.Length - read);
                if (count == 0)
                {
                    return false;
                }
            }
            return true;
        }

        static MessageModel.MessageModel Answer(MessageModel.MessageModel request)
        {
            Console.WriteLine("{0} CustID={1} Phone={2}", request.CommandType, request.CustID, request.Phone);
            switch (request.CommandType)
            {
                case CmdType.GetYPNews:
                    return new MessageModel.MessageModel(request.CustID) { CommandType = request.CommandType, YPNews = File.ReadAllText(newsFile, Encoding.UTF8) };
                case CmdType.GetAppInfo:
                case CmdType.GetAppInfo_Inner:
                    return Customer(request.CommandType, fields => fields[0] == request.CustID);
                case CmdType.GetCustRegNo:
                    return Customer(request.CommandType, fields => fields[1] == request.Phone);
                default:
                    return new MessageModel.MessageModel(request.CustID) { CommandType = request.CommandType, ErrMessage = "不支持的命令" };
            }
        }

        /// <summary>
        /// One customer a line, '|'-separated: CustID|Phone|CompanyName|AppServerIP|AppServerPort|
        /// AppServerDomain|UserID|AppServerPwd|AppServerPath|PrintModel|HaveDog. '#' starts a comment.
        /// </summary>
        static MessageModel.MessageModel Customer(CmdType command, Func<string[], bool> match)
        {
            string[] fields = File.ReadAllLines(customersFile, Encoding.UTF8)
                .Where(line => line.Trim().Length > 0 && !line.StartsWith("#"))
                .Select(line => line.Split('|'))
                .FirstOrDefault(match);
            if (fields == null)
            {
                return new MessageModel.MessageModel() { CommandType = command, ErrMessage = UnknownCustomer };
            }
            return new MessageModel.MessageModel(fields[0])
            {
                CommandType = command,
                Phone = fields[1],
                CompanyName = fields[2],
                AppServerIP = fields[3],
                AppServerPort = int.Parse(fields[4]),
                AppServerDomain = fields[5],
                UserID = fields[6],
                AppServerPwd = fields[7],
                AppServerPath = fields[8],
                PrintModel = (PrintModel)Enum.Parse(typeof(PrintModel), fields[9]),
                HaveDog = int.Parse(fields[10])
            };
        }
    }
}
