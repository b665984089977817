using System.Windows.Controls;

namespace CytaDex.CLBCreate.Settings
{
    /// <summary>
    /// Interaction logic for ClientsView.xaml
    /// </summary>
    public partial class ClientsView : UserControl
    {
        public ClientsView()
        {
            InitializeComponent();
        }
    }
}
