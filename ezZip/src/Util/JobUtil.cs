/*
 * Carries out follow-up actions on a list of finished job models: showing inputs or outputs in
 * Explorer, putting archive files on the clipboard, and deleting archives. The Explorer and
 * clipboard methods read the first job and throw on an empty list.
 */
using ezZip.Model;
using ezZip.Properties;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.ViewModels;
using Fenravik.Core.Wpf.Views;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using Resource = ezZip.Properties.Resources;

namespace ezZip.Util
{
    public static class JobUtil
    {
        public static void OpenInputInExplorer(IEnumerable<BaseJobModel> jobs)
        {
            var path = jobs.First().ArchivePath;

            // One job with an existing archive file selects that file; several jobs, or a missing
            // file, open the folder of the first job's archive.
            if (EtcUtil.GetIEnumerableCount(jobs) > 1 || !File.Exists(path))
            {
                path = Path.GetDirectoryName(path);
            }

            EtcUtil.OpenExplorer(path!);
        }

        public static void OpenOutputInExplorer(IEnumerable<BaseJobModel> jobs)
        {
            // Decompress jobs point at their output path and others at the archive; Path.Exists
            // accepts either a file or a folder here.
            var path = jobs.First() is JobDecompressModel d ? d.OutputPath : jobs.First().ArchivePath;

            path = EtcUtil.GetIEnumerableCount(jobs) > 1 || !Path.Exists(path) ? Path.GetDirectoryName(path)! : path;

            EtcUtil.OpenExplorer(path!);
        }

        /// <summary>
        /// 클립보드 삽입.
        /// 
        /// 동시 접근으로 인한 COM 오류를 피하기 위해 30ms 간격으로 최대 5회 재시도.
        /// 모두 실패하면 마지막으로 한 번 더 복사를 시도한다.
        /// </summary>
        /// <param name="jobs"></param>
        /// <returns></returns>
        public static async Task CopyAsync(IEnumerable<BaseJobModel> jobs)
        {
            var coll = new System.Collections.Specialized.StringCollection();

            if (EtcUtil.GetIEnumerableCount(jobs) > 1)
            {
                // Several jobs copy only their archive paths; a single job also copies its other
                // volumes, which GetSplitArchivePaths lists without the archive itself.
                coll.AddRange(jobs.Select(i => i.ArchivePath).ToArray());
            }
            else
            {
                // 다중 볼륨 구조일 경우 split 되어진 경로들도 포함
                var paths = new List<string>();
                paths.AddRange(ArchiveUtil.GetSplitArchivePaths(jobs.First().ArchivePath));
                paths.Add(jobs.First().ArchivePath);

                coll.AddRange(paths.ToArray());
            }

            // 복사
            var data = new DataObject();
            data.SetFileDropList(coll);

            // The first four failures wait 30 ms each; the fifth falls to the second catch and
            // leaves the loop.
            for (var i = 0; i < 5; i++)
            {
                try
                {
                    Clipboard.SetDataObject(data, true);
                    return;
                }
                catch (COMException) when (i < 4)
                {
                    await Task.Delay(30);
                }
                catch (COMException)
                {
                    break;
                }
            }

            // Passing false keeps the data on the clipboard only while the program runs; a failure
            // here is ignored.
            try
            {
                // 실패해도 괜찮지만, 복사정도는 되도록 노력.
                Clipboard.SetDataObject(data, false);
            }
            catch (COMException)
            {
            }
        }


        public static void RemoveArchives(IEnumerable<BaseJobModel> jobs)
        {
            foreach (var job in jobs)
            {
                // Stops at the first job with an error or cancelled result, so jobs after it keep
                // their archives; a failed delete is not reported.
                if (job.Results.Any(i => i.IsError || i.IsCancel))
                {
                    return;
                }

                ArchiveUtil.RemoveArchive(job.ArchivePath);
            }
        }

        public static void RemoveDetectVirusArchive(IEnumerable<BaseJobModel> jobs)
        {
            var text = new StringBuilder();
            text.AppendLine(Resource.Progress_ScanVirus_RemoveVirusArchive);

            foreach (var job in jobs)
            {
                // Same stop rule, and when it stops early no message is shown. Each deleted job's
                // name is listed whether or not RemoveArchive succeeded.
                if (job.Results.Any(i => i.IsError || i.IsCancel))
                {
                    return;
                }

                ArchiveUtil.RemoveArchive(job.ArchivePath);

                text.AppendLine($" • {job.ArchiveName}");
            }

            CoreViewManager.Instance.ShowDialog<CoreMessageWindow>(new CoreMessageViewModel(null, text.ToString()));
        }
    }
}
