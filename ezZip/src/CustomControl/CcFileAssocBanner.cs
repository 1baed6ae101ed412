/*
 * A templated banner control that turns clicks inside its template into command calls. When the
 * template is applied, it looks up a Hyperlink part and a TextBlock part by name and hooks their
 * Click and MouseDown events. Each handler executes the matching ICommand property,
 * ConnectFileAssocation or Close, passing a CoreRelayCmdEventArgs that wraps this control and the
 * original event args. A template missing either part leaves that action unwired, and an unset
 * command makes the click do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Fenravik.Core.Wpf.CustomEventArgs;

namespace ezZip.CustomControl;

[TemplatePart(Name = HyperlinkPartName, Type = typeof(Hyperlink))]
[TemplatePart(Name = CloseTextblockPartName, Type = typeof(TextBlock))]
internal sealed class CcFileAssocBanner : Control
{
    /// <summary>
    /// These names must match the x:Name of the elements in the control's template; on a mismatch
    /// GetTemplateChild returns null and that action is silently not wired.
    /// </summary>
    private const string HyperlinkPartName = "PART_Hyperlink";
    private const string CloseTextblockPartName = "PART_Close";

    #region Dependency Property 선언부
    public static readonly DependencyProperty FileAssocCaptionProperty = DependencyProperty.Register(
        nameof(FileAssocCaption),
        typeof(string),
        typeof(CcFileAssocBanner),
        new FrameworkPropertyMetadata(string.Empty));

    public string FileAssocCaption
    {
        get => (string)GetValue(FileAssocCaptionProperty);
        set => SetValue(FileAssocCaptionProperty, value);
    }

    public static readonly DependencyProperty CloseDp = DependencyProperty.Register(
        nameof(Close),
        typeof(ICommand),
        typeof(CcFileAssocBanner));

    public ICommand Close
    {
        get => (ICommand)GetValue(CloseDp);
        set => SetValue(CloseDp, value);
    }

    public static readonly DependencyProperty ConnectFileAssocationDp = DependencyProperty.Register(
        nameof(ConnectFileAssocation),
        typeof(ICommand),
        typeof(CcFileAssocBanner));

    public ICommand ConnectFileAssocation
    {
        get => (ICommand)GetValue(ConnectFileAssocationDp);
        set => SetValue(ConnectFileAssocationDp, value);
    }
    #endregion

    static CcFileAssocBanner() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CcFileAssocBanner), new FrameworkPropertyMetadata(typeof(CcFileAssocBanner)));

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        if (GetTemplateChild(HyperlinkPartName) is Hyperlink hPart)
        {
            // Removing the handler before adding it keeps a single subscription if the same
            // element comes back on a repeated template application.
            hPart.Click -= Hyperlink_Click;
            hPart.Click += Hyperlink_Click;
        }

        if (GetTemplateChild(CloseTextblockPartName) is TextBlock cPart)
        {
            cPart.MouseDown -= TextBlockClose_MouseDown;
            cPart.MouseDown += TextBlockClose_MouseDown;
        }
    }

    private void Hyperlink_Click(object s, RoutedEventArgs e)
        => ConnectFileAssocation?.Execute(new CoreRelayCmdEventArgs<EventArgs>(this, e));

    private void TextBlockClose_MouseDown(object s, RoutedEventArgs e)
        => Close?.Execute(new CoreRelayCmdEventArgs<EventArgs>(this, e));
}
