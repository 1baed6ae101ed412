/*
 * Hands a compress or decompress job to an elevated copy of the running program, and in that copy
 * turns it back into a progress window. Rerun encrypts the model for the current Windows user into
 * a randomly named temp file. It then starts the same executable through the "runas" verb with the
 * rerun flag, a subcommand and that file's path. The new process calls Rerunned with the
 * subcommand and path, which must decrypt with the same user scope and model type that were
 * written.
 */
using ezZip.Model;
using ezZip.ViewModel;
using ezZip.View;
using Fenravik.Core.Utils;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.ViewModels;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using ArgCommand = ezZip.Util.ArgsCommandUtil;

namespace ezZip.Service
{
    public static class AdminRerunHelper
    {
        /// <summary>
        /// 새 프로세스 실행하여 권한 재요청
        /// 민감한 데이터가 담긴 파라메터를 암호화하여 json 저장 후 경로만 전달.
        /// </summary>
        /// <param name="args"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool Rerun<T>(string args, T model)
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            JsonUtil.SaveData_Encrypt(path, DataProtectionScope.CurrentUser, model);

            try
            {
                // Any failure to start lands in the catch, including the elevation prompt being
                // declined. True means only that the process was launched, and the temp file is
                // then left for it to read.
                Process.Start(new ProcessStartInfo
                {
                    Arguments        = $"{ArgCommand.ADMIN_RERUN} {args} \"{path}\"",
                    FileName         = Environment.ProcessPath,
                    WorkingDirectory = Environment.CurrentDirectory,
                    Verb             = "runas",
                    UseShellExecute  = true,
                });
            }
            catch
            {
                try
                {
                    // Removes the encrypted file that no process will read; a failed delete is
                    // ignored so the caller still gets false.
                    File.Delete(path);
                }
                catch
                {
                }

                return false;
            }

            return true;
        }

        /// <summary>
        ///     관리자 권한으로 재실행된 경우
        ///     ArgCommand.ADMIN_RERUN_COMPRESS / ArgCommand.ADMIN_RERUN_DECOMPRESS
        /// </summary>
        /// <param name="subArgCommand"></param>
        /// <param name="jsonPath"></param>
        /// <exception cref="NotImplementedException"></exception>
        public static void Rerunned(string subArgCommand, string jsonPath)
        {
            // The subcommand picks both the model type to decrypt and the window to open; "-c" and
            // "-dc" are the only accepted values, and anything else throws.
            switch (subArgCommand)
            {
                case ArgCommand.ADMIN_RERUN_COMPRESS:
                {
                    var model = JsonUtil.GetData_Decrypt<RerunCompressModel>(jsonPath, DataProtectionScope.CurrentUser);

                    CoreViewManager.Instance.Show<ProgressCompressWindow>(new ProgressCompressViewModel(model));
                    break;
                }
                case ArgCommand.ADMIN_RERUN_DECOMPRESS:
                {
                    var model = JsonUtil.GetData_Decrypt<RerunDecompressModel>(jsonPath, DataProtectionScope.CurrentUser);

                    CoreViewManager.Instance.Show<ProgressDecompressWindow>(new ProgressDecompressViewModel(model));
                    break;
                }
                default:
                    throw new NotImplementedException("Rerun command " + subArgCommand + " is not implemented.");
            }
        }
    }
}
