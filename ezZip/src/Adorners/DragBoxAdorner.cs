/*
 * Draws the rectangle passed to Update over the adorned element, using the DragBox.Background fill
 * and a 0.5-wide DragBox.BorderBrush pen; each Update stores the rectangle and schedules a redraw.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace ezZip.Adorners;

/// <summary>
///     선택 사각형
/// </summary>
internal class DragBoxAdorner : Adorner
{
    private Rect _rect;

    public DragBoxAdorner(UIElement adornedElement) : base(adornedElement)
    {
        // Mouse input passes through to the elements underneath.
        IsHitTestVisible = false;
    }

    public void Update(Rect rect)
    {
        _rect = rect;
        InvalidateVisual();
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        base.OnRender(drawingContext);

        var backgroundBrush = (SolidColorBrush)Application.Current.Resources["DragBox.Background"];
        var borderPen = new Pen((SolidColorBrush)Application.Current.Resources["DragBox.BorderBrush"], 0.5);

        drawingContext.DrawRectangle(backgroundBrush, borderPen, _rect);
    }
}
