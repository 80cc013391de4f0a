// The desktop program's start: creates the main window and runs the Elmish loop on it (Da.Program.run).
using System.Windows;

namespace Da.App
{
    public partial class App : Application
    {
        void OnStartup(object sender, StartupEventArgs e)
        {
            var window = new MainWindow();
            Da.Program.run(window);
            window.Show();
        }
    }
}
