/*
 * Backs the about page of the settings area. It reads the product version once from the running
 * assembly, and offers two commands built on first use: one hands a settings reset to the owning
 * SettingsViewModel, the other opens a web page through the shell.
 */
using System.Diagnostics;
using System.Reflection;
using System.Windows.Input;
using CytaDex.CLBCreate.Properties;

namespace CytaDex.CLBCreate.Settings
{
    internal class AboutViewModel : ObservableObject, IPageViewModel
    {
        private SettingsModel settingsModel;
        private SettingsViewModel settingsViewModel;

        private string _appVersion;

        private ICommand _resetSettingsCmd;
        private ICommand _showIxnetecWebsiteCmd;


        public AboutViewModel(SettingsModel settingsModel, SettingsViewModel vm)
        {
            this.settingsModel = settingsModel;
            this.settingsViewModel = vm;

            // Read once at construction, so AppVersion stays fixed for the life of the object; the
            // value comes from the version resource of the file at the assembly's location.
            this._appVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
        }

        public string Name
        {
            get { return "About"; }
        }

        public string AppVersion
        {
            get { return _appVersion; }
        }

        #region Commands

        public ICommand ResetSettingsCmd
        {
            get
            {
                // Created on first access and then cached, so every binding gets the same command
                // instance.
                if (_resetSettingsCmd == null)
                {
                    _resetSettingsCmd = new RelayCommand(p =>
                    {
                        this.ResetSettings();
                    });
                }
                return _resetSettingsCmd;
            }
        }

        public ICommand ShowIxnetecWebsiteCmd
        {
            get
            {
                if (_showIxnetecWebsiteCmd == null)
                {
                    _showIxnetecWebsiteCmd = new RelayCommand(p =>
                    {
                        this.ShowIxnetecWebsite();
                    });
                }
                return _showIxnetecWebsiteCmd;
            }
        }

        #endregion

        #region Methods

        private void ResetSettings()
        {
            // The reset itself lives in SettingsViewModel; this page only keeps a reference to it.
            settingsViewModel.ResetSettings();
        }

        private void ShowIxnetecWebsite()
        {
            Process.Start("http://" + Resources.IxnetecWebsiteURL); // Bypass "shell32.dll is not a valid Win32 application" error.
        }

        #endregion
    }
}
