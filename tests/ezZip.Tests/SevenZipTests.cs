/*
 * Runs ArchiveExecutor against real files. The tests compress with a password into volumes and
 * then list, test and extract; add and delete zip entries; tell a wrong password from damage; and
 * stop a running job. MakeInputs and RandomBytes also feed the progress tests. Each test works in
 * a fresh folder and compares extracted bytes with the inputs.
 */
using SevenZipCore.Common.CustomEventArgs;
using SevenZipCore.Common.Enums;
using SevenZipCore.Exe;

namespace ezZip.Tests;

public class SevenZipTests
{
    /// <summary>
    /// Two files and a folder holding one file, under a fresh folder.
    /// </summary>
    internal static (string Folder, string[] Inputs) MakeInputs(int bigSize = 300_000)
    {
        var folder = TestEnvironment.NewFolder();
        var a = Path.Combine(folder, "a.txt");
        var b = Path.Combine(folder, "b.bin");
        var docs = Path.Combine(folder, "docs");
        Directory.CreateDirectory(docs);
        File.WriteAllText(a, "hello");
        // b.bin holds bigSize random bytes; the default 300,000 is what fills three volumes in the
        // volume tests.
        File.WriteAllBytes(b, RandomBytes(bigSize));
        File.WriteAllText(Path.Combine(docs, "c.txt"), "in docs");
        return (folder, [a, b, docs]);
    }

    internal static byte[] RandomBytes(int size)
    {
        var bytes = new byte[size];
        // Seeding with the size gives the same bytes for the same size, so runs repeat exactly.
        new Random(size).NextBytes(bytes);
        return bytes;
    }

    [Fact]
    public async Task Compress_with_password_and_volumes_then_list_test_and_extract_the_same_bytes()
    {
        var (folder, inputs) = MakeInputs();
        var archive = Path.Combine(folder, "out.7z");
        var executor = new ArchiveExecutor();
        var events = new List<SevenZipProcessEventArgs>();
        executor.ProgressChanged += (_, e) => events.Add(e);

        // A volume size of 100_000 with about 300,000 incompressible bytes needs a third volume.
        var result = await executor.CompressAsync(archive, inputs, SevenZipCompressFormatEnum.SevenZip, SevenZipCompressLevelEnum.Normal, 100_000, "secret");

        Assert.Equal(SevenZipResultEnum.Success, result);
        Assert.True(File.Exists(archive + ".003"));
        // Exactly one completed event is raised, and it is the last one.
        Assert.Single(events, i => i.IsCompleted);
        Assert.True(events.Last().IsCompleted);

        // Listing starts from the first volume with the password. Entries include the folder
        // itself as well as its file.
        var (listResult, entries) = await executor.ListAsync(archive + ".001", "secret");
        Assert.Equal(SevenZipResultEnum.Success, listResult);
        Assert.Equal(["a.txt", "b.bin", "docs", "docs\\c.txt"], entries.Select(i => i.FilePath).Order());
        Assert.True(entries.Single(i => i.FilePath == "docs").IsDirectory);
        // FilePath_local prefixes the path inside the archive with the archive's file name, using
        // backslashes.
        Assert.Equal("out.7z.001\\docs\\c.txt", entries.Single(i => i.Name == "c.txt").FilePath_local);
        // Size is the unpacked size, matching the bytes written.
        Assert.Equal(300_000, entries.Single(i => i.Name == "b.bin").Size);

        Assert.Equal(SevenZipResultEnum.Success, await executor.TestAsync(archive + ".001", "secret"));

        var output = Path.Combine(folder, "extracted");
        Assert.Equal(SevenZipResultEnum.Success, await executor.ExtractAsync(archive + ".001", output, "secret"));
        Assert.Equal(File.ReadAllBytes(inputs[1]), File.ReadAllBytes(Path.Combine(output, "b.bin")));
        Assert.Equal("in docs", File.ReadAllText(Path.Combine(output, "docs", "c.txt")));
    }

    [Fact]
    public async Task Add_into_a_folder_and_delete_an_entry()
    {
        var (folder, inputs) = MakeInputs(1000);
        var archive = Path.Combine(folder, "out.zip");
        var executor = new ArchiveExecutor();
        await executor.CompressAsync(archive, inputs, SevenZipCompressFormatEnum.Zip, SevenZipCompressLevelEnum.Fast, null, null);

        // Adds a.txt under the "docs" folder inside the archive.
        Assert.Equal(SevenZipResultEnum.Success, await executor.AddFileAsync(archive, [inputs[0]], "docs", null, null));
        // Deletes by the path inside the archive.
        Assert.Equal(SevenZipResultEnum.Success, await executor.DeleteFileAsync(archive, ["b.bin"], null, null));

        var (_, entries) = await executor.ListAsync(archive, null);
        // The original a.txt stays, docs\a.txt is added and b.bin is gone.
        Assert.Equal(["a.txt", "docs", "docs\\a.txt", "docs\\c.txt"], entries.Select(i => i.FilePath).Order());
    }

    [Fact]
    public async Task A_wrong_password_and_a_damaged_archive_each_give_their_own_result()
    {
        var (folder, inputs) = MakeInputs();
        var executor = new ArchiveExecutor();
        var locked = Path.Combine(folder, "locked.7z");
        await executor.CompressAsync(locked, inputs, SevenZipCompressFormatEnum.SevenZip, SevenZipCompressLevelEnum.Fast, null, "secret");
        Assert.Equal(SevenZipResultEnum.WrongPassword, await executor.TestAsync(locked, "wrong"));
        // No password at all also gives WrongPassword.
        Assert.Equal(SevenZipResultEnum.WrongPassword, await executor.TestAsync(locked, null));

        var damaged = Path.Combine(folder, "damaged.7z");
        await executor.CompressAsync(damaged, inputs, SevenZipCompressFormatEnum.SevenZip, SevenZipCompressLevelEnum.Fast, null, null);
        var bytes = File.ReadAllBytes(damaged);
        // Flips bytes 1000 to 1099, inside the packed data.
        for (var i = 1000; i < 1100; i++)
        {
            bytes[i] ^= 0xFF;
        }
        File.WriteAllBytes(damaged, bytes);
        SevenZipProcessEventArgs? completed = null;
        // Keeps the last completed event so its error can be compared with the returned result.
        executor.ProgressChanged += (_, e) => completed = e.IsCompleted ? e : completed;

        var result = await executor.TestAsync(damaged, null);

        Assert.Contains(result, new[] { SevenZipResultEnum.DataError, SevenZipResultEnum.CrcError });
        // The completed event reports the same error as the returned result.
        Assert.True(completed!.OccuredError);
        Assert.Equal(result, completed.ErrorType);
    }

    [Fact]
    public async Task Stop_ends_a_running_job_as_cancelled()
    {
        var folder = TestEnvironment.NewFolder();
        var big = Path.Combine(folder, "big.bin");
        File.WriteAllBytes(big, RandomBytes(64_000_000));
        var executor = new ArchiveExecutor();
        var started = new TaskCompletionSource();
        // Signals on the first event not flagged IsGarbage, so Stop comes after work has begun.
        executor.ProgressChanged += (_, e) => { if (!e.IsGarbage) started.TrySetResult(); };

        var job = executor.CompressAsync(Path.Combine(folder, "big.7z"), [big], SevenZipCompressFormatEnum.SevenZip, SevenZipCompressLevelEnum.Ultra, null, null);
        // Fails after 30 seconds if no such event arrives.
        await started.Task.WaitAsync(TimeSpan.FromSeconds(30));
        executor.Stop();

        Assert.Equal(SevenZipResultEnum.UserCancelled, await job);
    }
}
