/*
 * Drives the login window. Commands bound to it start worker threads that read controls, show
 * messages and close or hide the window through the window's Dispatcher. Login fetches customer
 * settings from the server, the local cache or a dog-derived ID, and checks the dog requirement.
 * It copies the settings into the shared sysPubValue, switches the input language, and lets
 * nonblank encrypted config entries override the settings. It then opens the main form. Reg
 * requests a registration SMS and fills the same shared settings. Each command expects the
 * LoginWindow as its parameter.
 */
using MessageModel;
using System;
using System.Configuration;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using TelveLia.Commands;
using TelveLia.Model;
using TelveLia.Resouces.Controls;
using TelveLia.Toolkits;
using YP.Common.Encrypt;
using MessageBox = System.Windows.Forms.MessageBox;

namespace TelveLia.ViewModel
{
    [Serializable]
    public class LoginViewModel : NotificationObject
    {
        #region 命令
        /// <summary>
        /// 获取验证码命令
        /// </summary>
        public DelegateCommand RegCommand { get; set; }
        /// <summary>
        /// 登录命令
        /// </summary>
        public DelegateCommand LoginCommand { get; set; }

        /// <summary>
        /// Bound to OpenUrl in the constructor.
        /// </summary>
        public DelegateCommand OpenUrlCommand { get; set; }
        #endregion

        #region 属性
        /// <summary>
        /// Set false when a login attempt starts and back to true on every early return; a
        /// successful login leaves it false.
        /// </summary>
        private bool isLogin = false;
        private string news;
        /// <summary>
        /// 最新信息
        /// </summary>
        public string News
        {
            get
            {
                return news;
            }
            set
            {
                news = value;
                RaisePropertyChanged("News");
            }
        }

        public bool IsLogin
        {
            get
            {
                return isLogin;
            }
            set
            {
                isLogin = value;
                RaisePropertyChanged("IsLogin");
            }
        }
        private string rdpState;

        /// <summary>
        /// 本地3389端口连接状态
        /// </summary>
        public string RdpState
        {
            get
            {
                return rdpState;
            }
            set
            {
                rdpState = value;
                RaisePropertyChanged("RdpState");
            }
        }
        /// <summary>
        /// The setter raises no PropertyChanged, so replacing Layout after binding does not refresh
        /// the view.
        /// </summary>
        private MainWindowLayout layOut = MainWindowLayout.GetInstance();
        /// <summary>
        /// 界面布局
        /// </summary>
        [DisplayName("布局")]
        public MainWindowLayout Layout
        {
            get
            {
                return layOut;
            }
            set
            {
                layOut = value;
            }
        }
        /// <summary>
        /// Copied once from sysPubValue.AppVersion when the view model is created; later changes
        /// there are not picked up.
        /// </summary>
        private string appVerion = sysPubValue.AppVersion;
        /// <summary>
        /// 终端版本
        /// </summary>
        public string AppVersion
        {
            get
            {
                return appVerion;
            }
            set
            {
                appVerion = value;
            }
        }
        private string title = "示例软件Y5版终端";
        /// <summary>
        /// 窗体标题
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                RaisePropertyChanged("Title");
            }
        }
        private string osVersion;
        /// <summary>
        /// 操作系统版本
        /// </summary>
        public string OSVersion
        {
            get
            {
                return osVersion;
            }
            set
            {
                osVersion = value;
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// No CanExcuteFunc is assigned, so all three commands are always executable.
        /// </summary>
        public LoginViewModel()
        {       
            LoginCommand = new DelegateCommand();
            LoginCommand.ExcuteAction = new Action<object>(Login);
            OpenUrlCommand = new DelegateCommand();
            OpenUrlCommand.ExcuteAction = new Action<object>(OpenUrl);
            RegCommand = new DelegateCommand();
            RegCommand.ExcuteAction = new Action<object>(Reg);

            
        }
        #endregion


        #region 登录
        /// <summary>
        /// 登录
        /// </summary>
        public void Login(object param)
        {
            // Runs the work on a background thread so the UI stays responsive; as a background
            // thread it does not keep the process alive on exit.
            new System.Threading.Thread(BeginLogin) { IsBackground = true }.Start(param);
        }
        private void BeginLogin(object param)
        {
            // Any parameter that is not a LoginWindow yields null and ends the attempt with an
            // error message.
            LoginWindow winLogin = param as LoginWindow;

            MessageModel.MessageModel appinfo = null;
            // Holds the login button's content so a failed fetch can put it back.
            object loginContent = null;
            IsLogin = false;
            if (winLogin == null)
            {
                MessageBox.Show("出现未知错误，请联系软件开发商", "公司名称：" + sysPubValue.CompanyName + ",注册号：" + sysPubValue.CustRegisterNo);
                IsLogin = true;
                return;
            }

            // Only a ReadType of "server" (any case) fetches settings; other values go straight to
            // the input language and config steps.
            if (sysPubValue.ReadType.ToLower() == "server")
            {
                if (appinfo == null)
                {
                    // This runs on a worker thread, so the text box is read through its
                    // Dispatcher; WPF controls may only be touched on their owning thread.
                    string custid = winLogin.txtCustID.Dispatcher.Invoke((Func<object>)(() =>
                    {
                        return winLogin.txtCustID.Text.Trim();
                    })).ToString();
                    // A typed customer ID is stored and queried with AppInfo_Inner. A blank box
                    // falls back to the cache and then to the remote AppInfo.
                    if (!string.IsNullOrEmpty(custid))//本地保存
                    {
                        sysPubValue.CustRegisterNo = custid;
                        try
                        {
                            appinfo = GetAppInfo.AppInfo_Inner(sysPubValue.CustRegisterNo);
                        }
                        catch (Exception ex)
                        {
                            System.Windows.MessageBox.Show("本次登录失败，请检查网络连接稍后再试");
                            IsLogin = true;
                            return;
                        }
                    }
                    else
                    {
                        // The remote request is made only when the cache returns nothing.
                        appinfo = ModelCache.ReadCache();
                        if (appinfo == null)
                        {
                            // The button's content is saved before the Waiter replaces it, so a
                            // failed request can restore it. On success it is not restored,
                            // because the window is hidden later.
                            winLogin.btnLogn.Dispatcher.Invoke((Action)(() =>
                            {
                                loginContent = winLogin.btnLogn.Content;
                                winLogin.btnLogn.Content = new Waiter();
                                winLogin.btnLogn.IsEnabled = false;
                            }));
                            try
                            {
                                // Asks DogHelper for the customer ID only when none is already
                                // held.
                                if (string.IsNullOrEmpty(sysPubValue.CustRegisterNo))
                                {
                                    sysPubValue.CustRegisterNo = DogHelper.GetCustID();//获取用户ID
                                }
                                appinfo = GetAppInfo.AppInfo(sysPubValue.CustRegisterNo);
                            }
                            catch (Exception ex)
                            {
                                System.Windows.MessageBox.Show("本次登录失败，请检查网络连接稍后再试");
                                winLogin.btnLogn.Dispatcher.Invoke((Action)(() =>
                                {
                                    winLogin.btnLogn.Content = loginContent;
                                    winLogin.btnLogn.IsEnabled = true;
                                }));
                                IsLogin = true;
                                return;
                            }
                        }
                    }
                    // A null result shows a message and shuts the whole application down on the UI
                    // thread.
                    if (appinfo == null)
                    {
                        System.Windows.Forms.MessageBox.Show("请求超时，请检查本地网络后稍后再试");
                        IsLogin = true;
                        winLogin.Dispatcher.Invoke((Action)(() =>
                        {
                            System.Windows.Application.Current.Shutdown();
                        }));
                        return;
                    }
                    else if (!string.IsNullOrEmpty(appinfo.ErrMessage))
                    {
                        System.Windows.Forms.MessageBox.Show(appinfo.ErrMessage, "公司名称：" + sysPubValue.CompanyName + ",注册号：" + sysPubValue.CustRegisterNo);
                        // For this exact message, the sp panel and the login button are hidden and
                        // the window stays open. Any other error message closes the window.
                        if (appinfo.ErrMessage == "客户编号不正确或客户信息配置不正确")
                        {
                            winLogin.sp.Dispatcher.Invoke((Action)(() =>
                            {
                                winLogin.sp.Visibility = System.Windows.Visibility.Hidden;
                            }));
                            winLogin.btnLogn.Dispatcher.Invoke((Action)(() =>
                            {
                                winLogin.btnLogn.Visibility = Visibility.Hidden;
                            }));
                        }
                        else
                        {
                            winLogin.Dispatcher.Invoke((Action)(() =>
                            {
                                winLogin.Close();
                            }));
                        }
                        IsLogin = true;
                        return;
                    }
                }

                // A HaveDog value of 1 requires DogHelper.CheckDog to pass; otherwise the window
                // is closed.
                if (appinfo.HaveDog == 1 && !DogHelper.CheckDog)
                {
                    System.Windows.Forms.MessageBox.Show("您没有插入加密狗(黄色U盘),系统不能登录.");
                    winLogin.Dispatcher.Invoke((Action)(() =>
                    {
                        winLogin.Close();
                    }));
                    IsLogin = true;
                    return;
                }


                sysPubValue.modelCache = appinfo;

                //初始化终端参数
                sysPubValue.ServerIP = appinfo.AppServerIP;
                sysPubValue.ServerPort = appinfo.AppServerPort;
                sysPubValue.ServerDomain = appinfo.AppServerDomain;
                sysPubValue.ServerPass = appinfo.AppServerPwd;
                //公司名称
                sysPubValue.CompanyName = appinfo.CompanyName;
                sysPubValue.ExePath = appinfo.AppServerPath;
                sysPubValue.PrintModel = appinfo.PrintModel;
                // ServerName is replaced only by a non-empty UserID; otherwise it keeps its
                // earlier value.
                if (appinfo.UserID!=null&&appinfo.UserID!="")
                {
                    //服务器用户名
                    sysPubValue.ServerName = appinfo.UserID;
                }

                sysPubValue.CustRegisterNo = appinfo.CustID;
            }
        

            // ClashInputs is a '|'-separated list. The loops pick the first installed layout whose
            // name contains none of the entries, ignoring case. Example: with "X|Y" and layouts "X
            // Pinyin" then "US", the first is rejected on "X" and "US" is chosen. An empty setting
            // splits into one empty entry, and IndexOf("") returns 0, so every layout is rejected
            // and nothing is switched.
            string[] strArray = ConfigurationManager.AppSettings["ClashInputs"].Split(new char[] { '|' });  //和谐输入法
            // The language in use is saved before any switch.
            sysPubValue.CurrentInputLanaguage = InputLanguage.CurrentInputLanguage;

            var result = false;  //有没有相应和谐输入法
            InputLanguage aimInput = null;
            InputLanguage finInput = null;
            foreach (InputLanguage item in InputLanguage.InstalledInputLanguages)
            {
                foreach (var strItem in strArray)
                {
                    if (item.LayoutName.ToLower().IndexOf(strItem.ToLower()) < 0)
                    {
                        aimInput = item;
                        result = true;
                    }
                    else
                    {
                        result = false;
                        break;
                    }
                }
                // Result is true only when the inner loop passed every entry without a match.
                if (result)
                {
                    finInput = aimInput;
                    // The input language belongs to each thread, so the switch is made on the
                    // window's thread.
                    winLogin.Dispatcher.Invoke((Action)(() => { InputLanguage.CurrentInputLanguage = finInput; }));
                    break;
                }
            }

            //如果存在.config是配置还是本地加密解密覆盖服务器上取来的东西
            Encrypt appEncrypt = new Encrypt(sysPubValue.Key);
            // Each nonblank setting is decrypted with sysPubValue.Key and overrides the value
            // taken from the server. This runs after the server block, so config wins. Outside
            // server mode these are the only values set here. Blank settings leave the current
            // values alone.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AppServer"].Trim()))
            {
                sysPubValue.ServerIP = appEncrypt.toDecrypt(ConfigurationManager.AppSettings["AppServer"].Trim());
            }
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["Appdomain"].Trim()))
            {
                sysPubValue.ServerDomain = appEncrypt.toDecrypt(ConfigurationManager.AppSettings["Appdomain"].Trim());
            }
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AppPort"].Trim()))
            {
                // int.Parse throws FormatException if the decrypted text is not an integer.
                sysPubValue.ServerPort = int.Parse(appEncrypt.toDecrypt(ConfigurationManager.AppSettings["AppPort"]));
            }
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AppUid"].Trim()))
            {
                sysPubValue.ServerName = appEncrypt.toDecrypt(ConfigurationManager.AppSettings["AppUid"].Trim());
            }
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AppPwd"].Trim()))
            {
                sysPubValue.ServerPass = appEncrypt.toDecrypt(ConfigurationManager.AppSettings["AppPwd"].Trim());
            }
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["AppPath"].Trim()))
            {
                sysPubValue.ExePath = appEncrypt.toDecrypt(ConfigurationManager.AppSettings["AppPath"].Trim());
            }
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["CustID"].Trim()))
            {
                sysPubValue.CustRegisterNo = appEncrypt.toDecrypt(ConfigurationManager.AppSettings["CustID"].Trim());
            }
            // PrintMode is read as plain text, not decrypted, and compared case-sensitively.
            // Values other than "drive" or "thinprint" show a message and leave PrintModel
            // unchanged.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["PrintMode"].Trim()))
            {
                if (ConfigurationManager.AppSettings["PrintMode"].Trim() == "drive")
                {
                    sysPubValue.PrintModel = PrintModel.drive;
                }
                else if (ConfigurationManager.AppSettings["PrintMode"].Trim() == "thinprint")
                {
                    sysPubValue.PrintModel = PrintModel.thinprint;
                }
                else
                {
                    MessageBox.Show("无法识别的PrintMode");
                }
                
            }
            // Invoke blocks this worker until the lambda returns, and ShowDialog blocks until the
            // main form closes. Closing the main form therefore leads straight to Shutdown.
            winLogin.Dispatcher.Invoke(new Action(() =>
            {
                winLogin.Hide();
                frmMain frmMain = new frmMain();
                frmMain.ShowDialog();
                System.Windows.Application.Current.Shutdown();
            }));
        }
        #endregion

        #region 获取验证码
        /// <summary>
        /// Unlike Login, this is a foreground thread, so the process waits for it to finish.
        /// </summary>
        public void Reg(object param)
        {
            new System.Threading.Thread(this.BeginReg) { IsBackground = false }.Start(param);
        }
        /// <summary>
        /// Set only after a successful send; from then on every further request is refused for the
        /// life of this view model.
        /// </summary>
        bool smsFlag = false;
        private void BeginReg(object param)
        {
            if (smsFlag)
            {
                MessageBox.Show("短信已发送，请不要重复发送");
                return;
            }

            LoginWindow winLogin = param as LoginWindow;
            if (winLogin == null)
            {
                MessageBox.Show("出现未知错误，请联系软件开发商", "公司名称：" + sysPubValue.CompanyName + ",注册号：" + sysPubValue.CustRegisterNo);
                return;
            }
         
            // A blank phone number is rejected before any network call.
            string phone = winLogin.txtPhone.Dispatcher.Invoke((Func<object>)(() =>
            {
                return winLogin.txtPhone.Text.Trim();
            })).ToString();
            if (string.IsNullOrEmpty(phone))
            {
                MessageBox.Show("注册手机不能为空");
                return;
            }

            
            MessageModel.MessageModel result = null;
            object regContent = null;
            try
            {
                // The finally block restores the button on every exit from the try, including
                // after the catch has closed the window.
                winLogin.btnReg.Dispatcher.Invoke((Action)(() =>
                {
                    if (regContent == null)
                    {
                        regContent = winLogin.btnReg.Content;
                    }
                    winLogin.btnReg.Content = new Waiter();
                    winLogin.btnReg.IsEnabled = false;
                }));
                result = Register.Reg(phone);
            }
            catch (Exception ex1)
            {
                System.Windows.MessageBox.Show("注册失败，请检查本地网络连接稍后再试");
                winLogin.Dispatcher.Invoke((Action)(() =>
                {
                    winLogin.Close();
                }));
                return;
            }
            finally
            {
                winLogin.btnReg.Dispatcher.Invoke((Action)(() =>
                {
                    winLogin.btnReg.Content = regContent;
                    winLogin.btnReg.IsEnabled = true;
                }));
            }

            // A null or error result closes the window without changing the shared settings.
            if (result == null)
            {
                MessageBox.Show("请求超时，请检查本地网络连接稍后再试");
                winLogin.Dispatcher.Invoke((Action)(() =>
                {
                    winLogin.Close();
                }));
                return;
            }
            else if (!string.IsNullOrEmpty(result.ErrMessage))
            {
                MessageBox.Show(result.ErrMessage, "公司名称：" + sysPubValue.CompanyName + ",注册号：" + sysPubValue.CustRegisterNo);
                winLogin.Dispatcher.Invoke((Action)(() =>
                {
                    winLogin.Close();
                }));
                return;
            }
            //初始化默认参数，将AppInfo用来初始化终端参数
            sysPubValue.modelCache = result;
            // Unlike Login, ServerName is overwritten even when UserID is empty, HaveDog is
            // stored, and no config overrides are applied.
            sysPubValue.ServerIP = result.AppServerIP;
            sysPubValue.ServerPort = result.AppServerPort;
            sysPubValue.ServerDomain = result.AppServerDomain;
            sysPubValue.ServerPass = result.AppServerPwd;
            sysPubValue.ServerName = result.UserID;
            sysPubValue.ExePath = result.AppServerPath;
            sysPubValue.CustRegisterNo = result.CustID;
            sysPubValue.CompanyName = result.CompanyName;
            sysPubValue.HaveDog = result.HaveDog;

            SendMS sms = new SendMS();
            // Only "00" counts as success; any other code reports failure and leaves smsFlag
            // false, so the user can retry.
            string sendCode = sms.SendS(phone, "");
            if (sendCode == "00")
            {
                smsFlag = true;
                MessageBox.Show("申请注册码已发送到注册手机上，请索取后输入验证码");
                winLogin.Dispatcher.Invoke((Action)(() =>
                {
                    // Moves focus to the box where the received code is entered.
                    winLogin.txtRegNo.Focus();
                }));
            }
            else
            {
                MessageBox.Show("申请注册码发送失败");
            }

        }
        #endregion

        public void OpenUrl(object param)
        {
            // The parameter's text is handed to Process.Start as the file or URL to start.
            System.Diagnostics.Process.Start(param.ToString());
        }
    }
}
