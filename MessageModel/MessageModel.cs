/*
 * Defines a serializable message that carries a command code and a flat set of customer,
 * application-server and print settings, along with the enums for the command and the print mode.
 * Callers set CommandType and whichever fields that command uses. The class does no checking, so
 * any field may be null or zero.
 */
using System;

namespace MessageModel
{
    /// <summary>
    /// Runtime serialization copies the private backing fields, so renaming or retyping one changes
    /// the serialized shape that any reader of the message expects.
    /// </summary>
    [Serializable]
    public class MessageModel
    {
        private CmdType _commandType;
        private string _custID;
        private string _appServerIP;
        private int _appServerPort;
        private string _appServerDomain;
        private string _appServerPath;
        private string _appServerPwd;
        private string _companyName;
        private string _phone;
        private string _userID;
        private string _ypNews;
        private string _tag;
        private string _errMessage;
        private string _appVersion;
        private PrintModel _printModel;
        private int _haveDog;
        private string _custType;

        /// <summary>
        /// Every string field starts null, AppServerPort and HaveDog start at 0, and CommandType
        /// starts at None because None is 0.
        /// </summary>
        public MessageModel() { }

        /// <summary>
        /// Sets only CustID; all other members keep their defaults.
        /// </summary>
        public MessageModel(string custID)
        {
            this.CustID = custID;
        }

        public CmdType CommandType { get => _commandType; set => _commandType = value; }
        public string CustID { get => _custID; set => _custID = value; }
        public string AppServerIP { get => _appServerIP; set => _appServerIP = value; }
        public int AppServerPort { get => _appServerPort; set => _appServerPort = value; }
        public string AppServerDomain { get => _appServerDomain; set => _appServerDomain = value; }
        public string AppServerPath { get => _appServerPath; set => _appServerPath = value; }
        public string AppServerPwd { get => _appServerPwd; set => _appServerPwd = value; }
        public string CompanyName { get => _companyName; set => _companyName = value; }
        public string Phone { get => _phone; set => _phone = value; }
        public string UserID { get => _userID; set => _userID = value; }
        public string YPNews { get => _ypNews; set => _ypNews = value; }
        public string Tag { get => _tag; set => _tag = value; }
        public string ErrMessage { get => _errMessage; set => _errMessage = value; }
        public string AppVersion { get => _appVersion; set => _appVersion = value; }
        public PrintModel PrintModel { get => _printModel; set => _printModel = value; }
        public int HaveDog { get => _haveDog; set => _haveDog = value; }
        public string CustType { get => _custType; set => _custType = value; }
    }

    /// <summary>
    /// Values are explicit, so each command keeps a fixed number; renumbering changes what a stored
    /// or compared number means.
    /// </summary>
    public enum CmdType
    {
        None = 0,
        GetAppInfo = 1,
        GetCustRegNo = 2,
        RegComplete = 3,
        GetYPNews = 4,
        GetAppInfo_Inner = 5,
        GetAppInfo_NoDog = 6,
        LoginRecord = 7,
        GetCustRegNo_NoDog = 8,
        RegComplete_NoDog = 9
    }

    public enum PrintModel
    {
        /// <summary>
        /// A new MessageModel gets drive (0), not None, because None is -1 and fields start at
        /// zero.
        /// </summary>
        None = -1,
        drive = 0,
        thinprint = 1
    }
}
