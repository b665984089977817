using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace CytaDex.CLBCreate.Author
{
    /// <summary>
    /// The frame laid over a form field while it is edited: moved by its MoveThumb, resized by the
    /// ResizeThumbs of its decorator's chrome, and showing its size.
    /// </summary>
    public class DraggedFieldCtrl : ContentControl
    {
        public static readonly DependencyProperty ShowDecoratorProperty = DependencyProperty.Register("ShowDecorator"
            , typeof(bool)
            , typeof(DraggedFieldCtrl)
            , new FrameworkPropertyMetadata(false));

        static DraggedFieldCtrl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(DraggedFieldCtrl), new FrameworkPropertyMetadata(typeof(DraggedFieldCtrl)));
        }

        /// <summary>
        /// Shows the resize chrome around the field.
        /// </summary>
        public bool ShowDecorator
        {
            get { return (bool)GetValue(ShowDecoratorProperty); }
            set { SetValue(ShowDecoratorProperty, value); }
        }

        /// <summary>
        /// Set by ResizeAdorner once its chrome is loaded; the chrome lies outside the viewer.
        /// </summary>
        public List<ResizeThumb> ResizeThumbs { get; set; }
    }
}
