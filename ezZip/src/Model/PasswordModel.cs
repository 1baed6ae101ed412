using CommunityToolkit.Mvvm.ComponentModel;

namespace ezZip.Model;

/// <summary>
/// A saved password and the caption it is listed under.
/// </summary>
public sealed partial class PasswordModel : ObservableObject
{
	[ObservableProperty]
	private string caption;

	[ObservableProperty]
	private string password = string.Empty;

	public PasswordModel()
	{
	}

	public PasswordModel(string caption)
	{
		Caption = caption;
	}

	public PasswordModel Clone() => new(Caption) { Password = Password };
}
