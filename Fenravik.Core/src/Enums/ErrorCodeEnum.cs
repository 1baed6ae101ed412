using Microsoft.Win32;

namespace Fenravik.Core.Enums;

/// <summary>
/// Values are server error codes grouped by range, 1200s for account state and 1300s for JWT
/// tokens, so each member must keep its exact number to match the server. Unknown is 0, the default
/// for an unset value.
/// </summary>
public enum ErrorCodeEnum
{
    /// <summary>
    /// 알수 없는 오류
    /// </summary>
    Unknown = 0,
    // Authentication 1200번대
    // ---------------------------------------------------------------------------------------------------------
    /// <summary>
    /// 탈퇴한 사용자
    /// </summary>
    Deleted_User = 1202,
    /// <summary>
    /// 탈퇴한 사용자
    /// </summary>
    Login_Withdrawn_User = 1252,
    /// <summary>
    /// 회원 탈퇴가 완료된 사용자
    /// </summary>
    Withdrawn_User = 1257,

    // JwtToken 1300번대
    // ---------------------------------------------------------------------------------------------------------
    /// <summary>
    /// 헤더가 없어요
    /// </summary>
    Invalid_header = 1301,
    /// <summary>
    /// 연동된 계정이  없습니다.
    /// </summary>
    No_Connected_Account = 1303,
    /// <summary>
    /// 유효하지 않은 Token 입니다.
    /// </summary>
    Invalid_Token_header = 1310,
    /// <summary>
    /// 만료된 Access Token 입니다.
    /// </summary>
    Expired_Access_Token = 1311,
    /// <summary>
    /// 유효하지 않은 Access Token 입니다.
    /// </summary>
    Invalid_Access_Token = 1312,

    /// <summary>
    /// 만료된 Refresh Token 입니다.
    /// </summary>
    Expired_Refresh_Token = 1320,
    /// <summary>
    /// 유효하지 않은 Refresh Token 입니다.
    /// </summary>
    Invalid_Refresh_Token = 1322,
}
