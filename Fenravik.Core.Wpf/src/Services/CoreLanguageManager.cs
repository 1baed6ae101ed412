using System.Globalization;
using System.Windows;
using Fenravik.Core.Wpf.Models;

namespace Fenravik.Core.Wpf.Services;

/// <summary>
/// Holds the string dictionaries of each language and merges the current language's into the
/// application's resources, so XAML and code read the same strings.
/// </summary>
public sealed class CoreLanguageManager
{
    public static CoreLanguageManager Instance { get; } = new();

    private readonly Dictionary<string, List<ResourceDictionary>> _resources = new(StringComparer.OrdinalIgnoreCase);

    public string LanguageCode { get; private set; } = "en-US";

    private CoreLanguageManager()
    {
    }

    public void AddLocalizedResource(string languageCode, ResourceDictionary dictionary)
    {
        if (!_resources.TryGetValue(languageCode, out var list))
        {
            _resources[languageCode] = list = new List<ResourceDictionary>();
        }
        list.Add(dictionary);
    }

    /// <summary>
    /// Swaps the merged dictionaries for the language's own and sets the UI culture, so the
    /// strongly typed resources follow too.
    /// </summary>
    public void ChangeLanguage(string languageCode)
    {
        var merged = Application.Current.Resources.MergedDictionaries;
        if (_resources.TryGetValue(LanguageCode, out var old))
        {
            old.ForEach(i => merged.Remove(i));
        }

        LanguageCode = languageCode;
        if (_resources.TryGetValue(languageCode, out var list))
        {
            list.ForEach(merged.Add);
        }

        var culture = CultureInfo.GetCultureInfo(languageCode);
        CultureInfo.DefaultThreadCurrentUICulture = culture;
        CultureInfo.CurrentUICulture = culture;
    }

    /// <summary>
    /// The key itself when no dictionary of the current language holds it.
    /// </summary>
    public string GetLocalizedString(string key)
    {
        if (_resources.TryGetValue(LanguageCode, out var list))
        {
            foreach (var dictionary in list)
            {
                if (dictionary[key] is string text)
                {
                    return text;
                }
            }
        }
        return key;
    }

    public string GetEnumLocalizedString(Enum value)
    {
        return GetLocalizedString($"{value.GetType().Name}_{value}");
    }

    /// <summary>
    /// Every value of the enum with its localized text, for a combo box.
    /// </summary>
    public IReadOnlyList<CoreComboBoxItemModel> GetEnumItems(Type enumType)
    {
        return Enum.GetValues(enumType).Cast<Enum>().Select(i => new CoreComboBoxItemModel(i, GetEnumLocalizedString(i))).ToList();
    }
}
