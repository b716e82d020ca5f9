using System.Windows;

namespace BlankApp.Models
{
    /// <summary>
    /// One row of a preset file list: its number, file name without extension, the device mode
    /// (0-15) it loads into, whether the row is selected, and whether the row's mode choice shows.
    /// </summary>
    public class FileModel : BaseModel
    {
        private int fileNum;
        private string fileName;
        private int fileMode;
        private bool isSelected;
        private Visibility visibility = Visibility.Hidden;

        public int FileNum
        {
            get { return fileNum; }
            set
            {
                fileNum = value;
                OnPropertyChanged(nameof(FileNum));
            }
        }

        public string FileName
        {
            get { return fileName; }
            set
            {
                fileName = value;
                OnPropertyChanged(nameof(FileName));
            }
        }

        public int FileMode
        {
            get { return fileMode; }
            set
            {
                fileMode = value;
                OnPropertyChanged(nameof(FileMode));
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        public Visibility _Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                OnPropertyChanged(nameof(_Visibility));
            }
        }
    }
}
