using System;
using System.Configuration;
using System.Threading.Tasks;
using System.Windows;
using TelveLia.Toolkits;
using TelveLia.ViewModel;

namespace TelveLia
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        public LoginWindow()
        {
            sysPubValue.ReadType = ConfigurationManager.AppSettings["ReadType"];
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The news is fetched off the UI thread; a failure reaches the application's
            // DispatcherUnhandledException when the result is read back here.
            LoginViewModel viewModel = (LoginViewModel)DataContext;
            Task.Run(() => YPNews.GetNews(sysPubValue.HaveDog, sysPubValue.CustRegisterNo, sysPubValue.ServerName))
                .ContinueWith(news => viewModel.News = news.Result, TaskScheduler.FromCurrentSynchronizationContext());
        }
    }
}
