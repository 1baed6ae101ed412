namespace Fenravik.Core.Enums;

/// <summary>
/// Names used only by this product, apart from the shared EventNameEnum names.
/// </summary>
public enum EventNameEnum_ezCapture
{
    /// <summary>
    /// 화면 캡처
    /// </summary>
    capture = 0,
}
