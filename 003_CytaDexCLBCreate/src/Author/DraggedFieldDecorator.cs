/*
 * Shows or hides a ResizeAdorner over the ContentControl held in its DataContext, driven by the
 * ShowDecorator property. The adorner is created the first time ShowDecorator becomes true and an
 * adorner layer is found. After that it is reused by toggling its visibility. On Unloaded it is
 * removed from its layer and dropped, so a later true builds a fresh one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

namespace CytaDex.CLBCreate.Author {
    public class DraggedFieldDecorator : Control {
        /// <summary>
        /// Null until first shown and again after unloading; hiding only collapses it and keeps it.
        /// </summary>
        private Adorner adorner;
        public bool ShowDecorator {
            get { return (bool)GetValue(ShowDecoratorProperty); }
            set { SetValue(ShowDecoratorProperty, value); }
        }
        public static readonly DependencyProperty ShowDecoratorProperty = DependencyProperty.Register("ShowDecorator"
            , typeof(bool)
            , typeof(DraggedFieldDecorator)
            , new FrameworkPropertyMetadata(false, new PropertyChangedCallback(ShowDecoratorProperty_Changed)));

        public DraggedFieldDecorator() {
            Unloaded += new RoutedEventHandler(DraggedFieldDecorator_Unloaded);
        }

        private void HideAdorner() {
            if (adorner!=null)
                adorner.Visibility = Visibility.Collapsed;
        }

        private void ShowAdorner() {
            if(adorner == null) {
                // With no adorner layer above this control nothing is created and the field stays
                // null, so the next change to true tries again.
                AdornerLayer adornerLayer = AdornerLayer.GetAdornerLayer(this);
                if(adornerLayer!=null) {
                    ContentControl designerItem = this.DataContext as ContentControl;
                    adorner = new ResizeAdorner(designerItem);
                    adornerLayer.Add(adorner);
                    if (ShowDecorator)
                        adorner.Visibility = Visibility.Visible;
                    else
                        adorner.Visibility = Visibility.Collapsed;
                }
            }
            else {
                adorner.Visibility = Visibility.Visible;
            }
        }
        void DraggedFieldDecorator_Unloaded(object sender, System.Windows.RoutedEventArgs e) {
            if(adorner!=null) {
                // The decorator has left the visual tree by now, so the layer is the adorner's parent.
                AdornerLayer adornerLayer = System.Windows.Media.VisualTreeHelper.GetParent(adorner) as AdornerLayer;
                if(adornerLayer!=null) {
                    adornerLayer.Remove(adorner);
                }
                // Cleared so that, if the control is loaded again, ShowAdorner creates and adds a
                // new adorner instead of reusing a removed one.
                adorner = null;
            }
        }
        static void ShowDecoratorProperty_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            DraggedFieldDecorator decorator = (DraggedFieldDecorator)d;
            if ((bool)e.NewValue)
                decorator.ShowAdorner();
            else
                decorator.HideAdorner();

        }
    }
}
