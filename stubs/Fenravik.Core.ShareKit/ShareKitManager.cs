// Stand-in for the sharing service Fenravik.Core.ShareKit: it does not share, it shows the files it
// was handed in a message window.
using Fenravik.Core.Enums;
using Fenravik.Core.Wpf.Services;
using Fenravik.Core.Wpf.ViewModels;
using Fenravik.Core.Wpf.Views;

namespace Fenravik.Core.ShareKit.Enums
{
    public enum PlatformEnum
    {
        File,
    }
}

namespace Fenravik.Core.ShareKit.Services
{
    using Fenravik.Core.ShareKit.Enums;

    public sealed class ShareKitManager
    {
        public static ShareKitManager Instance { get; } = new();

        private ShareKitManager()
        {
        }

        public void ShowWindow(IEnumerable<string> paths, TriggerSourceEnum triggerSource, PlatformEnum platform)
        {
            var text = $"Share ({platform}, {triggerSource}):" + Environment.NewLine + string.Join(Environment.NewLine, paths);
            CoreViewManager.Instance.Show<CoreMessageWindow>(new CoreMessageViewModel("Share", text));
        }
    }
}
