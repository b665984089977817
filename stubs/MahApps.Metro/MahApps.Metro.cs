// Stand-in for MahApps.Metro and MahApps.Metro.SimpleChildWindow (not served by any registry
// here): plain WPF versions of the members CLB Create calls, without the Metro look.
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]
[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/simplechildwindow", "MahApps.Metro.SimpleChildWindow")]

namespace MahApps.Metro.Controls
{
    public class MetroWindow : Window
    {
    }

    /// <summary>
    /// Shows its header above its content, on its background, while IsOpen.
    /// </summary>
    public class Flyout : HeaderedContentControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register("IsOpen", typeof(bool), typeof(Flyout),
            new PropertyMetadata(false, (d, e) => ((Flyout)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        public Flyout()
        {
            Visibility = Visibility.Collapsed;
            Background = Brushes.White;
            Template = (ControlTemplate)XamlReader.Parse(
                "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' TargetType='HeaderedContentControl'>" +
                "<Border Background='{TemplateBinding Background}' BorderBrush='{TemplateBinding BorderBrush}' BorderThickness='{TemplateBinding BorderThickness}'>" +
                "<DockPanel><ContentPresenter DockPanel.Dock='Top' ContentSource='Header' Margin='10' /><ContentPresenter /></DockPanel>" +
                "</Border></ControlTemplate>");
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }
    }

    /// <summary>
    /// A button that shows its Items as a menu below it.
    /// </summary>
    public class DropDownButton : Button
    {
        private readonly ContextMenu menu = new ContextMenu();

        public DropDownButton()
        {
            menu.PlacementTarget = this;
            menu.Placement = PlacementMode.Bottom;
            menu.SetBinding(DataContextProperty, new Binding("DataContext") { Source = this });
        }

        public ItemCollection Items
        {
            get { return menu.Items; }
        }

        protected override void OnClick()
        {
            base.OnClick();
            menu.IsOpen = true;
        }
    }
}

namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        AffirmativeAndNegativeAndSingleAuxiliary,
    }

    public enum MessageDialogResult
    {
        Affirmative,
        Negative,
        FirstAuxiliary,
    }

    public enum MetroDialogColorScheme
    {
        Theme,
    }

    public class MetroDialogSettings
    {
        public string AffirmativeButtonText { get; set; }
        public string NegativeButtonText { get; set; }
        public string FirstAuxiliaryButtonText { get; set; }
        public MessageDialogResult DefaultButtonFocus { get; set; }
        public MetroDialogColorScheme ColorScheme { get; set; }
        public ResourceDictionary CustomResourceDictionary { get; set; }
        public bool AnimateShow { get; set; }
        public bool AnimateHide { get; set; }
    }

    public static class DialogManager
    {
        /// <summary>
        /// Asks through a Yes/No/Cancel message box: Yes is Affirmative, No is Negative and Cancel
        /// is FirstAuxiliary.
        /// </summary>
        public static MessageDialogResult ShowModalMessageExternal(MetroWindow window, string title, string message, MessageDialogStyle style, MetroDialogSettings settings)
        {
            MessageBoxResult defaultResult = settings.DefaultButtonFocus == MessageDialogResult.Affirmative ? MessageBoxResult.Yes
                : settings.DefaultButtonFocus == MessageDialogResult.Negative ? MessageBoxResult.No : MessageBoxResult.Cancel;
            switch (MessageBox.Show(window, message, title, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, defaultResult))
            {
                case MessageBoxResult.Yes:
                    return MessageDialogResult.Affirmative;
                case MessageBoxResult.No:
                    return MessageDialogResult.Negative;
                default:
                    return MessageDialogResult.FirstAuxiliary;
            }
        }
    }
}

namespace MahApps.Metro.SimpleChildWindow
{
    /// <summary>
    /// Content shown modally over a window by ChildWindowManager; Close(result) ends it.
    /// </summary>
    public class ChildWindow : ContentControl
    {
        private Window host;
        private TaskCompletionSource<object> closed;

        public string Title { get; set; }
        public bool IsModal { get; set; }
        public bool AllowMove { get; set; }

        public void Close(object result)
        {
            closed?.TrySetResult(result);
            host?.Close();
        }

        /// <summary>
        /// Shows the window once the caller has gone on; the task ends with the result it was
        /// closed with, or null when its window was closed.
        /// </summary>
        internal Task<object> Show(Window owner)
        {
            closed = new TaskCompletionSource<object>();
            TaskCompletionSource<object> shown = closed;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                host = new Window
                {
                    Owner = owner,
                    Title = Title,
                    Content = this,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    ResizeMode = ResizeMode.NoResize,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };
                host.ShowDialog();
                // Detached so that the same child window can be shown again.
                host.Content = null;
                host = null;
                shown.TrySetResult(null);
            }));
            return shown.Task;
        }
    }

    public static class ChildWindowManager
    {
        public enum OverlayFillBehavior
        {
            FullWindow,
        }

        /// <summary>
        /// Shows the child window modally over its owner; the result is what it was closed with.
        /// </summary>
        public static async Task<TResult> ShowChildWindowAsync<TResult>(Window window, ChildWindow dialog, OverlayFillBehavior overlayFillBehavior)
        {
            object result = await dialog.Show(window);
            return result is TResult ? (TResult)result : default(TResult);
        }
    }
}
