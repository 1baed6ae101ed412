using System.Security.Cryptography;
using ezZip.Model;
using ezZip.Util;
using Fenravik.Core.Utils;

namespace ezZip.Service
{
    public static class SettingHelper
    {
        /// <summary>
        /// The settings the settings window saved; defaults until it has saved once.
        /// </summary>
        public static SettingModel GetSetting()
        {
            return JsonUtil.GetData<SettingModel>(LocalPaths.SettingFilePath);
        }

        public static List<PasswordModel> GetPasswords()
        {
            return JsonUtil.GetData_Decrypt<List<PasswordModel>>(EachLocalPaths.PasswordPath, DataProtectionScope.CurrentUser);
        }

        /// <summary>
        /// Written encrypted for the current user, as the elevated rerun's jobs are.
        /// </summary>
        public static void SavePasswords(IEnumerable<PasswordModel> passwords)
        {
            JsonUtil.SaveData_Encrypt(EachLocalPaths.PasswordPath, DataProtectionScope.CurrentUser, passwords.ToList());
        }
    }
}
