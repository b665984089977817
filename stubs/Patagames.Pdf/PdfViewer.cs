// Stand-in for the Pdfium.Net SDK's WPF PdfViewer control (a renderer, not rebuilt here): what
// CLB Create's viewer overrides and calls. It draws its background only; as no document can be
// loaded, page geometry is never available and the page/client conversions throw.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Patagames.Pdf.Enums;

namespace Patagames.Pdf.Net.Controls.Wpf
{
    public class PdfViewer : Control
    {
        public static readonly DependencyProperty ZoomProperty = DependencyProperty.Register("Zoom", typeof(float), typeof(PdfViewer),
            new FrameworkPropertyMetadata(1f, FrameworkPropertyMetadataOptions.AffectsRender, (d, e) => ((PdfViewer)d).ZoomChanged?.Invoke(d, EventArgs.Empty)));

        private PdfDocument document;

        public PdfViewer()
        {
            Background = Brushes.Gray;
        }

        public event EventHandler ZoomChanged;

        public RenderFlags RenderFlags { get; set; }

        /// <summary>
        /// Zoom factor: 1 shows pages at their own size.
        /// </summary>
        public float Zoom
        {
            get { return (float)GetValue(ZoomProperty); }
            set { SetValue(ZoomProperty, value); }
        }

        public PdfDocument Document
        {
            get { return document; }
            set
            {
                document = value;
                CurrentIndex = 0;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Index of the page shown at the top of the viewer.
        /// </summary>
        public int CurrentIndex { get; set; }

        /// <summary>
        /// Index of the page under a point in the viewer's coordinates, or -1.
        /// </summary>
        public int PointInPage(Point pt)
        {
            return document == null ? -1 : throw PdfCommon.NoDocument();
        }

        public Point ClientToPage(int pageIndex, Point pt)
        {
            throw PdfCommon.NoDocument();
        }

        public Point PageToClient(int pageIndex, Point pt)
        {
            throw PdfCommon.NoDocument();
        }

        /// <summary>
        /// Draws the form fields of a page; overridden to leave them out.
        /// </summary>
        protected virtual void DrawFillForms(PdfBitmap bmp, PdfPage page, Rect actualRect)
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background, null, new Rect(RenderSize));
        }
    }
}
