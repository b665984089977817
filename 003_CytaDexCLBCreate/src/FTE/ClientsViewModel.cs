/*
 * Backs the clients page of the first-run wizard run by FTEViewModel. One command opens a
 * marketplace address through Process.Start. Another moves the wizard forward through the owning
 * FTEViewModel. The page keeps no state beyond that reference and its lazily created commands.
 */
using MahApps.Metro.SimpleChildWindow;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytaDex.CLBCreate.FTE
{
    internal class ClientsViewModel : IPageViewModel
    {
        private FTEViewModel fteViewModel;

        public ClientsViewModel(FTEViewModel vm)
        {
            this.fteViewModel = vm;           
        }

        public string Name
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #region ShowIxnetecMarketplaceCmd

        private System.Windows.Input.ICommand _showIxnetecMarketplaceCmd;
        public System.Windows.Input.ICommand ShowIxnetecMarketplaceCmd
        {
            get
            {
                if (_showIxnetecMarketplaceCmd == null)
                {
                    _showIxnetecMarketplaceCmd = new RelayCommand
                        (param => this.ShowIxnetecMarketplace());
                }
                return _showIxnetecMarketplaceCmd;
            }
        }

        private void ShowIxnetecMarketplace()
        {
            System.Diagnostics.Process.Start("http://" + Properties.Resources.IxnetecMarketPlaceURL);
        }

        #endregion

        #region NextCmd

        private System.Windows.Input.ICommand _nextCmd;
        public System.Windows.Input.ICommand NextCmd
        {
            get
            {
                if (_nextCmd == null)
                {
                    _nextCmd = new RelayCommand
                        (param => fteViewModel.NextPage());
                }
                return _nextCmd;
            }
        }
        #endregion
    }
}
