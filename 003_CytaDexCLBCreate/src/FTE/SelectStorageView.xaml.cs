using System.Windows.Controls;

namespace CytaDex.CLBCreate.FTE
{
    /// <summary>
    /// Interaction logic for SelectStorageView.xaml
    /// </summary>
    public partial class SelectStorageView : UserControl
    {
        public SelectStorageView()
        {
            InitializeComponent();
        }
    }
}
