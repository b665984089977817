namespace CytaDex.CLBCreate.Settings
{
    internal class CopyrightViewModel : ObservableObject, IPageViewModel
    {
        private SettingsModel settingsModel;

        public CopyrightViewModel(SettingsModel settingsModel)
        {
            this.settingsModel = settingsModel;
        }

        public string Name
        {
            get { return "Copyrights"; }
        }
    }
}
