/*
 * Declares a control whose static constructor overrides its default style key to its own type, so
 * its appearance comes from a theme style keyed to ResizeChrome.
 */
using System.Windows;
using System.Windows.Controls;

namespace CytaDex.CLBCreate.Author
{
    public class ResizeChrome : Control
    {
        static ResizeChrome()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizeChrome), new FrameworkPropertyMetadata(typeof(ResizeChrome)));
        }
    }
}
