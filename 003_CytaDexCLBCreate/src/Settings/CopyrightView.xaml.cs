using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using CytaDex.CLBCreate.Properties;

namespace CytaDex.CLBCreate.Settings
{
    /// <summary>
    /// Interaction logic for CopyrightView.xaml
    /// Partial classes allow developers to quickly generate classes with code-behind and designer code files,
    /// while preventing accidental changes when modifying the designer code, this ensures that partial classes
    /// that were added because of WPF generators are still consistent, in terms of code access modifiers, with the
    /// rest of the partial class.
    /// </summary>
    // ReSharper disable once PartialTypeWithSinglePart
    public partial class CopyrightView : UserControl
    {
        public CopyrightView()
        {
            InitializeComponent();

            // Get RTF Agreement text contents from the embedded file resource and load into the RichTextBox.
            var assembly = Assembly.GetExecutingAssembly();
            // The manifest resource name is the default namespace plus folder plus file name, so
            // renaming the Resources folder changes it.
            string resourceName = "CytaDex.CLBCreate.Resources." + Properties.Resources.EulaFile;

            // GetManifestResourceStream returns null when no resource has that name, and the Load
            // call below would then fail.
            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            {
                CopyrightTxt.Selection.Load(stream, DataFormats.Rtf);
            }
        }
    }
}
