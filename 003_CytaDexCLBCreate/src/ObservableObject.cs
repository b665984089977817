using System.ComponentModel;

namespace CytaDex.CLBCreate
{
    /// <summary>
    /// Base for models and view models whose property changes are shown by bound views.
    /// </summary>
    internal abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
