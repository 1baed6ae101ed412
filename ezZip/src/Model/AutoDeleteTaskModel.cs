/*
 * Pairs an archive path with the date and time at which it is scheduled for deletion.
 */
namespace ezZip.Model;

public sealed class AutoDeleteTaskModel
{
	public string ArchivePath { get; set; }

	public DateTime SchDeleteDate { get; set; }

	public AutoDeleteTaskModel()
	{
	}

	public AutoDeleteTaskModel(string archivePath, DateTime schDeleteDate)
	{
		ArchivePath = archivePath;
		SchDeleteDate = schDeleteDate;
	}
}
