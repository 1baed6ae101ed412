namespace Fenravik.Core.Enums;

/// <summary>
/// Names used only by this product, apart from the shared EventNameEnum names.
/// </summary>
public enum EventNameEnum_ezCam
{
    /// <summary>
    /// 녹화 시작
    /// </summary>
    record = 0,
}
