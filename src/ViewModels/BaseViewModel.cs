namespace KransdarTransport.ViewModels
{
    /// <summary>
    /// Base of the page view models: a title and a busy flag on top of NotifyChanged.
    /// </summary>
    public class BaseViewModel : NotifyChanged
    {
        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
    }
}
