/*
 * Saves four histories of three kinds and checks GetHistories: filtering by kind, newest first,
 * and CanRetry and ExistsArchiveDirectory for each entry. Each result is narrowed to the saved
 * ids, so histories already on disk do not affect the checks.
 */
using ezZip.Enums;
using ezZip.Model;
using ezZip.Service;

namespace ezZip.Tests;

public class MainWindowActionTests
{
    [Fact]
    public void History_list_filters_by_kind_newest_first_and_retries_only_what_still_exists()
    {
        var folder = TestEnvironment.NewFolder();
        var input = Path.Combine(folder, "in.txt");
        var archive = Path.Combine(folder, "a.7z");
        File.WriteAllText(input, "x");
        File.WriteAllText(archive, "x");
        // Start is a day ahead, and each entry adds 1 to 4 minutes, so the four entries have
        // distinct, increasing times.
        var start = DateTime.Now.AddDays(1);
        BaseHistoryModel Save(BaseHistoryModel history, int minutes)
        {
            history.EventTime = start.AddMinutes(minutes);
            HistoryHelper.SaveHistory(history);
            return history;
        }
        var compress = Save(new HistoryCompressModel([new JobCompressModel(archive, [input], null)]), 1);
        var compressGone = Save(new HistoryCompressModel([new JobCompressModel(archive, [input, Path.Combine(folder, "gone.txt")], null)]), 2);
        var test = Save(new HistoryTestModel([new JobTestModel(archive, null)]), 3);
        var decompressGone = Save(new HistoryDecompressModel([new JobDecompressModel(Path.Combine(folder, "gone.7z"), folder)]), 4);
        var ids = new[] { compress.Id, compressGone.Id, test.Id, decompressGone.Id };

        var all = HistoryHelper.GetHistories(HistoryTypeEnum.All).Where(i => ids.Contains(i.Id)).ToList();
        // Newest first gives the reverse of the saving order.
        Assert.Equal([decompressGone.Id, test.Id, compressGone.Id, compress.Id], all.Select(i => i.Id));
        Assert.Equal([compressGone.Id, compress.Id], HistoryHelper.GetHistories(HistoryTypeEnum.Compress).Where(i => ids.Contains(i.Id)).Select(i => i.Id));

        // Only compress and test are true. compressGone lists the missing gone.txt as an input,
        // and decompressGone's archive gone.7z does not exist.
        Assert.Equal([false, true, false, true], all.Select(i => i.CanRetry));
        // This holds even for gone.7z, because its folder exists.
        Assert.All(all, i => Assert.True(i.ExistsArchiveDirectory));
    }
}
