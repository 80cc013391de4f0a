// Da.Views.OpenProjectWindow: the open-project dialog's window; its content is OpenProjectWindow.xaml.
using System.Windows;
using System.Windows.Input;

namespace Da.Views
{
    /// <summary>
    /// The window that the OpenProjectWindow binding (Program.Main.cs) creates, owns by the main window
    /// and shows over DatasetManagement's bindings, which are its DataContext.
    /// </summary>
    public partial class OpenProjectWindow : Window
    {
        public OpenProjectWindow()
        {
            InitializeComponent();
        }

        /// <summary>Files and folders dropped on the window go to DropFilesCommand as a string[].</summary>
        void OnDrop(object sender, DragEventArgs e)
        {
            var command = (ICommand)((dynamic)DataContext).DropFilesCommand;
            if (e.Data.GetData(DataFormats.FileDrop) is string[] paths && command.CanExecute(paths))
                command.Execute(paths);
        }
    }
}
