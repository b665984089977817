/*
 * Moves the ContentControl held in its DataContext across a Canvas by dragging this thumb. The
 * target is captured once at drag start, and each drag delta adds the horizontal and vertical
 * change to its Canvas.Left and Canvas.Top.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;


namespace CytaDex.CLBCreate.Author {
    public class MoveThumb : Thumb {
        private ContentControl draggedField = null;
        public MoveThumb() {

            this.DragStarted += new DragStartedEventHandler(this.MoveThumb_DragStarted);
            this.DragDelta += new DragDeltaEventHandler(this.MoveThumb_DragDelta);

        }

        private void MoveThumb_DragStarted(object sender, DragStartedEventArgs e) {
            this.draggedField = this.DataContext as ContentControl;
        }

        void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e) {
            if (this.draggedField != null) {
                Point d = new Point(e.HorizontalChange, e.VerticalChange);

                // Canvas.Left and Canvas.Top must already be set: an unset value reads as NaN, and
                // NaN plus any change stays NaN.
                Canvas.SetLeft(this.draggedField, Canvas.GetLeft(this.draggedField) + d.X);
                Canvas.SetTop(this.draggedField, Canvas.GetTop(this.draggedField) + d.Y);
            }
        }
    }
}
