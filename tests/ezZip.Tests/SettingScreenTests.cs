/*
 * Checks parts of the real settings screen: a file association row's Enable state, removing
 * auto-delete tasks in the schedule dialog, and the compress level row's DisableIf rule on
 * SettingModel. Association changes made through FileAssociationHelper.SetFTA reach a
 * FileAssociationModel only when Refresh is called. The schedule dialog edits its collection and
 * writes the stored task list only on OK.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using ezZip.Model;
using ezZip.Service;
using ezZip.ViewModel;
using Fenravik.Core.Foundation.UIComponents;
using Fenravik.Core.Windows.Explorer;
using SevenZipCore.Common.Enums;

namespace ezZip.Tests;

public class SettingScreenTests
{
    [Fact]
    public void A_format_is_enabled_until_the_program_opens_it()
    {
        // The caption is the format's extension.
        var model = new FileAssociationModel(SevenZipCompressFormatEnum.Xz, true);
        Assert.Equal(".xz", model.Caption);
        Assert.True(model.Enable);

        // Another program owns ".xz": the row stays enabled and AppName shows the owner.
        FileAssociationHelper.SetFTA("other.xz", ".xz");
        model.Refresh();
        Assert.True(model.Enable);
        Assert.Equal("other.xz", model.AppName);

        FileAssociationHelper.SetFTA("ezZip.xz", ".xz");
        // Enable keeps its old value until Refresh reads the new association.
        Assert.True(model.Enable);
        model.Refresh();
        // Once ".xz" points at the program's own name, the row is disabled.
        Assert.False(model.Enable);
    }

    [Fact]
    public async Task Confirming_the_schedule_dialog_writes_the_remaining_tasks()
    {
        var kept = new AutoDeleteTaskModel("/x/kept.7z", DateTime.Now.AddDays(3));
        var removed = new AutoDeleteTaskModel("/x/removed.7z", DateTime.Now.AddDays(1));
        await AutoDeleteTaskHelper.SaveAutoDeleteTaskAsync([kept, removed]);
        var tasks = new ObservableCollection<AutoDeleteTaskModel>(AutoDeleteTaskHelper.GetAutoDeleteTasks());
        var viewModel = new SettingAutoDeleteTaskScheduleViewModel(tasks) { SelectedTasks = [tasks[1]] };

        // Remove only edits the dialog's collection; the stored list still holds both tasks.
        viewModel.RemoveCommand.Execute(null);
        Assert.Equal(2, AutoDeleteTaskHelper.GetAutoDeleteTasks().Count());
        // OK writes the remaining collection, leaving only the kept task stored.
        viewModel.OkCommand.Execute(null);

        Assert.True(viewModel.DialogResult);
        Assert.Equal("/x/kept.7z", Assert.Single(AutoDeleteTaskHelper.GetAutoDeleteTasks()).ArchivePath);
    }

    [Fact]
    public void The_level_row_is_held_at_Store_only_for_a_format_without_levels()
    {
        // The row as the settings screen builds it from the field's attributes (the whole model
        // names a WPF row type in another field's attribute).
        var setting = new SettingModel { CompressLevel = SevenZipCompressLevelEnum.Ultra };
        // The attributes are read from the private backing field, because the row component takes
        // them as given.
        var field = typeof(SettingModel).GetField("compressLevel", BindingFlags.NonPublic | BindingFlags.Instance)!;
        var level = new CoreSettingItemComponent(setting, typeof(SettingModel).GetProperty(nameof(SettingModel.CompressLevel))!, field.GetCustomAttributes());

        // Zip and Bzip keep the level row enabled, and the Ultra value stays.
        setting.CompressFormat = SevenZipCompressFormatEnum.Zip;
        Assert.True(level.IsEnabled);
        setting.CompressFormat = SevenZipCompressFormatEnum.Bzip;
        Assert.True(level.IsEnabled);
        Assert.Equal(SevenZipCompressLevelEnum.Ultra, setting.CompressLevel);

        // Tar disables the row and forces the level to Store.
        setting.CompressFormat = SevenZipCompressFormatEnum.Tar;
        Assert.False(level.IsEnabled);
        Assert.Equal(SevenZipCompressLevelEnum.Store, setting.CompressLevel);
    }
}
