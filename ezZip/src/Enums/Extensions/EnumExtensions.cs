using System.Globalization;
using System.Text.RegularExpressions;

namespace ezZip.Enums.Extensions;

public static class EnumExtensions
{
	public static int ToDays(this AutoDeletePeriodEnum period) => int.Parse(period.ToString()[4..]);

	/// <summary>
	/// The order of a job's steps: a scan comes before the extraction, a test after the compression.
	/// </summary>
	public static int ToOrderbySeq(this ProgressTypeEnum progressType) => progressType switch
	{
		ProgressTypeEnum.ScanVirus => 0,
		ProgressTypeEnum.Archive_Load => 1,
		ProgressTypeEnum.Compress => 2,
		ProgressTypeEnum.Decompress => 3,
		ProgressTypeEnum.Archive_Add => 4,
		ProgressTypeEnum.Archive_Delete => 5,
		_ => 6,
	};

	private static readonly string[] LocaleCodes = ["ko-KR", "ja-JP", "en-US", "zh-TW"];

	/// <summary>
	/// System takes Windows' language when it is one of the program's four, else English.
	/// </summary>
	public static string ToLocaleCode(this LanguageEnum language) => language switch
	{
		LanguageEnum.Korea => "ko-KR",
		LanguageEnum.Japan => "ja-JP",
		LanguageEnum.UnitedStates => "en-US",
		LanguageEnum.Taiwan => "zh-TW",
		_ => LocaleCodes.FirstOrDefault(i => i == CultureInfo.InstalledUICulture.Name)
			?? LocaleCodes.FirstOrDefault(i => i[..2] == CultureInfo.InstalledUICulture.TwoLetterISOLanguageName && i[..2] != "zh")
			?? "en-US",
	};

	/// <summary>
	/// The volume size in bytes, or null for no volumes. A preset's size is in its name, counted in
	/// decimal units so a volume stays under the limit it is named for ("Size4_7GB_DVD" is 4.7 GB); a
	/// custom size counts its unit in binary ones.
	/// </summary>
	public static long? ToVolumeBytes(this SplitSizeEnum splitSize, string? customSplitSize, UnitEnum? customSplitUnit)
	{
		if (splitSize == SplitSizeEnum.None)
		{
			return null;
		}
		if (splitSize == SplitSizeEnum.Custom)
		{
			return double.TryParse(customSplitSize, NumberStyles.Float, CultureInfo.InvariantCulture, out var size) && size > 0
				? (long)(size * Math.Pow(1024, (int)(customSplitUnit ?? UnitEnum.MB)))
				: null;
		}

		var match = Regex.Match(splitSize.ToString(), @"(\d+(?:_\d+)?)(MB|GB)");
		var number = double.Parse(match.Groups[1].Value.Replace('_', '.'), CultureInfo.InvariantCulture);
		return (long)(number * (match.Groups[2].Value == "GB" ? 1_000_000_000 : 1_000_000));
	}
}
