/*
 * Backs the terms page of the first-run wizard. Accepting calls NextPage and cancelling calls
 * PreviousPage on the owning FTEViewModel, which also updates the window title. The page keeps no
 * state of its own.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytaDex.CLBCreate.FTE
{
    internal class EulaViewModel : IPageViewModel
    {
        private FTEViewModel fteViewModel;

        public EulaViewModel(FTEViewModel vm)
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

        #region AcceptCmd

        private System.Windows.Input.ICommand _acceptCmd;
        public System.Windows.Input.ICommand AcceptCmd
        {
            get
            {
                if (_acceptCmd == null)
                {
                    // Accepting only advances the wizard; no acceptance flag is stored here.
                    _acceptCmd = new RelayCommand
                        (param => fteViewModel.NextPage());
                }
                return _acceptCmd;
            }
        }
        #endregion

        #region CancelCmd

        private System.Windows.Input.ICommand _cancelCmd;
        public System.Windows.Input.ICommand CancelCmd
        {
            get
            {
                if (_cancelCmd == null)
                {
                    // Cancel calls PreviousPage instead of ending the wizard.
                    _cancelCmd = new RelayCommand
                        (param => fteViewModel.PreviousPage());
                }
                return _cancelCmd;
            }
        }
        #endregion
    }   
}
