using System.Windows.Controls;

namespace CytaDex.CLBCreate.FTE
{
    /// <summary>
    /// Interaction logic for FTEView.xaml
    /// </summary>
    public partial class FTEView : UserControl
    {
        public FTEView()
        {
            InitializeComponent();
        }
    }
}
