namespace TelveLia.Model
{
    /// <summary>
    /// 界面布局, one instance shared by every view model.
    /// </summary>
    public class MainWindowLayout
    {
        private static readonly MainWindowLayout instance = new MainWindowLayout();

        private MainWindowLayout() { }

        public static MainWindowLayout GetInstance()
        {
            return instance;
        }
    }
}
