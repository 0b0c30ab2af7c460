/*
 * Tracks one file's path, whether it is selected and whether its depending files exist, and raises
 * PropertyChanged from every setter, even when the value has not changed.
 */
using System.ComponentModel;

namespace Tellevio.CorelDraw.Models
{
	[LicenseProvider(typeof(Protection.AssemblyLicenseProvider))]
	public class InputSelectedFileModel : INotifyPropertyChanged
	{
		private bool _selected;

		private bool _dependingFilesExist;

		private string _filePath;

		public bool Selected
		{
			get
			{
				return _selected;
			}
			set
			{
				_selected = value;
				OnPropertyChanged(Protection.Strings.Get(74));
			}
		}

		public bool DependingFilesExist
		{
			get
			{
				return _dependingFilesExist;
			}
			set
			{
				_dependingFilesExist = value;
				OnPropertyChanged(Protection.Strings.Get(94));
				// Clearing the flag also deselects the file, so listeners first get this
				// property's notification and then the one raised by the Selected setter. Setting
				// the flag to true leaves Selected as it was.
				if (!_dependingFilesExist)
				{
					Selected = false;
				}
			}
		}

		public string FilePath
		{
			get
			{
				return _filePath;
			}
			set
			{
				_filePath = value;
				OnPropertyChanged(Protection.Strings.Get(136));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			// Copying the delegate first means that an unsubscribe between the check and the call
			// cannot cause a null invocation.
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public InputSelectedFileModel()
		{
			Protection.Runtime.Initialize();
		}

		static InputSelectedFileModel()
		{
			LicenseManager.Validate(typeof(InputSelectedFileModel));
		}
	}
}
