/*
 * Posts a phone number and a text as form fields to the SMS gateway URL in appSettings and returns
 * the gateway's reply, decoded as UTF-8 and trimmed.
 */
using System.Collections.Specialized;
using System.Configuration;
using System.Net;
using System.Text;

namespace TelveLia.Toolkits
{
    class SendMS
    {
        /// <summary>
        /// 通过短信网关(appSettings SmsUrl)发送短信，内容为空时发送本机注册码。返回网关的代码，"00" 为发送成功；网关无法连接时返回错误信息
        /// </summary>
        public string SendS(string phone, string content)
        {
            // A null or empty content falls back to sysPubValue.regCode, so SendS(phone, null)
            // texts the registration code.
            if (string.IsNullOrEmpty(content))
            {
                content = sysPubValue.regCode;
            }
            using (WebClient client = new WebClient())
            {
                NameValueCollection values = new NameValueCollection();
                values.Add("phone", phone);
                values.Add("content", content);
                try
                {
                    return Encoding.UTF8.GetString(client.UploadValues(ConfigurationManager.AppSettings["SmsUrl"], values)).Trim();
                }
                catch (WebException ex)
                {
                    // Only WebException is caught, and its message is returned where a gateway
                    // code would be. A caller can tell the two apart only by comparing with "00".
                    return ex.Message;
                }
            }
        }
    }
}
