using System.IO;

namespace TelveLia.Model
{
    /// <summary>
    /// The last good app info from the app server, kept in a local file so a later login can start
    /// without asking for the customer again.
    /// </summary>
    public class ModelCache
    {
        const string cacheFile = "AppInfo.dat";

        /// <summary>
        /// 读取本地保存的终端参数，没有保存过返回 null
        /// </summary>
        public static MessageModel.MessageModel ReadCache()
        {
            if (!File.Exists(cacheFile))
            {
                return null;
            }
            return MessageAnalytical.MessageAnalytical.Analytical(File.ReadAllBytes(cacheFile));
        }

        public static void WriteCache(MessageModel.MessageModel model)
        {
            File.WriteAllBytes(cacheFile, MessageAnalytical.MessageAnalytical.DeAnalytical(model));
        }
    }
}
