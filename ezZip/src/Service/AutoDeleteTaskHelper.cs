/*
 * Keeps a JSON list of archives scheduled for later deletion, adds newly finished jobs to it, and
 * deletes the entries that are due. Each read and each write takes the AutoDelete lock through
 * MutexHelper on its own. It waits one second to read and two seconds to write, and gives up
 * without an error when the wait runs out. Both adding and running read the list first and then
 * write back the full resulting list.
 */
using ezZip.Enums;
using ezZip.Enums.Extensions;
using ezZip.Model;
using ezZip.Util;
using Fenravik.Core.Services;
using Fenravik.Core.Utils;

namespace ezZip.Service
{
    public static class AutoDeleteTaskHelper
    {
        #region GetAutoDeleteTasks
        public static IEnumerable<AutoDeleteTaskModel>? GetAutoDeleteTasks()
        {
            using (var mutex = new MutexHelper(EachMutexNames.AutoDelete))
            {
                if (!mutex.WaitOne(TimeSpan.FromSeconds(1)))
                {
                    // If the mutex is not acquired within 1 second, the result is null and not an
                    // error, so no caller writes a list over the entries it could not read.
                    return null;
                }
                return JsonUtil.GetData<List<AutoDeleteTaskModel>>(EachLocalPaths.AutoDeletePath);
            }
        }
        #endregion

        #region AddAutoDeleteTask
        /// <summary>
        /// Does nothing when auto delete is off. Every entry added in one call gets the same
        /// scheduled date.
        /// </summary>
        public static async Task AddAutoDeleteTaskAsync(IEnumerable<BaseJobModel> jobs)
        {
            var setting = SettingHelper.GetSetting();
            if (!setting.AutoDelete)
            {
                return;
            }

            var period = setting.AutoDeletePeriod.ToDays();
            // For example, a period of 7 days on a job finished at 15:00 schedules the archive 7
            // days later at 15:00. RunAutoDeleteTask compares dates only, so the archive is
            // removed by the first run on that day or later.
            var schDeleteDate = DateTime.Now.AddDays(period);

            var addTasks = new List<AutoDeleteTaskModel>();

            foreach (var job in jobs)
            {
                //완료된 것만
                if (job.Results.Any(i => i.IsError || i.IsCancel))
                {
                    continue;
                }
                //제외 폴더가 아니어야 함
                if (setting.AutoDeleteExceptFolders.Any(i => job.ArchivePath.StartsWith(i.FolderPath.TrimEnd('\\', '/') + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }

                var fileName = Path.GetFileNameWithoutExtension(job.ArchivePath);

                //제외 키워드가 아니어야 함
                if (setting.AutoDeleteExceptKeywords.Any(fileName.Contains))
                {
                    continue;
                }

                addTasks.Add(new(job.ArchivePath, schDeleteDate));
            }
            // When nothing qualifies, the stored list is neither read nor written.
            if (addTasks.Count == 0)
            {
                return;
            }

            var oldTasks = GetAutoDeleteTasks();
            // If the list cannot be read in time, the new entries are dropped rather than written
            // over entries that were never read.
            if (oldTasks == null)
            {
                return;
            }
            // An archive already in the list, compared ignoring case, is replaced by its new
            // entry, so adding it again moves its scheduled date.
            var addSet = new HashSet<string>(addTasks.Select(x => x.ArchivePath), StringComparer.OrdinalIgnoreCase);

            var merged = oldTasks.Where(x => !addSet.Contains(x.ArchivePath)).Concat(addTasks);

            await SaveAutoDeleteTaskAsync(merged).ConfigureAwait(false);
        }
        #endregion

        #region SaveAutoDeleteTask
        /// <summary>
        /// Writes on a pool thread. If the lock is not acquired within two seconds, nothing is
        /// written and no error is raised.
        /// </summary>
        public static async Task SaveAutoDeleteTaskAsync(IEnumerable<AutoDeleteTaskModel> autoDeleteTasks)
        {
            await Task.Run(() =>
            {
                using (var mutex = new MutexHelper(EachMutexNames.AutoDelete))
                {
                    if (!mutex.WaitOne(TimeSpan.FromSeconds(2)))
                    {
                        return;
                    }
                    JsonUtil.SaveData(EachLocalPaths.AutoDeletePath, autoDeleteTasks);
                }
            }).ConfigureAwait(false);
        }
        #endregion

        #region RunAutoDeleteTask
        /// <summary>
        /// Returns a task, so the start at sign-in can wait for the list to be written before the
        /// process ends.
        /// </summary>
        public static async Task RunAutoDeleteTask()
        {
            //자동 삭제 사용하지 않음
            if (!SettingHelper.GetSetting().AutoDelete)
            {
                return;
            }

            var autoDeleteTasks = GetAutoDeleteTasks();
            if (autoDeleteTasks == null)
            {
                return;
            }

            // Only the calendar date is compared, so the time of day in a scheduled date has no
            // effect.
            var nowDate = DateTime.Now.Date;

            var deletedTasks = new System.Collections.Concurrent.ConcurrentBag<AutoDeleteTaskModel>();

            // Due entries are removed in parallel, and the concurrent bag collects them because
            // the loop body runs on several threads at once.
            Parallel.ForEach(autoDeleteTasks, taskItem =>
            {
                if (nowDate < taskItem.SchDeleteDate.Date)
                {
                    return;
                }

                ArchiveUtil.RemoveArchive(taskItem.ArchivePath);

                // The bag holds the same objects that were read from the list, so the Except that
                // follows drops exactly the entries handled here.
                deletedTasks.Add(taskItem);
            });


            // Only the entries that were removed are dropped, and entries that are not yet due are
            // written back.
            await SaveAutoDeleteTaskAsync(autoDeleteTasks.Except(deletedTasks));
        }
        #endregion
    }
}
