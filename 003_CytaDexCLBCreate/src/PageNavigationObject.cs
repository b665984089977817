/*
 * Keeps an ordered list of pages and the one shown now, and moves between them for derived view
 * models, which fill PageViewModels first and then pick a page. Each change of the current page
 * raises PropertyChanged for CurrentPageViewModel, so a bound view can swap its content.
 */
using System.Collections.Generic;

namespace CytaDex.CLBCreate
{
    /// <summary>
    /// Holds an ordered list of pages and the one shown now.
    /// </summary>
    internal abstract class PageNavigationObject : ObservableObject
    {
        private readonly List<IPageViewModel> _pageViewModels = new List<IPageViewModel>();
        private IPageViewModel _currentPageViewModel;

        public List<IPageViewModel> PageViewModels
        {
            get { return _pageViewModels; }
        }

        public IPageViewModel CurrentPageViewModel
        {
            get { return _currentPageViewModel; }
            set
            {
                // Reference comparison for this interface: setting the page already shown raises
                // no event.
                if (_currentPageViewModel != value)
                {
                    _currentPageViewModel = value;
                    OnPropertyChanged("CurrentPageViewModel");
                }
            }
        }

        protected void ChangeViewModel(IPageViewModel viewModel)
        {
            CurrentPageViewModel = viewModel;
        }

        protected void GotoFirstViewModel()
        {
            // The List indexer throws ArgumentOutOfRangeException on an empty list, so pages must
            // be added before this is called.
            CurrentPageViewModel = PageViewModels[0];
        }

        /// <summary>
        /// Stays on the last page.
        /// </summary>
        protected void GotoNextViewModel()
        {
            // IndexOf gives -1 when the current page is null or not in the list, so the first page
            // follows; with 4 pages on index 3, 3 < 3 fails and the page stays.
            int index = PageViewModels.IndexOf(CurrentPageViewModel);
            if (index < PageViewModels.Count - 1)
            {
                CurrentPageViewModel = PageViewModels[index + 1];
            }
        }

        /// <summary>
        /// Stays on the first page.
        /// </summary>
        protected void GotoPreviousViewModel()
        {
            // A current page outside the list gives -1, which fails index > 0, so nothing changes.
            int index = PageViewModels.IndexOf(CurrentPageViewModel);
            if (index > 0)
            {
                CurrentPageViewModel = PageViewModels[index - 1];
            }
        }
    }
}
