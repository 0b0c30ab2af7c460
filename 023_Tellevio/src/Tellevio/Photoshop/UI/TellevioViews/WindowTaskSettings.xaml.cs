using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Tellevio.Photoshop.Settings;
using Tellevio.Photoshop.UI.Helper;
using Tellevio.Photoshop.UI.UserSettingsControls;
using Tellevio.Photoshop.Wpf.Controls;

namespace Tellevio.Photoshop.UI.TellevioViews
{
    /// <summary>
    /// Interaction logic for Window_WindowTask_Settings.xaml
    /// </summary>
    public class WindowTaskSettings : TellevioWindow, System.Windows.Markup.IComponentConnector
    {
        internal System.Windows.Controls.TreeView TaskSettingsTrv;
        internal System.Windows.Controls.TreeViewItem VersionTreev;
        internal System.Windows.Controls.TreeViewItem ExportTreev;
        internal System.Windows.Controls.TreeViewItem ImportTreev;
        internal System.Windows.Controls.TreeViewItem FontMappingTreev;
        internal System.Windows.Controls.TreeViewItem ConfigFileTreev;
        internal System.Windows.Controls.ContentControl UserControlDisplay;

        public WindowTaskSettings()
        {
            InitializeComponent();
            WindowHelper.CenterOnCurrentScreen(this);

            ((TreeViewItem)TaskSettingsTrv.Items[0]).IsExpanded = true;

            // Set the default selected TreeViewItem based on user settings.
            if (Settings.SelectedTaskValue == Models.UIValues.TasksSelections.TextExport)
            {
                ((TreeViewItem)TaskSettingsTrv.Items[1]).IsSelected = true;
            }            
            if (Settings.SelectedTaskValue == Models.UIValues.TasksSelections.TextImport)
            {
                ((TreeViewItem)TaskSettingsTrv.Items[2]).IsSelected = true;
            }

            LeftArrowClicked += WindowTask_LeftArrowClicked;
            RightArrowClicked += WindowTask_RightArrowClicked;
        }

        private void WindowTask_RightArrowClicked(object? sender, EventArgs? e)
        {
            // Save size
            var (width, height, left, top, windowState) = WindowHelper.GetSize(this);

            Close();
            ((MainWindow)Application.Current.MainWindow).ShowInTaskbar = false;

            var window = new WindowSaveResult();
            WindowHelper.SetSize(window, width, height, left, top, windowState);
            window.ShowDialog();
        }

        private void WindowTask_LeftArrowClicked(object? sender, EventArgs? e)
        {            
            // Save size
            var (width, height, left, top, windowState) = WindowHelper.GetSize(this);

            Close();
            ((MainWindow)Application.Current.MainWindow).ShowInTaskbar = false;

            var window = new WindowDocumentSelection();
            WindowHelper.SetSize(window, width, height, left, top, windowState);
            window.ShowDialog();
        }

        public SettingsContainer Settings => SettingsContainer.Instance;

        public void SwitchToFontMapping()
        {
            FontMappingTreev.IsSelected = true;
            FontMappingTreev.BringIntoView();
        }

        /// <summary>
        /// Serves for the change in tree control Tree control settings
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskSettingsTrv_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            _ = e.OldValue as TreeViewItem;
            string itemName = (e.NewValue as TreeViewItem)!.Name;

            switch (itemName)
            {
                case "VersionTreev":
                    UserControl_Setting_General userControlGeneral = new();
                    UserControlDisplay.Content = userControlGeneral;
                    break;
                case "ExportTreev":
                    UserControl_Setting_Export userControlExport = new();
                    UserControlDisplay.Content = userControlExport;
                    break;
                case "ImportTreev":
                    UserControl_Setting_Import userControlImport = new();
                    UserControlDisplay.Content = userControlImport;
                    break;
                case "FontMappingTreev":
                    UserControlDisplay.Content = new UserControl_Settings_FontMapping();
                    break;
                case "ConfigFileTreev":
                    UserControl_Settings_ConfigFile userControlConfigFile = new();
                    UserControlDisplay.Content = userControlConfigFile;
                    break;
            }
        }

        void Closing_Windows(object? sender, CancelEventArgs? e)
        {
            ((MainWindow)Application.Current.MainWindow).ShowInTaskbar = true;
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "11.0.0.0")]
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            Uri resourceLocater = new("/OblaNia;component/tellevioviews/windowtasksettings.xaml", UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        private bool _contentLoaded; // StateManagement

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerNonUserCode]
        [GeneratedCode("PresentationBuildTasks", "11.0.0.0")]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((WindowTaskSettings)target).Closing += new System.ComponentModel.CancelEventHandler(this.Closing_Windows);
                    break;
                case 2:
                    this.TaskSettingsTrv = (System.Windows.Controls.TreeView)target;
                    TaskSettingsTrv.SelectedItemChanged += new RoutedPropertyChangedEventHandler<object>(this.TaskSettingsTrv_SelectedItemChanged);
                    break;
                case 3:
                    this.VersionTreev = (System.Windows.Controls.TreeViewItem)target;
                    break;
                case 4:
                    this.ExportTreev = (System.Windows.Controls.TreeViewItem)target;
                    break;
                case 5:
                    this.ImportTreev = (System.Windows.Controls.TreeViewItem)target;
                    break;
                case 6:
                    this.FontMappingTreev = (System.Windows.Controls.TreeViewItem)target;
                    break;
                case 7:
                    this.ConfigFileTreev = (System.Windows.Controls.TreeViewItem)target;
                    break;
                case 8:
                    this.UserControlDisplay = (System.Windows.Controls.ContentControl)target;
                    break;
                default:
                    _contentLoaded = true;
                    break;
            }
        }
    }
}
