namespace Fenravik.Core.Foundation.Descriptors;

/// <summary>
/// CoreSettings의 그룹 설정요소 생성하기 위한 어트리뷰트
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class CoreSettingGroupAttribute : Attribute
{
    /// <summary>
    /// 생성할 PropertyGrid에 사용할 그룹 이름 리소스 키
    /// </summary>
    public required string GroupNameResourceKey { get; set; }
    
    /// <summary>
    /// 생성할 PropertyGrid에 주어진 그룹 이름 사용 여부 
    /// </summary>
    public bool GroupNameVisible { get; set; } = true;
    
    /// <summary>
    /// 그룹 전체를 체크하는 체크박스 생성 여부 
    /// </summary>
    public bool ShowAllCheck { get; set; } = false;
}
