namespace CytaDex.CLBCreate.Settings
{
    /// <summary>
    /// Settings flyout: the Barcode, Client Apps, Copyrights and About pages over one shared
    /// SettingsModel.
    /// </summary>
    internal class SettingsViewModel : PageNavigationObject
    {
        private readonly SettingsModel _userSettings;
        private readonly BarcodeViewModel barcodeViewModel;

        public SettingsViewModel()
        {
            _userSettings = new SettingsModel();
            barcodeViewModel = new BarcodeViewModel(_userSettings);

            this.PageViewModels.Add(barcodeViewModel);
            this.PageViewModels.Add(new ClientsViewModel(_userSettings));
            this.PageViewModels.Add(new CopyrightViewModel(_userSettings));
            this.PageViewModels.Add(new AboutViewModel(_userSettings, this));
            GotoFirstViewModel();
        }

        public SettingsModel UserSettings
        {
            get { return _userSettings; }
        }

        /// <summary>
        /// Puts the settings store back to its defaults, then reads it again into the shared
        /// settings and the Barcode page.
        /// </summary>
        internal void ResetSettings()
        {
            Properties.Settings.Default.Reset();
            _userSettings.Initialise();
            barcodeViewModel.Initialise();
        }
    }
}
