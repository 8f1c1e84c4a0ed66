/*
 * A base for change notification: SetProperty stores a value and raises PropertyChanged with the
 * caller's member name, but only when the value differs.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace KransdarTransport.ViewModels
{
    public class NotifyChanged : INotifyPropertyChanged
    {
        protected bool SetProperty<T>(ref T backingStore, T value,
                   [CallerMemberName] string propertyName = "",
                   Action onChanged = null)
        {
            // Uses the default comparer, which for a list is reference equality, so assigning the
            // same list instance back raises nothing.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            // onChanged runs after the value is stored and before subscribers are notified.
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
