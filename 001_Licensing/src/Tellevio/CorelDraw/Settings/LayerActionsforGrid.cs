/*
 * Holds one row of a layer-action grid: whether the action is active, the source and target layer
 * names, the action kind and a delete flag. It implements INotifyPropertyChanged, but only the
 * ActivateAction and LayerAction setters raise the event; the other setters just store the value.
 * Like the other grid rows, it checks its license once in the static constructor.
 */
using System;
using System.ComponentModel;
using Tellevio.CorelDraw.Models.UIValues;
using Licensing;

namespace Tellevio.CorelDraw.Settings
{
	[Serializable]
	[LicenseProvider(typeof(global::Licensing.DesignLicenseProvider))]
	public class LayerActionsforGrid : INotifyPropertyChanged
	{
		private bool _activateAction;

		private string _sourceLayer;

		private string _targetLayer;

		private ActionType _layerAction;

		private bool _deleteAction;

		public bool ActivateAction
		{
			get
			{
				return _activateAction;
			}
			set
			{
				_activateAction = value;
				OnPropertyChanged("ActivateAction");
			}
		}

		public string SourceLayer
		{
			get
			{
				return _sourceLayer;
			}
			set
			{
				_sourceLayer = value;
			}
		}

		public string TargetLayer
		{
			get
			{
				return _targetLayer;
			}
			set
			{
				_targetLayer = value;
			}
		}

		public ActionType LayerAction
		{
			get
			{
				return _layerAction;
			}
			set
			{
				_layerAction = value;
				OnPropertyChanged("LayerAction");
			}
		}

		public bool DeleteAction
		{
			get
			{
				return _deleteAction;
			}
			set
			{
				_deleteAction = value;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// The null-conditional call makes a setter with no subscribers do nothing extra. The name
		/// passed in must match the property name exactly, or bound views will not refresh that
		/// value.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public LayerActionsforGrid()
		{
		}

		static LayerActionsforGrid()
		{
			LicenseManager.Validate(typeof(LayerActionsforGrid));
		}
	}
}
