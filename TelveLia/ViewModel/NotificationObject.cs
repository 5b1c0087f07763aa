using System.ComponentModel;

namespace TelveLia.ViewModel
{
    /// <summary>
    /// Base of the view models: tells bound views, WPF or Windows Forms, that a property changed.
    /// </summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
