using System.Windows.Controls;

namespace CytaDex.CLBCreate.Settings
{
    /// <summary>
    /// Interaction logic for BarcodeView.xaml
    /// </summary>
    public partial class BarcodeView : UserControl
    {
        public BarcodeView()
        {
            InitializeComponent();
        }
    }
}
