// Da.Views.OpenProjectWindow: the open-project dialog's window (code only; its XAML content comes with issue 8).
using System.Windows;

namespace Da.Views
{
    /// <summary>
    /// The window that the OpenProjectWindow binding (Program.8.cs) creates, owns by the main window
    /// and shows over DatasetManagement's bindings, which are its DataContext.
    /// </summary>
    public class OpenProjectWindow : Window
    {
        public OpenProjectWindow()
        {
            Title = "Open Project";
            Width = 800;
            Height = 600;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
        }
    }
}
