using System.Windows;

// The same file builds both programs' helper; PHOTOSHOP picks the Photoshop namespace and names.
#if PHOTOSHOP
namespace Tellevio.Photoshop.UI.Helper
#else
namespace Tellevio.CorelDraw.UI.Helper
#endif
{
    /// <summary>
    /// Places the program's windows: centred on the screen of the mouse cursor or over the owner, or
    /// at the position, size and state that another window had, so that the next step opens where the
    /// last one was.
    /// </summary>
    public static class WindowHelper
    {
        public static void CenterOnCurrentScreen(Window window)
        {
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        public static void CenterOnOwnerScreen(Window window, Window owner)
        {
            window.WindowStartupLocation = owner == null ? WindowStartupLocation.CenterScreen : WindowStartupLocation.CenterOwner;
        }

        /// <summary>
        /// A maximized or minimized window gives the bounds it returns to.
        /// </summary>
#if PHOTOSHOP
        public static (double left, double top, double width, double height, WindowState state) GetSize(Window window)
#else
        public static (double Left, double Top, double Width, double Height, WindowState WindowState) GetSize(Window window)
#endif
        {
            var bounds = window.WindowState == WindowState.Normal
                ? new Rect(window.Left, window.Top, window.ActualWidth, window.ActualHeight)
                : window.RestoreBounds;
            return (bounds.Left, bounds.Top, bounds.Width, bounds.Height, window.WindowState);
        }

        public static void SetSize(Window window, double left, double top, double width, double height, WindowState state)
        {
            window.WindowStartupLocation = WindowStartupLocation.Manual;
            window.Left = left;
            window.Top = top;
            window.Width = width;
            window.Height = height;
            window.WindowState = state;
        }
    }
}
