/*
 * Catches any exception left unhandled on the WPF dispatcher: it logs the outer message to
 * err.txt, shows the innermost exception unless it matches one socket error text, may launch a
 * repair batch file for two kinds of module or class-registration errors, emails the message, then
 * shuts the application down.
 */
using System;
using System.Linq;
using System.Management;
using System.Net.Sockets;
using System.Windows;
using TelveLia.Toolkits;

namespace TelveLia
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // The innermost exception drives the message box and the text checks below, while the
            // log and the email use the outer message.
            var exLast = GetLastInnerException(e.Exception);
            System.IO.File.AppendAllText("err.txt", "错误时间：" + DateTime.Now.ToString()+"\r\n错误内容：\r\n" + e.Exception.Message);
            if (exLast.Message != "由于套接字没有连接并且(当使用一个 sendto 调用发送数据报套接字时)没有提供地址，发送或接收数据的请求没有被接受。")
            {
                System.Windows.Forms.MessageBox.Show(exLast.StackTrace, exLast.Message);
            }
            if (System.IO.File.Exists("故障修复.bat"))
            {
                if (exLast.Message.Contains("找不到指定的模块") || exLast.Message.Contains("没有注册类别"))
                {
                    System.Diagnostics.Process.Start("故障修复.bat");          
                    MessageBox.Show("由于系统出现错误，示例小卫士已尝试帮您修复请重新登录查看问题是否解决，如果还未解决请联系示例客服QQ：4000000000人工处理");
                }
            }
            EmailHelper.Send(SendEmailInfo.GetModel(e.Exception.Message));
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Follows InnerException to the end of the chain; returns ex itself when it has no inner
        /// exception.
        /// </summary>
        private static Exception GetLastInnerException(Exception ex)
        {
            Exception temp = ex;
            while (temp.InnerException != null)
            {
                temp = temp.InnerException;
            }

            return temp;
        }
    }
}
