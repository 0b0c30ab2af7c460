/*
 * A serializable grid row that pairs a source layer with a target layer and an ActionType, plus
 * flags to activate or delete the row. Only ActivateAction and LayerAction raise PropertyChanged;
 * SourceLayer, TargetLayer and DeleteAction change silently.
 */
namespace Tellevio.Photoshop.Settings {
    [System.SerializableAttribute()]
    public class LayerActionsforGrid : System.ComponentModel.INotifyPropertyChanged {
        
        private bool _activateAction;
        
        private string _sourceLayer;
        
        private string _targetLayer;
        
        private Tellevio.Photoshop.Models.UIValues.ActionType _layerAction;
        
        private bool _deleteAction;

        public bool ActivateAction
        {
            get
            {
                return this._activateAction;
            }
            set
            {
                this._activateAction = value;
                OnPropertyChanged("ActivateAction");
            }
        }

        public string SourceLayer
        {
            get
            {
                return this._sourceLayer;
            }
            set
            {
                // There is no notification here, so a view bound to SourceLayer or TargetLayer
                // only shows a new value after it reads the property again.
                this._sourceLayer = value;
            }
        }

        public string TargetLayer
        {
            get
            {
                return this._targetLayer;
            }
            set
            {
                this._targetLayer = value;
            }
        }

        public Tellevio.Photoshop.Models.UIValues.ActionType LayerAction
        {
            get
            {
                return this._layerAction;
            }
            set
            {
                this._layerAction = value;
                OnPropertyChanged("LayerAction");
            }
        }

        public bool DeleteAction
        {
            get
            {
                return this._deleteAction;
            }
            set
            {
                this._deleteAction = value;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local before the null check, so a subscriber leaving
            // between the check and the call cannot make the call hit null.
            System.ComponentModel.PropertyChangedEventHandler handler = PropertyChanged;
            if ((handler != null))
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
