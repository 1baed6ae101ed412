using System.Windows;
using System.Windows.Controls;

namespace Fenravik.Core.Foundation.CustomControls;

/// <summary>
/// A modern setting row control that organizes its content into up to three areas.
/// </summary>
[TemplatePart(Name = EditorPresenterPartName, Type = typeof(ContentPresenter))]
[TemplatePart(Name = SubPresenterPartName, Type = typeof(ContentPresenter))]
[TemplatePart(Name = OutterPresenterPartName, Type = typeof(ContentPresenter))]
public class CoreBaseSettingRow : Control
{

    #region Template Part Names

    private const string EditorPresenterPartName = "PART_EditorContent";
    private const string SubPresenterPartName = "PART_SubContent";
    private const string OutterPresenterPartName = "PART_OutterContent";

    #endregion

    #region Dependency Properties

    /// <summary>
    /// Gets or sets the DataTemplate used for the editor area of the control.
    /// </summary>
    public static readonly DependencyProperty EditorContentProperty =
        DependencyProperty.Register("EditorContent", typeof(DataTemplate), typeof(CoreBaseSettingRow));

    public DataTemplate EditorContent
    {
        get => (DataTemplate)GetValue(EditorContentProperty);
        set => SetValue(EditorContentProperty, value);
    }

    /// <summary>
    /// Defaults to Right so editors sit on the far side of the row unless a row overrides it.
    /// </summary>
    public static readonly DependencyProperty EditorContentHorizontalAlignmentProperty =
        DependencyProperty.Register("EditorContentHorizontalAlignment", typeof(HorizontalAlignment), typeof(CoreBaseSettingRow), 
            new PropertyMetadata(HorizontalAlignment.Right));


    /// <summary>
    /// Gets or sets the DataTemplate used for the "add‑on" area (e.g., inline icon or menu button).
    /// </summary>
    public static readonly DependencyProperty SubContentProperty =
        DependencyProperty.Register("SubContent", typeof(DataTemplate), typeof(CoreBaseSettingRow),
            new PropertyMetadata(null));

    public DataTemplate SubContent
    {
        get => (DataTemplate)GetValue(SubContentProperty);
        set => SetValue(SubContentProperty, value);
    }

    /// <summary>
    /// Gets or sets the DataTemplate used for the optional layer (e.g., inline icon or menu button).
    /// </summary>
    public static readonly DependencyProperty OutterContentProperty =
        DependencyProperty.Register("OutterContent", typeof(DataTemplate), typeof(CoreBaseSettingRow),
            new PropertyMetadata(null));

    public DataTemplate OutterContent
    {
        get => (DataTemplate)GetValue(OutterContentProperty);
        set => SetValue(OutterContentProperty, value);
    }

    public HorizontalAlignment EditorContentHorizontalAlignment
    {
        get => (HorizontalAlignment)GetValue(EditorContentHorizontalAlignmentProperty);
        set => SetValue(EditorContentHorizontalAlignmentProperty, value);
    }

    /// <summary>
    /// Gets or sets the padding around the content of the SettingRow.
    /// </summary>
    public static readonly DependencyProperty PaddingProperty =
        DependencyProperty.Register("Padding", typeof(Thickness), typeof(CoreBaseSettingRow),
            new PropertyMetadata(new Thickness(10)));

    public Thickness Padding
    {
        get => (Thickness)GetValue(PaddingProperty);
        set => SetValue(PaddingProperty, value);
    }

    #endregion

    #region Template Part References

    // References to the three named parts in the control’s style.
    private ContentPresenter? _editorPresenter;
    private ContentPresenter? _subPresenter;
    private ContentPresenter? _outterPresenter;

    #endregion

    /// <summary>
    /// Called when a new Template is applied. Retrieves parts.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();
        // Missing or wrongly typed parts leave the field null, and GetContentChild then skips that
        // area.
        _editorPresenter = GetTemplateChild(EditorPresenterPartName) as ContentPresenter;
        _subPresenter = GetTemplateChild(SubPresenterPartName) as ContentPresenter;
        _outterPresenter = GetTemplateChild(OutterPresenterPartName) as ContentPresenter;
    }

    /// <summary>
    /// Searches the editor, then sub, then outer template for the named element and returns the
    /// first match, or null when none has it or OnApplyTemplate has not run yet.
    /// </summary>
    protected DependencyObject GetContentChild(string partName)
    {
        DependencyObject? part = null;
        if (_editorPresenter != null)
        {
            // The presenter's template may not be expanded yet; forcing it here lets FindName find
            // elements during the owner's OnApplyTemplate.
            _editorPresenter.ApplyTemplate();
            part = _editorPresenter.ContentTemplate?.FindName(partName, _editorPresenter) as DependencyObject;

        }
        if (part == null && _subPresenter != null)
        {
            _subPresenter.ApplyTemplate();
            part = _subPresenter.ContentTemplate?.FindName(partName, _subPresenter) as DependencyObject;
        }
        if (part == null && _outterPresenter != null)
        {
            _outterPresenter.ApplyTemplate();
            part = _outterPresenter.ContentTemplate?.FindName(partName, _outterPresenter) as DependencyObject;
        }
        return part;

    }

    /// <summary>
    /// Derived rows override the default style key again, so each subclass picks up its own theme
    /// style.
    /// </summary>
    static CoreBaseSettingRow()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(CoreBaseSettingRow),
            new FrameworkPropertyMetadata(typeof(CoreBaseSettingRow)));
    }
}
