namespace Fenravik.Core.Foundation.Descriptors;

/// <summary>
/// 슬라이더를 사용할 수 있는 설정요소 생성하기 위한 어트리뷰트
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public sealed class CoreSettingOptionSliderAttribute : Attribute
{
    /// <summary>
    /// 슬라이더의 최소갑
    /// </summary>
    /// <remarks>기본값은 0</remarks>
    public double Minimum { get; set; }

    /// <summary>
    /// 슬라이더의 최대값
    /// </summary>
    /// <remarks>기본값은 100</remarks>
    public double Maximum { get; set; } = 100;

    /// <summary>
    /// 텍스트 박스 사용 여부
    /// </summary>
    public bool ShowTextBox { get; set; }
}
