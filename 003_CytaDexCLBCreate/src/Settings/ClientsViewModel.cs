using System.Diagnostics;
using System.Windows.Input;
using CytaDex.CLBCreate.Properties;

namespace CytaDex.CLBCreate.Settings
{
    internal class ClientsViewModel : ObservableObject, IPageViewModel
    {
        private SettingsModel settingsModel;
        private ICommand _showIxnetecMarketplaceCmd;

        public ClientsViewModel(SettingsModel settingsModel)
        {
            this.settingsModel = settingsModel;
        }

        public string Name
        {
            get { return "Client Apps"; }
        }

        public ICommand ShowIxnetecMarketplaceCmd
        {
            get
            {
                // Built on first access and then reused for every later binding.
                if (_showIxnetecMarketplaceCmd == null)
                {
                    _showIxnetecMarketplaceCmd = new RelayCommand(p =>
                    {
                        this.ShowIxnetecMarketplace();
                    });
                }
                return _showIxnetecMarketplaceCmd;
            }
        }

        private void ShowIxnetecMarketplace()
        {
            Process.Start("http://" + Resources.IxnetecMarketPlaceURL); // Bypass "shell32.dll is not a valid Win32 application" error.
        }
    }
}
