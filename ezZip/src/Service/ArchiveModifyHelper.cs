/*
 * Runs add and delete operations on an already opened archive through one executor and turns the
 * executor's progress events into results on a job record. InitExeJob must run before AddFileAsync
 * or DeleteFileAsync, because the event handler reads the progress type and job that it stores,
 * and until then the job field is null. An error stops the executor, records a failed result and
 * shows a message. Completion records a success, and any other event is forwarded as a progress
 * number.
 */
using ezZip.Enums;
using ezZip.Model;
using ezZip.Util;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.ViewModels;
using Fenravik.Core.Wpf.Views;
using SevenZipCore.Common.CustomEventArgs;
using SevenZipCore.Common.Enums;
using SevenZipCore.Exe;

namespace ezZip.Service
{
    public sealed class ArchiveModifyHelper
    {
        private readonly ArchiveExecutor _executor;

        public event EventHandler<int>? ProgressChanged;

        private ProgressTypeEnum _currentProgressType;
        private BaseJobModel _currentJob;

        public ArchiveModifyHelper()
        {
            _executor = new ArchiveExecutor();
            // Subscribed once here, so every add or delete started by this instance reports
            // through the same handler and writes to the same current job.
            _executor.ProgressChanged += Executor_ProgressChanged;
        }

        /// <summary>
        /// Returns the same object that the handler later adds results to, so the caller can read
        /// those results after the awaited operation ends.
        /// </summary>
        public BaseJobModel InitExeJob(ProgressTypeEnum progressType, string opendArchivePath)
        {
            _currentProgressType = progressType;
            _currentJob = new BaseJobModel(opendArchivePath, null);
            return _currentJob;
        }

        public async Task AddFileAsync(string archivePath, IEnumerable<string> inputPaths, string targetFolderPath, string password)
        {
            await _executor.AddFileAsync(archivePath, inputPaths, targetFolderPath, password, null);
        }

        public async Task DeleteFileAsync(string archivePath, IEnumerable<string> targetPaths, string password)
        {
            await _executor.DeleteFileAsync(archivePath, targetPaths, password, null);
        }

        private void Executor_ProgressChanged(object? sender, SevenZipProcessEventArgs e)
        {
            // Events flagged as garbage are dropped before any other check, so they never count as
            // errors, completion or progress.
            if (e.IsGarbage)
            {
                return;
            }

            if (e.OccuredError)
            {
                if (e.ErrorType == SevenZipResultEnum.UserCancelled)
                {
                    //취소 시 건너뜀
                    return;
                }

                // Stop runs on a pool thread and is not awaited, so the handler goes on at once to
                // record the error and show the message.
                _ = Task.Run(() =>
                {
                    _executor?.Stop();
                });

                // Only the add and delete progress types map to an error type. Any other type
                // given to InitExeJob throws here, inside the event handler.
                ProgressErrorTypeEnum newErrorResult;
                switch (_currentProgressType)
                {
                    case ProgressTypeEnum.Archive_Add:
                        newErrorResult = ProgressErrorTypeEnum.Add_File;
                        break;
                    case ProgressTypeEnum.Archive_Delete:
                        newErrorResult = ProgressErrorTypeEnum.Delete_File;
                        break;
                    default:
                        throw new NotImplementedException();
                }

                _currentJob.AddResult(_currentProgressType, false, newErrorResult);

                CoreViewManager.Instance.ShowDialog<CoreMessageWindow>(new CoreMessageViewModel(null, EtcUtil.GetEnumResourceString(newErrorResult), false));
                return;
            }

            if (e.IsCompleted)
            {
                // The success entry is added first, so the aggregation over this progress type
                // also sees it.
                _currentJob.AddResult(_currentProgressType);
                _currentJob.AggregateSameProgressResult(_currentProgressType);
                return;
            }

            //이외 onProgress 진행
            ProgressChanged?.Invoke(sender, e.Progress);
        }
    }
}
