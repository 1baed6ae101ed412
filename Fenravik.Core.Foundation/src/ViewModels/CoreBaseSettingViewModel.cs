using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Fenravik.Core.Utils;
using Fenravik.Core.Wpf.ViewModels;

namespace Fenravik.Core.Foundation.ViewModels;

/// <summary>
/// Builds the settings window's pages, groups and rows from the attributes on the setting model's
/// fields, tells whether anything changed since loading, and saves the model to the settings file.
/// </summary>
public partial class CoreBaseSettingViewModel : CoreDialogViewModel
{
    private string? _originalJson;

    public INotifyPropertyChanged Setting { get; protected set; } = null!;

    public ObservableCollection<CoreSettingPageComponent> Pages { get; } = new();

    [ObservableProperty]
    private CoreSettingPageComponent? selectedPage;

    [ObservableProperty]
    private bool isSettingChanged;

    /// <summary>
    /// Reads the fields in declaration order; each field with a CoreSetting attribute becomes a row
    /// that edits the property generated from it.
    /// </summary>
    public void Initialize(INotifyPropertyChanged setting)
    {
        Setting = setting;
        Pages.Clear();

        var type = setting.GetType();
        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).OrderBy(i => i.MetadataToken))
        {
            var pageAttribute = field.GetCustomAttribute<CoreSettingPageAttribute>();
            var groupAttribute = field.GetCustomAttribute<CoreSettingGroupAttribute>();
            if (field.GetCustomAttribute<CoreSettingAttribute>() == null || pageAttribute == null || groupAttribute == null)
            {
                continue;
            }

            var page = Pages.FirstOrDefault(i => i.PageNameResourceKey == pageAttribute.PageNameResourceKey);
            if (page == null)
            {
                page = new CoreSettingPageComponent(this, pageAttribute.PageNameResourceKey, pageAttribute.PageCaptionResourceKey,
                    pageAttribute.ExtensionAreaType, pageAttribute.ParentPageNameResourceKey);
                Pages.Add(page);
            }

            var group = page.Groups.FirstOrDefault(i => i.GroupNameResourceKey == groupAttribute.GroupNameResourceKey);
            if (group == null)
            {
                group = new CoreSettingGroupComponent(groupAttribute);
                page.Groups.Add(group);
            }

            var property = type.GetProperty(GetPropertyName(field.Name))!;
            group.Items.Add(new CoreSettingItemComponent(setting, property, field.GetCustomAttributes()));
        }

        _originalJson = JsonUtil.GetSnapshotJson<object>(setting);
        setting.PropertyChanged += (_, _) => CheckSettingChanged();
        SelectedPage = Pages.FirstOrDefault();
    }

    public void InsertCustomPage(int index, CoreSettingPageComponent page)
    {
        Pages.Insert(Math.Min(index, Pages.Count), page);
    }

    /// <summary>
    /// Opens on the page with this name; null, or a name no page has, keeps the first page.
    /// </summary>
    public void CustomStartPage(string? pageNameResourceKey)
    {
        SelectedPage = Pages.FirstOrDefault(i => i.PageNameResourceKey == pageNameResourceKey) ?? SelectedPage;
    }

    protected virtual void CheckSettingChanged()
    {
        IsSettingChanged = JsonUtil.GetSnapshotJson<object>(Setting) != _originalJson;
    }

    protected virtual bool IsLanguageChanged()
    {
        return false;
    }

    /// <summary>
    /// The language that Save applies when IsLanguageChanged says it changed.
    /// </summary>
    protected virtual string GetLanguageCode()
    {
        return CoreLanguageManager.Instance.LanguageCode;
    }

    [RelayCommand]
    protected virtual void Save()
    {
        JsonUtil.SaveData<object>(LocalPaths.SettingFilePath, Setting);
        if (IsLanguageChanged())
        {
            CoreLanguageManager.Instance.ChangeLanguage(GetLanguageCode());
        }
        DialogResult = true;
    }

    /// <summary>
    /// The name the MVVM toolkit gives the property of an [ObservableProperty] field.
    /// </summary>
    private static string GetPropertyName(string fieldName)
    {
        var name = fieldName.StartsWith("m_") ? fieldName[2..] : fieldName.TrimStart('_');
        return char.ToUpperInvariant(name[0]) + name[1..];
    }
}
