/*
 * Holds a file path and a selection flag for data binding. Every set of either property raises
 * PropertyChanged, even when the value is unchanged.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Tellevio.Photoshop.UI.UIModels;

public class SelectedFileModel : INotifyPropertyChanged
{
    private bool _selected;
    private string _filePath;
    public bool Selected
    {
        get { return _selected; }
        set
        {
            _selected = value;
            OnPropertyChanged("Selected");
        }
    }


    public string FilePath
    {
        get { return _filePath; }
        set
        {
            _filePath = value;
            OnPropertyChanged();
        }
    }


    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name, so the FilePath setter passes nothing
    /// and gets "FilePath".
    /// </summary>
    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
