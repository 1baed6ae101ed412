/*
 * Adds click-to-sort to a GridView-based ListView through attached properties. Setting IsEnabled
 * on a ListView hooks header Click events. A click finds the column's sort key from its
 * PropertyName attached value or its DisplayMemberBinding path, then replaces the sort of the
 * default collection view over ItemsSource. The last sorted header and direction are kept as
 * private attached values on the ListView itself, so each list keeps its own sort state and a
 * repeat click on the same header flips direction. A SortGlyphAdorner marks the sorted header and
 * is moved from the old header to the new one on each sort.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using ezZip.Adorners;

namespace ezZip.AttachedProperty;


public static class GridColHeaderAttachedProperty
{
    #region Is Enable

    /// <summary>
    /// Only has effect on a ListView; on any other element the change callback returns without
    /// hooking anything.
    /// </summary>
    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), 
            typeof(GridColHeaderAttachedProperty), new PropertyMetadata(false, OnIsEnabledChanged));

    public static void SetIsEnabled(DependencyObject obj, bool value)
    {
        obj.SetValue(IsEnabledProperty, value);
    }
    public static bool GetIsEnabled(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsEnabledProperty);
    }
    #endregion

    #region Sort Property

    /// <summary>
    /// Set on a GridViewColumn to name the item property to sort by; when blank, the column's
    /// DisplayMemberBinding path is used instead.
    /// </summary>
    public static readonly DependencyProperty PropertyNameProperty =
        DependencyProperty.RegisterAttached("PropertyName", typeof(string), 
            typeof(GridColHeaderAttachedProperty));

    public static void SetPropertyName(DependencyObject obj, string value)
    {
        obj.SetValue(PropertyNameProperty, value);
    }
    public static string GetPropertyName(DependencyObject obj)
    {
        return (string)obj.GetValue(PropertyNameProperty);
    }

    #endregion

    #region Text Alignment

    public static readonly DependencyProperty TextAlignmentProperty =
        DependencyProperty.RegisterAttached("TextAlignment", typeof(TextAlignment), 
            typeof(GridColHeaderAttachedProperty), new PropertyMetadata(TextAlignment.Left));                                                                          
    public static void SetTextAlignment(DependencyObject obj, TextAlignment value)
    {
        obj.SetValue(TextAlignmentProperty, value);
    }
    public static TextAlignment GetTextAlignment(DependencyObject obj)
    {
        return (TextAlignment)obj.GetValue(TextAlignmentProperty);
    }


    #endregion

    #region Sort

    /// <summary>
    /// Per-ListView memory of the header sorted last, read by DetermineSortDirection to detect a
    /// repeat click and by RemovePreviousGlyph to find the glyph to take down.
    /// </summary>
    private static readonly DependencyProperty SortedHeaderProperty =
        DependencyProperty.RegisterAttached("SortedHeader", typeof(GridViewColumnHeader),
            typeof(GridColHeaderAttachedProperty));

    private static void SetSortedHeader(DependencyObject obj, GridViewColumnHeader value)
    {
        obj.SetValue(SortedHeaderProperty, value);
    }
    private static GridViewColumnHeader? GetSortedHeader(DependencyObject obj)
    {
        return (GridViewColumnHeader?)obj.GetValue(SortedHeaderProperty);
    }

    /// <summary>
    /// Read only when the clicked header matches SortedHeader, which is saved together with this
    /// value, so its Ascending default never decides a first click.
    /// </summary>
    private static readonly DependencyProperty SortedDirectionProperty =
        DependencyProperty.RegisterAttached("SortedDirection", typeof(ListSortDirection),
            typeof(GridColHeaderAttachedProperty), new PropertyMetadata(ListSortDirection.Ascending));

    private static void SetSortedDirection(DependencyObject obj, ListSortDirection value)
    {
        obj.SetValue(SortedDirectionProperty, value);
    }
    private static ListSortDirection GetSortedDirection(DependencyObject obj)
    {
        return (ListSortDirection)obj.GetValue(SortedDirectionProperty);
    }

    #endregion


    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is not ListView listView) return;

        bool value = (bool)e.NewValue;

        // Column headers are buttons, so their Click bubbles up to the ListView as
        // Button.ClickEvent. Removal works with a fresh delegate because it points at the same
        // static method.
        var handler = new RoutedEventHandler(OnHeaderClick);

        if (value)
        {
            listView.AddHandler(Button.ClickEvent, handler);
        }
        else
        {
            listView.RemoveHandler(Button.ClickEvent, handler);
        }
    }

    private static void OnHeaderClick(object? sender, RoutedEventArgs e)
    {
        if (sender is not ListView listView) return;

        // Determine clicked Header
        if (e.OriginalSource is not GridViewColumnHeader header || header.Column == null) return;

        var propertyName = GetSortPropertyName(header.Column);
        if (string.IsNullOrWhiteSpace(propertyName)) return; // not defined PropertyName

        // With no ItemsSource there is no default view, so clicks do nothing until items are
        // bound.
        var view = CollectionViewSource.GetDefaultView(listView.ItemsSource);
        if (view == null) return;

        var newDirection = DetermineSortDirection(listView, header);

        ApplySort(view, propertyName, newDirection);

        // Must run before SetSortedHeader, because RemovePreviousGlyph reads the stored header to
        // find the old glyph; saving the new header first would leave the old glyph in place.
        UpdateSortGlyph(listView, header, newDirection);

        // save it in listView attached property
        SetSortedHeader(listView, header);
        SetSortedDirection(listView, newDirection);
    }

    /// <summary>
    /// An explicit PropertyName wins over the binding path; a column with neither gives null and
    /// cannot be sorted.
    /// </summary>
    private static string? GetSortPropertyName(GridViewColumn column)
    {
        var propertyName = GetPropertyName(column);
        if (!string.IsNullOrWhiteSpace(propertyName))
            return propertyName;

        // Try getting Path from Binding object.
        if (column.DisplayMemberBinding is Binding binding && binding.Path != null)
            return binding.Path.Path;

        return null;
    }

    private static ListSortDirection DetermineSortDirection(ListView listView, GridViewColumnHeader header)
    {
        // Example: the first click on Name gives Descending, a second click on Name flips it to
        // Ascending, and clicking Size next starts again at Descending.
        if (GetSortedHeader(listView) == header)
        {
            var current = GetSortedDirection(listView);
            return current == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
        }
        return ListSortDirection.Descending;
    }

    private static void ApplySort(ICollectionView view, string propertyName, ListSortDirection direction)
    {
        // DeferRefresh batches the clear and the add into one re-sort, and clearing first limits
        // the sort to the single clicked column.
        using (view.DeferRefresh())
        {
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription(propertyName, direction));
        }
    }

    private static void UpdateSortGlyph(ListView listView, GridViewColumnHeader newHeader, ListSortDirection direction)
    {
        // remove previous glyph
        RemovePreviousGlyph(listView);

        // add new glyph
        AddSortGlyph(newHeader, direction);
    }

    private static void RemovePreviousGlyph(ListView listView)
    {
        var oldHeader = GetSortedHeader(listView);
        // Nothing is stored before the first sort, so there is no glyph to remove.
        if (oldHeader is null) return;

        var adornerLayer = AdornerLayer.GetAdornerLayer(oldHeader);
        if (adornerLayer is null) return;

        var adorners = adornerLayer.GetAdorners(oldHeader);

        if (adorners is null) return;

        // Only sort glyphs are removed, so any other adorners on the header stay.
        foreach (var existing in adorners.OfType<SortGlyphAdorner>())
        {
            adornerLayer.Remove(existing);
        }
    }

    private static void AddSortGlyph(GridViewColumnHeader header, ListSortDirection direction)
    {
        var adornerLayer = AdornerLayer.GetAdornerLayer(header);

        // Without an adorner layer the sort still applies, just with no glyph shown.
        adornerLayer?.Add(new SortGlyphAdorner(header, direction));
    }
}
