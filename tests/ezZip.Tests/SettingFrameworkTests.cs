/*
 * Exercises the attribute-driven settings screen on a small SampleSetting. It covers pages, groups
 * and rows built from field attributes, a DisableIf rule that disables a row and resets its value,
 * change detection, and Save. Load binds a fresh setting to a new view model through Initialize.
 * From then on each row reads and writes a setting property, and a change made on either side
 * shows on the other.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Fenravik.Core.Foundation.Descriptors;
using Fenravik.Core.Foundation.Enums;
using Fenravik.Core.Foundation.UIComponents;
using Fenravik.Core.Foundation.ViewModels;
using Fenravik.Core.Utils;

namespace ezZip.Tests;

public enum SampleFormat { A, B, C }

public enum SampleLevel { Store, Max }

public partial class SampleSetting : ObservableObject
{
    /// <summary>
    /// No EditorType is given, so the row's editor stays Auto.
    /// </summary>
    [ObservableProperty]
    [CoreSettingPage(PageNameResourceKey = "P1")]
    [CoreSettingGroup(GroupNameResourceKey = "G1")]
    [CoreSetting(SettingNameResourceKey = "S_Format")]
    private SampleFormat format;

    /// <summary>
    /// While Format is B or C, this row is disabled and Level is forced to Store.
    /// </summary>
    [ObservableProperty]
    [CoreSettingPage(PageNameResourceKey = "P1")]
    [CoreSettingGroup(GroupNameResourceKey = "G1")]
    [CoreSetting(SettingNameResourceKey = "S_Level", EditorType = CoreSettingEditorTypeEnum.ComboBox,
        DisableIfPropertyName = nameof(Format), DisableIfValue = new[] { SampleFormat.B, SampleFormat.C }, DisableIfChangeValue = SampleLevel.Store)]
    private SampleLevel level = SampleLevel.Max;

    /// <summary>
    /// Carries no setting attributes, so no row is built for it.
    /// </summary>
    [ObservableProperty]
    private int notShown;

    /// <summary>
    /// The row's name is formatted with Format's current value, exposed as FormatValue.
    /// </summary>
    [ObservableProperty]
    [CoreSettingPage(PageNameResourceKey = "P2")]
    [CoreSettingGroup(GroupNameResourceKey = "G2")]
    [CoreSetting(SettingNameResourceKey = "S_On", EditorType = CoreSettingEditorTypeEnum.ToggleSwitch, SettingNameFormatPropName = nameof(Format))]
    private bool _isOn;
}

public class SampleSettingViewModel : CoreBaseSettingViewModel
{
    /// <summary>
    /// Makes the protected Save callable from the tests.
    /// </summary>
    public void SaveNow() => Save();
}

public class SettingFrameworkTests
{
    private static (SampleSetting, SampleSettingViewModel) Load()
    {
        var setting = new SampleSetting();
        var viewModel = new SampleSettingViewModel();
        viewModel.Initialize(setting);
        return (setting, viewModel);
    }

    [Fact]
    public void Pages_groups_and_rows_follow_the_attributes_in_declaration_order()
    {
        var (setting, viewModel) = Load();

        // Pages follow declaration order, and the first page starts selected.
        Assert.Equal(["P1", "P2"], viewModel.Pages.Select(i => i.PageNameResourceKey));
        Assert.Same(viewModel.Pages[0], viewModel.SelectedPage);
        var rows = viewModel.Pages.SelectMany(p => p.Groups).SelectMany(g => g.Items).ToList();
        Assert.Equal(["S_Format", "S_Level", "S_On"], rows.Select(i => i.SettingNameResourceKey));
        Assert.Equal([CoreSettingEditorTypeEnum.Auto, CoreSettingEditorTypeEnum.ComboBox, CoreSettingEditorTypeEnum.ToggleSwitch], rows.Select(i => i.EditorType));

        // Writing a row's Value sets the bound property, and changing the property updates the
        // row's format value.
        rows[2].Value = true;
        Assert.True(setting.IsOn);
        setting.Format = SampleFormat.C;
        Assert.Equal(SampleFormat.C, rows[2].FormatValue);

        // Inserts a custom page at index 1, between P1 and P2.
        viewModel.InsertCustomPage(1, new CoreSettingPageComponent(viewModel, "Custom", null, typeof(object), null, true));
        // A null start page keeps the first page selected; a named one selects that page.
        viewModel.CustomStartPage(null);
        Assert.Equal("P1", viewModel.SelectedPage!.PageNameResourceKey);
        viewModel.CustomStartPage("Custom");
        Assert.Equal(["P1", "Custom", "P2"], viewModel.Pages.Select(i => i.PageNameResourceKey));
        Assert.Equal("Custom", viewModel.SelectedPage!.PageNameResourceKey);
    }

    [Fact]
    public void A_DisableIf_row_is_disabled_and_reset_while_the_other_property_holds_a_listed_value()
    {
        var (setting, viewModel) = Load();
        var level = viewModel.Pages[0].Groups[0].Items[1];
        Assert.True(level.IsEnabled);

        // Setting B disables the row and turns Level from Max to Store.
        setting.Format = SampleFormat.B;
        Assert.False(level.IsEnabled);
        Assert.Equal(SampleLevel.Store, setting.Level);

        // Going back to A enables the row again but does not restore Max, so Max is set through
        // the row.
        setting.Format = SampleFormat.A;
        Assert.True(level.IsEnabled);
        level.Value = SampleLevel.Max;
        Assert.Equal(SampleLevel.Max, setting.Level);
    }

    [Fact]
    public void A_change_is_detected_until_undone_and_Save_writes_what_a_fresh_load_reads()
    {
        var (setting, viewModel) = Load();
        Assert.False(viewModel.IsSettingChanged);

        // Change detection compares with the loaded values, so setting IsOn back to false clears
        // the change.
        setting.IsOn = true;
        Assert.True(viewModel.IsSettingChanged);
        setting.IsOn = false;
        Assert.False(viewModel.IsSettingChanged);

        setting.Format = SampleFormat.C;
        // Save writes the settings file and sets DialogResult to true.
        viewModel.SaveNow();

        Assert.True(viewModel.DialogResult);
        var read = JsonUtil.GetData<SampleSetting>(LocalPaths.SettingFilePath);
        Assert.Equal(SampleFormat.C, read.Format);
        // Level reads back as Store because setting Format to C forced it before the save.
        Assert.Equal(SampleLevel.Store, read.Level);
    }
}
