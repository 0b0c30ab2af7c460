/*
 * Models one selectable input file: a selection flag, a flag for whether its depending files
 * exist, and its path. Each setter raises PropertyChanged with its property name so listeners such
 * as data bindings refresh.
 */
using System.ComponentModel;

namespace Tellevio.Photoshop.Models { public  class InputSelectedFileModel: INotifyPropertyChanged{bool _selected;bool _dependingFilesExist;string _filePath;

        public bool Selected 
        {
            get { return _selected; }
            set
            {
                // The event is raised on every set, even when the new value equals the old one.
                _selected = value;
                OnPropertyChanged("Selected");
            }
        }




        public bool DependingFilesExist
        {
            get { return _dependingFilesExist; }
            set
            {
                _dependingFilesExist = value;
                OnPropertyChanged("DependingFilesExist");
            }
        }


        public string FilePath
        {
            get { return _filePath; }
            set
            {
                _filePath = value;
                OnPropertyChanged("FilePath");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local before the null check keeps the call from failing if
            // the last handler is removed in between.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }}}
