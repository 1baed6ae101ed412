namespace Fenravik.Core.Wpf.CustomEventArgs;

/// <summary>
/// Hands a control event to a command: the control that raised it and the event's arguments.
/// </summary>
public sealed class CoreRelayCmdEventArgs<T>
{
    public object Sender { get; }

    public T EventArgs { get; }

    public CoreRelayCmdEventArgs(object sender, T eventArgs)
    {
        Sender = sender;
        EventArgs = eventArgs;
    }
}
