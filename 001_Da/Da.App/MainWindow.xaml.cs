// The main window: its DataContext is the view model of Da.Program.bindings; once loaded it runs WindowLoadedCommand.
using System.Windows;
using System.Windows.Input;

namespace Da.App
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            // The view model exposes the bindings as dynamic members.
            Loaded += (_, _) => ((ICommand)((dynamic)DataContext).WindowLoadedCommand).Execute(null);
        }
    }
}
