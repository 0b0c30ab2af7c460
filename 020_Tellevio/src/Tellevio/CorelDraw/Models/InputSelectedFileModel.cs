/*
 * Holds one row of a file-list data grid: a selection flag, a flag for whether dependent files
 * exist, and a file path, each raising PropertyChanged when set so bound views refresh. Setting
 * DependingFilesExist to false also clears Selected, so the file drops out of output. License
 * validation runs once before the type is first used.
 */
using System.ComponentModel;

namespace Tellevio.CorelDraw.Models
{
    /// <summary>
    /// ファイルリストをデータグリッドに表示するための構造
    /// <seealso cref="    https://tutorialsdogs.com/csharp/datagrid-bind-with-list-observablecollection
    ///" />
    /// </summary>
    [LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
    public class InputSelectedFileModel : INotifyPropertyChanged
    {
        public InputSelectedFileModel()
        {
            Bootstrap.Initializer.Initialize();
        }

        static InputSelectedFileModel()
        {
            // Runs once per process; if validation throws here, the type cannot be used
            // afterwards.
            LicenseManager.Validate(typeof(InputSelectedFileModel));
        }

        /// <summary>
        /// ファイルの選択状態
        /// </summary>
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                // Raised on every assignment, even when the value is unchanged.
                OnPropertyChanged("Selected");
            }
        }
        private bool _Selected;

        /// <summary>
        /// 依存ファイルの有無。
        /// フォントがないと正しく出力できないデザインがある。
        /// 高速ドライブフローでは、依存ファイルがそろっていない状態で出力すると、クラッシュする確率が高い。
        /// と推測されている。
        /// </summary>
        public bool DependingFilesExist
        {
            get { return _DependingFilesExist; }
            set
            {
                _DependingFilesExist = value;
                // Listeners get this notification before the Selected change below. Setting the
                // flag back to true does not re-select the file.
                OnPropertyChanged("DependingFilesExist");

                //依存ファイルが足りなければ、選択を外す。出力をスキップする。
                if (!_DependingFilesExist)
                {
                    Selected = false;
                }
            }
        }
        private bool _DependingFilesExist;

        /// <summary>
        /// Corel Draw ファイルのパス
        /// </summary>
        public string FilePath
        {
            get { return _FilePath; }
            set
            {
                _FilePath = value;
                OnPropertyChanged("FilePath");
            }
        }
        private string _FilePath;

        /// <summary>
        /// property happen change.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The string passed in must match the property name exactly, or bindings will not
            // refresh.
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
