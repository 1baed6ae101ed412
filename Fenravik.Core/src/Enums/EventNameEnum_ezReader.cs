namespace Fenravik.Core.Enums;

/// <summary>
/// Names used only by this product, apart from the shared EventNameEnum names.
/// </summary>
public enum EventNameEnum_ezReader
{
    /// <summary>
    /// 인용 버튼 클릭
    /// </summary>
    ai = 0,
    /// <summary>
    /// 파일 오픈
    /// </summary>
    document = 1,
}
