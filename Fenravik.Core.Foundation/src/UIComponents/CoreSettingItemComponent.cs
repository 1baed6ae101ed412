using System.ComponentModel;
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using Fenravik.Core.Foundation.Enums;
using Fenravik.Core.Wpf.Models;

namespace Fenravik.Core.Foundation.UIComponents;

/// <summary>
/// One row of the settings window, editing one property of the setting model.
/// </summary>
public sealed partial class CoreSettingItemComponent : ObservableObject
{
    private readonly INotifyPropertyChanged _setting;
    private readonly PropertyInfo _property;
    private readonly Attribute[] _attributes;
    private readonly CoreSettingAttribute _settingAttribute;

    public string SettingNameResourceKey => _settingAttribute.SettingNameResourceKey;

    public CoreSettingEditorTypeEnum EditorType => _settingAttribute.EditorType;

    public Type? CustomEditorType => _settingAttribute.CustomEditorType;

    public object? Value
    {
        get => _property.GetValue(_setting);
        set => _property.SetValue(_setting, value);
    }

    /// <summary>
    /// The value that fills the "{0}" of the setting's name, when the name follows another property.
    /// </summary>
    public object? FormatValue => _settingAttribute.SettingNameFormatPropName is { } name ? _setting.GetType().GetProperty(name)?.GetValue(_setting) : null;

    [ObservableProperty]
    private bool isEnabled = true;

    /// <summary>
    /// The choices of an enum setting, each with its localized text.
    /// </summary>
    public IReadOnlyList<CoreComboBoxItemModel> Options => Value is Enum value ? CoreLanguageManager.Instance.GetEnumItems(value.GetType()) : [];

    public CoreSettingItemComponent(INotifyPropertyChanged setting, PropertyInfo property, IEnumerable<Attribute> attributes)
    {
        _setting = setting;
        _property = property;
        _attributes = attributes.ToArray();
        _settingAttribute = GetAttribute<CoreSettingAttribute>()!;
        IsEnabled = !IsDisabledByOther();
        setting.PropertyChanged += Setting_PropertyChanged;
    }

    public T? GetAttribute<T>() where T : Attribute
    {
        return _attributes.OfType<T>().FirstOrDefault();
    }

    private void Setting_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == _property.Name)
        {
            OnPropertyChanged(nameof(Value));
        }
        if (e.PropertyName == _settingAttribute.SettingNameFormatPropName)
        {
            OnPropertyChanged(nameof(FormatValue));
        }
        if (e.PropertyName == _settingAttribute.DisableIfPropertyName)
        {
            IsEnabled = !IsDisabledByOther();
            // A row that becomes disabled takes the value its rule gives.
            if (!IsEnabled && _settingAttribute.DisableIfChangeValue != null)
            {
                Value = _settingAttribute.DisableIfChangeValue;
            }
        }
    }

    /// <summary>
    /// True while the other property holds the rule's value, or one of them when the rule gives a
    /// list.
    /// </summary>
    private bool IsDisabledByOther()
    {
        if (_settingAttribute.DisableIfPropertyName is not { } name)
        {
            return false;
        }

        var other = _setting.GetType().GetProperty(name)?.GetValue(_setting);
        return _settingAttribute.DisableIfValue is Array values
            ? values.Cast<object>().Any(i => Equals(i, other))
            : Equals(_settingAttribute.DisableIfValue, other);
    }
}
