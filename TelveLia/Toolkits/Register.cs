/*
 * Looks up a customer's terminal settings by phone over GetAppInfo's shared connection; unlike
 * GetAppInfo.AppInfo, this reply is never written to ModelCache.
 */
namespace TelveLia.Toolkits
{
    class Register
    {
        /// <summary>
        /// 按注册手机获取客户的终端参数；超时返回 null
        /// </summary>
        public static MessageModel.MessageModel Reg(string phone)
        {
            return GetAppInfo.Request(new MessageModel.MessageModel() { CommandType = MessageModel.CmdType.GetCustRegNo, Phone = phone });
        }
    }
}
