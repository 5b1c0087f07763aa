using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using SocketHelper;
using TelveLia.Model;

namespace TelveLia.Toolkits
{
    /// <summary>
    /// Asks the app server for a customer's terminal settings over one connection, opened on first
    /// use, as YPNews does for the news.
    /// </summary>
    class GetAppInfo
    {
        private static SocketClient client;
        static List<byte> msgList;
        static AutoResetEvent autoEvent;
        static MessageModel.MessageModel reply;

        static GetAppInfo()
        {
            client = SocketConnection.Connect(client_ReceiveFinsh, client_ReceiveMessage);
            if (client == null)
            {
                throw (new Exception("GetAppInfo请求服务器超时，请稍后连接"));
            }
            msgList = new List<byte>();
            autoEvent = new AutoResetEvent(false);
        }

        static void client_ReceiveMessage(object sender, byte[] msgs, int msgLength, Socket client)
        {
            msgList.AddRange(msgs);
        }

        static void client_ReceiveFinsh(object sender, Socket client)
        {
            reply = MessageAnalytical.MessageAnalytical.Analytical(msgList.ToArray());
            msgList.Clear();
            autoEvent.Set();
        }

        /// <summary>
        /// 按加密狗中的客户编号获取终端参数
        /// </summary>
        public static MessageModel.MessageModel AppInfo(string custID)
        {
            return Ask(MessageModel.CmdType.GetAppInfo, custID);
        }

        /// <summary>
        /// 按输入的客户编号获取终端参数
        /// </summary>
        public static MessageModel.MessageModel AppInfo_Inner(string custID)
        {
            return Ask(MessageModel.CmdType.GetAppInfo_Inner, custID);
        }

        /// <summary>
        /// A reply without an error message is kept for ModelCache.ReadCache.
        /// </summary>
        private static MessageModel.MessageModel Ask(MessageModel.CmdType command, string custID)
        {
            MessageModel.MessageModel appInfo = Request(new MessageModel.MessageModel(custID) { CommandType = command });
            if (appInfo != null && string.IsNullOrEmpty(appInfo.ErrMessage))
            {
                ModelCache.WriteCache(appInfo);
            }
            return appInfo;
        }

        /// <summary>
        /// Sends the request and waits at most 10240 ms for the reply; null on timeout.
        /// </summary>
        internal static MessageModel.MessageModel Request(MessageModel.MessageModel msgModel)
        {
            msgModel.AppVersion = sysPubValue.AppVersion;
            reply = null;
            autoEvent.Reset();
            client.SendMessage(MessageAnalytical.MessageAnalytical.DeAnalytical(msgModel));
            autoEvent.WaitOne(1024 * 10);
            return reply;
        }
    }
}
