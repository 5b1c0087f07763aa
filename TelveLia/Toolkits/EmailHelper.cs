/*
 * Sends mail through the SMTP server named in appSettings. GetModel builds an error report: its
 * sender and recipient come from appSettings, and its subject names the app type, version, company
 * and registration number held in sysPubValue. Send then delivers that report.
 */
using System.Configuration;
using System.Net.Mail;

namespace TelveLia.Toolkits
{
    class EmailHelper
    {
        /// <summary>
        /// 通过 appSettings SmtpServer/SmtpPort 发送邮件
        /// </summary>
        public static void Send(SendEmailInfo info)
        {
            // int.Parse throws when SmtpPort is missing or not a number. The client and the
            // message are both disposed when Send returns or throws, so a failed send still
            // releases them.
            using (SmtpClient client = new SmtpClient(ConfigurationManager.AppSettings["SmtpServer"], int.Parse(ConfigurationManager.AppSettings["SmtpPort"])))
            using (MailMessage mail = new MailMessage(info.From, info.To, info.Subject, info.Body))
            {
                client.Send(mail);
            }
        }
    }

    class SendEmailInfo
    {
        public string From { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }

        /// <summary>
        /// 错误报告：收件人来自 appSettings，主题写明是哪个客户的哪个终端
        /// </summary>
        public static SendEmailInfo GetModel(string text)
        {
            // A missing EmailFrom or EmailTo key leaves From or To null, which the MailMessage
            // constructor in Send rejects.
            return new SendEmailInfo()
            {
                From = ConfigurationManager.AppSettings["EmailFrom"],
                To = ConfigurationManager.AppSettings["EmailTo"],
                Subject = sysPubValue.AppType + sysPubValue.AppVersion + " 错误报告 公司名称：" + sysPubValue.CompanyName + ",注册号：" + sysPubValue.CustRegisterNo,
                Body = text
            };
        }
    }
}
