using System.Windows.Controls;

namespace CytaDex.CLBCreate.Author
{
    /// <summary>
    /// Interaction logic for BrowserView.xaml
    /// </summary>
    public partial class BrowserView : UserControl
    {
        public BrowserView()
        {
            InitializeComponent();
        }
    }
}
