/*
 * Settings handed to the elevated rerun, as plain settable properties with a parameterless
 * constructor beside each full one. The compress model carries one password for all its jobs; the
 * decompress model carries one per job, in a list that runs beside Jobs.
 */
using ezZip.Enums;
using Fenravik.Core.Enums;
using SevenZipCore.Common.Enums;

namespace ezZip.Model;

/// <summary>
/// A compression handed to the elevated rerun; it is written encrypted, password included.
/// </summary>
public sealed class RerunCompressModel
{
	/// <summary>
	/// Filled by the full constructor with a copy of the jobs it was given.
	/// </summary>
	public List<JobCompressModel> Jobs { get; set; } = new();

	public SevenZipCompressFormatEnum CompressFormat { get; set; }

	public SevenZipCompressLevelEnum CompressLevel { get; set; }

	public SplitSizeEnum SplitSize { get; set; }

	/// <summary>
	/// Kept as the text the user typed, together with the unit below; it is not parsed here.
	/// </summary>
	public string? CustomSplitSize { get; set; }

	public UnitEnum? CustomSplitCustomUnit { get; set; }

	/// <summary>
	/// Null stands for no password; CompressViewModel passes null, never an empty string, for an
	/// empty password box.
	/// </summary>
	public string? Password { get; set; }

	public bool TestAfterCompression { get; set; }

	public bool InflowCompressWindow { get; set; }

	public TriggerSourceEnum TriggerSource { get; set; }

	public RerunCompressModel()
	{
	}

	public RerunCompressModel(IEnumerable<JobCompressModel> jobs, SevenZipCompressFormatEnum compressFormat, SevenZipCompressLevelEnum compressLevel, SplitSizeEnum splitSize, string? customSplitSize, UnitEnum? customSplitCustomUnit, string? password, bool testAfterCompression, bool inflowCompressWindow, TriggerSourceEnum triggerSource)
	{
		// Copied into a new list, so the caller's sequence is read only once.
		Jobs = jobs.ToList();
		CompressFormat = compressFormat;
		CompressLevel = compressLevel;
		SplitSize = splitSize;
		CustomSplitSize = customSplitSize;
		CustomSplitCustomUnit = customSplitCustomUnit;
		Password = password;
		TestAfterCompression = testAfterCompression;
		InflowCompressWindow = inflowCompressWindow;
		TriggerSource = triggerSource;
	}
}

/// <summary>
/// An extraction handed to the elevated rerun. A job's password is never written with the job, so
/// the passwords travel beside the jobs, in the same order.
/// </summary>
public sealed class RerunDecompressModel
{
	public List<JobDecompressModel> Jobs { get; set; } = new();

	/// <summary>
	/// Index i holds the password of Jobs[i], so both lists must keep the same count and order;
	/// removing or reordering a job without its password pairs them wrongly.
	/// </summary>
	public List<string?> Passwords { get; set; } = new();

	public bool ScanVirus { get; set; }

	public bool AfterClose { get; set; }

	public bool AfterOpenFolder { get; set; }

	public bool AfterDeleteArchive { get; set; }

	public TriggerSourceEnum TriggerSource { get; set; }

	public RerunDecompressModel()
	{
	}

	public RerunDecompressModel(IEnumerable<JobDecompressModel> jobs, bool scanVirus, bool afterClose, bool afterOpenFolder, bool afterDeleteArchive, TriggerSourceEnum triggerSource)
	{
		Jobs = jobs.ToList();
		// Read from the copied Jobs list, not from the jobs argument, so a lazy source is
		// enumerated once and each password lines up with its job.
		Passwords = Jobs.Select(i => i.Password).ToList();
		ScanVirus = scanVirus;
		AfterClose = afterClose;
		AfterOpenFolder = afterOpenFolder;
		AfterDeleteArchive = afterDeleteArchive;
		TriggerSource = triggerSource;
	}
}
