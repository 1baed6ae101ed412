namespace ezZip.Model;

/// <summary>
/// A file filter of the explorer dialog: its caption and the extensions it keeps (".7z").
/// </summary>
public sealed class FilterExtModel
{
	public string Caption { get; }

	public IReadOnlySet<string> Extensions { get; }

	public FilterExtModel(string caption, IEnumerable<string> extensions)
	{
		Caption = caption;
		Extensions = new HashSet<string>(extensions, StringComparer.OrdinalIgnoreCase);
	}

	public bool IsMatch(string path) => Extensions.Contains(Path.GetExtension(path));
}
