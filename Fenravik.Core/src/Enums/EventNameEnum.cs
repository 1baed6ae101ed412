namespace Fenravik.Core.Enums;

/// <summary>
/// Head Ware 로깅 시스템의 이벤트 이름을 정의하는 상위 Enum
/// 9개의 공용제품에서 공통으로 사용되는 이벤트 이름을 정의하고, 각 제품별 이벤트 이름은 별도의 Enum으로 정의하여 관리합니다.
/// EventNameEnum 에 정의된 이벤트 이름은 모든 제품에서 사용가능하며, 각 제품별로 정의된 Enum 은 해당 제품에서만 사용가능합니다.
/// </summary>
public enum EventNameEnum
{
    /// <summary>
    /// 설치 시작
    /// </summary>
    start = 0,
    /// <summary>
    /// 설치 완료
    /// </summary>
    complete = 1,
    /// <summary>
    /// 창이 열릴때
    /// </summary>
    main = 2,
    /// <summary>
    /// 라이브 소리가 열릴때
    /// </summary>
    live = 3,
    /// <summary>
    /// (공통) 창 or 라이브 소리를 열릴때
    /// </summary>
    main_live = 4,
    /// <summary>
    /// 공유창이 열릴때
    /// </summary>
    share = 5,
}
