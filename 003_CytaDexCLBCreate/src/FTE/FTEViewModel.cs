/*
 * Runs the first-run wizard as an ordered list of five pages: welcome, terms, storage, clients and
 * success. Each page holds a reference back to this object and calls NextPage, PreviousPage or
 * Success. The paging methods move the inherited current page and then refresh the main window's
 * title suffix. Success reports completion by invoking OnFTEComplete with true. The constructor
 * already reads the main window's DataContext, so the main window must be an ApplicationView when
 * this object is created.
 */
using MahApps.Metro.SimpleChildWindow;
using System.Windows;
using System.Windows.Controls;

namespace CytaDex.CLBCreate.FTE
{
    internal class FTEViewModel : PageNavigationObject, IPageViewModel
    {

        public delegate void FTEComplete(bool parameter);
        public FTEComplete OnFTEComplete { get; set; }

        public FTEViewModel() : base()
        {
            // The order of these adds is the order in which the pages are stepped through.
            this.PageViewModels.Add(new WelcomeViewModel(this));
            this.PageViewModels.Add(new EulaViewModel(this));
            this.PageViewModels.Add(new SelectStorageViewModel(this));
            this.PageViewModels.Add(new ClientsViewModel(this));
            this.PageViewModels.Add(new SuccessViewModel(this));
            
            GotoFirstViewModel();
            // Sets the title for the first page right away, before any navigation happens.
            UpdateWindowTitle();
        }

        public string Name
        {
            get
            {
                return "FTE";
            }
        }

        public void NextPage()
        {
            GotoNextViewModel();
            UpdateWindowTitle();
        }

        public void PreviousPage()
        {
            GotoPreviousViewModel();
            UpdateWindowTitle();
        }

        public void Success()
        {
            if (OnFTEComplete != null)
            {
                // Nothing happens when no callback has been assigned.
                OnFTEComplete(true);
            }
        }

        private void UpdateWindowTitle()
        {
            // The direct cast throws if the main window is not an ApplicationView; a null
            // DataContext skips the update.
            ApplicationViewModel avm = (ApplicationViewModel)((ApplicationView)System.Windows.Application.Current.MainWindow).DataContext;
            if (avm != null)
            {
                if (this.CurrentPageViewModel is WelcomeViewModel)
                {
                    avm.WindowFileTitle = "";
                }
                else if (this.CurrentPageViewModel is EulaViewModel)
                {
                    // For example, the terms page sets the title to "- " followed by the
                    // FTETandCWindowTitle resource.
                    avm.WindowFileTitle = "- " + Properties.Resources.FTETandCWindowTitle;
                }
                else if ((this.CurrentPageViewModel is SelectStorageViewModel) || (this.CurrentPageViewModel is ClientsViewModel) || (this.CurrentPageViewModel is SuccessViewModel))
                {
                    // The storage, clients and success pages all share one title.
                    avm.WindowFileTitle = "- " + Properties.Resources.FTEStorageWindowTitle;
                }
                else
                {
                    avm.WindowFileTitle = "";
                }
            }
        }

    }
}
