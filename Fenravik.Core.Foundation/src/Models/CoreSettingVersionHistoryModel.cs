/*
 * Plain data entry for one version: its version string, date and detail text.
 */
namespace Fenravik.Core.Foundation.Models;

public sealed class CoreSettingVersionHistoryModel
{
    public string Version { get; set; } = null!;
    public DateTime Date { get; set; }
    public string Detail { get; set; } = null!;
}
