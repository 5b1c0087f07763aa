/*
 * Fetches news text from a server. The static constructor connects once; GetNews sends a request
 * and blocks on autoEvent, while the receive callback gathers bytes into msgList and the finish
 * callback parses them, stores the news in content and signals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SocketHelper;
using System.Net.Sockets;
using MessageModel;
using MessageAnalytical;
using System.Windows.Forms;
using System.Threading;

namespace TelveLia.Toolkits
{
    class YPNews
    {
        private static SocketClient client;
        static List<byte> msgList;
        static AutoResetEvent autoEvent ;
        static string content = string.Empty;

        /// <summary>
        /// Runs once before first use; a throw here makes every later use of the class fail with a
        /// TypeInitializationException.
        /// </summary>
        static YPNews()
        {
            client = SocketConnection.Connect(client_ReceiveFinsh, client_ReceiveMessage);

            if (client == null)
            {
                throw (new Exception("GetAppInfo请求服务器超时，请稍后连接"));
            }
            else if (client.LocalIP == null)
            {
                MessageBox.Show("本地连接好像有点问题,如果您能正常上网请联系软件开发商否则联系网络管理员", "糟糕！连接服务器失败啦");
                throw (new Exception("本地连接好像有点问题,如果您能正常上网请联系软件开发商否则联系网络管理员"));
            }
            sysPubValue.LocalIP = client.LocalIP.ToString();
            msgList = new List<byte>();
            autoEvent = new AutoResetEvent(false);
        }

        static void client_ReceiveMessage(object sender, byte[] msgs, int msgLength, Socket client)
        {
            msgList.AddRange(msgs);
        }

        static void client_ReceiveFinsh(object sender, Socket client)
        {
            MessageModel.MessageModel msgModel = MessageAnalytical.MessageAnalytical.Analytical(msgList.ToArray());
            if (msgModel != null)
            {
                content = msgModel.YPNews;
            }
            // Cleared before Set so this reply's bytes do not leak into the next one.
            msgList.Clear();
            autoEvent.Set();
        }

        public static string GetNews(int haveDog,string custID, string uid)
        {
            if (client != null)
            {
                MessageModel.MessageModel msgModel = new MessageModel.MessageModel()
                {
                    CommandType = MessageModel.CmdType.GetYPNews,
                    CustID = custID,
                    UserID = uid,
                    AppVersion = sysPubValue.AppVersion,
                    HaveDog = haveDog
                };
                // Drops a leftover signal so the wait below is for this request's reply.
                autoEvent.Reset();
                client.SendMessage(MessageAnalytical.MessageAnalytical.DeAnalytical(msgModel));
                // Waits at most 1024 * 10 = 10240 ms; the result is ignored, so a timeout falls
                // through to the check below.
                autoEvent.WaitOne(1024 * 10);
            }
            // content keeps the last reply, so a timeout returns earlier news; with none yet, the
            // timeout text is stored and returned.
            if (string.IsNullOrEmpty(content))
            {
                content = "获取新闻超时...";
            }
            return content;
        }
    }
}
