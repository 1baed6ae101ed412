/*
 * One sealed record type for each of the kinds OpenArchive, Compress, Decompress, AddFile,
 * DeleteFile, Test and ScanVirus, each passing its own HistoryTypeEnum value, its jobs and the
 * current local time to BaseHistoryModel. HistoryHelper later filters the saved records by that
 * kind and sorts them newest first by EventTime.
 */
using ezZip.Enums;

namespace ezZip.Model;

public sealed class HistoryOpenArchiveModel : BaseHistoryModel
{
	/// <summary>
	/// Takes no arguments and leaves every value to BaseHistoryModel's parameterless constructor.
	/// </summary>
	public HistoryOpenArchiveModel()
	{
	}

	/// <summary>
	/// DateTime.Now is read when this constructor runs, after the jobs have finished, and is local
	/// time, not UTC.
	/// </summary>
	public HistoryOpenArchiveModel(IEnumerable<BaseJobModel> jobs) : base(HistoryTypeEnum.OpenArchive, jobs, DateTime.Now)
	{
	}
}

public sealed class HistoryCompressModel : BaseHistoryModel
{
	public HistoryCompressModel()
	{
	}

	public HistoryCompressModel(IEnumerable<BaseJobModel> jobs) : base(HistoryTypeEnum.Compress, jobs, DateTime.Now)
	{
	}
}

public sealed class HistoryDecompressModel : BaseHistoryModel
{
	public HistoryDecompressModel()
	{
	}

	public HistoryDecompressModel(IEnumerable<BaseJobModel> jobs) : base(HistoryTypeEnum.Decompress, jobs, DateTime.Now)
	{
	}
}

public sealed class HistoryAddFileModel : BaseHistoryModel
{
	public HistoryAddFileModel()
	{
	}

	public HistoryAddFileModel(IEnumerable<BaseJobModel> jobs) : base(HistoryTypeEnum.AddFile, jobs, DateTime.Now)
	{
	}
}

public sealed class HistoryDeleteFileModel : BaseHistoryModel
{
	public HistoryDeleteFileModel()
	{
	}

	public HistoryDeleteFileModel(IEnumerable<BaseJobModel> jobs) : base(HistoryTypeEnum.DeleteFile, jobs, DateTime.Now)
	{
	}
}

public sealed class HistoryTestModel : BaseHistoryModel
{
	public HistoryTestModel()
	{
	}

	public HistoryTestModel(IEnumerable<BaseJobModel> jobs) : base(HistoryTypeEnum.Test, jobs, DateTime.Now)
	{
	}
}

public sealed class HistoryScanVirusModel : BaseHistoryModel
{
	public HistoryScanVirusModel()
	{
	}

	public HistoryScanVirusModel(IEnumerable<BaseJobModel> jobs) : base(HistoryTypeEnum.ScanVirus, jobs, DateTime.Now)
	{
	}
}
