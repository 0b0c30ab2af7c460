using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Tellevio.Photoshop.Settings;
using Tellevio.Photoshop.UI.Helper;
using Tellevio.Photoshop.Wpf.Controls;
using Tellevio.Helpers;

namespace Tellevio.Photoshop.UI.TellevioViews
{
    /// <summary>
    /// Interaction logic for Window_WindowTask.xaml
    /// </summary>
    public class WindowTask : TellevioWindow, System.Windows.Markup.IComponentConnector
    {
        internal System.Windows.Controls.TextBox ProjectNameTB;
        internal System.Windows.Controls.TextBox ProjectIDTB;
        internal System.Windows.Controls.DatePicker ProjectDatePicker;
        internal System.Windows.Controls.TextBox ProjectManagerTB;

        public WindowTask()
        {
            InitializeComponent();
            WindowHelper.CenterOnCurrentScreen(this);

            ProjectDatePicker.SelectedDate = DateTime.Today;

            LeftArrowClicked += WindowTask_LeftArrowClicked;
            RightArrowClicked += WindowTask_RightArrowClicked;
        }

        private void WindowTask_RightArrowClicked(object? sender, EventArgs? e)
        {
            // Save size
            var (width, height, left, top, windowState) = WindowHelper.GetSize(this);

            Close();
            ((MainWindow)Application.Current.MainWindow).ShowInTaskbar = false;

            var window = new WindowDocumentSelection();
            WindowHelper.SetSize(window, width, height, left, top, windowState);
            window.ShowDialog();

        }

        private void WindowTask_LeftArrowClicked(object? sender, EventArgs? e)
        {
            this.Close();
        }

        /// <summary>
        /// Provides access to the application settings.
        /// </summary>
        public SettingsContainer Settings
        {
            get => SettingsContainer.Instance;
        }

        void Closing_Windows(object? sender, CancelEventArgs? e)
        {
            ((MainWindow)Application.Current.MainWindow).ShowInTaskbar = true;
        }

        /// <summary>
        /// En ProjectID schränkt die Eingabe nicht erlaubten Zeichen bezüglich Betriebsystem-Dokumnente-Namenskonvention ein
        /// Im ProjectID begrenzt auf 12 Zeichen, damit die Dokumentnamen nicht zu groß werden wegen des Pfades
        /// Die nicht erlaubten Zeichen haben keine Logik, die Zeichen kommen aus Noteblock beim Rumprobieren nach einem Crash
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckForNotValidCharsTB(object sender, TextChangedEventArgs e)
        {
            ProjectIDTB.Text = TellevioHelpers.ReplaceInvalidCharsOfFilname(ProjectIDTB.Text);
            ProjectIDTB.MaxLength = 12;
        }

        /// <summary>
        /// In diesem Progjektnamen können folgende Zeichen nicht greifen.
        /// Im Windows werden alle Dokumente vom Explorer nicht angezeigt bei Eingabe dieses Zeichen:
        /// -z.B.: \ B A s d ' # (nicht für Linux)
        /// Aber es gibt auch Ausnahmen bei z.B.: .
        /// Obwohl . nicht angezeigt für Wörter, muss es für Zahlen zugelässig sein. 
        /// Z.B Projekt-Name: 06.03.2024
        /// Mit der richtigen Erstellung des Config-xml-Datei, mit angepassten Regex, sind alle Manipulationen möglich.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ProjektName_TB(object sender, TextChangedEventArgs e)
        {
            ProjectNameTB.MaxLength = 100;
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
            Uri resourceLocater = new("/OblaNia;component/tellevioviews/windowtaskselection.xaml", UriKind.Relative);

            System.Windows.Application.LoadComponent(this, resourceLocater);
        }

        private bool _contentLoaded;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [GeneratedCode("PresentationBuildTasks", "11.0.0.0")]
        [DebuggerNonUserCode]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    ((WindowTask)target).Closing += new System.ComponentModel.CancelEventHandler(this.Closing_Windows);
                    break;
                case 2:
                    this.ProjectNameTB = (System.Windows.Controls.TextBox)target;
                    ProjectNameTB.TextChanged += new TextChangedEventHandler(this.ProjektName_TB);
                    break;
                case 3:
                    this.ProjectIDTB = (System.Windows.Controls.TextBox)target;
                    ProjectIDTB.TextChanged += new TextChangedEventHandler(this.CheckForNotValidCharsTB);
                    break;
                case 4:
                    this.ProjectDatePicker = (System.Windows.Controls.DatePicker)target;
                    break;
                case 5:
                    this.ProjectManagerTB = (System.Windows.Controls.TextBox)target;
                    break;
                default:
                    _contentLoaded = true;
                    break;
            }
        }
    }
}
