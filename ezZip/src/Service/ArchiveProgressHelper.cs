/*
 * Builds job lists for decompressing, compressing, testing and virus scanning archives, then opens
 * the matching progress window. When the process is not elevated, Decompress and Compress first
 * check whether the output paths need administrator rights. If they do, the same arguments go to
 * AdminRerunHelper.Rerun and its result is returned instead of showing a window. Decompress
 * returns false when a needed password lookup fails and true once a window is shown. Test and
 * ScanVirus do the password lookup but no rights check.
 */
using Fenravik.Core.Enums;
using Fenravik.Core.Wpf.Services;
using SevenZipCore.Common.Enums;
using ezZip.Enums;
using ezZip.Model;
using ezZip.Util;
using ezZip.View;
using ezZip.Properties;
using ezZip.ViewModel;

namespace ezZip.Service
{
    public static class ArchiveProgressHelper
    {
        #region Decompress
        /// <summary>
        /// A single archive gets a password lookup and an optional output path. Any other count,
        /// including zero, takes the batch branch, where the outputPath and password arguments are
        /// not used.
        /// </summary>
        public static bool Decompress(IEnumerable<string> archivePaths, bool scanVirus, bool afterClose, bool afterOpenFolder, bool afterDeleteArchive, TriggerSourceEnum triggerSource, string? outputPath = null, string? password = null)
        {
            //한개일 경우
            if (EtcUtil.GetIEnumerableCount(archivePaths) == 1)
            {
                string archivePath = archivePaths.First();
                // A password passed in by the caller skips the lookup. Only null triggers it, and
                // a failed lookup returns false before any job is built.
                if (password == null)
                {
                    if (PasswordManager.Instance.TryGetArchivePassword(archivePath, out password, true) == false)
                    {
                        return false;
                    }
                }

                // A blank or whitespace output path falls back to a path derived from the archive
                // path by ArchiveUtil.GetFilePathWithoutExtensions.
                if (string.IsNullOrWhiteSpace(outputPath))
                {
                    outputPath = ArchiveUtil.GetFilePathWithoutExtensions(archivePath);
                }
                List<JobDecompressModel> jobs = new() { new(archivePath, outputPath, password) };
                
                //권한 필요하다면 재실행
                if (ExplorerUtil.IsRunningAsAdmin == false && ExplorerUtil.IsFileNeedAdmin(outputPath))
                {
                    // The rerun model carries the job list with its output path and password plus
                    // every flag, so the elevated process has all it needs to open the same
                    // window.
                    return AdminRerunHelper.Rerun(ArgsCommandUtil.ADMIN_RERUN_DECOMPRESS, new RerunDecompressModel(jobs, scanVirus, afterClose, afterOpenFolder, afterDeleteArchive, triggerSource));
                }

                CoreViewManager.Instance.Show<ProgressDecompressWindow>(new ProgressDecompressViewModel(jobs, scanVirus, afterClose, afterOpenFolder, afterDeleteArchive, triggerSource));
                return true;
            }
            //여러개일 경우
            else
            {
                List<JobDecompressModel> jobs = new();
                foreach (var archivePath in archivePaths)
                {
                    // In a batch, each archive gets its own derived output path and no password.
                    jobs.Add(new(archivePath, ArchiveUtil.GetFilePathWithoutExtensions(archivePath)));
                }

                if (ExplorerUtil.IsRunningAsAdmin == false)
                {
                    // One check over all output paths decides for the whole batch, so either every
                    // job reruns elevated or none does.
                    var needAdminCondition = ExplorerUtil.IsFileNeedAdmin(jobs.Select(i => i.OutputPath));
                    if (needAdminCondition)
                    {
                        return AdminRerunHelper.Rerun(ArgsCommandUtil.ADMIN_RERUN_DECOMPRESS, new RerunDecompressModel(jobs, scanVirus, afterClose, afterOpenFolder, afterDeleteArchive, triggerSource));
                    }
                }

                CoreViewManager.Instance.Show<ProgressDecompressWindow>(new ProgressDecompressViewModel(jobs, scanVirus, afterClose, afterOpenFolder, afterDeleteArchive, triggerSource));
                return true;
            }
        }
        #endregion

        #region Compress
        /// <summary>
        /// All files go into one job whose file list is copied into a new List. The password is
        /// passed both inside the job and to the shared overload.
        /// </summary>
        public static bool Compress(IEnumerable<string> filePaths, string outputPath, SevenZipCompressFormatEnum compressFormat, SevenZipCompressLevelEnum compressLevel, SplitSizeEnum splitSize, string? customSplitSize, UnitEnum? customSplitCustomUnit, string? password, bool testAfterCompression, bool inflowCompressWindow, TriggerSourceEnum triggerSource)
        {
            var jobs = new List<JobCompressModel>(1)
            {
                new(outputPath, new List<string>(filePaths), password)
            };

            return Compress(jobs, compressFormat, compressLevel, splitSize, customSplitSize, customSplitCustomUnit, password, testAfterCompression, inflowCompressWindow, triggerSource);
        }

        public static bool Compress_Each(IEnumerable<string> filePaths, SevenZipCompressFormatEnum compressFormat, SevenZipCompressLevelEnum compressLevel, bool testAfterCompression, TriggerSourceEnum triggerSource)
        {
            List<JobCompressModel> jobs = new();

            foreach (var filePath in filePaths)
            {
                // Produces one archive per input file, with the output path derived from that file
                // alone. The batch uses no split, no password and a false compress-window flag.
                var outputPath = ArchiveUtil.GetArchivePath(false, compressFormat, [filePath]);
                jobs.Add(new(outputPath, [filePath], null));
            }

            return Compress(jobs, compressFormat, compressLevel, SplitSizeEnum.None, null, null, null, testAfterCompression, false, triggerSource);
        }

        /// <summary>
        /// Shared by both entry points above. The rights check looks at each job's ArchivePath,
        /// which is the archive that will be written.
        /// </summary>
        public static bool Compress(IEnumerable<JobCompressModel> jobs, SevenZipCompressFormatEnum compressFormat, SevenZipCompressLevelEnum compressLevel, SplitSizeEnum splitSize, string? customSplitSize, UnitEnum? customSplitCustomUnit, string? password, bool testAfterCompression, bool inflowCompressWindow, TriggerSourceEnum triggerSource)
        {
            //권한 필요하다면 재실행
            if (ExplorerUtil.IsRunningAsAdmin == false)
            {
                var needAdminCondition = ExplorerUtil.IsFileNeedAdmin(jobs.Select(i => i.ArchivePath));

                if (needAdminCondition)
                {
                    return AdminRerunHelper.Rerun(ArgsCommandUtil.ADMIN_RERUN_COMPRESS, new RerunCompressModel(jobs, compressFormat, compressLevel, splitSize, customSplitSize, customSplitCustomUnit, password, testAfterCompression, inflowCompressWindow, triggerSource));
                }
            }

            CoreViewManager.Instance.Show<ProgressCompressWindow>(new ProgressCompressViewModel(jobs, compressFormat, compressLevel, splitSize, customSplitSize, customSplitCustomUnit, password, testAfterCompression, inflowCompressWindow, triggerSource));

            return true;
        }
        #endregion

        /// <summary>
        /// There is no rights check here: only a password lookup, then one job shown in a test
        /// window. A failed lookup returns without showing anything.
        /// </summary>
        public static void Test(string archivePath, TriggerSourceEnum triggerSource)
        {
            if (!PasswordManager.Instance.TryGetArchivePassword(archivePath, out var password, true))
            {
                return;
            }

            List<JobTestModel> jobs = new(1)
            {
                new(archivePath,password)
            };

            CoreViewManager.Instance.Show<ProgressTestWindow>(new ProgressTestViewModel(jobs, triggerSource));
        }

        /// <summary>
        /// Follows the same flow as Test but opens the virus scan window.
        /// </summary>
        public static void ScanVirus(string archivePath, TriggerSourceEnum triggerSource)
        {
            if (!PasswordManager.Instance.TryGetArchivePassword(archivePath, out var password, true))
            {
                return;
            }

            List<JobScanVirusModel> jobs = new(1)
            {
                new(archivePath,password)
            };

            CoreViewManager.Instance.Show<ProgressScanVirusWindow>(new ProgressScanVirusViewModel(jobs, triggerSource));
        }
    }
}
