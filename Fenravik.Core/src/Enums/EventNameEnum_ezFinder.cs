namespace Fenravik.Core.Enums;

/// <summary>
/// Names used only by this product, apart from the shared EventNameEnum names.
/// </summary>
public enum EventNameEnum_ezFinder
{
    /// <summary>
    /// 열림
    /// </summary>
    main_show = 0,
    /// <summary>
    /// 파일 오픈
    /// </summary>
    file_open = 1,
    /// <summary>
    /// 브라우져 오픈
    /// </summary>
    browser_open = 2,
}
