/*
 * Accepts a single PDF file dropped onto the view and passes its path to the AuthorViewModel set
 * as DataContext. DragOver shows a copy cursor only when the drop holds exactly one file whose
 * extension, lowercased, is ".pdf". Drop runs the same test again before calling OpenFile. Any
 * other DataContext type makes the cast in Drop throw.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace CytaDex.CLBCreate.Author
{
    /// <summary>
    /// Interaction logic for AuthorView.xaml
    /// </summary>
    public partial class AuthorView : UserControl
    {
        public AuthorView()
        {
            InitializeComponent();

            // Both handlers are attached here, so drag-and-drop works as soon as the control
            // exists.
            this.DragOver += new DragEventHandler(OnDragOverHandler);
            this.Drop += new DragEventHandler(OnDropHandler);
        }
        
        private void OnDragOverHandler(object sender, DragEventArgs e)
        {
            // Starts from None so every payload that fails the test below is refused.
            e.Effects = DragDropEffects.None;
            
            // For example, "Report.PDF" lowercases to ".pdf" and passes, while two dropped PDFs
            // fail the Length == 1 check.
            if ((e.Data != null) && e.Data.GetDataPresent(DataFormats.FileDrop) && (((string[])e.Data.GetData(DataFormats.FileDrop)).Length == 1) && ((System.IO.Path.GetExtension(((string[])e.Data.GetData(DataFormats.FileDrop))[0]).ToLower()).Equals(".pdf")))
            {
                e.Effects = DragDropEffects.Copy;
            }

            // Marking the event handled keeps later handlers on the route from overwriting the
            // Effects chosen here.
            e.Handled = true;
        }

        private void OnDropHandler(object sender, DragEventArgs e)
        {
            // Check file extension
            if ((e.Data != null) && e.Data.GetDataPresent(DataFormats.FileDrop) && (((string[])e.Data.GetData(DataFormats.FileDrop)).Length == 1) && ((System.IO.Path.GetExtension(((string[])e.Data.GetData(DataFormats.FileDrop))[0]).ToLower()).Equals(".pdf")))
            {
                // Only the first entry is used, since the check above allows exactly one path.
                string[] strFileName = (string[])e.Data.GetData(DataFormats.FileDrop);
                ((AuthorViewModel)this.DataContext).OpenFile(strFileName[0]);
            }            
        }
    }
}
