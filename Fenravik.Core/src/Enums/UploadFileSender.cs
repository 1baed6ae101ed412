namespace Fenravik.Core.Enums;

/// <summary>
/// 이미지 업로드 sender 구분
/// </summary>
public enum UploadFileSender
{
    /// <summary>
    /// 문의 폼
    /// </summary>
    INQUIRY,
    /// <summary>
    /// 에디터
    /// </summary>
    EDITOR,
    /// <summary>
    /// 구글 이미지 팝업메뉴에서 넘어온 이미지
    /// </summary>
    TEMP_GOOGLE_IMAGE,
}
