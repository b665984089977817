/*
 * Extends the Patagames PdfViewer so a host can draw overlays and take over mouse input through
 * delegates, while fill-form drawing and key handling are switched off and annotations are
 * rendered. Each mouse override marks the event handled and offers it to its callback first. The
 * base viewer sees it only when no callback is set, the callback returns false, or a Space-held
 * drag is under way. The control also hosts one attached Child element as its only visual child,
 * laid out over its whole area.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;

using Patagames.Pdf.Enums;
using Patagames.Pdf.Net;
using Patagames.Pdf.Net.Controls.Wpf;

namespace CytaDex.CLBCreate.Author {
	class FormField {
		public string name;
		public FormFieldTypes type;
		public int page;
		public Patagames.Pdf.FS_RECTF rect;
		public bool isRequired;
		public int objNumber;
		public BaXterX.Field metaData;
	};

	public class PdfViewerCtrl : PdfViewer {
		public delegate void RenderDelegate(DrawingContext drawingContext);
		/// <summary>
		/// A true return means the host consumed the event and the base viewer is skipped.
		/// </summary>
		public delegate bool MouseDownDelegate(MouseButtonEventArgs evt);
		public delegate bool MouseUpDelegate(MouseButtonEventArgs evt);
		public delegate bool MouseMoveDelegate(MouseEventArgs evt);

		public RenderDelegate RenderCallback;
		public MouseDownDelegate MouseDownCallback;
		public MouseUpDelegate MouseUpCallback;
		public MouseMoveDelegate MouseMoveCallback;

		/// <summary>
		/// True from a mouse down made while Space is held until the mouse up that reaches the base
		/// viewer; while true the callbacks are bypassed.
		/// </summary>
		bool dragging;
		static Cursor grabbingCursor;

		public PdfViewerCtrl() : base() {
			// Adds annotation drawing to whatever render flags the base viewer starts with.
			RenderFlags |= RenderFlags.FPDF_ANNOT;
			dragging = false;
		}

		protected override void DrawFillForms(PdfBitmap bmp, PdfPage page, Rect actualRect) {
			// We don't want any fill form stuff
		}

		protected override void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e) {
		}

		protected override void OnRender(DrawingContext drawingContext) {
			base.OnRender(drawingContext);
			if (RenderCallback != null) {
				RenderCallback(drawingContext);
			}
		}

		protected override void OnMouseDown(MouseButtonEventArgs e) {
			e.Handled = true;
			dragging = Keyboard.IsKeyDown(Key.Space);
			// Because dragging is tested first, a Space-held press never reaches
			// MouseDownCallback.
			if (dragging || MouseDownCallback == null || !MouseDownCallback(e)) {
				base.OnMouseDown(e);
				if (dragging) {
					// The cursor is read once and reused for every drag.
					if (grabbingCursor == null) {
						System.Windows.Resources.StreamResourceInfo streamInfo = System.Windows.Application.GetResourceStream(new Uri("Assets/grabbing.cur", UriKind.Relative));
						using (streamInfo.Stream)
							grabbingCursor = new Cursor(streamInfo.Stream);
					}
					Cursor = grabbingCursor;
				}
			}
		}

		protected override void OnMouseUp(MouseButtonEventArgs e) {
			e.Handled = true;
			if (dragging || MouseUpCallback == null || !MouseUpCallback(e)) {
				base.OnMouseUp(e);
				Cursor = Cursors.Arrow;
				dragging = false;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e) {
			e.Handled = true;
			if (dragging || MouseMoveCallback == null || !MouseMoveCallback(e)) {
				base.OnMouseMove(e);
			}
		}

		protected override void OnMouseWheel(MouseWheelEventArgs e) {
			// Instead of the scroll wheel
			if (e.Handled = Keyboard.Modifiers == ModifierKeys.Control) {
				// Each notch scales by 1.2 either way, e.g. zoom 1.0 goes to 1.2 and then to 1.44,
				// and one notch back returns to 1.2.
				this.Zoom *= (e.Delta > 0) ? 1.2f : (1 / 1.2f);
			}
		}

		static private FrameworkPropertyMetadata childMetadata = new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsParentArrange, new PropertyChangedCallback(OnChildChanged));

		public static readonly DependencyProperty ChildProperty = DependencyProperty.RegisterAttached("Child", typeof(UIElement), typeof(PdfViewerCtrl), childMetadata);

		public static void OnChildChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
			PdfViewerCtrl panel = obj as PdfViewerCtrl;

			// The attached property only works on this control, because only it adds the element
			// to its visual and logical trees.
			if (panel == null)
				throw new Exception("Child property must be attached to PdfViewerCtrl");

			// The old element is detached before the new one is added, so at most one child is
			// hosted at a time.
			Visual oldChild = e.OldValue as Visual;

			if (oldChild != null) {
				panel.RemoveVisualChild(oldChild);
				panel.RemoveLogicalChild(oldChild);
			}

			Visual newChild = e.NewValue as Visual;

			if (newChild != null) {
				panel.AddVisualChild(newChild);
				panel.AddLogicalChild(newChild);
			}
		}
		public static void SetChild(DependencyObject depObj, UIElement value) {
			depObj.SetValue(ChildProperty, value);
		}

		protected override int VisualChildrenCount {
			get {
				return GetValue(ChildProperty) == null ? 0 : 1;
			}
		}

		protected override Visual GetVisualChild(int index) {
			// The index is ignored because VisualChildrenCount is never more than one.
			return (UIElement)GetValue(ChildProperty);
		}

		protected override Size MeasureOverride(Size availableSize) {
			UIElement child = (UIElement)GetValue(ChildProperty);
			if (child != null)
				child.Measure(availableSize);

			// The control claims the whole available size whatever the child needs.
			return availableSize;
		}

		protected override Size ArrangeOverride(Size finalSize) {
			UIElement child = (UIElement)GetValue(ChildProperty);

			if (child != null)
				child.Arrange(new Rect(new Point(0, 0), finalSize));

			return finalSize;
		}
	}
}
