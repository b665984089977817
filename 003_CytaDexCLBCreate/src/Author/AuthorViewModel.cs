/*
 * Switches between two pages kept in the inherited PageViewModels list: a file browser at index 0
 * and an editor at index 1. It subscribes to each page's path-change callback. A non-null path
 * from the browser shows the editor and hands it the path. A null path from the editor shows the
 * browser again and clears its path. OpenFile sends an outside path to whichever page is current.
 * Every lookup uses these fixed positions, so the order of the two adds must not change.
 */
using Microsoft.Win32;
using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace CytaDex.CLBCreate.Author
{
    internal class AuthorViewModel : PageNavigationObject, IPageViewModel
    {

        public AuthorViewModel() : base()
        {
            // Add order fixes the indices: browser 0, editor 1.
            this.PageViewModels.Add(new BrowserViewModel(this));
            this.PageViewModels.Add(new EditorViewModel(this));

            BrowserViewModel browserVM = (BrowserViewModel)this.PageViewModels[0];
            // += adds to the delegate property, so other subscribers are kept.
            browserVM.OnSelectedPathChange += this.BrowserViewModel_OnSelectedPathChange;

            EditorViewModel editorVM = (EditorViewModel)this.PageViewModels[1];
            editorVM.OnSelectedPathChange += this.EditorViewModel_OnSelectedPathChange;

            // The browser is the first page shown.
            this.CurrentPageViewModel = this.PageViewModels[0];            
        }

        public string Name
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        #region ShowBrowserCmd

        private System.Windows.Input.ICommand _showBrowseCmd;
        public System.Windows.Input.ICommand ShowBrowserCmd
        {
            get
            {
                // The command is built on first access and the same instance is returned
                // afterwards.
                if (_showBrowseCmd == null)
                {
                    _showBrowseCmd = new RelayCommand
                        (param => this.ChangeViewModel(this.PageViewModels[0]));
                }
                return _showBrowseCmd;
            }          
        }

        #endregion
                

        #region ShowEditorCmd

        private System.Windows.Input.ICommand _showEditorCmd;
        public System.Windows.Input.ICommand ShowEditorCmd
        {
            get
            {
                if (_showEditorCmd == null)
                {
                    _showEditorCmd = new RelayCommand
                        (param => this.ChangeViewModel(this.PageViewModels[1]));
                }
                return _showEditorCmd;
            }
        }
        #endregion
        
        /// <summary>
        /// Runs whenever the browser's SelectedPath is set. A null path is ignored, so clearing the
        /// browser does not open the editor.
        /// </summary>
        public void BrowserViewModel_OnSelectedPathChange(string path)
        {
            if (path != null)
            {
                this.CurrentPageViewModel = this.PageViewModels[1];
                ((EditorViewModel)this.PageViewModels[1]).SelectedPath = path;                
            }
        }

        /// <summary>
        /// Only a null path reacts. Setting the browser's path to null here fires the browser
        /// callback with null, which the handler above ignores, so the two handlers do not loop.
        /// </summary>
        public void EditorViewModel_OnSelectedPathChange(string path)
        {
            if (path == null)
            {
                this.CurrentPageViewModel = this.PageViewModels[0];
                ((BrowserViewModel)this.PageViewModels[0]).SelectedPath = path;
            }
        }

        /// <summary>
        /// Open file from D&D or Command Line
        /// </summary>
        /// <param name="path"></param>
        public void OpenFile(string path)
        {
            // This is a reference comparison against the browser instance; any other current page
            // is treated as the editor.
            if (this.CurrentPageViewModel == this.PageViewModels[0])
            {
                ((BrowserViewModel)this.CurrentPageViewModel).SelectedPath = path;
            }
            else //current view is editor
            {
                ((EditorViewModel)this.CurrentPageViewModel).OpenCmd.Execute(path);
            }
        }              
    }
}
