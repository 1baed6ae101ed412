using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace ezZip.Adorners;

/// <summary>
///     라인 이동 시각화
/// </summary>
internal class ListViewItemAdorner : Adorner
{
    /// <summary>
    /// Captures the dragged row as it looks when drawn, shown top-left aligned and unscaled.
    /// </summary>
    private readonly VisualBrush visualBrush;

    private Window? window;

    public ListViewItemAdorner(UIElement adornedElement)
        : base(adornedElement)
    {
        IsHitTestVisible = false;
        visualBrush = new VisualBrush(adornedElement);
        visualBrush.Stretch = Stretch.None;
        visualBrush.AlignmentX = AlignmentX.Left;
        visualBrush.AlignmentY = AlignmentY.Top;

        Loaded += (s, e) =>
        {
            // The handler is added on the whole window once the adorner loads, so the preview
            // follows the mouse even outside the row; it is removed when the adorner is taken out
            // of the adorner layer.
            window = Window.GetWindow(this);
            Mouse.AddMouseMoveHandler(window, OnMouseMove);
        };
        Unloaded += (s, e) => Mouse.RemoveMouseMoveHandler(window, OnMouseMove);
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (AdornedElement == null) return;

        //이벤트 발생 좌표
        var clientPosition = e.GetPosition(AdornerLayer.GetAdornerLayer(AdornedElement));

        //마우스 위치로 이동
        RenderTransform = new TranslateTransform(clientPosition.X, clientPosition.Y);
    }

    protected override void OnRender(DrawingContext drawingContext)
    {
        if (AdornedElement == null) return;

        //클릭 항목 좌표
        var itemPositionRelativeToHeader = AdornedElement.TransformToAncestor(Window.GetWindow(this))
            .Transform(new Point(0, 0));
        // Drawn at the row's window Y plus a 10 px offset, then moved by the transform to follow
        // the mouse.
        var cornerRect = new Rect(0, itemPositionRelativeToHeader.Y + 10
            , AdornedElement.RenderSize.Width, AdornedElement.RenderSize.Height);

        //드로잉
        drawingContext.DrawRectangle(visualBrush, null, cornerRect);
    }
}
