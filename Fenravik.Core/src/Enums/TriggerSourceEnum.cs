namespace Fenravik.Core.Enums;

/// <summary>
/// 기능 트리거 출처
/// </summary>
public enum TriggerSourceEnum
{
    /// <summary>
    /// none
    /// </summary>
    none = 0,
    /// <summary>
    /// 메인 창
    /// </summary>
    main = 1,
    /// <summary>
    /// 단축키
    /// </summary>
    hotkey = 2,
    /// <summary>
    /// 시스템 트레이
    /// </summary>
    tray = 3,
    /// <summary>
    /// 바로가기 아이콘 클릭
    /// </summary>
    shell_icon_click = 4,
    /// <summary>
    /// 바로가기 우클릭
    /// </summary>
    shell_context_menu = 5,
    /// <summary>
    /// 위젯 메뉴
    /// </summary>
    widget = 6,
    /// <summary>
    /// 실행 이력
    /// </summary>
    history = 7,
    /// <summary>
    /// 파일 탐색기 (더블 클릭)
    /// </summary>
    FileExplorer,
    /// <summary>
    /// 외부 실행 (우클릭 메뉴, 공유)
    /// </summary>
    OutExe,
}
