/*
 * Loads an embedded RTF resource into the eulaTxt rich text box when the view is built. The
 * resource name is "CytaDex.CLBCreate.Resources." followed by a file name taken from the
 * resources; GetManifestResourceStream gives null when no resource has that name.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace CytaDex.CLBCreate.FTE
{
    /// <summary>
    /// Interaction logic for EulaView.xaml
    /// </summary>
    public partial class EulaView : UserControl
    {
        public EulaView()
        {
            InitializeComponent();

            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            string resourceName = "CytaDex.CLBCreate.Resources." + Properties.Resources.EulaFile;
            using (System.IO.Stream stream = asm.GetManifestResourceStream(resourceName))
            {
                // In a fresh box the selection is the empty document, so loading into it fills the
                // whole box.
                eulaTxt.Selection.Load(stream, DataFormats.Rtf);
            }
        }
    }
}
