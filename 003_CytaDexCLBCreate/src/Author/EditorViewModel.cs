using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Patagames.Pdf;
using Patagames.Pdf.Enums;
using Patagames.Pdf.Net;
using CytaDex.CLBCreate.Settings;

namespace CytaDex.CLBCreate.Author
{
    /// <summary>
    /// Editor page: opens, shows, edits, prints and saves one PDF form through EditorModel. The
    /// controls it works on are handed over by EditorView once it is loaded.
    /// </summary>
    internal class EditorViewModel : ObservableObject, IPageViewModel
    {
        private static readonly Pen setUpFieldPen = new Pen(Brushes.Green, 2);
        private static readonly Pen otherFieldPen = new Pen(Brushes.Orange, 2);

        private readonly EditorModel model = new EditorModel();
        private readonly Store.IOService localStore = new Store.LocalStore();
        private readonly Stack<byte[]> undoStack = new Stack<byte[]>();
        private readonly Stack<byte[]> redoStack = new Stack<byte[]>();

        private EditorView _view;
        private ListBox _thumbnailsList;
        private DraggedFieldCtrl _draggedField;
        private string _selectedPath;
        private bool _showFormFields;

        private ICommand _openCmd;
        private ICommand _saveCmd;
        private ICommand _saveAsCmd;
        private ICommand _removeBarcodeCmd;
        private ICommand _printCmd;
        private ICommand _closeCmd;
        private ICommand _undoCmd;
        private ICommand _redoCmd;
        private ICommand _settingsCmd;
        private ICommand _deleteFieldCmd;

        private FormField editedField;
        // Page on which a new field is being drawn, from drawStart to drawEnd; -1 when none is.
        private int drawPage = -1;
        private Point drawStart;
        private Point drawEnd;

        public EditorViewModel(AuthorViewModel vm)
        {
        }

        public string Name
        {
            get { return "Editor"; }
        }

        /// <summary>
        /// Told of every new path; null sends the author view back to the browser.
        /// </summary>
        public BrowserViewModel.SelectedPathChange OnSelectedPathChange { get; set; }

        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                _selectedPath = value;
                OnSelectedPathChange?.Invoke(_selectedPath);
            }
        }

        /// <summary>
        /// True once the open document differs from its file.
        /// </summary>
        public bool IsModified { get; private set; }

        public EditorView View
        {
            get { return _view; }
            set
            {
                _view = value;
                PdfViewerCtrl viewer = value.PdfView;
                viewer.RenderCallback = RenderFields;
                viewer.MouseDownCallback = OnViewerMouseDown;
                viewer.MouseMoveCallback = OnViewerMouseMove;
                viewer.MouseUpCallback = OnViewerMouseUp;
                viewer.ZoomChanged += (sender, evt) => OnPropertyChanged("Zoom");
                OnPropertyChanged("Zoom");
            }
        }

        /// <summary>
        /// Shows a picture of each page; choosing one shows that page in the viewer.
        /// </summary>
        public ListBox ThumbnailsList
        {
            get { return _thumbnailsList; }
            set
            {
                _thumbnailsList = value;
                value.SelectionChanged += (sender, evt) =>
                {
                    if (value.SelectedIndex >= 0)
                    {
                        View.PdfView.ScrollToPage(value.SelectedIndex);
                    }
                };
            }
        }

        /// <summary>
        /// Moved into a Canvas set as the viewer's child, so that its Canvas position is in the
        /// viewer's coordinates.
        /// </summary>
        public DraggedFieldCtrl DraggedField
        {
            get { return _draggedField; }
            set
            {
                _draggedField = value;
                ((Panel)value.Parent).Children.Remove(value);
                var canvas = new Canvas();
                canvas.Children.Add(value);
                PdfViewerCtrl.SetChild(View.PdfView, canvas);
            }
        }

        public Popup EditPopup { get; set; }

        /// <summary>
        /// The viewer's zoom in percent.
        /// </summary>
        public double Zoom
        {
            get { return View == null ? 100 : View.PdfView.Zoom * 100; }
            set
            {
                if (View != null)
                {
                    View.PdfView.Zoom = (float)(value / 100);
                }
            }
        }

        /// <summary>
        /// While on, the fields are outlined and a drag on a page draws a new one.
        /// </summary>
        public bool ShowFormFields
        {
            get { return _showFormFields; }
            set
            {
                _showFormFields = value;
                View?.PdfView.InvalidateVisual();
            }
        }

        #region Commands

        /// <summary>
        /// Opens the path given as parameter, or SelectedPath when it is null.
        /// </summary>
        public ICommand OpenCmd
        {
            get { return _openCmd ?? (_openCmd = new RelayCommand(param => this.Open((string)param ?? SelectedPath), param => (param ?? SelectedPath) != null)); }
        }

        public ICommand SaveCmd
        {
            get { return _saveCmd ?? (_saveCmd = new RelayCommand(param => this.Save(SelectedPath), param => model.PdfDoc != null)); }
        }

        public ICommand SaveAsCmd
        {
            get { return _saveAsCmd ?? (_saveAsCmd = new RelayCommand(param => this.SaveAs(), param => model.PdfDoc != null)); }
        }

        public ICommand RemoveBarcodeCmd
        {
            get { return _removeBarcodeCmd ?? (_removeBarcodeCmd = new RelayCommand(param => this.ApplyChange(model.RemoveBarcode), param => model.PdfDoc != null && model.IsDocumentActivated)); }
        }

        public ICommand PrintCmd
        {
            get { return _printCmd ?? (_printCmd = new RelayCommand(param => this.Print(), param => model.PdfDoc != null)); }
        }

        public ICommand CloseCmd
        {
            get { return _closeCmd ?? (_closeCmd = new RelayCommand(param => this.Close(), param => model.PdfDoc != null)); }
        }

        public ICommand UndoCmd
        {
            get { return _undoCmd ?? (_undoCmd = new RelayCommand(param => this.Restore(undoStack, redoStack), param => undoStack.Count > 0)); }
        }

        public ICommand RedoCmd
        {
            get { return _redoCmd ?? (_redoCmd = new RelayCommand(param => this.Restore(redoStack, undoStack), param => redoStack.Count > 0)); }
        }

        public ICommand SettingsCmd
        {
            get { return _settingsCmd ?? (_settingsCmd = new RelayCommand(param => ((ApplicationView)Application.Current.MainWindow).toggleSettingsFlyout())); }
        }

        public ICommand DeleteFieldCmd
        {
            get { return _deleteFieldCmd ?? (_deleteFieldCmd = new RelayCommand(param => this.DeleteField(), param => editedField != null)); }
        }

        #endregion

        #region Field edit

        /// <summary>
        /// Writes the edited field back to the document, with the type and Required flag chosen in
        /// the popup and the frame's place and size, and ends the edit.
        /// </summary>
        public void TerminateFieldEdit()
        {
            if (editedField == null)
            {
                return;
            }

            FormField field = editedField;
            FieldType type = View.PopupSignatureBtn.IsChecked == true ? FieldType.Signature
                : View.PopupFreehandBtn.IsChecked == true ? FieldType.Freehand : FieldType.Annotation;
            bool isRequired = View.PopupRequiredBtn.IsChecked == true;
            var frame = new Rect(Canvas.GetLeft(DraggedField), Canvas.GetTop(DraggedField), DraggedField.Width, DraggedField.Height);
            FS_RECTF rect = ToPageRect(field.page, frame);
            EndFieldEdit();

            var before = new MemoryStream();
            if (model.SaveToStream(before) && model.UpdateFormField(field, field.name, type, rect, isRequired))
            {
                KeepForUndo(before);
                IsModified = true;
                View.PdfView.InvalidateVisual();
            }
        }

        /// <summary>
        /// A press outside the viewer, the edit popup and the resize handles ends a field edit.
        /// </summary>
        public void OnPreviewMouseDownCallback()
        {
            if (editedField == null || View.PdfView.IsMouseOver || EditPopup.Child.IsMouseOver
                || (DraggedField.ResizeThumbs != null && DraggedField.ResizeThumbs.Any(thumb => thumb.IsMouseOver)))
            {
                return;
            }
            TerminateFieldEdit();
        }

        /// <summary>
        /// A press on a field edits it; elsewhere on a page, with the fields shown, it starts
        /// drawing a new one. Any other press is left to the viewer.
        /// </summary>
        private bool OnViewerMouseDown(MouseButtonEventArgs evt)
        {
            if (model.PdfDoc == null || evt.ChangedButton != MouseButton.Left)
            {
                return false;
            }

            TerminateFieldEdit();
            PdfViewerCtrl viewer = View.PdfView;
            Point point = evt.GetPosition(viewer);
            int page = viewer.PointInPage(point);
            if (page < 0)
            {
                return false;
            }

            FormField field = model.GetFormFieldAtPoint(page, viewer.ClientToPage(page, point));
            if (field == null && !ShowFormFields)
            {
                return false;
            }

            if (model.IsDocumentSealed)
            {
                MessageBox.Show("This document is sealed: its fields cannot be changed.", "Edit");
            }
            else if (field != null)
            {
                BeginFieldEdit(field);
            }
            else
            {
                drawPage = page;
                drawStart = drawEnd = point;
                viewer.CaptureMouse();
            }
            return true;
        }

        private bool OnViewerMouseMove(MouseEventArgs evt)
        {
            if (drawPage < 0)
            {
                return false;
            }
            drawEnd = evt.GetPosition(View.PdfView);
            View.PdfView.InvalidateVisual();
            return true;
        }

        /// <summary>
        /// Ends a drawing: a drag makes a new signature field there and opens its edit.
        /// </summary>
        private bool OnViewerMouseUp(MouseButtonEventArgs evt)
        {
            if (drawPage < 0)
            {
                return false;
            }

            int page = drawPage;
            drawPage = -1;
            View.PdfView.ReleaseMouseCapture();
            View.PdfView.InvalidateVisual();

            var drawn = new Rect(drawStart, evt.GetPosition(View.PdfView));
            if (drawn.Width >= SystemParameters.MinimumHorizontalDragDistance && drawn.Height >= SystemParameters.MinimumVerticalDragDistance)
            {
                FS_RECTF rect = ToPageRect(page, drawn);
                string name = null;
                ApplyChange(() => model.CreateFormField(FieldType.Signature, page, rect, out name));
                FormField field = (name != null) ? model.GetFieldByName(name) : null;
                if (field != null)
                {
                    BeginFieldEdit(field);
                }
            }
            return true;
        }

        /// <summary>
        /// Lays the frame over the field with its resize handles and opens the popup on the
        /// field's type and Required flag.
        /// </summary>
        private void BeginFieldEdit(FormField field)
        {
            editedField = field;
            Rect frame = ToClientRect(field.page, field.rect);
            Canvas.SetLeft(DraggedField, frame.Left);
            Canvas.SetTop(DraggedField, frame.Top);
            DraggedField.Width = frame.Width;
            DraggedField.Height = frame.Height;
            DraggedField.Visibility = Visibility.Visible;
            // The decorator finds its adorner layer only once the frame's template is in the tree.
            DraggedField.UpdateLayout();
            DraggedField.ShowDecorator = true;

            FieldType type;
            if (field.metaData == null || !Enum.TryParse(field.metaData.type, out type))
            {
                type = (field.type == FormFieldTypes.FPDF_FORMFIELD_SIGNATURE) ? FieldType.Signature : FieldType.Annotation;
            }
            View.PopupSignatureBtn.IsChecked = type == FieldType.Signature;
            View.PopupFreehandBtn.IsChecked = type == FieldType.Freehand;
            View.PopupAnnotationBtn.IsChecked = type == FieldType.Annotation;
            View.PopupRequiredBtn.IsChecked = field.isRequired;
            EditPopup.PlacementTarget = DraggedField;
            EditPopup.Placement = PlacementMode.Bottom;
            EditPopup.IsOpen = true;
        }

        /// <summary>
        /// Hides the frame and the popup without writing anything.
        /// </summary>
        private void EndFieldEdit()
        {
            editedField = null;
            DraggedField.ShowDecorator = false;
            DraggedField.Visibility = Visibility.Collapsed;
            EditPopup.IsOpen = false;
        }

        private void DeleteField()
        {
            string name = editedField.name;
            EndFieldEdit();
            ApplyChange(() => model.DeleteFieldByName(name));
        }

        /// <summary>
        /// Outlines the fields while they are shown: set-up fields apart from the rest, required
        /// ones marked; and the field being drawn.
        /// </summary>
        private void RenderFields(DrawingContext drawingContext)
        {
            if (!ShowFormFields || model.PdfDoc == null)
            {
                return;
            }

            foreach (FormField field in model.FormFields)
            {
                Rect rect = ToClientRect(field.page, field.rect);
                drawingContext.DrawRectangle(null, (field.metaData != null) ? setUpFieldPen : otherFieldPen, rect);
                if (field.isRequired)
                {
                    drawingContext.DrawEllipse(Brushes.Red, null, rect.TopRight, 4, 4);
                }
            }

            if (drawPage >= 0)
            {
                drawingContext.DrawRectangle(null, otherFieldPen, new Rect(drawStart, drawEnd));
            }
        }

        private Rect ToClientRect(int page, FS_RECTF rect)
        {
            PdfViewerCtrl viewer = View.PdfView;
            return new Rect(viewer.PageToClient(page, new Point(rect.left, rect.top)), viewer.PageToClient(page, new Point(rect.right, rect.bottom)));
        }

        private FS_RECTF ToPageRect(int page, Rect rect)
        {
            Point topLeft = View.PdfView.ClientToPage(page, rect.TopLeft);
            Point bottomRight = View.PdfView.ClientToPage(page, rect.BottomRight);
            return new FS_RECTF((float)topLeft.X, (float)topLeft.Y, (float)bottomRight.X, (float)bottomRight.Y);
        }

        #endregion

        #region Document

        /// <summary>
        /// Opens the file at path, after the open document's changes are saved or let go. A file
        /// that can't be read or loaded is reported and the editor goes back to the browser.
        /// </summary>
        private void Open(string path)
        {
            if (!AskToSaveChanges())
            {
                return;
            }

            CloseDocument();
            var stream = new MemoryStream();
            if (!localStore.ReadFromFile(stream, path))
            {
                MessageBox.Show("The file could not be read:" + Environment.NewLine + path, "Open");
            }
            else if (LoadDocument(stream))
            {
                SelectedPath = path;
                SetWindowFileTitle("- " + Path.GetFileName(path));
                return;
            }

            CloseDocument();
            SelectedPath = null;
        }

        /// <summary>
        /// Loads the document in stream, with its forms, into the model, the viewer and the
        /// thumbnails; a failure is reported. Loaded again after a change, the document is shown
        /// where the viewer was.
        /// </summary>
        private bool LoadDocument(MemoryStream stream)
        {
            EndFieldEdit();
            PdfViewerCtrl viewer = View.PdfView;
            bool reload = viewer.Document != null;
            double horizontalOffset = viewer.HorizontalOffset;
            double verticalOffset = viewer.VerticalOffset;
            try
            {
                stream.Position = 0;
                PdfDocument document = PdfDocument.Load(stream, new PdfForms());
                viewer.Document = document;
                if (reload)
                {
                    viewer.SetHorizontalOffset(horizontalOffset);
                    viewer.SetVerticalOffset(verticalOffset);
                }
                model.PdfDoc = document;
                model.DocStream = stream;
                ThumbnailsList.ItemsSource = Enumerable.Range(1, model.TotalPages).Select(page => model.GetPageImage(page, 96)).ToList();
                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Open");
                return false;
            }
        }

        private void CloseDocument()
        {
            EndFieldEdit();
            View.PdfView.Document = null;
            model.PdfDoc = null;
            // Lets go of the file, which the store keeps open for saving.
            ((IDisposable)localStore).Dispose();
            ThumbnailsList.ItemsSource = null;
            undoStack.Clear();
            redoStack.Clear();
            IsModified = false;
            SetWindowFileTitle("");
        }

        /// <summary>
        /// True when the open document may be let go: it has no unsaved changes, or the user saved
        /// them or chose not to.
        /// </summary>
        private bool AskToSaveChanges()
        {
            if (!IsModified || SelectedPath == null)
            {
                return true;
            }

            switch (ApplicationView.AskToSaveChanges((MetroWindow)Application.Current.MainWindow, SelectedPath))
            {
                case MessageDialogResult.Affirmative:
                    return Save(SelectedPath);
                case MessageDialogResult.Negative:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Barcodes every page from the barcode settings, writes the result to path and loads it.
        /// </summary>
        private bool Save(string path)
        {
            TerminateFieldEdit();
            if (model.IsDocumentSealed)
            {
                MessageBox.Show("This document is sealed and cannot be saved.", "Save");
                return false;
            }
            if (model.HasUnactivatedFields() && !Confirm("Some fields have not been set up yet. Save anyway?"))
            {
                return false;
            }
            if (model.HasLandscapePages() && !Confirm("The document has landscape pages. Save anyway?"))
            {
                return false;
            }

            // The last two digits are the version: 01 for a document not saved with a barcode yet.
            SettingsModel settings = ((ApplicationView)Application.Current.MainWindow).UserSettings;
            int version = Math.Max(model.GetVersionNumber(), 0) + 1;
            string barcode = settings.Region + settings.Department + settings.Team + version.ToString("00");

            MemoryStream stream = model.AddBarcode(settings.BarcodeType, barcode);
            if (stream == null || !localStore.WriteToFile(stream, path))
            {
                MessageBox.Show("The document could not be saved:" + Environment.NewLine + path, "Save");
                return false;
            }

            LoadDocument(stream);
            IsModified = false;
            return true;
        }

        private void SaveAs()
        {
            string path = localStore.SaveFileDialog(SelectedPath);
            if (path != null && Save(path))
            {
                SelectedPath = path;
                SetWindowFileTitle("- " + Path.GetFileName(path));
            }
        }

        private void Close()
        {
            TerminateFieldEdit();
            if (AskToSaveChanges())
            {
                CloseDocument();
                SelectedPath = null;
            }
        }

        /// <summary>
        /// Prints each page's picture on a sheet of its own.
        /// </summary>
        private void Print()
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() != true)
            {
                return;
            }

            var document = new FixedDocument();
            for (int page = 1; page <= model.TotalPages; page++)
            {
                var sheet = new FixedPage { Width = dialog.PrintableAreaWidth, Height = dialog.PrintableAreaHeight };
                sheet.Children.Add(new Image { Source = model.GetPageImage(page, 300), Width = sheet.Width, Height = sheet.Height });
                document.Pages.Add(new PageContent { Child = sheet });
            }
            dialog.PrintDocument(document.DocumentPaginator, Path.GetFileName(SelectedPath));
        }

        /// <summary>
        /// Keeps the document's bytes for Undo, then loads the document that change returns; a
        /// null result means nothing changed.
        /// </summary>
        private void ApplyChange(Func<MemoryStream> change)
        {
            var before = new MemoryStream();
            if (model.SaveToStream(before))
            {
                MemoryStream changed = change();
                if (changed != null)
                {
                    KeepForUndo(before);
                    LoadDocument(changed);
                    IsModified = true;
                }
            }
        }

        private void KeepForUndo(MemoryStream before)
        {
            undoStack.Push(before.ToArray());
            redoStack.Clear();
        }

        /// <summary>
        /// Loads the last document kept in from, keeping the current one in to.
        /// </summary>
        private void Restore(Stack<byte[]> from, Stack<byte[]> to)
        {
            var current = new MemoryStream();
            if (model.SaveToStream(current))
            {
                to.Push(current.ToArray());
                LoadDocument(new MemoryStream(from.Pop()));
                IsModified = true;
            }
        }

        private static bool Confirm(string question)
        {
            return MessageBox.Show(question, "Save", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        private static void SetWindowFileTitle(string title)
        {
            ((ApplicationViewModel)Application.Current.MainWindow.DataContext).WindowFileTitle = title;
        }

        #endregion
    }
}
