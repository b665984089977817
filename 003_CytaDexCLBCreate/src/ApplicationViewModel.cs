using System.Windows;
using System.Windows.Controls;
using CytaDex.CLBCreate.Author;
using CytaDex.CLBCreate.FTE;

namespace CytaDex.CLBCreate
{
    /// <summary>
    /// Main window state: the frame that shows the first-run wizard or the author view, and the
    /// file part of the window title.
    /// </summary>
    internal class ApplicationViewModel : ObservableObject
    {
        private string _windowFileTitle = "";

        public Frame ContentFrame { get; set; }

        /// <summary>
        /// A PDF given on the command line, opened once the author view shows.
        /// </summary>
        public string StartupFile { get; set; }

        public string WindowFileTitle
        {
            get { return _windowFileTitle; }
            set
            {
                if (_windowFileTitle != value)
                {
                    _windowFileTitle = value;
                    OnPropertyChanged("WindowFileTitle");
                }
            }
        }

        /// <summary>
        /// Shows the wizard until it has saved a template folder, else the author view.
        /// </summary>
        public void Initialise()
        {
            // Backspace would otherwise bring back the page shown before, such as the wizard.
            ContentFrame.Navigated += (sender, evt) => ContentFrame.RemoveBackEntry();
            if (Properties.Settings.Default.TemplateDirectory.Trim().Length == 0)
            {
                var fteViewModel = new FTEViewModel();
                fteViewModel.OnFTEComplete += complete =>
                {
                    // The wizard saved the settings store, so the shared settings read it again.
                    ((ApplicationView)Application.Current.MainWindow).UserSettings.Initialise();
                    ShowAuthorView();
                };
                ContentFrame.Navigate(new FTEView { DataContext = fteViewModel });
            }
            else
            {
                ShowAuthorView();
            }
        }

        private void ShowAuthorView()
        {
            WindowFileTitle = "";
            var authorViewModel = new AuthorViewModel();
            ContentFrame.Navigate(new AuthorView { DataContext = authorViewModel });
            if (StartupFile != null)
            {
                authorViewModel.OpenFile(StartupFile);
                StartupFile = null;
            }
        }
    }
}
