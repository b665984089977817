using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using CytaDex.CLBCreate.Author;
using CytaDex.CLBCreate.Settings;

namespace CytaDex.CLBCreate
{
    // Resharper Message: Partial classes allow developers to quickly generate classes with code-behind and designer code files,
    // while preventing accidental changes when modifying the designer code, this ensures that partial classes
    // that were added because of WPF generators are still consistent, in terms of code access modifiers, with the
    // rest of the partial class.
    // ReSharper disable once PartialTypeWithSinglePart
    public partial class ApplicationView : MetroWindow
    {
        /// <summary>
        /// Settings object shared with the settings flyout's view model, taken from it in the
        /// constructor rather than created here.
        /// </summary>
        private SettingsModel _userSettings;

        public ApplicationView()
        {
            InitializeComponent();

            Loaded += OnLoaded;
            Closing += OnClosing;
            SizeChanged += OnSizeChanged;

            // Runs before the settings view model is read below and before any document can be
            // opened.
            EditorModel.Initialise();

            // The flyout content and its DataContext must already exist after InitializeComponent,
            // otherwise these casts throw.
            var settingsViewModel = (SettingsViewModel)((SettingsView)settingsFlyout.Content).DataContext;
            _userSettings = settingsViewModel.UserSettings;
        }

        internal SettingsModel UserSettings => _userSettings;

        #region Event Handlers

        private void OnLoaded(object sender, RoutedEventArgs evt)
        {
            var viewModel = DataContext as ApplicationViewModel;
            // Set before Initialise so that navigation inside Initialise has a frame to use.
            viewModel.ContentFrame = contentFrame; // Cannot databind Frame.Source property to a ViewModel so doing it here.
            viewModel.Initialise();
        }

        private void OnClosing(object sender, CancelEventArgs evt)
        {
            // If user cancels app shutdown when there is unsaved data the close is cancelled too.
            evt.Cancel = SaveDocOnAppShutdown();
        }

        /// <summary>
        /// Public entry point for the session-ending notification; the same save prompt runs so a
        /// Cancel there also stops the shutdown.
        /// </summary>
        internal void OnSessionEnding(object sender, SessionEndingCancelEventArgs evt)
        {
            // When closing app from Start Menu OnClosing() was not notified when Cancel is pressed on the Save Changes dialog box so do it here too.
            evt.Cancel = SaveDocOnAppShutdown();
        }

        /// <summary>
        /// Resizing ends any field edit in progress, because an open edit would no longer line up
        /// with the resized page.
        /// </summary>
        private void OnSizeChanged(object sender, SizeChangedEventArgs evt)
        {
            var viewModel = GetEditorViewModel();
            viewModel?.TerminateFieldEdit();
        }

        #endregion

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs evt)
        {
            base.OnPreviewMouseLeftButtonDown(evt);

            // Terminate field edit (if any) when clicking outside of Page Preview area.
            var viewModel = GetEditorViewModel();
            viewModel?.OnPreviewMouseDownCallback();
        }

        protected override void OnPreviewMouseWheel(MouseWheelEventArgs evt)
        {
            base.OnPreviewMouseWheel(evt);

            // Terminate field edit (if any) when mouse wheel is scrolled.
            var viewModel = GetEditorViewModel();
            viewModel?.TerminateFieldEdit();
        }

        public void toggleSettingsFlyout()
        {
            settingsFlyout.IsOpen = !settingsFlyout.IsOpen;
        }


        /// <summary>
        /// Returns the editor view model only when the author view is showing and its current page
        /// is the editor, otherwise null.
        /// </summary>
        private EditorViewModel GetEditorViewModel()
        {
            EditorViewModel viewModel = null;

            // ContentFrame is null until OnLoaded runs, so size or mouse events before loading
            // return null here.
            var frame = ((ApplicationViewModel)DataContext).ContentFrame;
            if (frame != null)
            {
                var contentFrame = frame.Content;
                if (contentFrame != null && contentFrame is AuthorView)
                {
                    var authorViewModel = (AuthorViewModel)((AuthorView)contentFrame).DataContext;
                    IPageViewModel currentViewModel = authorViewModel.CurrentPageViewModel;
                    // Index 1 of PageViewModels is treated as the editor page; this lookup and the
                    // one in SaveDocOnAppShutdown both rely on that order.
                    if (currentViewModel == authorViewModel.PageViewModels[1])
                    {
                        viewModel = (EditorViewModel)currentViewModel;
                    }
                }
            }

            return viewModel;
        }

        /// <summary>
        /// Returns true only when the user picks Cancel. Yes saves before closing, No closes
        /// without saving, and with no unsaved editor document no prompt is shown.
        /// </summary>
        private bool SaveDocOnAppShutdown()
        {
            bool cancelShutdown = false;

            // Unlike GetEditorViewModel there is no null check on ContentFrame here, so this runs
            // only after OnLoaded has set it.
            var content = ((ApplicationViewModel)DataContext).ContentFrame.Content;
            if (content != null && content is AuthorView)
            {
                var viewModel = (EditorViewModel)((AuthorViewModel)((AuthorView)content).DataContext).PageViewModels[1];
                // A document without a path, or one without changes, closes with no prompt.
                if (viewModel != null && viewModel.SelectedPath != null && viewModel.SelectedPath.Length > 0 && viewModel.IsModified)
                {
                    // There are unsaved changes to something still open in the Editor so ask if document should be saved.

                    var result = AskToSaveChanges(this, viewModel.SelectedPath);
                    switch (result)
                    {
                        case MessageDialogResult.Affirmative:
                            // Runs the save synchronously before shutdown continues; whether it
                            // succeeded is not checked.
                            viewModel.SaveCmd.Execute(null); // YES
                            break;
                        case MessageDialogResult.Negative:
                            break; // NO
                        case MessageDialogResult.FirstAuxiliary:
                            cancelShutdown = true; // CANCEL
                            break;
                    }
                }
            }

            return cancelShutdown;
        }

        /// <summary>
        /// Asks whether the changes to the document at path are to be saved: Affirmative is Yes,
        /// Negative is No and FirstAuxiliary is Cancel.
        /// </summary>
        internal static MessageDialogResult AskToSaveChanges(MetroWindow owner, string path)
        {
            string line1 = Properties.Resources.CloseWarningMsg1;
            string line2 = Properties.Resources.CloseWarningMsg2 + Environment.NewLine + "(" + path + ")";

            var settings = new MetroDialogSettings
            {
                AffirmativeButtonText = Properties.Resources.YesBtn,
                NegativeButtonText = Properties.Resources.NoBtn,
                FirstAuxiliaryButtonText = Properties.Resources.CancelBtn,
                DefaultButtonFocus = MessageDialogResult.Affirmative,
                ColorScheme = MetroDialogColorScheme.Theme,
                CustomResourceDictionary = new ResourceDictionary { Source = new Uri("pack://application:,,,/CytaDex.CLBCreate;component/Styles/MetroMessageDialogStyle.xaml") },
                AnimateShow = true,
                AnimateHide = false,
            };

            // Modal and blocking, so the close or session-end event waits for the user's
            // answer before it continues.
            return DialogManager.ShowModalMessageExternal(owner, line1, line2, MessageDialogStyle.AffirmativeAndNegativeAndSingleAuxiliary, settings);
        }
    }
}
