using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Tellevio.Base.MSWord;
using Tellevio.Photoshop.Base;
using Tellevio.Language;
using Tellevio.Photoshop.Language;
using Tellevio.Photoshop.Models.UIValues;
using Tellevio.Photoshop.Settings;
using Tellevio.Photoshop.UI.Helper;
using Tellevio.Photoshop.Wpf.Controls;
using Tellevio.Helpers;
using Path = System.IO.Path;

namespace Tellevio.Photoshop.UI.TellevioViews
{
    /// <summary>
    /// Interaction logic for Window_Reporting_Results.xaml
    /// </summary>
    public class WindowReportingResults : TellevioWindow, System.Windows.Markup.IComponentConnector
    {
        internal System.Windows.Controls.TabControl ReportTabs;
        internal Syncfusion.Windows.Controls.RichTextBoxAdv.SfRichTextBoxAdv richTextBoxAdv;
        internal System.Windows.Controls.TabItem OverflowTab;
        internal System.Windows.Controls.DataGrid OverflowGrid;

        private bool _contentLoaded;

        public WindowReportingResults()
        {
            InitializeComponent();
            
            Window owner = Application.Current?.MainWindow;
            if (Owner == null && owner != null && owner != this && owner.IsVisible)
            {
                Owner = owner;
            }

            WindowHelper.CenterOnOwnerScreen(this, Owner);
            richTextBoxAdv.Load(Reporting.reportPath);
            richTextBoxAdv.DocumentTitle = Reporting.reportPath;

            // Check and populate Overflow tab
            IReadOnlyList<OverflowEntry> overflowResults = OverflowCheck.Results;
            if (overflowResults.Count > 0)
            {
                OverflowGrid.ItemsSource = overflowResults;
                OverflowTab.Header = string.Format(Tellevio.Photoshop.Language.Resources.Overflow_TabTitle, overflowResults.Count);
                OverflowTab.Visibility = Visibility.Visible;
            }

            LeftArrowClicked += WindowTask_LeftArrowClicked;
        }

        private void WindowTask_LeftArrowClicked(object? sender, EventArgs? e)
        {
            Close();
        }

        /// <summary>
        /// Provides access to the application settings.
        /// </summary>
        public SettingsContainer Settings
        {
            get => SettingsContainer.Instance;
        }

        private void BackBtn_Click(object sender, RoutedEventArgs e)  // Back button
        {
            Close();
            MainWindow mainWindow = new();
            if (!mainWindow.IsVisible)
            {
                mainWindow.Show();
            }

            if (mainWindow.WindowState == WindowState.Minimized)  // If the main window is minimized, restore the state to normal
            {
                mainWindow.WindowState = WindowState.Normal;
            }

            mainWindow.Activate();
            mainWindow.Topmost = true;  // Set the topmost property to stay in front of all other windows
            mainWindow.Topmost = false;
            mainWindow.Focus();  // Focus on the main window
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
            Uri resourceLocater = new("/OblaNia;component/tellevioviews/windowreportingresults.xaml", UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "11.0.0.0")]
        [DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.ReportTabs = (System.Windows.Controls.TabControl)target;
                    break;
                case 2:
                    this.richTextBoxAdv = (Syncfusion.Windows.Controls.RichTextBoxAdv.SfRichTextBoxAdv)target;
                    break;
                case 3:
                    this.OverflowTab = (System.Windows.Controls.TabItem)target;
                    break;
                case 4:
                    this.OverflowGrid = (System.Windows.Controls.DataGrid)target;
                    break;
                default:
                    this._contentLoaded = true;
                    break;
            }
        }
    }
}
