/*
 * Once the control has loaded, it hands itself and its named elements to the EditorViewModel in
 * its DataContext and runs the model's open command if that command allows it. The PDF viewer is
 * exposed through a read-only property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Patagames.Pdf;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net;
using Patagames.Pdf.Net.Controls.Wpf;

namespace CytaDex.CLBCreate.Author
{
    /// <summary>
    /// Interaction logic for EditorView.xaml
    /// </summary>
    public partial class EditorView : UserControl
    {
        public EditorView()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // DataContext must already be an EditorViewModel when Loaded fires, or the next line
            // throws.
            var model = DataContext as EditorViewModel;
            model.View = this;
            model.ThumbnailsList = thumbnailsList;
            model.DraggedField = draggedField;
            model.EditPopup = editPopup;

            // Opening runs only after the elements above are assigned, so the command can use
            // them.
            if (model.OpenCmd.CanExecute(null))
            {
                model.OpenCmd.Execute(null);
            }
        }

        public PdfViewerCtrl PdfView
        {
            get { return pdfViewerCtrl; }
        }
    }
}
