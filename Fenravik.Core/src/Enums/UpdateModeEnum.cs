namespace Fenravik.Core.Enums;

/// <summary>
/// 업데이트 확인 방식
/// </summary>
public enum UpdateModeEnum
{
    /// <summary>
    /// 서버에 바로 업데이트 파일 확인하고 업데이트
    /// </summary>
    SILENT,
    /// <summary>
    /// 서버에 버전을 확인하고 최신 버진이면 업데이트
    /// </summary>
    OPTIONAL
}
