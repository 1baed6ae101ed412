using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Fenravik.Core.Foundation.CustomControls;


[TemplatePart(Name = AlphaSliderPartName, Type = typeof(Slider))]
[TemplatePart(Name = ColorPalettePartName, Type = typeof(FrameworkElement))]
[TemplatePart(Name = PredefinedColorsPartName, Type = typeof(FrameworkElement))]
public sealed class CoreColorPicker : Control
{
    #region Template Part Names

    private const string AlphaSliderPartName = "PART_AlphaSlider";
    private const string ColorPalettePartName = "PART_ColorPalette";
    private const string PredefinedColorsPartName = "PART_PredefinedColors";

    #endregion

    #region Dependency Properties

    /// <summary>
    /// Two-way by default so a binding gets palette, swatch and slider changes without setting Mode
    /// explicitly.
    /// </summary>
    public static readonly DependencyProperty SelectedValueProperty =
        DependencyProperty.Register("SelectedValue", typeof(Brush), typeof(CoreColorPicker),
            new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public Brush SelectedValue
    {
        get => (Brush)GetValue(SelectedValueProperty);
        set => SetValue(SelectedValueProperty, value);
    }

    #endregion

    static CoreColorPicker()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(CoreColorPicker),
            new FrameworkPropertyMetadata(typeof(CoreColorPicker)));
    }

    /// <summary>
    /// Each handler is removed before it is added, so a template applied more than once never
    /// subscribes twice.
    /// </summary>
    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Alpha Slider
        if (GetTemplateChild(AlphaSliderPartName) is Slider alphaSlider)
        {
            alphaSlider.ValueChanged -= Slider_ValueChanged;
            alphaSlider.ValueChanged += Slider_ValueChanged;
        }

        // ColorPalette
        if (GetTemplateChild(ColorPalettePartName) is FrameworkElement paletteElement)
        {
            paletteElement.PreviewMouseLeftButtonDown -= ColorPalette_MouseAction;
            paletteElement.PreviewMouseLeftButtonDown += ColorPalette_MouseAction;

            paletteElement.PreviewMouseMove -= ColorPalette_MouseAction;
            paletteElement.PreviewMouseMove += ColorPalette_MouseAction;

            paletteElement.PreviewMouseLeftButtonUp -= ColorPalette_MouseUp;
            paletteElement.PreviewMouseLeftButtonUp += ColorPalette_MouseUp;
        }

        // PredefinedColors
        if (GetTemplateChild(PredefinedColorsPartName) is FrameworkElement predefinedPanel)
        {
            predefinedPanel.MouseLeftButtonDown -= PredefinedColors_MouseLeftButtonDown;
            predefinedPanel.MouseLeftButtonDown += PredefinedColors_MouseLeftButtonDown;
        }
    }

    #region Event Handlers

    /// <summary>
    /// Handles changes in the Alpha slider.
    /// </summary>
    private void Slider_ValueChanged(object s, RoutedPropertyChangedEventArgs<double> e)
    {
        // The cast truncates the slider value, so the slider range is expected to be 0 to 255.
        byte newAlpha = (byte)e.NewValue;
        if (SelectedValue is SolidColorBrush scBrush)
        {
            // Creates a new immutable brush to encapsulate the changes
            if (scBrush.Color.A == newAlpha)
            {
                return; // No change, return early
            }
            // A new frozen brush is assigned rather than mutating the old one, which may be frozen
            // or shared.
            SolidColorBrush newBrush = new(Color.FromArgb(newAlpha, scBrush.Color.R, scBrush.Color.G, scBrush.Color.B));
            newBrush.Freeze();
            SelectedValue = newBrush;
        }
        else if (SelectedValue is Brush otherBrush)
        {
            // Brushes other than SolidColorBrush carry transparency in Opacity, e.g. alpha 128
            // gives about 0.502.
            double newOpacity = newAlpha / 255.0;
            // The 0.001 tolerance keeps a tiny floating-point difference from creating a new brush
            // on every slider tick.
            if (Math.Abs(otherBrush.Opacity - newOpacity) <= 0.001)
            {
                return; // No significant change, return early
            }
            // For non-solid brushes, use a clone with modified opacity
            Brush clone = otherBrush.Clone();
            clone.Opacity = newOpacity;
            clone.Freeze();
            SelectedValue = clone;
        }
    }

    /// <summary>
    /// Handles mouse actions (movement or button-down) on the ColorPalette.
    /// Uses PreviewMouseMove rather than MouseMove, so we can manually track the drag.
    /// </summary>
    private void ColorPalette_MouseAction(object sender, MouseEventArgs e)
    {
        // Track mouse movement only while the left button is held down
        if (e.LeftButton == MouseButtonState.Pressed && sender is FrameworkElement palette)
        {
            // On the initial preview-down event, capture the mouse
            if (e.RoutedEvent == PreviewMouseLeftButtonDownEvent)
            {
                // Capture keeps move events coming while the drag leaves the palette, until the
                // button-up handler releases it.
                palette.CaptureMouse();
            }

            UpdateColorFromPalette(palette, e.GetPosition(palette));
            // Marks the event handled so elements inside the palette do not also react to the
            // press or drag.
            e.Handled = true;
        }
    }

    /// <summary>
    /// Ends the palette drag selection by releasing mouse capture.
    /// </summary>
    private void ColorPalette_MouseUp(object sender, MouseButtonEventArgs e)
    {
        // Release the capture when we're done
        if (sender is FrameworkElement palette)
        {
            palette.ReleaseMouseCapture();
        }
    }

    /// <summary>
    /// Determines RGB color under the mouse position from the palette.
    /// Retains the current brush's alpha and only updates SelectedValue if there's a meaningful color change.
    /// </summary>
    private void UpdateColorFromPalette(FrameworkElement palette, Point position)
    {
        // Clamping keeps positions from a captured drag outside the palette inside 0 to 1; a zero
        // size gives NaN or infinity here.
        double x = Math.Clamp(position.X / palette.ActualWidth, 0d, 1d);
        double y = Math.Clamp(position.Y / palette.ActualHeight, 0d, 1d);

        Color newRgbColor = GetBlendedColor(x, y);
        ApplyPickedColor(newRgbColor);
    }

    /// <summary>
    /// Sets the selected color based on the clicked swatch.
    /// </summary>
    private void PredefinedColors_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // We expect the swatches to be Shapes with .Fill = SolidColorBrush
        if (e.OriginalSource is Shape { Fill: SolidColorBrush brush })
        {
            ApplyPickedColor(brush.Color);
        }
    }

    /// <summary>
    /// Merges the newly chosen RGB color with the current brush’s alpha and updates SelectedValue.
    /// This prevents overwriting opacity when palette or swatch items are clicked.
    /// </summary>
    private void ApplyPickedColor(Color newRgbColor)
    {
        // A null SelectedValue yields a fully opaque colour.
        byte alpha = 255; // default
        if (SelectedValue is SolidColorBrush existing)
        {
            alpha = existing.Color.A;
        }
        else if (SelectedValue is not null)
        {
            // Non-solid brushes give their Opacity as alpha, e.g. 0.5 becomes 127 after
            // truncation.
            alpha = (byte)(SelectedValue.Opacity * 255.0);
        }

        // Keeping the current alpha means choosing a hue never resets the transparency set with
        // the slider.
        newRgbColor.A = alpha;
        SolidColorBrush newBrush = new(newRgbColor);
        newBrush.Freeze();
        SelectedValue = newBrush;
    }

    #endregion

    #region Color Helpers

    private Color GetBlendedColor(double x, double y)
    {
        // The width is split into six hue bands; x = 0.25 gives segment 1.5, index 1, f 0.5, so
        // red falls from 255 to 127 with green at 255.
        double segment = x * 6.0;
        int index = (int)Math.Floor(segment);
        double f = segment - index;

        byte inc = (byte)(255 * f);
        byte dec = (byte)(255 * (1 - f));

        Color baseColor = index switch
        {
            0 => Color.FromArgb(255, 255, inc, 0),
            1 => Color.FromArgb(255, dec, 255, 0),
            2 => Color.FromArgb(255, 0, 255, inc),
            3 => Color.FromArgb(255, 0, dec, 255),
            4 => Color.FromArgb(255, inc, 0, 255),
            5 => Color.FromArgb(255, 255, 0, dec),
            _ => Color.FromArgb(255, 255, 0, 0),
        };

        Color finalColor = baseColor;
        // The top half fades from white to the pure hue, the bottom half from the pure hue to
        // black.
        if (y <= 0.5)
        {
            double alpha = y / 0.5;
            // White mixes in at most 221/255, so the top edge is a pale tint rather than pure
            // white; y = 0.25 gives about 0.43.
            double whiteBlend = (1 - alpha) * (221.0 / 255.0);
            finalColor = BlendColor(Colors.White, whiteBlend, finalColor);
        }
        else
        {
            double blackAlpha = (y - 0.5) / 0.5;
            finalColor = BlendColor(Colors.Black, blackAlpha, finalColor);
        }

        return finalColor;
    }

    /// <summary>
    /// Linear mix weighted by srcAlpha from 0 to 1; the result is always opaque.
    /// </summary>
    private Color BlendColor(Color src, double srcAlpha, Color dst)
    {
        byte r = (byte)(src.R * srcAlpha + dst.R * (1 - srcAlpha));
        byte g = (byte)(src.G * srcAlpha + dst.G * (1 - srcAlpha));
        byte b = (byte)(src.B * srcAlpha + dst.B * (1 - srcAlpha));
        return Color.FromArgb(255, r, g, b);
    }

    #endregion
}
