using System.Collections.ObjectModel;
using Fenravik.Core.Foundation.ViewModels;

namespace Fenravik.Core.Foundation.UIComponents;

/// <summary>
/// One page of the settings window: the groups of rows that the setting model's attributes give it,
/// and the custom control shown below them.
/// </summary>
public sealed class CoreSettingPageComponent
{
    public CoreBaseSettingViewModel Owner { get; }

    public string PageNameResourceKey { get; }

    public string? PageCaptionResourceKey { get; }

    /// <summary>
    /// A CoreBaseSettingPage shown below the page's rows.
    /// </summary>
    public Type? ExtensionAreaType { get; }

    public string? ParentPageNameResourceKey { get; }

    public bool CaptionVisible { get; }

    public ObservableCollection<CoreSettingGroupComponent> Groups { get; } = new();

    public CoreSettingPageComponent(CoreBaseSettingViewModel owner, string pageNameResourceKey, string? pageCaptionResourceKey, Type? extensionAreaType,
        string? parentPageNameResourceKey = null, bool captionVisible = false)
    {
        Owner = owner;
        PageNameResourceKey = pageNameResourceKey;
        PageCaptionResourceKey = pageCaptionResourceKey;
        ExtensionAreaType = extensionAreaType;
        ParentPageNameResourceKey = parentPageNameResourceKey;
        CaptionVisible = captionVisible;
    }
}

public sealed class CoreSettingGroupComponent
{
    public string GroupNameResourceKey { get; }

    public bool GroupNameVisible { get; }

    public ObservableCollection<CoreSettingItemComponent> Items { get; } = new();

    public CoreSettingGroupComponent(CoreSettingGroupAttribute attribute)
    {
        GroupNameResourceKey = attribute.GroupNameResourceKey;
        GroupNameVisible = attribute.GroupNameVisible;
    }
}
