/*
 * Draws resize handles over a dragged field by hosting one ResizeChrome in the adorner layer. The
 * chrome's DataContext is the adorned control. The adorner exposes the chrome as its only visual
 * child through a VisualCollection and arranges it to the adorner's full bounds. Once loaded, it
 * walks the chrome's visual tree, collects every ResizeThumb and stores the list on the field.
 * That step casts the DataContext to DraggedFieldCtrl.
 */
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace CytaDex.CLBCreate.Author
{
    public class ResizeAdorner : Adorner
    {
        /// <summary>
        /// The overrides of VisualChildrenCount and GetVisualChild expose this collection so that
        /// WPF renders and hit-tests the chrome.
        /// </summary>
        VisualCollection visuals;   
        ResizeChrome chrome;

        protected override int VisualChildrenCount
        {
            get { return visuals.Count; }
        }

        public ResizeAdorner(ContentControl draggedField) : base(draggedField)
        {
            this.SnapsToDevicePixels = true;
            chrome = new ResizeChrome();
            chrome.DataContext = draggedField;
            // Passing this makes the adorner the visual parent of everything added to the
            // collection.
            visuals = new VisualCollection(this);        
            visuals.Add(chrome);      

            this.Loaded += OnLoaded;
        }
        
        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            //Display resize handles around the dragged field
            this.chrome.Arrange(new Rect(arrangeBounds));
            // Returning the full size keeps the adorner exactly as large as the area it was given.
            return arrangeBounds;
        }

        protected override Visual GetVisualChild(int index)
        {
            return visuals[index];
        }

        /// <summary>
        /// Get references to the resize thumbs on control load
        /// </summary>        
        private void OnLoaded(object sender, RoutedEventArgs e)
        {            
            List<ResizeThumb> thumbs = new List<ResizeThumb>();
            // The search runs on Loaded, after the chrome's templated visual tree has been built.
            foreach(ResizeThumb thumb in FindVisualChildren<ResizeThumb>(this.chrome))
            {
                thumbs.Add(thumb);
            }

            ((DraggedFieldCtrl)this.chrome.DataContext).ResizeThumbs = thumbs;
        }

        /// <summary>
        /// Helper function to search for ResizeThumb controls in the Visual Tree
        /// </summary>               
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                // The search is depth-first: a matching child is yielded before its own
                // descendants, and the method still recurses into matches, so nested thumbs are
                // found as well. A null start yields nothing.
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }
    }
}
