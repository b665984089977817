using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CytaDex.CLBCreate.Author
{
    /// <summary>
    /// Resizes the ContentControl in its DataContext from the edge or corner given by its own
    /// alignments: Top or Left also move the control so that the opposite edge stays put. The
    /// control's Width, Height and Canvas position must be set.
    /// </summary>
    public class ResizeThumb : Thumb
    {
        public ResizeThumb()
        {
            DragDelta += new DragDeltaEventHandler(this.ResizeThumb_DragDelta);
        }

        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            ContentControl draggedField = this.DataContext as ContentControl;
            if (draggedField == null)
            {
                return;
            }

            switch (VerticalAlignment)
            {
                case VerticalAlignment.Bottom:
                    draggedField.Height += Math.Max(e.VerticalChange, draggedField.MinHeight - draggedField.Height);
                    break;
                case VerticalAlignment.Top:
                    double deltaY = Math.Min(e.VerticalChange, draggedField.Height - draggedField.MinHeight);
                    Canvas.SetTop(draggedField, Canvas.GetTop(draggedField) + deltaY);
                    draggedField.Height -= deltaY;
                    break;
            }

            switch (HorizontalAlignment)
            {
                case HorizontalAlignment.Right:
                    draggedField.Width += Math.Max(e.HorizontalChange, draggedField.MinWidth - draggedField.Width);
                    break;
                case HorizontalAlignment.Left:
                    double deltaX = Math.Min(e.HorizontalChange, draggedField.Width - draggedField.MinWidth);
                    Canvas.SetLeft(draggedField, Canvas.GetLeft(draggedField) + deltaX);
                    draggedField.Width -= deltaX;
                    break;
            }

            e.Handled = true;
        }
    }
}
