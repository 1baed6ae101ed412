/*
 * Draws an open two-line chevron, 6 wide and 3 high, centered across the top of the adorned column
 * header. It points down for Descending and up otherwise. Each render builds a new frozen geometry
 * and strokes it with a 0.5-wide pen from the General.Foreground resource. The figures are not
 * filled, so only the stroke shows.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace ezZip.Adorners;

/// <summary>
///     정렬 방향
/// </summary>
public sealed class SortGlyphAdorner : Adorner
{
    private const double GlyphWidth = 6;
    private const double GlyphHeight = 3;
    private const double MarginTop = 1;
    private readonly ListSortDirection _direction;

    public SortGlyphAdorner(UIElement adornedElement, ListSortDirection direction)
        : base(adornedElement)
    {
        IsHitTestVisible = false;
        SnapsToDevicePixels = true;
        _direction = direction;
    }

    protected override void OnRender(DrawingContext dc)
    {
        // Centers the 6-wide glyph: a header 100 wide gives x = 47.
        var x = (((FrameworkElement)AdornedElement).ActualWidth - GlyphWidth) / 2;
        var y = MarginTop;

        // Rounding and then adding 0.5 puts the 0.5-wide stroke on pixel centers, so x 47 becomes
        // 47.5 and y 1 becomes 1.5.
        x = Math.Round(x) + 0.5;
        y = Math.Round(y) + 0.5;

        var geometry = CreateTriangleGeometry(x, y);

        var brush = (SolidColorBrush)Application.Current.Resources["General.Foreground"];
        var pen = new Pen(brush, 0.5);
        dc.DrawGeometry(brush, pen, geometry);
    }

    private StreamGeometry CreateTriangleGeometry(double x, double y)
    {
        StreamGeometry geometry = new();
        using (var context = geometry.Open())
        {
            if (_direction == ListSortDirection.Descending)
            {
                context.BeginFigure(new Point(x + 0, y + 0), false, false);
                context.LineTo(new Point(x + 3, y + 3), true, false);
                context.LineTo(new Point(x + 6, y + 0), true, false);
            }
            else
            {
                context.BeginFigure(new Point(x + 0, y + 3), false, false);
                context.LineTo(new Point(x + 3, y + 0), true, false);
                context.LineTo(new Point(x + 6, y + 3), true, false);
            }
        }

        geometry.Freeze();
        return geometry;
    }
}
