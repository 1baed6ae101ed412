/*
 * Turns shell actions into app actions. A click on an archive runs whatever the settings choose,
 * and a right-click command with file paths is dispatched by its command string. Paths may arrive
 * as -list followed by a text file of paths, which is read line by line and then deleted. Settings
 * are read anew on each call. Decompress and compress work goes through ArchiveProgressHelper,
 * while opening an archive, opening the compress window and sharing go to their own managers.
 */
using ezZip.Enums;
using ezZip.Model;
using ezZip.Properties;
using ezZip.Util;
using ezZip.View;
using ezZip.ViewModel;
using Fenravik.Core.ShareKit.Services;
using Fenravik.Core.Wpf.Services;
using SevenZipCore.Common.Enums;

namespace ezZip.Service
{
    public sealed class ExplorerActionHelper
    {
        #region Input, Clicked
        /// <summary>
        /// Any click setting other than Decompress or OpenArchive does nothing.
        /// </summary>
        public void ClickedArchive(string archivePath)
        {
            var setting = SettingHelper.GetSetting();

            switch (setting.ArchiveFileClickEvent)
            {
                case ArchiveFileClickEventEnum.Decompress:
                    // A one-element array makes ArchiveProgressHelper take its single-archive
                    // branch, which includes the password lookup and a derived output path.
                    DecompressThisPath(new string[] { archivePath }, Fenravik.Core.Enums.TriggerSourceEnum.FileExplorer);
                    break;

                case ArchiveFileClickEventEnum.OpenArchive:
                    OpenArchive(archivePath, Fenravik.Core.Enums.TriggerSourceEnum.FileExplorer);
                    break;
                default:
                    break;
            }
        }

        public void ClickedRightMenu(string subArgCommand, string[] filePaths)
        {
            // When the first argument is -list, the real paths are read from the file named in the
            // second argument and replace the arguments.
            if (filePaths != null && filePaths.Length >= 1 && filePaths[0] == "-list")
            {
                filePaths = ReadAndDeleteListFile(filePaths);
            }

            // This also stops here when the list file was missing, unreadable or empty, since
            // those cases come back as an empty array.
            if (filePaths.Length == 0)
            {
                return;
            }

            switch (subArgCommand)
            {
                //선택한 파일 열기
                case ArgsCommandUtil.RIGHT_CLICK_MENU_OPEN_ARCHIVE:
                    // Open and the dialog-based Decompress use only the first path, while the
                    // other commands take every path.
                    OpenArchive(filePaths[0], Fenravik.Core.Enums.TriggerSourceEnum.OutExe);
                    break;

                //압축 풀기
                case ArgsCommandUtil.RIGHT_CLICK_MENU_DECOMPRESS:
                    Decompress(filePaths[0], Fenravik.Core.Enums.TriggerSourceEnum.OutExe);
                    break;

                case ArgsCommandUtil.RIGHT_CLICK_MENU_DECOMPRESS_THIS:
                    DecompressThisPath(filePaths, Fenravik.Core.Enums.TriggerSourceEnum.OutExe);
                    break;

                //압축 풀기 후 원본 삭제
                case ArgsCommandUtil.RIGHT_CLICK_MENU_DECOMPRESS_THIS_AFTER_DEL:
                    DecompressThisPath_AndDelete(filePaths, Fenravik.Core.Enums.TriggerSourceEnum.OutExe);
                    break;

                case ArgsCommandUtil.RIGHT_CLICK_MENU_DECOMPRESS_THIS_BEFORE_SCANVIRUS:
                    DecompressThisPathBeforeScanVirus(filePaths, Fenravik.Core.Enums.TriggerSourceEnum.OutExe);
                    break;

                //압축하기(초기화)
                case ArgsCommandUtil.RIGHT_CLICK_MENU_OPEN_COMPRESS:
                    OpenCompress(filePaths, Fenravik.Core.Enums.TriggerSourceEnum.OutExe);
                    break;

                //설정값으로 압축
                case ArgsCommandUtil.RIGHT_CLICK_MENU_COMPRESS:
                    Compress(filePaths, Fenravik.Core.Enums.TriggerSourceEnum.OutExe);
                    break;

                case ArgsCommandUtil.RIGHT_CLICK_MENU_COMPRESS_EACH:
                    Compress_Each(filePaths, Fenravik.Core.Enums.TriggerSourceEnum.OutExe);
                    break;

                //파일 공유
                case ArgsCommandUtil.SHARE_TO:
                    ShareTo(filePaths, Fenravik.Core.Enums.TriggerSourceEnum.OutExe);
                    break;

                default:
                    //NOTHING
                    break;
            }
        }

        /// <summary>
        /// 입력값의 index-1번째가 -list라면 해당 값은 파일 경로가 저장된 .txt임으로 모든 줄을 읽는다 그후 삭제한다.
        /// </summary>
        string[] ReadAndDeleteListFile(string[] filePaths)
        {
            // Needs at least -list and a file path. For example, [-list, paths.txt] yields each
            // line of paths.txt as one path, and blank lines are kept as they are.
            if (filePaths == null || filePaths.Length <= 1)
            {
                return Array.Empty<string>();
            }

            var listFilePath = filePaths[1];

            if (!File.Exists(listFilePath))
            {
                return Array.Empty<string>();
            }

            // The finally block runs after the read, whether or not it succeeded, so the list file
            // is removed either way and a failed delete is ignored. The early returns above it
            // skip the delete.
            try
            {
                return File.ReadAllLines(listFilePath);
            }
            catch
            {
                return Array.Empty<string>();
            }
            finally
            {
                try
                {
                    File.Delete(listFilePath);
                }
                catch
                {
                    //NOTHING
                }
            }
        }
        #endregion


        #region Each Cases
        void Decompress(string filePath, Fenravik.Core.Enums.TriggerSourceEnum triggerSource)
        {
            // The password is asked for before the save-folder dialog appears, so a failed lookup
            // shows no dialog.
            if (!PasswordManager.Instance.TryGetArchivePassword(filePath, out var password, true))
            {
                return;
            }

            // The dialog starts in the archive's own folder and proposes a name derived from the
            // archive file name.
            var fileExplorerVm = FileExplorerViewModel.GetInstance_SaveFolder(Path.GetDirectoryName(filePath)!, ArchiveUtil.GetFileNameWithoutExtensions(filePath), Resources.Common_Decompress);

            // Work continues only when the dialog is confirmed, and its first selected path
            // becomes the output path.
            if (CoreViewManager.Instance.ShowDialog<FileExplorerWindow>(fileExplorerVm))
            {
                var setting = SettingHelper.GetSetting();

                // afterClose is the inverse of the NotCloseWindowAfterDecompress setting, and
                // afterDeleteArchive is false.
                ArchiveProgressHelper.Decompress(new string[] { filePath }, setting.ScanVirusBeforeDecompress, !setting.NotCloseWindowAfterDecompress, setting.OpenFolderAfterDecompress, false, triggerSource, fileExplorerVm.SeletedFiles[0]);
            }
        }

        void DecompressThisPath(string[] filePaths, Fenravik.Core.Enums.TriggerSourceEnum triggerSource)
        {
            var setting = SettingHelper.GetSetting();
            ArchiveProgressHelper.Decompress(filePaths, setting.ScanVirusBeforeDecompress, !setting.NotCloseWindowAfterDecompress, setting.OpenFolderAfterDecompress, false, triggerSource);
        }

        void DecompressThisPath_AndDelete(string[] filePaths, Fenravik.Core.Enums.TriggerSourceEnum triggerSource)
        {
            var setting = SettingHelper.GetSetting();
            // This is the only difference from DecompressThisPath: true is passed for
            // afterDeleteArchive.
            ArchiveProgressHelper.Decompress(filePaths, setting.ScanVirusBeforeDecompress, !setting.NotCloseWindowAfterDecompress, setting.OpenFolderAfterDecompress, true, triggerSource);
        }

        void DecompressThisPathBeforeScanVirus(string[] filePaths, Fenravik.Core.Enums.TriggerSourceEnum triggerSource)
        {
            var setting = SettingHelper.GetSetting();
            // The scan flag is forced to true, whatever ScanVirusBeforeDecompress holds.
            ArchiveProgressHelper.Decompress(filePaths, true, !setting.NotCloseWindowAfterDecompress, setting.OpenFolderAfterDecompress, false, triggerSource);
        }

        void OpenCompress(string[] filePaths, Fenravik.Core.Enums.TriggerSourceEnum triggerSource)
        {
            // Only opens the compress window with the given paths; no job is started here.
            CoreViewManager.Instance.Show<View.CompressWindow>(new CompressViewModel(filePaths, triggerSource));
        }

        void OpenArchive(string archivePath, Fenravik.Core.Enums.TriggerSourceEnum triggerSource)
        {
            MainWindowManager.Instance.ShowWindow(archivePath, triggerSource);
        }

        void Compress(string[] filePaths, Fenravik.Core.Enums.TriggerSourceEnum triggerSource)
        {
            var setting = SettingHelper.GetSetting();
            // All selected paths go into one archive whose path is derived from all of them and
            // the format setting. The job uses no split, no password and a false compress-window
            // flag.
            var outputPath = ArchiveUtil.GetArchivePath(false, setting.CompressFormat, filePaths);
            ArchiveProgressHelper.Compress(filePaths, outputPath, setting.CompressFormat, setting.CompressLevel, SplitSizeEnum.None, null, null, null, setting.TestAfterCompress, false, triggerSource);
        }

        void Compress_Each(string[] filePaths, Fenravik.Core.Enums.TriggerSourceEnum triggerSource)
        {
            var setting = SettingHelper.GetSetting();
            // Each selected path becomes its own archive, using the format, level and test
            // settings.
            ArchiveProgressHelper.Compress_Each(filePaths, setting.CompressFormat, setting.CompressLevel, setting.TestAfterCompress, triggerSource);
        }

        void ShareTo(string[] filePaths, Fenravik.Core.Enums.TriggerSourceEnum triggerSource)
        {
            List<string> sharePaths = new List<string>();

            // Each path is followed by whatever ArchiveUtil.GetSplitArchivePaths returns for it,
            // and duplicates are not removed.
            foreach (var filePath in filePaths)
            {
                sharePaths.Add(filePath);
                sharePaths.AddRange(ArchiveUtil.GetSplitArchivePaths(filePath));
            }

            // All collected paths go to the share window with the file platform.
            ShareKitManager.Instance.ShowWindow(sharePaths, triggerSource, Fenravik.Core.ShareKit.Enums.PlatformEnum.File);
        }
        #endregion
    }
}
