/*
 * Records one finished run of archive jobs as a history entry. It serializes to JSON with a
 * "$type" discriminator naming the concrete history subclass. The job-taking constructor fixes the
 * folder, size and summary flags from the jobs once. Results, name and title are computed on first
 * read and cached, so later changes to Jobs do not reach them. The existence and retry checks hit
 * the file system on every read.
 */
using System.IO;
using System.Text.Json.Serialization;
using ezZip.Enums;
using ezZip.Enums.Extensions;
using ezZip.Properties;

namespace ezZip.Model;

/// <summary>
/// The discriminator values are the subclass names, so renaming a subclass breaks reading entries
/// that were already saved.
/// </summary>
[JsonPolymorphic(TypeDiscriminatorPropertyName = "$type")]
[JsonDerivedType(typeof(HistoryAddFileModel), nameof(HistoryAddFileModel))]
[JsonDerivedType(typeof(HistoryCompressModel), nameof(HistoryCompressModel))]
[JsonDerivedType(typeof(HistoryDecompressModel), nameof(HistoryDecompressModel))]
[JsonDerivedType(typeof(HistoryDeleteFileModel), nameof(HistoryDeleteFileModel))]
[JsonDerivedType(typeof(HistoryOpenArchiveModel), nameof(HistoryOpenArchiveModel))]
[JsonDerivedType(typeof(HistoryScanVirusModel), nameof(HistoryScanVirusModel))]
[JsonDerivedType(typeof(HistoryTestModel), nameof(HistoryTestModel))]
public class BaseHistoryModel
{
	private readonly Lazy<IReadOnlyList<ResultModel>> _lazyResults;

	private readonly Lazy<string> _lazyHistoryName;

	private readonly Lazy<string> _lazyResultTitle;

	public Guid Id { get; set; }

	public HistoryTypeEnum HistoryType { get; set; }

	public IReadOnlyList<BaseJobModel> Jobs { get; set; }

	public DateTime EventTime { get; set; }

	public string FolderPath { get; set; }

	public bool IsMultiJob { get; set; }

	public string TotalSize { get; set; }

	public bool IsError { get; set; }

	public bool IsCancel { get; set; }

	public bool IsWarning { get; set; }

	public bool DetectVirus { get; set; }

	[JsonIgnore]
	public IReadOnlyList<ResultModel> Results => _lazyResults.Value;

	[JsonIgnore]
	public string HistoryName => _lazyHistoryName.Value;

	[JsonIgnore]
	public string ResultTitle => _lazyResultTitle.Value;

	/// <summary>
	/// Not cached, so each read reflects archives that were moved or deleted after the run.
	/// </summary>
	[JsonIgnore]
	public bool ExistsAllArchive => ComputeExistsAllArchive();

	[JsonIgnore]
	public bool ExistsAnyArchive => ComputeExistsAnyArchive();

	[JsonIgnore]
	public bool ExistsArchiveDirectory => ComputeExistsArchiveDirectory();

	[JsonIgnore]
	public bool CanRetry => ComputeCanRetry();

	/// <summary>
	/// Deserialization uses this constructor, so the lazies must not be read before Jobs has been
	/// filled.
	/// </summary>
	public BaseHistoryModel()
	{
		Id = Guid.NewGuid();
		_lazyResults = new Lazy<IReadOnlyList<ResultModel>>(ComputeResults, LazyThreadSafetyMode.ExecutionAndPublication);
		_lazyHistoryName = new Lazy<string>(ComputeHistoryName, LazyThreadSafetyMode.ExecutionAndPublication);
		_lazyResultTitle = new Lazy<string>(ComputeResultTitle, LazyThreadSafetyMode.ExecutionAndPublication);
	}

	public BaseHistoryModel(HistoryTypeEnum historyType, IEnumerable<BaseJobModel> jobs, DateTime eventTime)
		: this()
	{
		HistoryType = historyType;
		Jobs = jobs.ToList();
		EventTime = eventTime;
		// Jobs[0] throws on an empty job list. GetDirectoryName returns null for a root path,
		// which gives "-".
		FolderPath = Path.GetDirectoryName(Jobs[0].ArchivePath) ?? "-";
		IsMultiJob = Jobs.Count > 1;
		TotalSize = GetTotalSize();
		// The entry counts as an error if any result of any job failed, and likewise for cancel.
		IsError = Jobs.Any(i => i.Results.Any(j => j.IsError));
		IsCancel = Jobs.Any(i => i.Results.Any(j => j.IsCancel));
		// Only a failed test is a warning; IsError stays true alongside it.
		IsWarning = HistoryType == HistoryTypeEnum.Test && IsError;
		DetectVirus = Jobs.Any(i => i.DetectVirus);
	}

	/// <summary>
	/// Returns the byte count only for a single job whose archive still exists. A multi-job entry
	/// always gets "-".
	/// </summary>
	private string GetTotalSize()
	{
		if (!IsMultiJob && File.Exists(Jobs[0].ArchivePath))
		{
			return new FileInfo(Jobs[0].ArchivePath).Length.ToString();
		}
		return "-";
	}

	private IReadOnlyList<ResultModel> ComputeResults()
	{
		// Every job's results are ordered by the mapped sequence of their progress type. OrderBy
		// is stable, so equal types keep job order.
		return Jobs.SelectMany(i => i.Results).OrderBy(j => j.ProgressType.ToOrderbySeq()).ToList();
	}

	private string ComputeHistoryName()
	{
		if (!IsMultiJob)
		{
			return Jobs[0].ArchiveName;
		}
		// For three jobs where the first is a.zip, the format receives a.zip and 2, the count of
		// the other jobs.
		return string.Format(Resources.History_Item_NameFormat, Jobs[0].ArchiveName, Jobs.Count - 1);
	}

	/// <summary>
	/// Cancel wins over virus detection, which wins over error. A detected virus shows the
	/// scan-virus failure text for any history type.
	/// </summary>
	private string ComputeResultTitle()
	{
		if (IsCancel)
		{
			return Resources.Common_Cancel;
		}
		if (DetectVirus)
		{
			return Resources.History_Fail_ScanVirus;
		}
		if (IsError)
		{
			return HistoryType switch
			{
				HistoryTypeEnum.Test => Resources.History_Fail_Test, 
				HistoryTypeEnum.ScanVirus => Resources.History_Fail_ScanVirus, 
				_ => Resources.Common_Fail, 
			};
		}
		return HistoryType switch
		{
			HistoryTypeEnum.Test => Resources.History_Success_Test, 
			HistoryTypeEnum.ScanVirus => Resources.History_Success_ScanVirus, 
			_ => Resources.Common_Success, 
		};
	}

	private bool ComputeExistsAllArchive()
	{
		return Jobs.All(i => File.Exists(i.ArchivePath));
	}

	private bool ComputeExistsAnyArchive()
	{
		return Jobs.Any(i => File.Exists(i.ArchivePath));
	}

	private bool ComputeExistsArchiveDirectory()
	{
		return Path.Exists(FolderPath);
	}

	private bool ComputeCanRetry()
	{
		if (HistoryType == HistoryTypeEnum.Compress)
		{
			// A compress retry needs every original input path to still exist. The cast throws if
			// any job is not a JobCompressModel.
			return Jobs.Cast<JobCompressModel>().All(i => i.InputPaths.All(Path.Exists));
		}
		// Other types retry from their archives, so every archive file must still exist.
		return ComputeExistsAllArchive();
	}
}
