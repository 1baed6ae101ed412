/*
 * Forwards a TextBox's KeyDown and TextChanged events to bindable commands, passing sender and
 * event args in CoreRelayCmdEventArgs. It can also select the whole text when the box gets
 * keyboard focus. The *Dp fields back the three properties a view binds to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Fenravik.Core.Wpf.CustomEventArgs;

namespace ezZip.Behavior;

internal sealed class TextBoxBehavior : Behavior<TextBox>
{
    public static readonly DependencyProperty ActiveSelectAllDp =
        DependencyProperty.Register(nameof(ActiveSelectAll), typeof(bool), typeof(TextBoxBehavior));

    public static readonly DependencyProperty KeyDownDp =
        DependencyProperty.Register(nameof(KeyDown), typeof(ICommand), typeof(TextBoxBehavior));

    public static readonly DependencyProperty TextChangedDp =
        DependencyProperty.Register(nameof(TextChanged), typeof(ICommand), typeof(TextBoxBehavior));

    public bool ActiveSelectAll
    {
        get => (bool)GetValue(ActiveSelectAllDp);
        set => SetValue(ActiveSelectAllDp, value);
    }

    public ICommand KeyDown
    {
        get => (ICommand)GetValue(KeyDownDp);
        set => SetValue(KeyDownDp, value);
    }

    public ICommand TextChanged
    {
        get => (ICommand)GetValue(TextChangedDp);
        set => SetValue(TextChangedDp, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.KeyDown += OnKeyDown;
        AssociatedObject.GotKeyboardFocus += OnGotKeyboardFocus;
        AssociatedObject.TextChanged += OnTextChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.KeyDown -= OnKeyDown;
        AssociatedObject.GotKeyboardFocus -= OnGotKeyboardFocus;
        AssociatedObject.TextChanged -= OnTextChanged;
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        // With no command bound, the key press is simply not forwarded.
        KeyDown?.Execute(new CoreRelayCmdEventArgs<KeyEventArgs>(sender, e));
    }

    private void OnGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
        if (ActiveSelectAll && AssociatedObject.IsKeyboardFocusWithin)
        {
            // SelectAll is queued instead of being called here, so input handling that follows the
            // focus change, such as a click placing the caret, runs first and doesn't clear the
            // selection.
            Dispatcher.InvokeAsync(AssociatedObject.SelectAll);
        }
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        // Runs for every text change, including changes made by code or bindings, not only typing.
        TextChanged?.Execute(new CoreRelayCmdEventArgs<TextChangedEventArgs>(sender, e));
    }
}
