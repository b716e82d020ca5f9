using System.ComponentModel;

namespace BlankApp.Model.Base
{
    /// <summary>
    /// Base of the setting models: raises PropertyChanged for the name a setter passes.
    /// </summary>
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
