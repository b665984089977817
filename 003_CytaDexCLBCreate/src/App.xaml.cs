using System.Windows;

namespace CytaDex.CLBCreate
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Shows the main window; a PDF path on the command line is opened in the editor.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var view = new ApplicationView();
            SessionEnding += view.OnSessionEnding;
            if (e.Args.Length > 0)
            {
                ((ApplicationViewModel)view.DataContext).StartupFile = e.Args[0];
            }
            view.Show();
        }
    }
}
