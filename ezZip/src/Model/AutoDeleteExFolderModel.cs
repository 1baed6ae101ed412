/*
 * Holds one folder path as an observable property that raises change notifications when set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace ezZip.Model;

public sealed partial class AutoDeleteExFolderModel : ObservableObject
{
	[ObservableProperty]
	private string folderPath;

	public AutoDeleteExFolderModel()
	{
	}

	public AutoDeleteExFolderModel(string folderPath)
	{
		FolderPath = folderPath;
	}
}
