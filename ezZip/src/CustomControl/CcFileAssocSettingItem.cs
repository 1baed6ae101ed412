/*
 * A templated item for one file-association setting that shows an image, a caption and the current
 * association app name through dependency properties, and forwards its one button press to a
 * command. When the template is applied, the Button named PART_Button gets a Click handler that
 * executes the Click command with a CoreRelayCmdEventArgs wrapping this control and the routed
 * args.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Fenravik.Core.Wpf.CustomEventArgs;

namespace ezZip.CustomControl;

[TemplatePart(Name = ButtonPartName, Type = typeof(Button))]
internal sealed class CcFileAssocSettingItem : Control
{
    private const string ButtonPartName = "PART_Button";

    #region Dependency Property 선언부
    public static readonly DependencyProperty FileAssocImageProperty = DependencyProperty.Register(
        nameof(FileAssocImage),
        typeof(ImageSource),
        typeof(CcFileAssocSettingItem));

    public ImageSource FileAssocImage
    {
        get => (ImageSource)GetValue(FileAssocImageProperty);
        set => SetValue(FileAssocImageProperty, value);
    }

    public static readonly DependencyProperty FileAssocCaptionProperty = DependencyProperty.Register(
        nameof(FileAssocCaption),
        typeof(string),
        typeof(CcFileAssocSettingItem));

    public string FileAssocCaption
    {
        get => (string)GetValue(FileAssocCaptionProperty);
        set => SetValue(FileAssocCaptionProperty, value);
    }

    public static readonly DependencyProperty CurrentAssociationAppNameProperty = DependencyProperty.Register(
        nameof(CurrentAssociationAppName),
        typeof(string),
        typeof(CcFileAssocSettingItem));

    public string CurrentAssociationAppName
    {
        get => (string)GetValue(CurrentAssociationAppNameProperty);
        set => SetValue(CurrentAssociationAppNameProperty, value);
    }

    public static readonly DependencyProperty ClickDp = DependencyProperty.Register(
        nameof(Click),
        typeof(ICommand),
        typeof(CcFileAssocSettingItem));

    public ICommand Click
    {
        get => (ICommand)GetValue(ClickDp);
        set => SetValue(ClickDp, value);
    }
    #endregion

    /// <summary>
    /// Points the default style key at this type so WPF uses the style keyed by
    /// CcFileAssocSettingItem, which must supply a template containing PART_Button for the click to
    /// reach the command.
    /// </summary>
    static CcFileAssocSettingItem() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CcFileAssocSettingItem), new FrameworkPropertyMetadata(typeof(CcFileAssocSettingItem)));

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        if (GetTemplateChild(ButtonPartName) is Button bPart)
        {
            bPart.Click -= Button_Click;
            bPart.Click += Button_Click;
        }
    }

    /// <summary>
    /// Does nothing when no command is bound, since Click is registered with no default value and
    /// so starts as null.
    /// </summary>
    private void Button_Click(object s, RoutedEventArgs e)
         => Click?.Execute(new CoreRelayCmdEventArgs<EventArgs>(this, e));
}
