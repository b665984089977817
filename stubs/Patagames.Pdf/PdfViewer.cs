// Stand-in for the Pdfium.Net SDK's WPF PdfViewer control (a renderer, not rebuilt here): what
// CLB Create's viewer overrides and calls. It draws its background only; as no document can be
// loaded, page geometry is never available and the page/client conversions throw, and there is
// nothing to scroll past its viewport.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Patagames.Pdf.Enums;

namespace Patagames.Pdf.Net.Controls.Wpf
{
    public class PdfViewer : Control, IScrollInfo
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
        /// How pages are sized: Zoom applies only in SizeModes.Zoom.
        /// </summary>
        public SizeModes SizeMode { get; set; } = SizeModes.FitToWidth;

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
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Scrolls the page with that index into view.
        /// </summary>
        public void ScrollToPage(int index)
        {
            throw PdfCommon.NoDocument();
        }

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

        public bool CanVerticallyScroll { get; set; }
        public bool CanHorizontallyScroll { get; set; }
        public ScrollViewer ScrollOwner { get; set; }
        public double ExtentWidth { get { return ActualWidth; } }
        public double ExtentHeight { get { return ActualHeight; } }
        public double ViewportWidth { get { return ActualWidth; } }
        public double ViewportHeight { get { return ActualHeight; } }
        public double HorizontalOffset { get { return 0; } }
        public double VerticalOffset { get { return 0; } }

        public void SetHorizontalOffset(double offset) { }
        public void SetVerticalOffset(double offset) { }
        public void LineUp() { }
        public void LineDown() { }
        public void LineLeft() { }
        public void LineRight() { }
        public void PageUp() { }
        public void PageDown() { }
        public void PageLeft() { }
        public void PageRight() { }
        public void MouseWheelUp() { }
        public void MouseWheelDown() { }
        public void MouseWheelLeft() { }
        public void MouseWheelRight() { }

        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return rectangle;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Background, null, new Rect(RenderSize));
        }
    }
}
