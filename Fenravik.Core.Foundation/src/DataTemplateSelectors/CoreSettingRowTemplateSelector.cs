/*
 * Picks the editor template for a settings row. If the row's editor kind is set explicitly, it
 * maps straight to one of ten templates. If the kind is Auto, the template is inferred from the
 * runtime type of the row's current value. Items that are not setting rows fall through to the
 * base selector. An unknown editor kind or an unrecognized value type throws instead of returning
 * a template.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Fenravik.Core.Foundation.Enums;
using Fenravik.Core.Foundation.Models;
using Fenravik.Core.Foundation.UIComponents;

namespace Fenravik.Core.Foundation.DataTemplateSelectors;

class CoreSettingRowTemplateSelector : DataTemplateSelector
{
    /// <summary>
    /// Every template is marked required, so the object initializer, such as the XAML that creates
    /// the selector, must assign all ten.
    /// </summary>
    public required DataTemplate ComboBoxTemplate { get; set; }
    public required DataTemplate ToggleSwitchTemplate { get; set; }
    public required DataTemplate TextBoxTemplate { get; set; }
    public required DataTemplate ColorPickerTemplate { get; set; }
    public required DataTemplate FilePickerTemplate { get; set; }
    public required DataTemplate ThicknessPickerTemplate { get; set; }
    public required DataTemplate SliderTemplate { get; set; }
    public required DataTemplate HotkeyTemplate { get; set; }
    public required DataTemplate LanguageTemplate { get; set; }
    public required DataTemplate CustomTemplate { get; set; }
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (item is CoreSettingItemComponent model)
        {
            var result = model.EditorType switch
            {
                CoreSettingEditorTypeEnum.Auto => GetTemplate_Auto(model.Value),
                CoreSettingEditorTypeEnum.ComboBox => ComboBoxTemplate,
                CoreSettingEditorTypeEnum.ToggleSwitch => ToggleSwitchTemplate,
                CoreSettingEditorTypeEnum.TextBox => TextBoxTemplate,
                CoreSettingEditorTypeEnum.ColorPicker => ColorPickerTemplate,
                CoreSettingEditorTypeEnum.FilePicker => FilePickerTemplate,
                CoreSettingEditorTypeEnum.ThicknessPicker => ThicknessPickerTemplate,
                CoreSettingEditorTypeEnum.Slider => SliderTemplate,
                CoreSettingEditorTypeEnum.Hotkey => HotkeyTemplate,
                CoreSettingEditorTypeEnum.Language => LanguageTemplate,
                CoreSettingEditorTypeEnum.Custom => CustomTemplate,
                _ => throw new NotImplementedException($"[{nameof(CoreSettingRowTemplateSelector)}] {model.EditorType}"),
            };
            return result;
        }
        // Other items get the default selection, so one selector can serve a collection that mixes
        // setting rows with other content.
        return base.SelectTemplate(item, container);
    }

    private DataTemplate GetTemplate_Auto(object? Value)
    {
        // A null Value matches none of these type patterns and throws. A float or long also
        // throws, because only int and double map to the slider.
        var result = Value switch
        {
            Enum => ComboBoxTemplate,
            bool => ToggleSwitchTemplate,
            string => TextBoxTemplate,
            System.Windows.Media.Brush => ColorPickerTemplate,
            int or double => SliderTemplate,
            CoreHotkeyModel => HotkeyTemplate,
            _ => throw new NotImplementedException($"[{nameof(GetTemplate_Auto)}] {Value}"),
        };
        return result;
    }
}
