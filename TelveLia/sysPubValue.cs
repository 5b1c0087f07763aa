using System;
namespace TelveLia
{
    /// <summary>
    /// Process-wide settings kept in static fields. Every form reads and writes the same values, so
    /// a change made in one place is seen everywhere. Fields never assigned stay null or zero.
    /// </summary>
    internal class sysPubValue
    {
        //公司信息
        public static string CompanyName;
        //IP
        public static string ServerIP;
        //端口
        public static int ServerPort;
        //domain
        public static string ServerDomain;
        //用户名
        public static string ServerName;
        //密码
        public static string ServerPass;
        //程序路径
        public static string ExePath;
        //客户注册码
        public static string CustRegisterNo;
        //本机IP
        public static string LocalIP;

        // 当前语言环境
        public static System.Windows.Forms.InputLanguage CurrentInputLanaguage;

        /// <summary>
        /// 打印机设置
        /// </summary>
        public static MessageModel.PrintModel PrintModel;

        /// <summary>
        /// 0 是没有发现加密狗 1是加密狗
        /// </summary>
        public static int HaveDog;

        /// <summary>
        /// 终端软件的车辆登记信息集合
        /// </summary>
        public static MessageModel.MessageModel modelCache;//引用同一个，修改的时候可能修改到了缓存集合里面的实例。

        /// <summary>
        /// Read-only by convention only. Any assignment changes the value for every reader in the
        /// process.
        /// </summary>
        public static string Key = "DORVONIX.TELVELIA";

        /// <summary>
        /// 程序的版本
        /// </summary>
        public static string AppVersion = "v1.9.8";

        /// <summary>
        /// 程序的类型
        /// </summary>
        public static string AppType = "正式终端";

        // 身份证读取
        public static string ReadType = string.Empty;
        //客户端的注册码
        public static string regCode = new Random().Next(100000, 999999).ToString();
        //是否经过了注册软件
        public static bool FirstReg = false;
    }
}
