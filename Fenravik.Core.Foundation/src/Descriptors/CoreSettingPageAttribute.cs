using System.Windows.Controls;

namespace Fenravik.Core.Foundation.Descriptors;

/// <summary>
/// CoreSettings의 페이지 요소 생성하기 위한 어트리뷰트
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class CoreSettingPageAttribute : Attribute
{
    /// <summary>
    /// 설정 페이지의 이름 리소스 키
    /// </summary>
    public required string PageNameResourceKey { get; set; }

    /// <summary>
    /// 설정 페이지의 캡션 리소스 키
    /// </summary>
    /// <remarks>
    /// 만약 SettingsCaption 리소스에 "Basic"이라는 리소스 키가 있으면 그 것을 읽어옵니다.<br />
    /// CoreAppConfig.ResourcePackage를 설정해야만 사용할 수 있습니다.
    /// </remarks>
    public string? PageCaptionResourceKey { get; set; }

    /// <summary>
    /// 상위 설정 페이지의 리소스 키
    /// </summary>
    /// <remarks>
    /// 설정 페이지의 이름 PageNameResourceKey와 같아야 합니다.
    /// </remarks>
    public string? ParentPageNameResourceKey { get; set; }

    /// <summary>
    /// 프레임 하단 페이지 영역에 표시될 사용자 정의 컨트롤의 타입
    /// </summary>
    /// <remarks>
    /// 해당 컨트롤은 CoreBaseSettingPage을 상속 받은 페이지여야 합니다.
    /// </remarks>
    public Type? ExtensionAreaType { get; set; }
}
