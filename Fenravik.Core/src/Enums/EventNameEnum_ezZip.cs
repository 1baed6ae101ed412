namespace Fenravik.Core.Enums;

/// <summary>
/// Names used only by this product. Member names read like the logged event names in snake_case, so
/// renaming one changes what is recorded.
/// </summary>
public enum EventNameEnum_ezZip
{
    /// <summary>
    /// 압축파일 열기
    /// </summary>
    open_archive = 0,
    /// <summary>
    /// 압축 시작
    /// </summary>
    compress = 1,
    /// <summary>
    /// 압축해제 시작
    /// </summary>
    decompress = 2,
    /// <summary>
    /// Open Archive 상태에서 추가 압축
    /// </summary>
    add_entity = 3,
    /// <summary>
    /// Open Archive 상태에서 파일/폴더 일부 삭제
    /// </summary>
    delete_entity = 4,
    /// <summary>
    /// 클릭 시 무결성 테스트 (단일 선택 필수)
    /// </summary>
    test = 5,
    /// <summary>
    /// 클릭 시 V3 백신 체크(옵션 완성 전까지 차단 로직) (단일 선택 필수)
    /// </summary>
    anti_virus = 6,
}
