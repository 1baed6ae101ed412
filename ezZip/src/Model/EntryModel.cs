using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using ezZip.Enums;
using SevenZipCore.Dll.Models;

namespace ezZip.Model;

/// <summary>
/// A file in an archive's tree or in the explorer's list.
/// </summary>
public partial class EntryModel : ObservableObject
{
	public string Name { get; protected set; }

	/// <summary>
	/// The key of the entry: under the archive's file name in an archive ("a.7z\docs\b.txt"), or the
	/// full path on disk.
	/// </summary>
	public string FilePath { get; protected set; }

	/// <summary>
	/// The path inside the archive ("docs\b.txt"), which 7z takes.
	/// </summary>
	public string EntryPath { get; protected set; }

	[ObservableProperty]
	private int index = -1;

	public EntryDisplayTypeEnum DisplayType { get; protected set; }

	public long? Size { get; protected set; }

	public DateTime? ModifiedDate { get; protected set; }

	protected EntryModel()
	{
	}

	public EntryModel(ArchiveEntryModel archiveEntry)
	{
		Name = archiveEntry.Name;
		FilePath = archiveEntry.FilePath_local;
		EntryPath = archiveEntry.FilePath;
		Index = archiveEntry.Index;
		DisplayType = EntryDisplayTypeEnum.File;
		Size = archiveEntry.Size;
		ModifiedDate = archiveEntry.Modified;
	}

	public EntryModel(FileInfo file)
	{
		Name = file.Name;
		FilePath = EntryPath = file.FullName;
		DisplayType = EntryDisplayTypeEnum.File;
		Size = file.Length;
		ModifiedDate = file.LastWriteTime;
	}
}

/// <summary>
/// A folder: of an archive's tree with its sub-entries, or of the explorer's list.
/// </summary>
public partial class EntryFolderModel : EntryModel
{
	public ObservableCollection<EntryModel> SubEntries { get; } = new();

	public IEnumerable<EntryFolderModel> SubFolders => SubEntries.OfType<EntryFolderModel>();

	[ObservableProperty]
	private bool isExpanded;

	/// <summary>
	/// The root of an archive's tree, keyed by the archive's file name.
	/// </summary>
	public EntryFolderModel(string name, EntryDisplayTypeEnum displayType, bool isExpanded)
	{
		Name = FilePath = name;
		EntryPath = string.Empty;
		DisplayType = displayType;
		IsExpanded = isExpanded;
	}

	public EntryFolderModel(string name, string filePath, string entryPath)
	{
		Name = name;
		FilePath = filePath;
		EntryPath = entryPath;
		DisplayType = EntryDisplayTypeEnum.Directory;
	}

	/// <summary>
	/// A folder of the explorer: a directory, a drive, or the back entry.
	/// </summary>
	public EntryFolderModel(string name, string filePath, EntryDisplayTypeEnum displayType, DateTime? modifiedDate = null)
	{
		Name = name;
		FilePath = EntryPath = filePath;
		DisplayType = displayType;
		ModifiedDate = modifiedDate;
	}

	/// <summary>
	/// False when an entry with the same path is already there.
	/// </summary>
	public bool TryAddSubEntry(EntryModel entry)
	{
		if (SubEntries.Any(i => string.Equals(i.FilePath, entry.FilePath, StringComparison.OrdinalIgnoreCase)))
		{
			return false;
		}

		SubEntries.Add(entry);
		if (entry is EntryFolderModel)
		{
			OnPropertyChanged(nameof(SubFolders));
		}
		return true;
	}
}
