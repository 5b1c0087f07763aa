// Stand-in for the remote desktop ActiveX control (outside code; no COM here). It opens no
// session: it shows which session it was asked to open and reports itself connected.
using System;
using System.Windows.Forms;

namespace AxMSTSCLib
{
    public class AxMsRdpClient : Label
    {
        public string Server { get; set; }
        public int Port { get; set; }
        public string Domain { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string StartProgram { get; set; }
        public bool RedirectPrinters { get; set; }

        public event EventHandler OnConnected;

        public void Connect()
        {
            Text = string.Format("远程桌面 {0}:{1}\r\n用户 {2}\\{3}\r\n程序 {4}\r\n打印机重定向 {5}", Server, Port, Domain, UserName, StartProgram, RedirectPrinters);
            if (OnConnected != null)
            {
                OnConnected(this, EventArgs.Empty);
            }
        }
    }
}
