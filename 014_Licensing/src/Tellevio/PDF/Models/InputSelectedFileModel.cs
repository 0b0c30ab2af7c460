/*
 * Bindable state for one input file. Each setter stores its value and then raises PropertyChanged
 * with its own name, even when the value has not changed.
 */
using System.ComponentModel;

namespace Tellevio.PDF.Models;

public class InputSelectedFileModel : INotifyPropertyChanged
{
    private bool callbackAlgo;
    private bool mapperAlgo;
    private string m_StrategyAlgo;

    public bool Selected
    {
            get { return callbackAlgo; }
            set
            {
                callbackAlgo = value;
                OnPropertyChanged(nameof(Selected));
            }
        }

    public bool DependingFilesExist
    {
            get { return mapperAlgo; }
            set
            {
                mapperAlgo = value;
                OnPropertyChanged(nameof(DependingFilesExist));
                // Clearing this flag also clears Selected, which raises a second event. Listeners
                // of the first event still see Selected as true.
                if (!mapperAlgo)
                {
                    Selected = false;
                }
            }
        }

    public string FilePath
    {
            get { return m_StrategyAlgo; }
            set
            {
                m_StrategyAlgo = value;
                OnPropertyChanged(nameof(FilePath));
            }
        }

    public event PropertyChangedEventHandler? PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
