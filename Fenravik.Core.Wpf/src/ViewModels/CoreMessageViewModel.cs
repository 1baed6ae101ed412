namespace Fenravik.Core.Wpf.ViewModels;

public sealed class CoreMessageViewModel : CoreDialogViewModel
{
    public string? Title { get; }

    public string Message { get; }

    /// <summary>
    /// False marks the message as a failure rather than a notice.
    /// </summary>
    public bool IsInformation { get; }

    public CoreMessageViewModel(string? title = null, string message = "", bool isInformation = true)
    {
        Title = title;
        Message = message;
        IsInformation = isInformation;
    }
}
