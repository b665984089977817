/*
 * Backs the last page of the first-run wizard. Its start command calls Success on the owning
 * FTEViewModel, which reports completion through that object's OnFTEComplete callback. The page
 * holds no other state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytaDex.CLBCreate.FTE
{
    internal class SuccessViewModel : IPageViewModel
    {
        private FTEViewModel fteViewModel;

        public SuccessViewModel(FTEViewModel vm)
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

        #region StartCmd

        private System.Windows.Input.ICommand _startCmd;
        public System.Windows.Input.ICommand StartCmd
        {
            get
            {
                if (_startCmd == null)
                {
                    // This command ends the wizard and does not call NextPage.
                    _startCmd = new RelayCommand
                        (param => fteViewModel.Success());
                }
                return _startCmd;
            }
        }
        #endregion
    }
}
