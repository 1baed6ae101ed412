using System.ComponentModel;
using ezZip.Enums;
using ezZip.ViewModel;
using Fenravik.Core.Wpf.CustomControls;

namespace ezZip.View;

/// <summary>
/// The base of the progress windows: the work starts when the window opens and stops when it is
/// closed early.
/// </summary>
public class ProgressWindow : CoreWindow
{
    public ProgressWindow()
    {
        ResizeMode = System.Windows.ResizeMode.NoResize;
        Loaded += async (_, _) => await ((BaseProgressViewModel)DataContext).RunAsync();
    }

    protected override void OnClosing(CancelEventArgs e)
    {
        base.OnClosing(e);
        if (DataContext is BaseProgressViewModel { Step: ProgressStepEnum.Progress } viewModel)
        {
            viewModel.StopCommand.Execute(null);
        }
    }
}
