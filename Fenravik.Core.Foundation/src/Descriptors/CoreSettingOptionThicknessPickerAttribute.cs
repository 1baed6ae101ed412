namespace Fenravik.Core.Foundation.Descriptors;

/// <summary>
/// 설정용 Thickness Picker를 사용을 위한 어트리뷰트
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class CoreSettingOptionThicknessPickerAttribute : Attribute
{
    /// <summary>
    /// 선택기에 표시될 값들의 집합의 여러개 사용시에는 인덱스 0을 우구형으로 하는 컬렉션
    /// </summary>
    public required int[] ItemsSource { get; set; }
}
