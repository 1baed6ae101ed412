/*
 * Holds the login state, point balance and nickname kept in the local encrypted JSON, plus a
 * profile image read from a fixed local file. The image is excluded from JSON and is loaded once
 * per instance, on first access, so a replaced file is only seen through a new instance.
 */
using Fenravik.Core.LoginKit.Utils;
using System.IO;
using System.Text.Json.Serialization;
using System.Windows.Media.Imaging;

namespace Fenravik.Core.LoginKit.Models
{
    /// <summary>
    /// 회원 정보를 보관하는 JSON 파일에 대한 모델입니다.
    /// </summary>
    internal sealed class UserInfoModel
    {
        readonly Lazy<System.Windows.Media.ImageSource?> _lazyProfileImage;

        public bool IsLogin { get; set; }
        public int Point { get; set; }
        public string Nickname { get; set; }

        [JsonIgnore]
        public System.Windows.Media.ImageSource? ProfileImage => _lazyProfileImage.Value;

        public UserInfoModel()
        {
            _lazyProfileImage = new Lazy<System.Windows.Media.ImageSource?>(
                ComputeProfileImage,
                LazyThreadSafetyMode.ExecutionAndPublication);
        }

        public UserInfoModel(bool isLogin, int point, string nickname) : this()
        {
            IsLogin = isLogin;
            Point = point;
            Nickname = nickname;
        }

        private System.Windows.Media.ImageSource? ComputeProfileImage()
        {
            if (!File.Exists(EachLocalPaths.LoginUserProfileImagePath))
            {
                return null;
            }

            try
            {
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                // OnLoad reads the file fully during EndInit so it is not held open,
                // IgnoreImageCache avoids reusing an earlier decode of the same path, and Freeze
                // lets the image cross threads to the dispatcher.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                bitmap.UriSource = new Uri(EachLocalPaths.LoginUserProfileImagePath, UriKind.Absolute);
                bitmap.EndInit();
                bitmap.Freeze();
                return bitmap;
            }
            catch
            {
                return null;
            }
        }
    }
}
