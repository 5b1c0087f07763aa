/*
 * Holds two bindable values for the main window: Enable, starting false, and Title, starting null.
 * Each setter raises PropertyChanged under the property's name.
 */
using TelveLia.Commands;
namespace TelveLia.ViewModel
{
    public class MainViewModel : NotificationObject
    {
        #region 属性
        private bool enabled = false;
        /// <summary>
        /// 界面是否可用
        /// </summary>
        public bool Enable
        {
            get
            {
                return enabled;
            }
            set
            {
                enabled = value;
                // The name passed must be the property name "Enable", not the field name, for
                // bindings to update.
                RaisePropertyChanged("Enable");
            }
        }
        private string title = null;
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
        #endregion
    }
}
