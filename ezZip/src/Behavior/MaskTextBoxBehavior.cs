using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace ezZip.Behavior;

/// <summary>
/// Shows bullets in place of the text while the box is unfocused and restores the real text on
/// focus.
/// </summary>
internal sealed class MaskTextBoxBehavior : Behavior<TextBox>
{
    public static readonly DependencyProperty KeepMaskProperty =
        DependencyProperty.Register(nameof(KeepMask), typeof(object), typeof(MaskTextBoxBehavior), new FrameworkPropertyMetadata(false));

    public bool KeepMask
    {
        get => (bool)GetValue(KeepMaskProperty);
        set => SetValue(KeepMaskProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        // Masking at attach time stores the current text. Text set after this while the box is
        // unfocused, e.g. by a binding, is stored and masked as it arrives.
        MaskingText();

        AssociatedObject.GotFocus += OnGotFocus;
        AssociatedObject.LostFocus += OnLostFocus;
        AssociatedObject.TextChanged += OnTextChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        AssociatedObject.GotFocus -= OnGotFocus;
        AssociatedObject.LostFocus -= OnLostFocus;
        AssociatedObject.TextChanged -= OnTextChanged;
    }

    private void MaskingText()
    {
        _actualText = AssociatedObject.Text;
        // The mask keeps the length, so "abc" shows as three bullets. SetCurrentValue keeps the
        // box's binding, so later values still arrive.
        _isMasking = true;
        AssociatedObject.SetCurrentValue(TextBox.TextProperty, new string('•', _actualText.Length));
        _isMasking = false;
    }

    private void UnmaskingText()
    {
        AssociatedObject.SetCurrentValue(TextBox.TextProperty, _actualText);
    }

    private void OnTextChanged(object s, TextChangedEventArgs e)
    {
        if (!_isMasking && !AssociatedObject.IsFocused)
        {
            MaskingText();
        }
    }

    private void OnGotFocus(object s, RoutedEventArgs e)
    {
        UnmaskingText();
    }

    /// <summary>
    /// The text is saved again on every focus loss, so edits made while focused are kept.
    /// </summary>
    private void OnLostFocus(object s, RoutedEventArgs e)
    {
        MaskingText();
    }

    private string _actualText = string.Empty;

    private bool _isMasking;
}
