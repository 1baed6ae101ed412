namespace Fenravik.Core.Enums;

/// <summary>
/// Event categories for usage logging. Members carry explicit numbers, so inserting a new one must
/// not shift the existing values.
/// </summary>
public enum EventTypeEnum
{
    /// <summary>
    /// 제품 첫 실행, 실행파일이 있는 폴더에 파일 없더라도 install 로그 보낸다
    /// </summary>
    install = 0,
    /// <summary>
    /// 버전 업데이트
    /// </summary>
    update = 1,
    /// <summary>
    /// 프로그램 삭제시
    /// </summary>
    uninstall = 2,
    /// <summary>
    /// 프로그램 실행시
    /// </summary>
    launch = 3,
    /// <summary>
    /// 광고 관련 이벤트
    /// </summary>
    ad = 4,
    /// <summary>
    /// 주요기능
    /// </summary>
    core_feat = 5,
}
