/*
 * Backs the file-browser page. It holds the chosen path and reports every assignment of it through
 * a callback that AuthorViewModel subscribes to. A path comes either from BrowseFilesCmd, which
 * opens the local store's file dialog starting in the saved template directory, or from outside
 * through the SelectedPath setter. SettingsCmd asks the main window, when it is an
 * ApplicationView, to toggle its settings flyout.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytaDex.CLBCreate.Author
{
    internal class BrowserViewModel : ObservableObject, IPageViewModel
    {
        public delegate void SelectedPathChange(string parameter);
        /// <summary>
        /// This is a plain delegate property, not an event, so assigning it with = replaces any
        /// existing subscriber.
        /// </summary>
        public SelectedPathChange OnSelectedPathChange { get; set; }

        private AuthorViewModel authorViewModel;
        private Store.IOService localStore;
     
        public BrowserViewModel(AuthorViewModel vm) : base()
        {
            this.authorViewModel = vm;
            // Each browser creates its own LocalStore for the file dialog.
            localStore = new Store.LocalStore();
        }
        
        public string Name
        {
            get
            {
                return "File Browser";
            }
        }

        private Control _view;
        public Control View
        {
            get
            {
                return _view;
            }
            set
            {
                // View only stores the control and raises no change notification.
                if (_view != value)
                {
                    _view = value;
                }
            }
        }

        private string _selectedPath;
        public string SelectedPath
        {
            get
            {
                return _selectedPath;
            }
            set
            {
                // There is no equality check, so setting the same path again still notifies and
                // fires the callback; for example, picking the same file twice opens the editor
                // twice.
                _selectedPath = value;
                OnPropertyChanged("SelectedPath");

                if (OnSelectedPathChange != null)
                {
                    // The callback runs after the property-changed notification, with the value
                    // just stored.
                    OnSelectedPathChange(_selectedPath);
                }                
            }
        }

        #region BrowseFilesCmd

        private System.Windows.Input.ICommand _browseFilesCmd;
        public System.Windows.Input.ICommand BrowseFilesCmd
        {
            get
            {
                if (_browseFilesCmd == null)
                {
                    _browseFilesCmd = new RelayCommand
                        (param => this.BrowseFiles());
                }
                return _browseFilesCmd;
            }
        }
        #endregion

        #region SettingsCmd

        private System.Windows.Input.ICommand _settingsCmd;
        public System.Windows.Input.ICommand SettingsCmd
        {
            get
            {
                if (_settingsCmd == null)
                {
                    _settingsCmd = new RelayCommand
                        (param => this.ToggleSettings());
                }
                return _settingsCmd;
            }
        }
        #endregion

        private void BrowseFiles()
        {
            string currentDir = Properties.Settings.Default.TemplateDirectory;
            // A null result leaves the current path unchanged and fires nothing.
            string path = localStore.OpenFileDialog(currentDir);
            if (path != null)
            {
                this.SelectedPath = path;
            }
        }
        
        private void ToggleSettings()
        {
            // The "as" cast gives null when the main window is another type, and then nothing
            // happens.
            ApplicationView appView = System.Windows.Application.Current.MainWindow as ApplicationView;
            if (appView != null)
            {
                appView.toggleSettingsFlyout();
            }
        }
    }
}
