/*
 * Keeps a PasswordBox's Password and the bindable BoundPassword property in step in both
 * directions. _isUpdateAtInner stops a write from one side from echoing back through the other
 * side's change notification.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace ezZip.Behavior;

internal sealed class PasswordBehavior : Behavior<PasswordBox>
{
    public static readonly DependencyProperty BoundPasswordProperty =
        DependencyProperty.Register(nameof(BoundPassword), typeof(string), typeof(PasswordBehavior), 
            new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnBoundPasswordChanged));

    private static void OnBoundPasswordChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is PasswordBehavior behavior)
        {
            // Values that arrive before attaching are skipped here; OnAttached copies the current
            // value at that point.
            if (behavior._isUpdateAtInner || behavior.AssociatedObject == null) return;

            behavior._isUpdateAtInner = true;
            behavior.AssociatedObject.Password = (string)e.NewValue;
            behavior._isUpdateAtInner = false;
        }
    }

    public string BoundPassword
    {
        get => (string)GetValue(BoundPasswordProperty);
        set => SetValue(BoundPasswordProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        // Copied before subscribing, so this first assignment does not fire OnPasswordChanged and
        // write the value back.
        AssociatedObject.Password = BoundPassword;
        AssociatedObject.PasswordChanged += OnPasswordChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        AssociatedObject.PasswordChanged -= OnPasswordChanged;
    }

    private void OnPasswordChanged(object sender, RoutedEventArgs e)
    {
        if (_isUpdateAtInner) return;

        _isUpdateAtInner = true;
        BoundPassword = AssociatedObject.Password;
        _isUpdateAtInner = false;
    }

    private bool _isUpdateAtInner;
}
