/*
 * Checks model and helper rules of the archive program without running a compression: naming of
 * archives and their volumes, merging of repeated results, how history titles and names are
 * chosen, JSON round trips of history records, and the auto-delete schedule. The auto-delete tests
 * share the settings file and the stored task list. Each one therefore writes its settings through
 * SaveSetting and stores a known task list before acting. HoldTaskList takes the task list's mutex
 * on another thread. This shows that an add or a deletion pass that cannot read the list leaves
 * the stored list unchanged.
 */
using System.Text.Json;
using ezZip.Enums;
using ezZip.Model;
using ezZip.Properties;
using ezZip.Service;
using ezZip.Util;
using Fenravik.Core.Services;
using Fenravik.Core.Utils;
using SevenZipCore.Common.Enums;

namespace ezZip.Tests;

public class ModelRuleTests
{
    [Fact]
    public void ArchiveUtil_names_archives_and_finds_their_volumes()
    {
        // A fresh empty folder, so the name-taken checks below see only files this test writes.
        var folder = TestEnvironment.NewFolder();
        // Archive extensions are stripped together with the volume number, so "test.7z.001" gives
        // "test".
        Assert.Equal("test", ArchiveUtil.GetFileNameWithoutExtensions(Path.Combine(folder, "test.7z.001")));
        // A "_001" suffix inside the base name is kept as part of the name; only the trailing
        // ".001" counts as a volume number.
        Assert.Equal("test_001", ArchiveUtil.GetFileNameWithoutExtensions("test_001.7z.001"));
        // A non-archive extension such as ".txt" is left on the name.
        Assert.Equal("notes.txt", ArchiveUtil.GetFileNameWithoutExtensions("notes.txt"));

        var input = Path.Combine(folder, "report.txt");
        File.WriteAllText(input, "x");
        // With no archive there yet, the path is the input's name with the format's extension, in
        // the input's folder.
        Assert.Equal(Path.Combine(folder, "report.7z"), ArchiveUtil.GetArchivePath(false, SevenZipCompressFormatEnum.SevenZip, [input]));

        // The files below take "report" as a plain archive, "report_2" as a volume set and
        // "report_3" as a volume still being written with ".tmp".
        File.WriteAllText(Path.Combine(folder, "report.7z"), "taken");
        File.WriteAllText(Path.Combine(folder, "report_2.7z.001"), "volume");
        File.WriteAllText(Path.Combine(folder, "report_2.7z.002"), "volume");
        File.WriteAllText(Path.Combine(folder, "report_3.7z.001.tmp"), "being written");
        // Every candidate counts as taken if it exists as a plain file, as volumes or as a ".tmp"
        // volume. So report, report_2 and report_3 are skipped, and the first free suffix is "_4".
        Assert.Equal(Path.Combine(folder, "report_4.7z"), ArchiveUtil.GetArchivePath(false, SevenZipCompressFormatEnum.SevenZip, [input]));
        // Taken names are checked per extension, so "report.zip" is free even though "report.7z"
        // exists.
        Assert.Equal(Path.Combine(folder, "report.zip"), ArchiveUtil.GetArchivePath(false, SevenZipCompressFormatEnum.Zip, [input]));

        // A path given without a volume number resolves to the first volume, ".001", when only
        // volumes exist.
        Assert.True(ArchiveUtil.GetActualArchivePath(Path.Combine(folder, "report_2.7z"), out var actual));
        Assert.Equal(Path.Combine(folder, "report_2.7z.001"), actual);
        // False when neither a plain file nor any volume exists under that name.
        Assert.False(ArchiveUtil.GetActualArchivePath(Path.Combine(folder, "report_9.7z"), out _));

        // The result lists only the other volumes of the set, not the volume passed in.
        Assert.Equal([Path.Combine(folder, "report_2.7z.002")], ArchiveUtil.GetSplitArchivePaths(Path.Combine(folder, "report_2.7z.001")));

        // Removing the first volume deletes every volume of its set but leaves the unrelated
        // "report.7z".
        Assert.True(ArchiveUtil.RemoveArchive(Path.Combine(folder, "report_2.7z.001")));
        Assert.False(File.Exists(Path.Combine(folder, "report_2.7z.001")));
        Assert.False(File.Exists(Path.Combine(folder, "report_2.7z.002")));
        Assert.True(File.Exists(Path.Combine(folder, "report.7z")));

        // Extension matching ignores case for both stripping and detection.
        Assert.Equal("REPORT", ArchiveUtil.GetFileNameWithoutExtensions("REPORT.ZIP"));
        Assert.True(ArchiveUtil.IsArchive_Extension("REPORT.7Z"));

        // Near-miss names: a numeric extension on a different base name, and a zip-style volume of
        // "reports".
        File.WriteAllText(Path.Combine(folder, "report_old.123"), "other");
        File.WriteAllText(Path.Combine(folder, "reports.z01"), "other");
        // Removing a plain archive deletes only that file. The near-miss names, the ".tmp" volume
        // and the input stay, sorted ordinally so the comparison is stable.
        Assert.True(ArchiveUtil.RemoveArchive(Path.Combine(folder, "report.7z")));
        Assert.Equal(["report.txt", "report_3.7z.001.tmp", "report_old.123", "reports.z01"],
            Directory.GetFiles(folder).Select(Path.GetFileName).Order(StringComparer.Ordinal));
    }

    [Fact]
    public void AggregateSameProgressResult_keeps_distinct_errors_over_aborts_or_one_success()
    {
        // Three Test results (Abort, then CrcError twice) and one Compress result collapse to one
        // merged Test entry.
        var job = new JobTestModel("a.7z", null);
        job.AddResult(ProgressTypeEnum.Test, false, null, SevenZipResultEnum.Abort);
        job.AddResult(ProgressTypeEnum.Test, false, null, SevenZipResultEnum.CrcError);
        job.AddResult(ProgressTypeEnum.Test, false, null, SevenZipResultEnum.CrcError);
        job.AddResult(ProgressTypeEnum.Compress);
        job.AggregateSameProgressResult(ProgressTypeEnum.Test);
        // The merged Test result is placed after the untouched Compress result, even though the
        // Test results were added first.
        Assert.Equal([ProgressTypeEnum.Compress, ProgressTypeEnum.Test], job.Results.Select(i => i.ProgressType));
        // A real error wins over Abort, and the duplicate CrcError leaves a single entry.
        Assert.Equal(SevenZipResultEnum.CrcError, job.Results[1].SevenZipErrorType);

        var aborted = new JobTestModel("a.7z", null);
        aborted.AddResult(ProgressTypeEnum.Test, false, null, SevenZipResultEnum.Abort);
        aborted.AddResult(ProgressTypeEnum.Test, false, null, SevenZipResultEnum.Abort);
        aborted.AggregateSameProgressResult(ProgressTypeEnum.Test);
        // When every result is Abort, one Abort remains.
        Assert.Equal(SevenZipResultEnum.Abort, Assert.Single(aborted.Results).SevenZipErrorType);

        var fine = new JobTestModel("a.7z", null);
        fine.AddResult(ProgressTypeEnum.Test);
        fine.AddResult(ProgressTypeEnum.Test);
        fine.AggregateSameProgressResult(ProgressTypeEnum.Test);
        // Two successes merge into one result that is not an error.
        Assert.False(Assert.Single(fine.Results).IsError);
    }

    /// <summary>
    /// Builds a job with one Test result carrying the given error. The virus flag sets DetectVirus.
    /// </summary>
    private static JobTestModel Job(string path, ProgressErrorTypeEnum? error = null, bool virus = false)
    {
        var job = new JobTestModel(path, null) { DetectVirus = virus };
        job.AddResult(ProgressTypeEnum.Test, false, error);
        return job;
    }

    [Fact]
    public void History_title_takes_cancel_then_virus_then_error_then_success()
    {
        // Cancel comes first, even when another job in the same history detected a virus.
        Assert.Equal(Resources.Common_Cancel, new HistoryTestModel([Job("a.7z", ProgressErrorTypeEnum.Cancel, true), Job("b.7z", ProgressErrorTypeEnum.Open_Archive)]).ResultTitle);
        // A detected virus outranks the plain error on the same job, giving the scan-virus failure
        // title.
        Assert.Equal(Resources.History_Fail_ScanVirus, new HistoryDecompressModel([Job("a.7z", ProgressErrorTypeEnum.Open_Archive, true)]).ResultTitle);
        // For a plain error, a Test history has its own failure text while a Compress history uses
        // the generic failure text.
        Assert.Equal(Resources.History_Fail_Test, new HistoryTestModel([Job("a.7z", ProgressErrorTypeEnum.Open_Archive)]).ResultTitle);
        Assert.Equal(Resources.Common_Fail, new HistoryCompressModel([Job("a.7z", ProgressErrorTypeEnum.Open_Archive)]).ResultTitle);
        Assert.Equal(Resources.History_Success_ScanVirus, new HistoryScanVirusModel([Job("a.7z")]).ResultTitle);

        // Three jobs in one folder: the name formats the first job's file name with the count of
        // the other jobs, here "a.7z" and 2.
        var two = new HistoryTestModel([Job("x/a.7z"), Job("x/b.7z"), Job("x/c.7z")]);
        Assert.Equal(string.Format(Resources.History_Item_NameFormat, "a.7z", 2), two.HistoryName);
        Assert.True(two.IsMultiJob);
    }

    [Fact]
    public void History_records_keep_their_kind_and_jobs_through_JSON()
    {
        var job = new JobCompressModel("/x/a.7z", ["/x/a.txt"], "secret");
        job.AddResult(ProgressTypeEnum.Compress, false, null, SevenZipResultEnum.DataError);
        // A compress record whose job holds a password, next to an open-archive record, both typed
        // as the base class.
        List<BaseHistoryModel> histories = [new HistoryCompressModel([job]), new HistoryOpenArchiveModel([new BaseJobModel("/x/b.zip", null)])];

        // Reading back as the base type restores each derived type, so the JSON carries every
        // record's kind.
        var read = JsonSerializer.Deserialize<List<BaseHistoryModel>>(JsonSerializer.Serialize(histories))!;

        var compress = Assert.IsType<HistoryCompressModel>(read[0]);
        Assert.Equal(histories[0].Id, compress.Id);
        var readJob = Assert.IsType<JobCompressModel>(compress.Jobs[0]);
        Assert.Equal(["/x/a.txt"], readJob.InputPaths);
        // The password is not restored from JSON.
        Assert.Null(readJob.Password);
        // Error state and results come back from the stored job, so the DataError result marks the
        // record as an error.
        Assert.True(compress.IsError);
        Assert.Equal(SevenZipResultEnum.DataError, compress.Results[0].SevenZipErrorType);
        Assert.Equal(HistoryTypeEnum.OpenArchive, Assert.IsType<HistoryOpenArchiveModel>(read[1]).HistoryType);
    }

    /// <summary>
    /// Replaces the stored settings file with defaults changed by the callback. Other tests call it
    /// with an empty callback to reset settings.
    /// </summary>
    internal static void SaveSetting(Action<SettingModel> change)
    {
        var setting = new SettingModel();
        change(setting);
        JsonUtil.SaveData(LocalPaths.SettingFilePath, setting);
    }

    [Fact]
    public async Task AutoDelete_schedules_finished_archives_outside_exceptions_and_the_pass_deletes_due_ones()
    {
        var folder = TestEnvironment.NewFolder();
        var kept = Path.Combine(folder, "kept");
        Directory.CreateDirectory(kept);
        // Writes a one-byte file at the given place and returns its path.
        string Archive(string dir, string name) { var p = Path.Combine(dir, name); File.WriteAllText(p, "x"); return p; }
        var done = Archive(folder, "done.7z");
        var failed = Archive(folder, "failed.7z");
        var keyword = Archive(folder, "keep-me.7z");
        var inFolder = Archive(kept, "inside.7z");
        // Auto delete on with a seven-day period, the keyword "keep" excepted and the "kept"
        // folder excepted.
        SaveSetting(s =>
        {
            s.AutoDelete = true;
            s.AutoDeletePeriod = AutoDeletePeriodEnum.Days7;
            s.AutoDeleteExceptKeywords.Add("keep");
            s.AutoDeleteExceptFolders.Add(new AutoDeleteExFolderModel(kept));
        });
        // Starts from an empty stored task list so only the jobs below can be scheduled.
        await AutoDeleteTaskHelper.SaveAutoDeleteTaskAsync([]);
        var failedJob = new JobDecompressModel(failed, folder);
        failedJob.AddResult(ProgressTypeEnum.Decompress, false, ProgressErrorTypeEnum.Wrong_Password);

        // Of the four finished jobs only "done.7z" is scheduled. The failed job has an error
        // result, "keep-me.7z" contains the keyword, and "inside.7z" lies in the excepted folder.
        await AutoDeleteTaskHelper.AddAutoDeleteTaskAsync([new JobDecompressModel(done, folder), failedJob, new JobDecompressModel(keyword, folder), new JobDecompressModel(inFolder, folder)]);

        var task = Assert.Single(AutoDeleteTaskHelper.GetAutoDeleteTasks());
        Assert.Equal(done, task.ArchivePath);
        // The due date is seven days from now, compared by date only so the time of day does not
        // matter.
        Assert.Equal(DateTime.Now.AddDays(7).Date, task.SchDeleteDate.Date);

        var due = Archive(folder, "due.7z.001");
        var dueVolume = Archive(folder, "due.7z.002");
        // A task dated yesterday is due; the task seven days ahead is not.
        await AutoDeleteTaskHelper.SaveAutoDeleteTaskAsync([task, new AutoDeleteTaskModel(due, DateTime.Now.AddDays(-1))]);

        // The pass deletes due archives with all their volumes and drops their tasks, while tasks
        // not yet due stay stored.
        await AutoDeleteTaskHelper.RunAutoDeleteTask();

        Assert.False(File.Exists(due));
        Assert.False(File.Exists(dueVolume));
        Assert.True(File.Exists(done));
        Assert.Equal(done, Assert.Single(AutoDeleteTaskHelper.GetAutoDeleteTasks()).ArchivePath);
    }

    /// <summary>
    /// Holds the task list's mutex on a thread of its own, longer than a read waits and shorter
    /// than a save waits.
    /// </summary>
    private static Thread HoldTaskList()
    {
        // Set once the thread owns the mutex, so the caller only returns while the list is held.
        using var held = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            using var mutex = new MutexHelper(EachMutexNames.AutoDelete);
            // Waits up to five seconds for the mutex before going on.
            mutex.WaitOne(TimeSpan.FromSeconds(5));
            held.Set();
            // Holds the mutex for 1.5 seconds; disposing the helper at the end of the lambda
            // releases it.
            Thread.Sleep(1500);
        });
        thread.Start();
        held.Wait();
        return thread;
    }

    [Fact]
    public async Task A_task_list_that_is_busy_when_read_is_not_written_over()
    {
        var folder = TestEnvironment.NewFolder();
        var scheduled = new AutoDeleteTaskModel(Path.Combine(folder, "scheduled.7z"), DateTime.Now.AddDays(3));
        SaveSetting(s => s.AutoDelete = true);
        await AutoDeleteTaskHelper.SaveAutoDeleteTaskAsync([scheduled]);
        var done = Path.Combine(folder, "done.7z");
        File.WriteAllText(done, "x");

        // While the list is held, the add cannot read it. It leaves the stored list as it was, so
        // "done.7z" is not scheduled and the earlier task survives.
        var holder = HoldTaskList();
        await AutoDeleteTaskHelper.AddAutoDeleteTaskAsync([new JobDecompressModel(done, folder)]);
        holder.Join();
        Assert.Equal(scheduled.ArchivePath, Assert.Single(AutoDeleteTaskHelper.GetAutoDeleteTasks()).ArchivePath);

        holder = HoldTaskList();
        // The deletion pass, blocked the same way, also leaves the stored list untouched.
        await AutoDeleteTaskHelper.RunAutoDeleteTask();
        holder.Join();
        Assert.Equal(scheduled.ArchivePath, Assert.Single(AutoDeleteTaskHelper.GetAutoDeleteTasks()).ArchivePath);
    }
}
