/*
 * Code-behind for a child window that only loads its XAML. SelectStorageViewModel sets its
 * DataContext, modality and closing result.
 */
using MahApps.Metro.SimpleChildWindow;
using System.Windows;
using System.Windows.Controls;

namespace CytaDex.CLBCreate.FTE
{
    /// <summary>
    /// Interaction logic for SelectStorageCustomView.xaml
    /// </summary>
    public partial class SelectStorageCustomView : ChildWindow
    {
        public SelectStorageCustomView()
        {
            InitializeComponent();
        }
    }
}
