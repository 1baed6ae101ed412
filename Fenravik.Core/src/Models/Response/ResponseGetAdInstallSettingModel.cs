/*
 * Response settings for an ad install: agreement display, forced install flag and ad URL.
 */
namespace Fenravik.Core.Models.Response
{
    public class ResponseGetAdInstallSettingModel
    {
        public bool Is_show_agreement { get; set; }
        public bool Is_force_install { get; set; } = false;
        public string Ad_url { get; set; }
    }
}
