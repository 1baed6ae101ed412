/*
 * Reads, writes and deletes the cached user info, kept as JSON encrypted for the current Windows
 * user, together with the profile image file.
 */
using Fenravik.Core.LoginKit.Models;
using Fenravik.Core.LoginKit.Utils;
using Fenravik.Core.Services;
using Fenravik.Core.Utils;
using System.IO;
using System.Security.Cryptography;

namespace Fenravik.Core.LoginKit.Services
{
    internal static class UserInfoHelper
    {
        public static async Task<UserInfoModel> SaveUserInfoAsync(bool isLogin, int point, string nickname, string? profileImageUrl)
        {
            // A null or empty URL means no image, so a stale file from an earlier account is
            // removed; otherwise the downloaded file replaces it, and the returned model's lazy
            // ProfileImage later reads that file.
            if (string.IsNullOrEmpty(profileImageUrl))
            {
                if (File.Exists(EachLocalPaths.LoginUserProfileImagePath))
                {
                    File.Delete(EachLocalPaths.LoginUserProfileImagePath);
                }
            }
            else
            {
                await ApiManager.Instance.DownloadFileAsync(profileImageUrl, EachLocalPaths.LoginUserProfileImagePath);
            }
            var newUserInfo = new UserInfoModel(isLogin, point, nickname);

            // CurrentUser scope means only the same Windows user account can decrypt the file that
            // GetUserInfo reads.
            JsonUtil.SaveData_Encrypt(EachLocalPaths.LoginUserInfoPath, DataProtectionScope.CurrentUser, newUserInfo);

            return newUserInfo;
        }

        /// <summary>
        /// 로컬 Json에 저장된 사용자 정보를 가져옵니다.
        /// </summary>
        public static UserInfoModel GetUserInfo()
        {
            return JsonUtil.GetData_Decrypt<UserInfoModel>(EachLocalPaths.LoginUserInfoPath, DataProtectionScope.CurrentUser);
        }

        public static void DeleteUserInfo()
        {
            File.Delete(EachLocalPaths.LoginUserInfoPath);
            File.Delete(EachLocalPaths.LoginUserProfileImagePath);
        }
    }
}
