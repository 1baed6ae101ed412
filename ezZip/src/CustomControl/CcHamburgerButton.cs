/*
 * A radio button that adds a CornerRadius dependency property, zero on all corners unless set, and
 * points its default style key at its own type so a theme style can use that radius in its
 * template.
 */
using System.Windows;
using System.Windows.Controls;

namespace ezZip.CustomControl;

internal sealed class CcHamburgerButton : RadioButton
{
    #region Dependency Property 선언부
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register(
        nameof(CornerRadius),
        typeof(CornerRadius),
        typeof(CcHamburgerButton));

    public CornerRadius CornerRadius
    {
        get => (CornerRadius)GetValue(CornerRadiusProperty);
        set => SetValue(CornerRadiusProperty, value);
    }
    #endregion

    static CcHamburgerButton() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CcHamburgerButton), new FrameworkPropertyMetadata(typeof(CcHamburgerButton)));
}
