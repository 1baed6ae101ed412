namespace Fenravik.Core.Foundation.CustomControls;

/// <summary>
/// <list type="bullet">
///   <item> Model: <see cref="CoreSettingItemComponent" /> </item>
///   <item> DataContext Source: <see cref="DataContextProperty" /> </item>
///   <item> Value: <see cref="CoreSettingItemComponent.Value" /> </item>
/// </list>
/// </summary>
[TemplatePart(Name = TextBoxPartName, Type = typeof(TextBox))]
[TemplatePart(Name = SliderPartName, Type = typeof(Slider))]
public sealed class CoreSettingRowSlider : CoreBaseSettingRow
{
    private const string TextBoxPartName = "PART_TextBox";
    private const string SliderPartName = "PART_Slider";

    private TextBox? _textBox;
    private Slider? _slider;

    static CoreSettingRowSlider()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CoreSettingRowSlider), new FrameworkPropertyMetadata(typeof(CoreSettingRowSlider)));
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        if (GetContentChild(SliderPartName) is Slider slider)
        {
            _slider = slider;
        }

        if (GetContentChild(TextBoxPartName) is TextBox textBox)
        {
            _textBox = textBox;
            // Removing each handler before adding it keeps a reapplied template from attaching the
            // same handler twice to one text box.
            _textBox.PreviewKeyDown -= TextBox_PreviewKeyDown;
            _textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
            _textBox.PreviewTextInput -= TextBox_PreviewTextInput;
            _textBox.PreviewTextInput += TextBox_PreviewTextInput;
            _textBox.LostFocus -= TextBox_LostFocus;
            _textBox.LostFocus += TextBox_LostFocus;
            _textBox.TextChanged -= TextBox_TextChanged;
            _textBox.TextChanged += TextBox_TextChanged;
            DataObject.RemovePastingHandler(_textBox, TextBox_Pasting);
            DataObject.AddPastingHandler(_textBox, TextBox_Pasting);
        }

        // The limits come from the slider attribute only after both parts are looked up, since
        // min, max and text box visibility are set on them.
        if (DataContext is CoreSettingItemComponent component)
        {
            CoreSettingOptionSliderAttribute? settingOptionSliderAttribute = component.GetAttribute<CoreSettingOptionSliderAttribute>();

            if (settingOptionSliderAttribute is not null)
            {
                _slider!.Minimum = settingOptionSliderAttribute.Minimum;
                _slider.Maximum = settingOptionSliderAttribute.Maximum;
                _textBox!.Visibility = settingOptionSliderAttribute.ShowTextBox ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }

    // =========================================================
    // Event Handlers
    // =========================================================

    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Enter && sender is TextBox textBox)
        {
            // Move focus to the next logical focusable element in the layout.
            textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));

            // Mark event as handled so the pressed Enter key is not passed further down the tree.
            e.Handled = true;
        }
    }

    private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        // Text is checked as it would read after the keystroke, so a character is refused when no
        // number in the slider range can start with the result.
        e.Handled = !IsValidInput(textBox, e.Text);
    }

    private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            e.CancelCommand();
            return;
        }

        if (!e.DataObject.GetDataPresent(DataFormats.Text))
        {
            e.CancelCommand();
            return;
        }
        
        // Pasted text goes through the same check as typed text; paste is cancelled when there is
        // no text format or no number in range can start with the result.
        string pastedText = (string)e.DataObject.GetData(DataFormats.Text);

        if (!IsValidInput(textBox, pastedText))
        {
            e.CancelCommand();
        }
    }

    private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        if (DataContext is not CoreSettingItemComponent item)
        {
            return;
        }

        if (_slider is null)
        {
            return;
        }

        // Empty or unparsable text leaves the value untouched, so clearing the box while typing
        // does not reset the setting.
        if (string.IsNullOrWhiteSpace(textBox.Text))
        {
            return;
        }

        if (!double.TryParse(textBox.Text, out double value))
        {
            return;
        }

        // A number outside the slider limits, such as a first digit below the minimum, is still
        // being typed and leaves the value untouched.
        if (value < _slider.Minimum || value > _slider.Maximum)
        {
            return;
        }

        item.Value = value;
    }

    private void TextBox_LostFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        // Only a box without a number within the limits is refreshed on leaving; pulling the bound
        // value back in restores the last valid number.
        if (double.TryParse(textBox.Text, out double value) && value >= _slider!.Minimum && value <= _slider.Maximum)
        {
            return;
        }

        BindingExpression bindingExpression = textBox.GetBindingExpression(TextBox.TextProperty);
        bindingExpression?.UpdateTarget();
    }

    // =========================================================
    // Validation
    // =========================================================

    private bool IsValidInput(TextBox textBox, string newText)
    {
        string proposedText = GetProposedText(textBox, newText);

        // An empty proposal is allowed so the user can delete all digits before typing a new
        // number.
        if (string.IsNullOrEmpty(proposedText))
        {
            return true;
        }

        double min = _slider!.Minimum;
        double max = _slider.Maximum;

        // A number is checked only against the limit that more digits move it away from, so a
        // first digit below the minimum, or a lone minus sign when negatives are allowed, can
        // still grow into the range.
        if (proposedText == "-")
        {
            return min < 0;
        }

        return double.TryParse(proposedText, out double value)
               && (value >= 0 ? value <= max : value >= min);
    }

    /// <summary>
    /// Builds the text as it would be after input replaces the selection, e.g. "150" with "5"
    /// selected and "2" typed gives "120".
    /// </summary>
    private static string GetProposedText(TextBox textBox, string newText)
    {
        string text = textBox.Text ?? string.Empty;

        if (textBox.SelectionLength > 0)
        {
            text = text.Remove(textBox.SelectionStart, textBox.SelectionLength);
        }

        return text.Insert(textBox.SelectionStart, newText);
    }
}
