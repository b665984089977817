/*
 * Backs the storage page of the first-run wizard, where the user chooses the template folder. The
 * folder starts from the saved setting and falls back to a OneDrive folder, then to the Documents
 * folder. Choosing Custom opens a modal child window bound to this same object. Its OK and Cancel
 * commands close it with true or false, and false sets the choice back to Default. NextCmd settles
 * the folder, saves it to the application settings and moves the wizard on.
 */
using MahApps.Metro.SimpleChildWindow;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace CytaDex.CLBCreate.FTE
{
    internal class SelectStorageViewModel : ObservableObject, IPageViewModel
    {
        private FTEViewModel fteViewModel;

        public SelectStorageViewModel(FTEViewModel vm)
        {
            this.fteViewModel = vm;
            // The child window is created once and reused each time Custom is chosen.
            customView = new SelectStorageCustomView();
            customView.DataContext = this;
            customView.IsModal = true;
            customView.AllowMove = false;

            // Assigning Default does not open the dialog, because the setter opens it only for
            // Custom.
            SelectedStorage = StorageOptions.Default;
            TemplateDirectory = Properties.Settings.Default.TemplateDirectory;
            // Only a blank setting triggers the fallback; for example, "  " trims to length 0.
            if(TemplateDirectory.Trim().Length == 0)
            {
                TemplateDirectory = GetOneDriveLocation();
                if (TemplateDirectory == null)
                {
                    // Personal is the user's Documents folder.
                    TemplateDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                }
            }
        }

        public string Name
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        private StorageOptions _selectedStorage;
        public StorageOptions SelectedStorage
        {
            get
            {
                return _selectedStorage;
            }
            set
            {
                if (_selectedStorage != value)
                {
                    _selectedStorage = value;
                    OnPropertyChanged("SelectedStorage");
                }

                // This check sits outside the equality test, so assigning Custom again reopens the
                // window even when Custom is already selected.
                if (_selectedStorage == StorageOptions.Custom)
                {
                    SelectCustomDirectory();
                }
            }
        }

        /// <summary>
        /// The window stays bound to this view model, so its inputs edit TemplateDirectory
        /// directly.
        /// </summary>
        private SelectStorageCustomView customView;

        private string _templateDirectory;
        public string TemplateDirectory
        {
            get
            {
                return _templateDirectory;
            }
            set
            {
                if (_templateDirectory != value)
                {
                    _templateDirectory = value;
                    OnPropertyChanged("TemplateDirectory");
                }
            }
        }

        #region NextCmd

        private System.Windows.Input.ICommand _nextCmd;
        public System.Windows.Input.ICommand NextCmd
        {
            get
            {
                if (_nextCmd == null)
                {
                    _nextCmd = new RelayCommand
                        (param => this.Next());
                }
                return _nextCmd;
            }
        }
        #endregion

        #region CustomOkCmd

        private System.Windows.Input.ICommand _customOkCmd;
        public System.Windows.Input.ICommand CustomOkCmd
        {
            get
            {
                if (_customOkCmd == null)
                {
                    _customOkCmd = new RelayCommand
                        (param => this.CustomOk());
                }
                return _customOkCmd;
            }
        }
        #endregion

        #region CustomCancelCmd

        private System.Windows.Input.ICommand _customCancelCmd;
        public System.Windows.Input.ICommand CustomCancelCmd
        {
            get
            {
                if (_customCancelCmd == null)
                {
                    _customCancelCmd = new RelayCommand
                        (param => this.CustomCancel());
                }
                return _customCancelCmd;
            }
        }
        #endregion

        private async void SelectCustomDirectory()
        {
            // The method is async void, so the SelectedStorage setter returns before the window
            // closes. The awaited bool is the value passed to Close by CustomOk or CustomCancel.
            var value = await ChildWindowManager.ShowChildWindowAsync<bool>(System.Windows.Application.Current.MainWindow, customView, ChildWindowManager.OverlayFillBehavior.FullWindow);
            if (!value)
            {
                // Reverting to Default raises a change notification, so the bound option switches
                // back in the UI.
                SelectedStorage = StorageOptions.Default;
            }
        }

        /// <summary>
        /// Default always resolves the folder again and ignores the one shown. A custom folder is
        /// created if it is missing, and CreateDirectory also succeeds when it already exists; one
        /// that can't be created is reported and the page stays.
        /// </summary>
        private void Next()
        {
            if (SelectedStorage == StorageOptions.Default)
            {
                TemplateDirectory = GetOneDriveLocation();
                if (TemplateDirectory == null)
                {
                    TemplateDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                }
            }
            else
            {
                try
                {
                    System.IO.Directory.CreateDirectory(TemplateDirectory);
                }
                catch (Exception e)
                {
                    // A folder that can't be made keeps the user on this page.
                    MessageBox.Show(e.Message, "Storage");
                    return;
                }
            }

            // The folder is saved only after it has been resolved or created, and Save persists it
            // before the wizard moves on.
            Properties.Settings.Default.TemplateDirectory = TemplateDirectory;
            Properties.Settings.Default.Save();
            fteViewModel.NextPage();
        }

        private void CustomOk()
        {
            // Closing with true keeps Custom selected and leaves TemplateDirectory as edited in
            // the window.
            customView.Close(true);
        }

        private void CustomCancel()
        {
            customView.Close(false);
        }

        /// <summary>
        /// Find the OneDrive location (if present)
        /// </summary>
        private static string GetOneDriveLocation()
        {            
            // Candidates are tried in order: the OneDrive environment value, the business account
            // folder, the personal OneDrive folder, then the SkyDrive key. The first non-null
            // value wins.
            string oneDrive = null;
            try
            {
                // Registry.GetValue gives the null default when the key or value is absent, so
                // each miss falls through to the next lookup.
                oneDrive = (string)Registry.GetValue("HKEY_CURRENT_USER\\Environment", "OneDrive", null);

                if (oneDrive == null)
                {
                    oneDrive = (string)Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\OneDrive\\Accounts\\Business1", "UserFolder", null);
                }
                if (oneDrive == null)
                {                   
                    oneDrive = (string)Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\OneDrive", "UserFolder", null);
                }

                if (oneDrive == null)
                {                  
                    oneDrive = (string)Registry.GetValue("HKEY_CURRENT_USER\\Software\\Microsoft\\SkyDrive", "UserFolder", null);
                }
            }
            catch (Exception)
            {
                // do nothing                
            }
            finally
            {
                if (oneDrive == null)
                {
                    // Runs in finally, so it applies even after a swallowed exception, such as a
                    // non-string value failing the cast. A profile folder P gives P\OneDrive.
                    oneDrive = new DirectoryInfo(System.IO.Path.Combine(System.Environment.GetEnvironmentVariable("USERPROFILE"), "OneDrive")).FullName;
                }

                //check if not existing
                if (oneDrive != null && !Directory.Exists(oneDrive))
                {
                    oneDrive = null;
                }
            }
           
            return oneDrive;
        }
    }
}
