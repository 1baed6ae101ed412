using System.Text.Json.Serialization;
using ezZip.Enums;
using ezZip.Util;
using SevenZipCore.Common.Enums;

namespace ezZip.Model;

/// <summary>
/// The outcome of one step of a job: its kind, and the error that ended it, if any.
/// </summary>
public sealed class ResultModel
{
	public ProgressTypeEnum ProgressType { get; set; }

	public string ArchivePath { get; set; }

	public bool IsMulti { get; set; }

	public ProgressErrorTypeEnum? ProgressErrorType { get; set; }

	public SevenZipResultEnum? SevenZipErrorType { get; set; }

	[JsonIgnore]
	public bool IsCancel => ProgressErrorType == ProgressErrorTypeEnum.Cancel || SevenZipErrorType == SevenZipResultEnum.UserCancelled;

	[JsonIgnore]
	public bool IsError => !IsCancel && (ProgressErrorType != null || SevenZipErrorType is not (null or SevenZipResultEnum.Success));

	/// <summary>
	/// The error's text, or the step's success text; with several archives the archive's name comes
	/// first.
	/// </summary>
	[JsonIgnore]
	public string Message
	{
		get
		{
			var text = ProgressErrorType != null ? EtcUtil.GetEnumResourceString(ProgressErrorType)
				: SevenZipErrorType is not (null or SevenZipResultEnum.Success) ? EtcUtil.GetEnumResourceString(SevenZipErrorType)
				: EtcUtil.GetEnumResourceString(ProgressType);
			return IsMulti ? $"{Path.GetFileName(ArchivePath)} : {text}" : text;
		}
	}

	public ResultModel()
	{
	}

	public ResultModel(ProgressTypeEnum progressType, string archivePath, bool isMulti, ProgressErrorTypeEnum? progressErrorType, SevenZipResultEnum? sevenZipErrorType)
	{
		ProgressType = progressType;
		ArchivePath = archivePath;
		IsMulti = isMulti;
		ProgressErrorType = progressErrorType;
		SevenZipErrorType = sevenZipErrorType;
	}
}
