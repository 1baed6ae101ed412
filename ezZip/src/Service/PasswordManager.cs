using ezZip.Enums;
using ezZip.View;
using ezZip.ViewModel;
using Fenravik.Core.Wpf.Services;
using SevenZipCore.Common.Enums;
using SevenZipCore.Exe;

namespace ezZip.Service
{
    /// <summary>
    /// Finds the password an archive needs: none, a saved one, or one the user types.
    /// </summary>
    public sealed class PasswordManager
    {
        public static PasswordManager Instance { get; } = new();

        /// <summary>
        /// The password that proved right for each archive, kept in memory for this process only.
        /// </summary>
        private readonly Dictionary<string, string> _rightPasswords = new(StringComparer.OrdinalIgnoreCase);

        private PasswordManager()
        {
        }

        /// <summary>
        /// An archive that needs no password gives an empty one. False when the user cancels, or
        /// when no password fits and no window may ask.
        /// </summary>
        public bool TryGetArchivePassword(string archivePath, out string? password, bool showWindow)
        {
            password = string.Empty;
            if (IsPasswordRight(archivePath, password))
            {
                return true;
            }

            if (_rightPasswords.TryGetValue(Path.GetFullPath(archivePath), out password) && IsPasswordRight(archivePath, password))
            {
                return true;
            }

            password = SettingHelper.GetPasswords().Select(i => i.Password).FirstOrDefault(i => IsPasswordRight(archivePath, i));
            if (password != null)
            {
                return true;
            }

            return showWindow && AskPassword(archivePath, out password);
        }

        /// <summary>
        /// Kept apart so that the lookups above run where no window can open.
        /// </summary>
        private bool AskPassword(string archivePath, out string? password)
        {
            password = null;
            var viewModel = new EnterPasswordViewModel(EnterPasswordModeEnum.Archive, Path.GetFileName(archivePath), i => IsPasswordRight(archivePath, i));
            if (!CoreViewManager.Instance.ShowDialog<EnterPasswordWindow>(viewModel))
            {
                return false;
            }

            password = viewModel.Password;
            return true;
        }

        /// <summary>
        /// A listing tells whether the names need the password; when they do not, a test tells
        /// whether the content does. Other errors are left to the job that follows. A password
        /// that opens encrypted entries is kept for the archive's later lookups.
        /// </summary>
        public bool IsPasswordRight(string archivePath, string password)
        {
            var executor = new ArchiveExecutor();
            var (result, entries) = Task.Run(() => executor.ListAsync(archivePath, password)).GetAwaiter().GetResult();
            if (result != SevenZipResultEnum.Success || !entries.Any(i => i.IsEncrypted))
            {
                return result != SevenZipResultEnum.WrongPassword;
            }

            if (Task.Run(() => executor.TestAsync(archivePath, password)).GetAwaiter().GetResult() == SevenZipResultEnum.WrongPassword)
            {
                return false;
            }

            _rightPasswords[Path.GetFullPath(archivePath)] = password;
            return true;
        }
    }
}
