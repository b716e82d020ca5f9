using System.Windows;

namespace BlankApp.Models
{
    /// <summary>
    /// One entry of the page menu: Title is shown, Num is the page slot, NameSpace names the
    /// page whose view model refreshes when the entry is selected, ModedulName the entry.
    /// </summary>
    public class MenuModel : BaseModel
    {
        private int num;
        private string title;
        private string nameSpace;
        private string modedulName;
        private Visibility visibility = Visibility.Visible;

        public int Num
        {
            get { return num; }
            set
            {
                num = value;
                OnPropertyChanged(nameof(Num));
            }
        }

        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public string NameSpace
        {
            get { return nameSpace; }
            set
            {
                nameSpace = value;
                OnPropertyChanged(nameof(NameSpace));
            }
        }

        public string ModedulName
        {
            get { return modedulName; }
            set
            {
                modedulName = value;
                OnPropertyChanged(nameof(ModedulName));
            }
        }

        public Visibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                OnPropertyChanged(nameof(Visibility));
            }
        }
    }
}
