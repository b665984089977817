using System.Windows;

// Styles of the editor's own controls (ResizeChrome, SizeChrome, DraggedFieldCtrl) are in
// Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
