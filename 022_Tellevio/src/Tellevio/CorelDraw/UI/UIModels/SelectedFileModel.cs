/*
 * A bindable item that pairs a file path with a selection flag. Each setter raises PropertyChanged
 * with the property's name so bound views refresh.
 */
namespace Tellevio.CorelDraw.UI.UIModels
{
    using System.ComponentModel;
    using System.Windows;

    public class SelectedFileModel : INotifyPropertyChanged
    {
        private bool _selected;
        private string _filePath;

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                // Raised on every assignment, even when the new value equals the old one.
                OnPropertyChanged(nameof(Selected));
            }
        }

        public string FilePath
        {
            get => _filePath;
            set
            {
                _filePath = value;
                OnPropertyChanged(nameof(FilePath));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler has subscribed.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
