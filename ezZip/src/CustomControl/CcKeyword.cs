/*
 * A templated keyword chip that shows KeywordText and runs its Delete command when the TextBlock
 * named PART_Delete in its template gets a mouse press, passing a CoreRelayCmdEventArgs that wraps
 * this control and the event args. Without that part or a bound command, a press does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Fenravik.Core.Wpf.CustomEventArgs;

namespace ezZip.CustomControl;

[TemplatePart(Name = DeleteTextblockPartName, Type = typeof(TextBlock))]
internal sealed class CcKeyword : Control
{
    private const string DeleteTextblockPartName = "PART_Delete";

    #region Dependency Property 선언부
    public static readonly DependencyProperty KeywordTextProperty = DependencyProperty.Register(
        nameof(KeywordText),
        typeof(string),
        typeof(CcKeyword),
        new FrameworkPropertyMetadata(string.Empty));

    public string KeywordText
    {
        get => (string)GetValue(KeywordTextProperty);
        set => SetValue(KeywordTextProperty, value);
    }

    public static readonly DependencyProperty DeleteDp = DependencyProperty.Register(
        nameof(Delete),
        typeof(ICommand),
        typeof(CcKeyword));

    public ICommand Delete
    {
        get => (ICommand)GetValue(DeleteDp);
        set => SetValue(DeleteDp, value);
    }
    #endregion

    static CcKeyword() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CcKeyword), new FrameworkPropertyMetadata(typeof(CcKeyword)));

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        if (GetTemplateChild(DeleteTextblockPartName) is TextBlock dPart)
        {
            // Unhooking before hooking keeps a single subscription if OnApplyTemplate runs again
            // with the same element.
            dPart.MouseDown -= TextBlockDelete_MouseDown;
            dPart.MouseDown += TextBlockDelete_MouseDown;
        }
    }

    /// <summary>
    /// Any mouse button triggers it, since the MouseDown handler does not check which button was
    /// pressed.
    /// </summary>
    private void TextBlockDelete_MouseDown(object s, RoutedEventArgs e)
        => Delete?.Execute(new CoreRelayCmdEventArgs<EventArgs>(this, e));
}
