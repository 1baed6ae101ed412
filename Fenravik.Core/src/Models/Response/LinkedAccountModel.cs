/*
 * Plain response data holding one linked account's type and email address.
 */
namespace Fenravik.Core.Models.Response
{
    public class LinkedAccountModel
    {
        public string Type { get; set; }
        public string Email { get; set; }
        public bool Can_unlink { get; set; } // 계정 해제 가능 여부
    }
}
