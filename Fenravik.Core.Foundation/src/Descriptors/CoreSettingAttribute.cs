using Fenravik.Core.Foundation.Enums;

namespace Fenravik.Core.Foundation.Descriptors;

/// <summary>
/// AllowMultiple is left at false, so a member carries at most one of these. SettingNameResourceKey
/// is required, so every use must set it. EditorType falls back to the enum's zero value when not
/// given. The custom editor type, the caption keys and the Show/Disable pairs stay null unless set.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class CoreSettingAttribute : Attribute
{
    /// <summary>
    /// 설정 이름 리소스 키
    /// </summary>
    public required string SettingNameResourceKey { get; set; }
    
    /// <summary>
    /// 설정 이름 포맷 프로퍼티 이름
    /// </summary>
    /// <remarks>
    /// 해당 프로퍼티에 의해 설정 이름이 변경됩니다.<br />
    /// 예를 들어, 동적으로 변경할 경우 "Setting Name With {0}"으로 설정하면<br />
    /// "{0}"에 대입되는 값은 "SettingNameResourceKey"로 설정한 리소스에 포맷 됩니다.
    /// </remarks>
    public string? SettingNameFormatPropName { get; set; }

    /// <summary>
    /// 편집기의 종류
    /// </summary>
    public CoreSettingEditorTypeEnum EditorType { get; set; }
    
    /// <summary>
    /// 사용자 정의 편집기의 타입
    /// </summary>
    /// <remarks>
    /// 편집기에 CoreSettingEditorTypeEnum.Custom을 설정하면 PropertyItemEditorFactory를 생성할 때<br />
    /// 항상 이 프로퍼티에 설정된 타입의 인스턴스를 생성합니다.<br />
    /// PropertyItemEditor를 상속받은 타입만 적용할 수 있습니다.
    /// </remarks>
    public Type? CustomEditorType { get; set; }
    
    /// <summary>
    /// 설정 하위 요소에만 표시되는 캡션 리소스 키
    /// </summary>
    /// <remarks>
    /// 자식 요소가 있는 경우에만 적용되는 캡션입니다.<br />
    /// 만약 SettingsCaption 리소스에 "Basic"이라는 리소스 키가 있으면 그 것을 읽어옵니다.<br />
    /// CoreAppConfig.ResourcePackage를 설정해야만 사용할 수 있습니다.
    /// </remarks>
    public string? SettingInnerCaptionResourceKey { get; set; }
    
    /// <summary>
    /// 설정 상위 요소에만 표시되는 캡션 리소스 키
    /// </summary>
    /// <remarks>
    /// 만약 SettingsCaption 리소스에 "Basic"이라는 리소스 키가 있으면 그 것을 읽어옵니다.<br />
    /// CoreAppConfig.ResourcePackage를 설정해야만 사용할 수 있습니다.
    /// </remarks>
    public string? SettingOutterCaptionResourceKey { get; set; }
    
    /// <summary>
    /// 특정 프로퍼티가 설정한 값과 일치할 때만 표시합니다.
    /// </summary>
    public string? ShowIfPropertyName { get; set; }

    /// <summary>
    /// 특정 프로퍼티가 이 값과 일치할 때만 이 설정요소를 표시합니다.<br />
    /// ShowIfPropertyName에 설정한 프로퍼티의 값과 비교합니다.
    /// </summary>
    public object? ShowIfValue { get; set; }

    /// <summary>
    /// 특정 프로퍼티가 설정한 값과 일치할 때만 비활성화 합니다.
    /// </summary>
    public string? DisableIfPropertyName { get; set; }

    /// <summary>
    /// 특정 프로퍼티가 이 값과 일치할 때만 이 설정요소를 비활성화합니다.<br />
    /// DisableIfPropertyName에 설정한 프로퍼티의 값과 비교합니다.
    /// </summary>
    public object? DisableIfValue { get; set; }
    
    /// <summary>
    /// 값이 변경될 때 특정 프로퍼티의 값이 이 값과 일치할 때만 이 설정요소를 비활성화합니다.<br />
    /// </summary>
    public object? DisableIfChangeValue { get; set; }
}
