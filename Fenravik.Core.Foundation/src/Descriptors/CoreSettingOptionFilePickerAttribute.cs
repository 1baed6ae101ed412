namespace Fenravik.Core.Foundation.Descriptors;

/// <summary>
/// 파일 또는 폴더 선택할 수 있는 설정요소 생성하기 위한 어트리뷰트
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class CoreSettingOptionFilePickerAttribute : Attribute
{
    /// <summary>
    /// 대화상자의 타이틀에 표시될 텍스트의 리소스 키
    /// </summary>
    public string? TitleResourceKey { get; set; }

    /// <summary>
    /// 파일 필터링에 표시할 텍스트의 리소스 키
    /// </summary>
    /// <remarks>
    /// 이 프로퍼티에는 필터링 텍스트 리소스가 아닌<br />
    /// 필터링 텍스트 리소스의 키 값이 들어있는 리소스의 키를 설정해야 함까<br />
    /// 예를 들어, "파일 선택"과 같이 텍스트가 있는 캡션 리소스의 실제 키가 "Filter.FilePick"이면 다음과 같이 설정해야 합니다.<br />
    /// [CoreSettingOptionFilePicker(TitleResourceKey = "Title.FilePicker", FilterResourceKey = "Filter.FilePick")]<br />
    /// 이 때, Title.FilePicker 대화 상자의 캡션이 되고, Filter.FilePick은 필터에 표시될 텍스트가 됩니다.<br />
    /// 필터 문자열은 TitleResourceKey와는 별개의 컬렉션에서 검색합니다.
    /// </remarks>
    public string? FilterResourceKey { get; set; }

    /// <summary>
    /// 파일 대화 상자의 초기 디렉터리
    /// </summary>
    public string? InitialDirectory { get; set; }

    /// <summary>
    /// 폴더 선택 여부
    /// </summary>
    public bool SelectFolder { get; set; }
}
