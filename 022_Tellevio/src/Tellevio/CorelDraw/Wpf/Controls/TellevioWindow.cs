using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

// The same file builds the window base of both programs (the assemblies Tellevio.CorelDraw.Wpf.Controls
// and Tellevio.Photoshop.Wpf.Controls that their XAML names); PHOTOSHOP picks the Photoshop namespace.
#if PHOTOSHOP
namespace Tellevio.Photoshop.Wpf.Controls
#else
namespace Tellevio.CorelDraw.Wpf.Controls
#endif
{
    /// <summary>
    /// The window of the program's views: a bar above the content holds the back, next, settings and
    /// about buttons, each raising its event. A button is shown only where the window handles its event.
    /// </summary>
    public class TellevioWindow : Window
    {
        public event EventHandler LeftArrowClicked;
        public event EventHandler RightArrowClicked;
        public event EventHandler AppSettingsClicked;
        public event EventHandler AboutClicked;

        private static readonly (string Name, string Text)[] Buttons =
            { ("LeftArrow", "\u2190"), ("RightArrow", "\u2192"), ("AppSettings", "\u2699"), ("About", "?") };

        public TellevioWindow()
        {
            var bar = new FrameworkElementFactory(typeof(StackPanel));
            bar.SetValue(DockPanel.DockProperty, Dock.Top);
            bar.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            foreach (var (name, text) in Buttons)
            {
                var button = new FrameworkElementFactory(typeof(Button), name);
                button.SetValue(ContentControl.ContentProperty, text);
                button.SetValue(MinWidthProperty, 32.0);
                button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(BarButton_Click));
                bar.AppendChild(button);
            }
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(ContentPresenter.ContentProperty, new TemplateBindingExtension(ContentProperty));
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(bar);
            panel.AppendChild(content);
            var adorners = new FrameworkElementFactory(typeof(AdornerDecorator));
            adorners.AppendChild(panel);
            var root = new FrameworkElementFactory(typeof(Border));
            root.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            root.AppendChild(adorners);
            Template = new ControlTemplate(typeof(Window)) { VisualTree = root };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            foreach (var (name, _) in Buttons)
                ((UIElement)GetTemplateChild(name)).Visibility = Handler(name) == null ? Visibility.Collapsed : Visibility.Visible;
        }

        private void BarButton_Click(object sender, RoutedEventArgs e)
        {
            Handler(((FrameworkElement)sender).Name)?.Invoke(this, EventArgs.Empty);
        }

        private EventHandler Handler(string name) => name switch
        {
            "LeftArrow" => LeftArrowClicked,
            "RightArrow" => RightArrowClicked,
            "AppSettings" => AppSettingsClicked,
            _ => AboutClicked,
        };
    }
}
