namespace Fenravik.Core.Foundation.Enums;

/// <summary>
/// Specifies the type of editor control to be used for a <see cref="CoreSettingItemComponent"/>.
/// </summary>
public enum CoreSettingEditorTypeEnum
{
    /// <summary>
    /// The editor type is automatically determined based on the property type.
    /// </summary>
    Auto,

    /// <summary>
    /// Uses a <c>ComboBox</c> editor (<see cref="CustomControls.CoreSettingRowComboBox"/>).
    /// </summary>
    ComboBox,

    /// <summary>
    /// Uses a <c>ToggleSwitch</c> editor (<see cref="CustomControls.CoreSettingRowToggleSwitch"/>).
    /// </summary>
    ToggleSwitch,

    /// <summary>
    /// Uses a <c>TextBox</c> editor (<see cref="CustomControls.CoreSettingRowTextBox"/>).
    /// </summary>
    TextBox,

    /// <summary>
    /// Uses a <c>ColorPicker</c> editor (<see cref="CustomControls.CoreSettingRowColorPicker"/>).
    /// </summary>
    ColorPicker,

    /// <summary>
    /// Uses a <c>FilePicker</c> editor (<see cref="CustomControls.CoreSettingRowFilePicker"/>).
    /// </summary>
    FilePicker,

    /// <summary>
    /// Uses a <c>ThicknessPicker</c> editor (<see cref="CustomControls.CoreSettingRowThicknessPicker"/>).
    /// </summary>
    ThicknessPicker,

    /// <summary>
    /// Uses a <c>Slider</c> editor (<see cref="CustomControls.CoreSettingRowSlider"/>).
    /// </summary>
    Slider,

    /// <summary>
    /// Uses a <c>HotkeyPicker</c> editor (<see cref="CustomControls.CoreSettingRowHotkey"/>).
    /// </summary>
    Hotkey,

    /// <summary>
    /// Uses a <c>LanguageSelector</c> editor (<see cref="CustomControls.CoreSettingRowLanguage"/>).
    /// </summary>
    Language,
    
    /// <summary>
    /// Uses a custom editor control.
    /// </summary>
    Custom
}
