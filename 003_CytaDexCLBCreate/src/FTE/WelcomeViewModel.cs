/*
 * Backs the first page of the first-run wizard. Its setup command only calls NextPage on the
 * owning FTEViewModel, which moves to the next page and refreshes the window title. The page keeps
 * no state besides that reference.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytaDex.CLBCreate.FTE
{
    internal class WelcomeViewModel : IPageViewModel
    {
        private FTEViewModel fteViewModel;

        public WelcomeViewModel(FTEViewModel vm)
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
       
        #region SetupCmd

        private System.Windows.Input.ICommand _setupCmd;
        public System.Windows.Input.ICommand SetupCmd
        {
            get
            {
                if (_setupCmd == null)
                {
                    // The command parameter is ignored; every invocation just advances the wizard.
                    _setupCmd = new RelayCommand
                        (param => fteViewModel.NextPage());
                }
                return _setupCmd;
            }
        }
        #endregion
    }
}
