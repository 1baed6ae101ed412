/*
 * Describes one archive operation, serialized with a "$type" discriminator. It collects
 * ResultModel entries tagged with its archive path as work proceeds. The password is kept out of
 * JSON, so a reloaded job has none.
 */
using System.IO;
using System.Text.Json.Serialization;
using ezZip.Enums;
using SevenZipCore.Common.Enums;

namespace ezZip.Model;

[JsonPolymorphic(TypeDiscriminatorPropertyName = "$type")]
[JsonDerivedType(typeof(JobCompressModel), nameof(JobCompressModel))]
[JsonDerivedType(typeof(JobDecompressModel), nameof(JobDecompressModel))]
[JsonDerivedType(typeof(JobScanVirusModel), nameof(JobScanVirusModel))]
[JsonDerivedType(typeof(JobTestModel), nameof(JobTestModel))]
[JsonDerivedType(typeof(JobAddFileModel), nameof(JobAddFileModel))]
[JsonDerivedType(typeof(JobDeleteFileModel), nameof(JobDeleteFileModel))]
public class BaseJobModel
{
	public string ArchivePath { get; set; }

	public string ArchiveName { get; set; }

	[JsonIgnore]
	public string Password { get; set; }

	public bool DetectVirus { get; set; }

	public List<ResultModel> Results { get; set; } = new List<ResultModel>();


	public BaseJobModel()
	{
	}

	public BaseJobModel(string archivePath, string password)
	{
		ArchivePath = archivePath;
		// ArchiveName is only the file-name part; the directory stays in ArchivePath.
		ArchiveName = Path.GetFileName(archivePath);
		Password = password;
	}

	public void ClearResult()
	{
		Results?.Clear();
	}

	public void AddResult(ProgressTypeEnum progressType, bool isMulti = false, ProgressErrorTypeEnum? progressErrorType = null, SevenZipResultEnum? sevenZipErrorType = null)
	{
		Results.Add(new ResultModel(progressType, ArchivePath, isMulti, progressErrorType, sevenZipErrorType));
	}

	/// <summary>
	/// Collapses all results of one progress type into a single success or a set of distinct
	/// errors. The replacements are appended at the end of Results, so their position changes.
	/// </summary>
	public void AggregateSameProgressResult(ProgressTypeEnum progressType)
	{
		List<ResultModel> sameTypeResults = Results.Where(i => i.ProgressType == progressType).ToList();
		if (sameTypeResults.Count == 0)
		{
			return;
		}
		foreach (ResultModel item in sameTypeResults)
		{
			Results.Remove(item);
		}
		List<ResultModel> errorResults = sameTypeResults.Where(i => i.IsError).ToList();
		if (errorResults.Count > 0)
		{
			// Errors other than Abort win, and Abort errors are kept only when nothing else
			// failed. For errors Abort/"x", Other/"y" and Other/"y", one "y" remains.
			Results.AddRange((errorResults.Any(i => i.SevenZipErrorType != SevenZipResultEnum.Abort) ? errorResults.Where(i => i.SevenZipErrorType != SevenZipResultEnum.Abort) : errorResults).DistinctBy(i => i.Message));
		}
		else
		{
			// With no errors, the first result stands for the whole group and the rest are
			// dropped.
			Results.Add(sameTypeResults.First(i => !i.IsError));
		}
	}
}
