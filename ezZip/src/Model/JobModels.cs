/*
 * Job types, one per kind of work, each keeping the archive path and optional password through
 * BaseJobModel and adding only what its own work needs: the inputs to compress, or the folder to
 * extract into.
 */
namespace ezZip.Model;

public sealed class JobCompressModel : BaseJobModel
{
	public List<string> InputPaths { get; set; } = new();

	public JobCompressModel()
	{
	}

	public JobCompressModel(string archivePath, IEnumerable<string> inputPaths, string? password) : base(archivePath, password)
	{
		// ToList copies the sequence once, so a lazy source or a list the caller changes later
		// does not change the job's inputs.
		InputPaths = inputPaths.ToList();
	}
}

public sealed class JobDecompressModel : BaseJobModel
{
	public string OutputPath { get; set; }

	public JobDecompressModel()
	{
	}

	/// <summary>
	/// Unlike the other jobs, the password may be left out here and is then null.
	/// </summary>
	public JobDecompressModel(string archivePath, string outputPath, string? password = null) : base(archivePath, password)
	{
		OutputPath = outputPath;
	}
}

public sealed class JobTestModel : BaseJobModel
{
	public JobTestModel()
	{
	}

	public JobTestModel(string archivePath, string? password) : base(archivePath, password)
	{
	}
}

public sealed class JobScanVirusModel : BaseJobModel
{
	public JobScanVirusModel()
	{
	}

	public JobScanVirusModel(string archivePath, string? password) : base(archivePath, password)
	{
	}
}

public sealed class JobAddFileModel : BaseJobModel
{
	public JobAddFileModel()
	{
	}

	public JobAddFileModel(string archivePath, string? password) : base(archivePath, password)
	{
	}
}

public sealed class JobDeleteFileModel : BaseJobModel
{
	public JobDeleteFileModel()
	{
	}

	public JobDeleteFileModel(string archivePath, string? password) : base(archivePath, password)
	{
	}
}
