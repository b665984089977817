/*
 * Holds the user's barcode and template settings in memory. It loads them from the application
 * settings store when constructed and writes them back in Save. The store keeps the barcode
 * symbology as a string, so loading parses the enum member name and saving turns it back into a
 * name. Setters only assign on change and raise no notifications, so pages that bind keep their
 * own copies.
 */
using System;

namespace CytaDex.CLBCreate.Settings
{
    internal class SettingsModel
    {
        private BarcodeSymbology _barcodeType;
        private string _region;
        private string _department;
        private string _team;
        private string _templateDirectory;

        public SettingsModel()
        {
            Initialise();
        }

        public BarcodeSymbology BarcodeType
        {
            get { return _barcodeType; }
            set
            {
                if (_barcodeType != value)
                {
                    _barcodeType = value;
                }
            }
        }

        public string Region
        {
            get { return _region; }
            set
            {
                if (_region != value)
                {
                    _region = value;
                }
            }
        }

        public string Department
        {
            get { return _department; }
            set
            {
                if (_department != value)
                {
                    _department = value;
                }
            }
        }

        public string Team
        {
            get { return _team; }
            set
            {
                if (_team != value)
                {
                    _team = value;
                }
            }
        }

        public string TemplateDirectory
        {
            get { return _templateDirectory; }
            set
            {
                if (_templateDirectory != value)
                {
                    _templateDirectory = value;
                }
            }
        }

        internal void Initialise()
        {
            // Throws if the stored BarcodeType string is not a BarcodeSymbology member name, which
            // makes the constructor fail as well.
            this.BarcodeType = (BarcodeSymbology)Enum.Parse(typeof(BarcodeSymbology), Properties.Settings.Default.BarcodeType);
            this.Region = Properties.Settings.Default.Region;
            this.Department = Properties.Settings.Default.Department;
            this.Team = Properties.Settings.Default.Team;
            // TemplateDirectory is loaded and saved here but BarcodeViewModel does not copy it, so
            // saving from that page writes it back unchanged.
            this.TemplateDirectory = Properties.Settings.Default.TemplateDirectory;
        }

        internal void Save()
        {
            Properties.Settings.Default.BarcodeType = Enum.GetName(typeof(BarcodeSymbology), this.BarcodeType);
            Properties.Settings.Default.Region = this.Region;
            Properties.Settings.Default.Department = this.Department;
            Properties.Settings.Default.Team = this.Team;
            Properties.Settings.Default.TemplateDirectory = this.TemplateDirectory;
            // Without this call the assignments above change only the in-memory settings object
            // and are lost at exit.
            Properties.Settings.Default.Save();
        }
    }
}
