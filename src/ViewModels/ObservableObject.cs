/*
 * Base for bindable objects: SetProperty stores a new value and raises PropertyChanged under the
 * calling property's name, but only when the value differs by default equality.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrailleAndTextViewer.ViewModels
{
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetProperty<T>(ref T field, T newValue, 
            [CallerMemberName] string propertyName = null)
        {
            if (!EqualityComparer<T>.Default.Equals(field, newValue))
            {
                field = newValue;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
                return true;
            }
            // Returns false with no notification when the value is unchanged, for example when a
            // string is set to an equal string.
            return false;
        }
    }
}
