/*
 * Drives the progress view models end to end with real archives made by ArchiveExecutor. The runs
 * cover extraction into one folder per job, reuse of a password confirmed earlier, compressing
 * into protected volumes followed by a test, error and virus results, stopping, and whether
 * history is written. Each test builds inputs in a fresh folder and creates a view model with its
 * jobs and options. It then awaits RunAsync and checks Step, results, files on disk and the stored
 * history.
 */
using ezZip.Enums;
using ezZip.Model;
using ezZip.Service;
using ezZip.ViewModel;
using Fenravik.Core.Enums;
using SevenZipCore.Common.Enums;
using SevenZipCore.Exe;

namespace ezZip.Tests;

public class ProgressTests
{
    /// <summary>
    /// Compresses at Fast level with no volume size and fails the test unless the result is
    /// Success.
    /// </summary>
    private static async Task<string> MakeArchive(string folder, string name, IEnumerable<string> inputs, string? password = null)
    {
        var archive = Path.Combine(folder, name);
        Assert.Equal(SevenZipResultEnum.Success, await new ArchiveExecutor().CompressAsync(archive, inputs, SevenZipCompressFormatEnum.SevenZip, SevenZipCompressLevelEnum.Fast, null, password));
        return archive;
    }

    [Fact]
    public async Task Extract_two_archives_each_into_its_own_folder_and_record_it()
    {
        // Stores default settings so options left by other tests do not change this run.
        ModelRuleTests.SaveSetting(_ => { });
        var (folder, inputs) = SevenZipTests.MakeInputs();
        var first = await MakeArchive(folder, "first.7z", [inputs[0], inputs[1]]);
        var second = await MakeArchive(folder, "second.7z", [inputs[2]]);
        // Each job has its own output folder, so the two archives do not extract into one place.
        var viewModel = new ProgressDecompressViewModel([new JobDecompressModel(first, Path.Combine(folder, "first")), new JobDecompressModel(second, Path.Combine(folder, "second"))],
            false, false, false, false, TriggerSourceEnum.OutExe);

        await viewModel.RunAsync();

        Assert.Equal(ProgressStepEnum.Success, viewModel.Step);
        Assert.Equal(File.ReadAllBytes(inputs[1]), File.ReadAllBytes(Path.Combine(folder, "first", "b.bin")));
        Assert.Equal("in docs", File.ReadAllText(Path.Combine(folder, "second", "docs", "c.txt")));
        Assert.All(viewModel.Results, i => Assert.Equal(ProgressTypeEnum.Decompress, i.ProgressType));
        // The record stored under the view model's history id is a decompress record that keeps
        // the jobs in their given order.
        var record = Assert.IsType<HistoryDecompressModel>(HistoryHelper.GetHistories().Single(i => i.Id == viewModel.History!.Id));
        Assert.Equal([first, second], record.Jobs.Select(i => i.ArchivePath));
    }

    [Fact]
    public async Task The_password_that_proved_right_at_the_prompt_extracts_the_archive_without_asking_again()
    {
        var (folder, inputs) = SevenZipTests.MakeInputs();
        var archive = await MakeArchive(folder, "secret.7z", inputs, "secret");
        // Nothing is stored for the archive yet. Only the right password passes IsPasswordRight,
        // matching what a prompt would confirm.
        Assert.False(PasswordManager.Instance.TryGetArchivePassword(archive, out _, false));
        Assert.False(PasswordManager.Instance.IsPasswordRight(archive, "wrong"));
        Assert.True(PasswordManager.Instance.IsPasswordRight(archive, "secret"));
        // The job carries no password, so a successful run shows the password confirmed above is
        // reused without asking.
        var viewModel = new ProgressDecompressViewModel([new JobDecompressModel(archive, Path.Combine(folder, "out"))], false, false, false, false, TriggerSourceEnum.OutExe);

        await viewModel.RunAsync();

        Assert.Equal(ProgressStepEnum.Success, viewModel.Step);
        Assert.Equal(File.ReadAllBytes(inputs[1]), File.ReadAllBytes(Path.Combine(folder, "out", "b.bin")));
    }

    [Fact]
    public async Task Compress_with_a_password_into_volumes_then_test_them()
    {
        var (folder, inputs) = SevenZipTests.MakeInputs();
        var archive = Path.Combine(folder, "out.7z");
        // Custom volumes of "100" KB with password "secret". The results below show a test runs
        // after the compress.
        var viewModel = new ProgressCompressViewModel([new JobCompressModel(archive, inputs, null)], SevenZipCompressFormatEnum.SevenZip, SevenZipCompressLevelEnum.Normal,
            SplitSizeEnum.Custom, "100", UnitEnum.KB, "secret", true, true, TriggerSourceEnum.OutExe);

        await viewModel.RunAsync();

        Assert.Equal(ProgressStepEnum.Success, viewModel.Step);
        Assert.Equal([ProgressTypeEnum.Compress, ProgressTypeEnum.Test], viewModel.Results.Select(i => i.ProgressType));
        // About 300,000 random bytes barely compress, so 100 KB volumes give exactly three, ".001"
        // to ".003".
        Assert.True(File.Exists(archive + ".003"));
        Assert.False(File.Exists(archive + ".004"));
        // Testing without a password gives WrongPassword, which shows the volumes are encrypted.
        Assert.Equal(SevenZipResultEnum.WrongPassword, await new ArchiveExecutor().TestAsync(archive + ".001", null));
    }

    [Fact]
    public async Task A_damaged_archive_or_a_wrong_password_ends_the_test_Failed_with_its_error()
    {
        var (folder, inputs) = SevenZipTests.MakeInputs();
        var damaged = await MakeArchive(folder, "damaged.7z", inputs);
        var bytes = File.ReadAllBytes(damaged);
        // Zeros 100 bytes from offset 1000, inside the packed data.
        Array.Fill<byte>(bytes, 0, 1000, 100);
        File.WriteAllBytes(damaged, bytes);
        var locked = await MakeArchive(folder, "locked.7z", inputs, "secret");
        var viewModel = new ProgressTestViewModel([new JobTestModel(damaged, ""), new JobTestModel(locked, "wrong")], TriggerSourceEnum.main);

        await viewModel.RunAsync();

        Assert.Equal(ProgressStepEnum.Failed, viewModel.Step);
        // The damage may be reported as DataError or CrcError; either is accepted.
        Assert.Contains(viewModel.Jobs[0].Results.Single().SevenZipErrorType, new SevenZipResultEnum?[] { SevenZipResultEnum.DataError, SevenZipResultEnum.CrcError });
        Assert.Equal(ProgressErrorTypeEnum.Wrong_Password, viewModel.Jobs[1].Results.Single().ProgressErrorType);
        // A Failed run with errors on its jobs is marked as a warning in history.
        Assert.True(viewModel.History!.IsWarning);
    }

    [Fact]
    public async Task An_archive_holding_the_EICAR_test_file_is_found_and_not_extracted()
    {
        var folder = TestEnvironment.NewFolder();
        var eicar = Path.Combine(folder, "eicar.com");
        // An archive holding the EICAR test content, which virus scanners report.
        File.WriteAllText(eicar, @"X5O!P%@AP[4\PZX54(P^)7CC)7}$" + "EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*");
        var archive = await MakeArchive(folder, "infected.7z", [eicar]);
        var output = Path.Combine(folder, "out");

        // The run stops at the detection, so the output folder is never created.
        var decompress = new ProgressDecompressViewModel([new JobDecompressModel(archive, output, "")], true, false, false, false, TriggerSourceEnum.OutExe);
        await decompress.RunAsync();

        Assert.Equal(ProgressStepEnum.Failed, decompress.Step);
        Assert.True(decompress.History!.DetectVirus);
        // Detected items are listed as "archive name : entry name".
        Assert.Equal(["infected.7z : eicar.com"], decompress.DetectedFiles);
        Assert.False(Directory.Exists(output));

        // A scan-only job sees the same archive as infected and marks the job.
        var scan = new ProgressScanVirusViewModel([new JobScanVirusModel(archive, "")], TriggerSourceEnum.main);
        await scan.RunAsync();
        Assert.Equal(ProgressStepEnum.Failed, scan.Step);
        Assert.True(scan.Jobs[0].DetectVirus);
    }

    [Fact]
    public async Task Stop_ends_with_a_cancel_result()
    {
        var folder = TestEnvironment.NewFolder();
        var big = Path.Combine(folder, "big.bin");
        // 64 MB of random data at Ultra keeps the compress running long enough to stop it.
        File.WriteAllBytes(big, SevenZipTests.RandomBytes(64_000_000));
        var viewModel = new ProgressCompressViewModel([new JobCompressModel(Path.Combine(folder, "big.7z"), [big], null)], SevenZipCompressFormatEnum.SevenZip,
            SevenZipCompressLevelEnum.Ultra, SplitSizeEnum.None, null, null, null, false, false, TriggerSourceEnum.main);

        var run = viewModel.RunAsync();
        // Polls every 100 ms, for up to 30 seconds, until Progress leaves zero, so Stop lands on a
        // running job.
        for (var i = 0; i < 300 && viewModel.Progress == 0; i++)
        {
            await Task.Delay(100);
        }
        viewModel.StopCommand.Execute(null);
        await run;

        Assert.Equal(ProgressStepEnum.Failed, viewModel.Step);
        // Stopping leaves one result, a cancel, and the history is marked cancelled too.
        Assert.True(viewModel.Results.Single().IsCancel);
        Assert.True(viewModel.History!.IsCancel);
    }

    [Fact]
    public async Task No_history_record_is_written_while_KeepSaveHistory_is_off()
    {
        // A 100-byte random file keeps this run short.
        var (folder, inputs) = SevenZipTests.MakeInputs(100);
        var archive = await MakeArchive(folder, "a.7z", inputs);
        // History saving off; the finally block restores defaults so later tests record history
        // again.
        ModelRuleTests.SaveSetting(s => s.KeepSaveHistory = false);
        try
        {
            var viewModel = new ProgressTestViewModel([new JobTestModel(archive, "")], TriggerSourceEnum.main);
            await viewModel.RunAsync();

            Assert.Equal(ProgressStepEnum.Success, viewModel.Step);
            // The view model still builds a History object, but no stored record carries its id.
            Assert.DoesNotContain(HistoryHelper.GetHistories(), i => i.Id == viewModel.History!.Id);
        }
        finally
        {
            ModelRuleTests.SaveSetting(_ => { });
        }
    }
}
