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

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The news is fetched off the UI thread; a failure is rethrown here, on the UI thread,
            // and so reaches the application's DispatcherUnhandledException.
            LoginViewModel viewModel = (LoginViewModel)DataContext;
            viewModel.News = await Task.Run(() => YPNews.GetNews(sysPubValue.HaveDog, sysPubValue.CustRegisterNo, sysPubValue.ServerName));
        }
    }
}
