using System.Windows;
using ezZip.Model;
using ezZip.ViewModel;
using Fenravik.Core.Wpf.CustomControls;

namespace ezZip.View;

public partial class MainWindow : CoreWindow
{
    public MainWindow()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The tree's selection cannot be bound, so it is handed to the view model here.
    /// </summary>
    private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
    {
        if (e.NewValue is EntryFolderModel folder)
        {
            ((MainViewModel)DataContext).SelectedFolder = folder;
        }
    }
}
