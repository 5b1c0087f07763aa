using System.Windows.Controls;

namespace TelveLia.Resouces.Controls
{
    /// <summary>
    /// Busy content for a button while its request runs.
    /// </summary>
    public class Waiter : ProgressBar
    {
        public Waiter()
        {
            IsIndeterminate = true;
            Width = 60;
            Height = 10;
        }
    }
}
