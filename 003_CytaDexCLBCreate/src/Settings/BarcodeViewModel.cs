/*
 * Gives the barcode settings page an editable copy of four values from the shared SettingsModel.
 * The constructor copies them in, the setters raise change notifications for binding, and SaveCmd
 * copies them back and then persists the model. The symbology travels here as its enum member
 * name, so the page edits a string while the model holds the enum value.
 */
using System;
using System.Windows.Input;

namespace CytaDex.CLBCreate.Settings
{
    internal class BarcodeViewModel : ObservableObject, IPageViewModel
    {
        private SettingsModel settingsModel;

        private string _barcodeType;
        private string _region;
        private string _department;
        private string _team;
        private ICommand _saveCmd;

        public BarcodeViewModel(SettingsModel settingsModel)
        {
            this.settingsModel = settingsModel;

            Initialise();
        }

        public string Name
        {
            get { return "Barcode"; }
        }

        public string BarcodeType
        {
            get { return _barcodeType; }
            set
            {
                if (_barcodeType != value)
                {
                    _barcodeType = value;
                    OnPropertyChanged("BarcodeType");
                }
            }
        }

        public string Region
        {
            get { return _region; }
            set
            {
                // An empty string raises the notification even when the field is already empty;
                // any other value equal to the current one is ignored without a notification.
                if (_region != value || value == "")
                {
                    _region = value;
                    OnPropertyChanged("Region");
                }
            }
        }

        public string Department
        {
            get { return _department; }
            set
            {
                if (_department != value || value == "")
                {
                    _department = value;
                    OnPropertyChanged("Department");
                }
            }
        }

        public string Team
        {
            get { return _team; }
            set
            {
                if (_team != value || value == "")
                {
                    _team = value;
                    OnPropertyChanged("Team");
                }
            }
        }

        /// <summary>
        /// Saves the edits into the shared settings, then into the settings store.
        /// </summary>
        public ICommand SaveCmd
        {
            get
            {
                if (_saveCmd == null)
                {
                    // Order matters: Save first copies the page values into the model, and only
                    // then does the model write them to the settings store.
                    _saveCmd = new RelayCommand(p =>
                    {
                        this.Save();
                        settingsModel.Save();
                    });
                }
                return _saveCmd;
            }
        }

        internal void Initialise()
        {
            // Enum.GetName yields null if the model's value is not a defined BarcodeSymbology
            // member.
            this.BarcodeType = Enum.GetName(typeof(BarcodeSymbology), settingsModel.BarcodeType);
            this.Region = settingsModel.Region;
            this.Department = settingsModel.Department;
            this.Team = settingsModel.Team;
        }

        internal void Save()
        {
            // Enum.Parse throws if BarcodeType is null, empty or not a member name, and nothing
            // here catches it, so the command fails before anything is persisted.
            settingsModel.BarcodeType = (BarcodeSymbology)Enum.Parse(typeof(BarcodeSymbology), this.BarcodeType);
            settingsModel.Region = this.Region;
            settingsModel.Department = this.Department;
            settingsModel.Team = this.Team;
        }
    }
}
