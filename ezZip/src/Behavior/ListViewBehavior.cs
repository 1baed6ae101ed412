/*
 * Wires a ListView to view-model commands and adds rubber-band selection. Mouse, key and selection
 * events are forwarded to bindable ICommand properties wrapped in CoreRelayCmdEventArgs, and each
 * selection change copies the control's SelectedItem and SelectedItems into two-way bound
 * properties. In multi-select modes, a left press records a start point. Later mouse moves capture
 * the mouse, draw a DragBoxAdorner and select every realized item the box touches. Releasing the
 * button removes the box and clears IsDragging. The press, move and release handlers share
 * _startPoint and _adorner, so a drag box only appears after a press that set a start point.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using ezZip.Adorners;
using ezZip.Util;
using Microsoft.Xaml.Behaviors;
using Fenravik.Core.Wpf.CustomEventArgs;
using System.Collections.ObjectModel;

namespace ezZip.Behavior;

internal sealed class ListViewBehavior : Behavior<ListView>
{
    /// <summary>
    /// The default collection in metadata is a single instance shared by every behavior;
    /// OnSelectionChanged assigns a new collection rather than filling this one.
    /// </summary>
    public static readonly DependencyProperty SelectedItemsProperty =
        DependencyProperty.Register(nameof(SelectedItems), typeof(ObservableCollection<object>), typeof(ListViewBehavior),
            new FrameworkPropertyMetadata(new ObservableCollection<object>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty SelectedItemProperty =
        DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(ListViewBehavior),
            new FrameworkPropertyMetadata(default, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty CmdMouseDoubleClickProperty =
        DependencyProperty.Register(nameof(CmdMouseDoubleClick), typeof(ICommand), typeof(ListViewBehavior));

    public static readonly DependencyProperty CmdPreviewMouseDoubleClickProperty =
        DependencyProperty.Register(nameof(CmdPreviewMouseDoubleClick), typeof(ICommand), typeof(ListViewBehavior));

    public static readonly DependencyProperty CmdSelectionChangedProperty =
        DependencyProperty.Register(nameof(CmdSelectionChanged), typeof(ICommand), typeof(ListViewBehavior));

    public static readonly DependencyProperty CmdKeyDownProperty =
        DependencyProperty.Register(nameof(CmdKeyDown), typeof(ICommand), typeof(ListViewBehavior));

    public static readonly DependencyProperty IsEditableProperty =
        DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(ListViewBehavior));

    /// <summary>
    /// Two-way by default, so a bound view model sees true while the drag box is up and false after
    /// release.
    /// </summary>
    public static readonly DependencyProperty IsDraggingProperty =
        DependencyProperty.Register(nameof(IsDragging), typeof(bool), typeof(ListViewBehavior),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public object SelectedItem
    {
        get => GetValue(SelectedItemProperty);
        set => SetValue(SelectedItemProperty, value);
    }

    public ObservableCollection<object> SelectedItems
    {
        get => (ObservableCollection<object>)GetValue(SelectedItemsProperty);
        set => SetValue(SelectedItemsProperty, value);
    }

    public ICommand CmdMouseDoubleClick
    {
        get => (ICommand)GetValue(CmdMouseDoubleClickProperty);
        set => SetValue(CmdMouseDoubleClickProperty, value);
    }

    public ICommand CmdPreviewMouseDoubleClick
    {
        get => (ICommand)GetValue(CmdPreviewMouseDoubleClickProperty);
        set => SetValue(CmdPreviewMouseDoubleClickProperty, value);
    }

    public ICommand CmdSelectionChanged
    {
        get => (ICommand)GetValue(CmdSelectionChangedProperty);
        set => SetValue(CmdSelectionChangedProperty, value);
    }

    public ICommand CmdKeyDown
    {
        get => (ICommand)GetValue(CmdKeyDownProperty);
        set => SetValue(CmdKeyDownProperty, value);
    }

    public bool IsEditable
    {
        get => (bool)GetValue(IsEditableProperty);
        set => SetValue(IsEditableProperty, value);
    }

    public bool IsDragging
    {
        get => (bool)GetValue(IsDraggingProperty);
        set => SetValue(IsDraggingProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.MouseDoubleClick += OnMouseDoubleClick;
        AssociatedObject.SelectionChanged += OnSelectionChanged;
        AssociatedObject.PreviewMouseDoubleClick += OnPreviewMouseDoubleClick;
        AssociatedObject.MouseMove += OnMouseMove;
        AssociatedObject.KeyDown += OnKeyDown;
        AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
        AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.MouseDoubleClick -= OnMouseDoubleClick;
        AssociatedObject.SelectionChanged -= OnSelectionChanged;
        AssociatedObject.PreviewMouseDoubleClick -= OnPreviewMouseDoubleClick;
        AssociatedObject.MouseMove -= OnMouseMove;
        AssociatedObject.KeyDown -= OnKeyDown;
        AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
        AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
    }

    private void OnMouseDoubleClick(object s, RoutedEventArgs e)
    {
        // Double clicks that land inside a column header don't reach the command, so only clicks
        // on the list body run it.
        if (e.OriginalSource is DependencyObject source && VisualUtil.FindVisualParent<GridViewColumnHeader>(source) != null) return;

        CmdMouseDoubleClick?.Execute(new CoreRelayCmdEventArgs<RoutedEventArgs>(s, e));
    }

    private void OnSelectionChanged(object s, SelectionChangedEventArgs e)
    {
        SelectedItem = AssociatedObject.SelectedItem;

        // A new collection is built each time because setting the same instance again would raise
        // no property change, and the bound target would miss the new selection.
        var nextList = new ObservableCollection<object>();
        foreach (var item in AssociatedObject.SelectedItems)
        {
            nextList.Add(item);
        }
        SelectedItems = nextList;

        CmdSelectionChanged?.Execute(new CoreRelayCmdEventArgs<SelectionChangedEventArgs>(s, e));
    }

    private void OnKeyDown(object s, KeyEventArgs e)
    {
        CmdKeyDown?.Execute(new CoreRelayCmdEventArgs<KeyEventArgs>(s, e));
    }

    private void OnPreviewMouseDoubleClick(object s, MouseButtonEventArgs e)
    {
        CmdPreviewMouseDoubleClick?.Execute(new CoreRelayCmdEventArgs<MouseButtonEventArgs>(s, e));
    }

    private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        // Single selection has no drag box: the press only gives the list focus and records no
        // start point, so later moves and the release do nothing here.
        if (AssociatedObject.SelectionMode == SelectionMode.Single)
        {
            AssociatedObject.Focus();
            return;
        }

        // With Shift or Ctrl held, the ListView's own range and toggle selection handles the click
        // and no drag starts.
        if (Keyboard.IsKeyDown(Key.LeftShift) ||
            Keyboard.IsKeyDown(Key.RightShift) ||
            Keyboard.IsKeyDown(Key.LeftCtrl) ||
            Keyboard.IsKeyDown(Key.RightCtrl))
        {
            return;
        }

        var source = (DependencyObject)e.OriginalSource;

        // Presses on a header or a scroll bar are ignored, so sorting, resizing or scrolling never
        // starts a drag box.
        if (VisualUtil.FindVisualParent<GridViewColumnHeader>(source) != null || VisualUtil.FindVisualParent<ScrollBar>(source) != null) return;

        // A press on empty space outside any item clears the current selection before a possible
        // drag.
        if (VisualUtil.FindVisualParent<ListViewItem>(source) == null)
        {
            AssociatedObject.SelectedItems.Clear();
            AssociatedObject.Focus();
        }

        // Stored in ListView coordinates, the same space OnMouseMove measures in.
        _startPoint = e.GetPosition(AssociatedObject);
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (AssociatedObject.SelectionMode == SelectionMode.Single) return;

        if (e.LeftButton != MouseButtonState.Pressed) return;

        var ptCurrent = e.GetPosition(AssociatedObject);

        // No start point means the press was skipped above or the drag has already ended.
        if (_startPoint is null) return;
        if (_startPoint == ptCurrent) return;

        IsDragging = true;

        // Clamping keeps the box inside the list: with ActualWidth 300, a pointer at X 350 is
        // drawn at 300, and one at Y -20 is drawn at 0.
        var ptCurrentX = Math.Clamp(ptCurrent.X, 0, AssociatedObject.ActualWidth);
        var ptCurrentY = Math.Clamp(ptCurrent.Y, 0, AssociatedObject.ActualHeight);

        var clampedPoint = new Point(ptCurrentX, ptCurrentY);

        // A Rect built from two points orders the corners itself, so dragging up or left works the
        // same as dragging down or right.
        var selectionRect = new Rect(_startPoint.Value, clampedPoint);

        if (!AssociatedObject.IsFocused)
        {
            AssociatedObject.Focus();
        }

        // Capture keeps move and release events coming to the list while the pointer is outside
        // it.
        Mouse.Capture(AssociatedObject);

        // Created on the first move of a drag and reused until release.
        if (_adorner == null)
        {
            var adornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
            _adorner = new DragBoxAdorner(AssociatedObject);
            adornerLayer.Add(_adorner);
        }

        _adorner.Update(selectionRect);

        // Only items with a realized container are tested; items without one, such as items
        // scrolled out under virtualization, keep their selection state. Every tested item is set
        // either way, so items the box leaves again become unselected.
        foreach (var item in AssociatedObject.Items)
        {
            if (AssociatedObject.ItemContainerGenerator.ContainerFromItem(item) is not ListViewItem listViewItem) continue;

            Rect itemRect = new Rect(listViewItem.TranslatePoint(new Point(0, 0), AssociatedObject), new Size(listViewItem.ActualWidth, listViewItem.ActualHeight));
            listViewItem.IsSelected = selectionRect.IntersectsWith(itemRect);
        }
    }

    private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
    {
        if (AssociatedObject.SelectionMode == SelectionMode.Single) return;

        // A plain click also sets _startPoint, so it is cleared here even when no box was drawn;
        // mouse capture is only released if a drag box was shown.
        if (_startPoint is not null)
        {
            _startPoint = null;
            if (_adorner != null)
            {
                Mouse.Capture(null);
                var adornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
                adornerLayer?.Remove(_adorner);
                _adorner = null;
            }
            IsDragging = false;
        }
    }

    /// <summary>
    /// Null when no press is being tracked.
    /// </summary>
    private Point? _startPoint;

    /// <summary>
    /// Non-null only while a drag box is shown.
    /// </summary>
    private DragBoxAdorner? _adorner;
}
