namespace Fenravik.Core.Wpf.Models;

public sealed class CoreComboBoxItemModel
{
    public object Value { get; }

    public string Text { get; }

    public CoreComboBoxItemModel(object value, string text)
    {
        Value = value;
        Text = text;
    }

    public override string ToString() => Text;
}
