/*
 * Gives a ListView explorer-style column sorting through attached properties. Turning IsEnabled on
 * routes every button Click inside the ListView to OnHeaderClick. A header click resolves the
 * column's sort property and picks a direction from the header remembered on the ListView. It then
 * sets a comparer as CustomSort on the default view, or falls back to a SortDescription. The name
 * column keeps folders apart from files, other columns sort by value alone, and both comparers
 * keep BackWards entries on top. The previous glyph is found through the remembered header and
 * replaced before the new header and direction are stored.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using ezZip.AttachedProperty.Comparers;
using ezZip.Util;
using Fenravik.Core.Windows.Win32Api;

namespace ezZip.AttachedProperty
{
    /// <summary>
    ///     GridView - 파일 탐색기 스타일 업그레이드
    ///     1. 일반 컬럼은 폴더/파일 구분 없이 통합 정렬
    ///     2. 오름차/내림차 시각 표시
    ///     3. ".." 상위 폴더는 항상 최상단 고정
    /// </summary>
    public static class GridColHeaderExplorerAttachedProperty
    {
        /// <summary>
        /// Defaults to false; only a ListView reacts, adding or removing the Click handler when
        /// this changes.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.RegisterAttached("IsEnabled", typeof(bool),
                typeof(GridColHeaderExplorerAttachedProperty),
                new PropertyMetadata(false, OnIsEnabledChanged));

        /// <summary>
        /// Set on a GridViewColumn to name the property to sort by; if it is empty or whitespace,
        /// the column's DisplayMemberBinding path is used instead.
        /// </summary>
        public static readonly DependencyProperty PropertyNameProperty =
            DependencyProperty.RegisterAttached("PropertyName", typeof(string),
                typeof(GridColHeaderExplorerAttachedProperty), new PropertyMetadata(null));

        /// <summary>
        /// Set on the ListView. A column whose sort property equals this value, compared ordinally,
        /// gets the folder-grouping name sort, and both comparers read item names through it.
        /// </summary>
        public static readonly DependencyProperty NamePropertyNameProperty =
            DependencyProperty.RegisterAttached("NamePropertyName", typeof(string),
                typeof(GridColHeaderExplorerAttachedProperty), new PropertyMetadata("Name"));

        /// <summary>
        /// Set on the ListView; it names the property the comparers pass to
        /// ColumnUtil.IsDisplayType when checking for BackWards and Directory entries.
        /// </summary>
        public static readonly DependencyProperty DisplayTypePropertyNameProperty =
            DependencyProperty.RegisterAttached("DisplayTypePropertyName", typeof(string),
                typeof(GridColHeaderExplorerAttachedProperty), new PropertyMetadata("DisplayType"));

        /// <summary>
        /// Private per-ListView state: the header sorted last, used both to toggle direction and to
        /// find the glyph to remove.
        /// </summary>
        private static readonly DependencyProperty SortedHeaderProperty =
            DependencyProperty.RegisterAttached("SortedHeader", typeof(GridViewColumnHeader),
                typeof(GridColHeaderExplorerAttachedProperty));

        /// <summary>
        /// The direction applied last; it is read only when the same header is clicked again.
        /// </summary>
        private static readonly DependencyProperty SortedDirectionProperty =
            DependencyProperty.RegisterAttached("SortedDirection", typeof(ListSortDirection),
                typeof(GridColHeaderExplorerAttachedProperty), new PropertyMetadata(ListSortDirection.Ascending));

        public static void SetIsEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsEnabledProperty, value);
        }

        public static bool GetIsEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsEnabledProperty);
        }

        public static void SetPropertyName(DependencyObject obj, string value)
        {
            obj.SetValue(PropertyNameProperty, value);
        }

        public static string GetPropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(PropertyNameProperty);
        }

        public static void SetNamePropertyName(DependencyObject obj, string value)
        {
            obj.SetValue(NamePropertyNameProperty, value);
        }

        public static string GetNamePropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(NamePropertyNameProperty);
        }

        public static void SetDisplayTypePropertyName(DependencyObject obj, string value)
        {
            obj.SetValue(DisplayTypePropertyNameProperty, value);
        }

        public static string GetDisplayTypePropertyName(DependencyObject obj)
        {
            return (string)obj.GetValue(DisplayTypePropertyNameProperty);
        }

        private static void SetSortedHeader(DependencyObject obj, GridViewColumnHeader value)
        {
            obj.SetValue(SortedHeaderProperty, value);
        }

        private static GridViewColumnHeader GetSortedHeader(DependencyObject obj)
        {
            return (GridViewColumnHeader)obj.GetValue(SortedHeaderProperty);
        }

        private static void SetSortedDirection(DependencyObject obj, ListSortDirection value)
        {
            obj.SetValue(SortedDirectionProperty, value);
        }

        private static ListSortDirection GetSortedDirection(DependencyObject obj)
        {
            return (ListSortDirection)obj.GetValue(SortedDirectionProperty);
        }

        private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Setting IsEnabled on anything but a ListView does nothing.
            if (d is not ListView listView) return;

            var enabled = (bool)e.NewValue;
            var handler = new RoutedEventHandler(OnHeaderClick);

            // The handler sits on the ListView, so Click events from any ButtonBase inside it
            // arrive here; OnHeaderClick drops everything that is not a column header.
            if (enabled)
                listView.AddHandler(ButtonBase.ClickEvent, handler);
            else
                listView.RemoveHandler(ButtonBase.ClickEvent, handler);
        }

        private static void OnHeaderClick(object sender, RoutedEventArgs e)
        {
            // 1. 리스트뷰 및 헤더 유효성 검사
            if (sender is not ListView listView) return;
            // Clicks whose original source is not a header are ignored, and so are headers without
            // a Column.
            if (e.OriginalSource is not GridViewColumnHeader clickedHeader || clickedHeader.Column == null) return;

            // 2. 정렬 프로퍼티명 확보
            var propertyName = GetSortPropertyName(clickedHeader.Column);
            // A column with no PropertyName and no DisplayMemberBinding path cannot be sorted.
            if (string.IsNullOrWhiteSpace(propertyName)) return;

            // 3. 뷰 가져오기
            var itemsSource = listView.ItemsSource;
            // The default view is what the ListView shows, so sorting it reorders rows without
            // changing ItemsSource; a null ItemsSource gives no view, and the click is ignored.
            var view = CollectionViewSource.GetDefaultView(itemsSource);
            if (view == null) return;

            // 4. 정렬 방향 결정
            var direction = DetermineSortDirection(listView, clickedHeader);

            // 5. 정렬 적용 (이름 컬럼 vs 일반 컬럼 분기)
            if (IsNameColumn(listView, propertyName))
                // [이름 정렬]
                // - 오름차순: 폴더(Dir)가 파일(File)보다 위
                // - 내림차순: 폴더(Dir)가 파일(File)보다 아래
                ApplyNameExplorerSort(listView, view, propertyName, direction);
            else
                // [일반 정렬]
                // - 방향 무관하게 '..'이 항상 최상단
                // - 폴더/파일 구분 없이 혼합 정렬
                ApplySortPinnedEllipsis(listView, view, propertyName, direction);

            // 6. 시각적 효과(화살표) 업데이트
            UpdateSortGlyph(listView, clickedHeader, direction);
            // These are stored only after UpdateSortGlyph, because RemovePreviousGlyph reads the
            // previous header from this property.
            SetSortedHeader(listView, clickedHeader);
            SetSortedDirection(listView, direction);
        }

        /// <summary>
        ///     이름 컬럼 여부
        /// </summary>
        private static bool IsNameColumn(ListView listView, string propertyName)
        {
            // XAML에서 설정해준 NamePropertyName ("Name")과 비교
            return string.Equals(propertyName, GetNamePropertyName(listView), StringComparison.Ordinal);
        }

        /// <summary>
        ///     정렬 프로퍼티명: PropertyName 우선, 없으면 DisplayMemberBinding 경로
        /// </summary>
        private static string GetSortPropertyName(GridViewColumn column)
        {
            // An explicit value wins: a column with PropertyName "Size" sorts by Size even if its
            // binding path is different.
            var propertyName = GetPropertyName(column);
            if (!string.IsNullOrWhiteSpace(propertyName))
                return propertyName;

            // Only a plain Binding with a Path counts; any other DisplayMemberBinding yields null.
            if (column.DisplayMemberBinding is Binding binding && binding.Path != null)
                return binding.Path.Path;

            return null;
        }

        private static ListSortDirection DetermineSortDirection(ListView listView, GridViewColumnHeader header)
        {
            // Reclicking the remembered header flips its direction, while any other header,
            // including the very first click, starts at Descending. Example: clicking Date three
            // times gives Descending, Ascending, Descending, and then clicking Size gives
            // Descending again.
            if (GetSortedHeader(listView) == header)
                return GetSortedDirection(listView) == ListSortDirection.Ascending
                    ? ListSortDirection.Descending
                    : ListSortDirection.Ascending;
            return ListSortDirection.Descending;
        }

        /// <summary>
        ///     "일반 정렬" (날짜, 사이즈 등)
        ///     - 항상 '..'이 가장 위로 고정됨.
        ///     - 폴더/파일 구분 없이 순수 속성값으로 정렬.
        /// </summary>
        private static void ApplySortPinnedEllipsis(ListView listView, ICollectionView view, string propertyName,
            ListSortDirection direction)
        {
            // ListCollectionView인 경우: CustomSort 사용
            if (view is ListCollectionView listCollectionView)
            {
                var comparer = new ExplorerGeneralPinnedComparer(
                    propertyName,
                    GetNamePropertyName(listView),
                    GetDisplayTypePropertyName(listView),
                    direction);

                // Clearing and assigning inside one DeferRefresh makes the view re-sort only once,
                // when the block is disposed.
                using (listCollectionView.DeferRefresh())
                {
                    listCollectionView.SortDescriptions.Clear();
                    listCollectionView.CustomSort = comparer;
                }
            }
            // 일반 CollectionView인 경우: SortDescription 사용
            else
            {
                // Views other than ListCollectionView get a single SortDescription, so here there
                // is no BackWards pinning and no tie-break by name.
                using (view.DeferRefresh())
                {
                    view.SortDescriptions.Clear();
                    view.SortDescriptions.Add(new SortDescription(propertyName, direction));
                }
            }
        }

        /// <summary>
        ///     이름 정렬: 폴더와 파일을 분리하며, 각각의 그룹 내에서는 순수 이름순 정렬.
        ///     오름차순: 폴더 -> 파일
        ///     내림차순: 파일 -> 폴더
        /// </summary>
        private static void ApplyNameExplorerSort(ListView listView, ICollectionView view, string propertyName,
            ListSortDirection direction)
        {
            // The name sort needs CustomSort, so other view types fall back to a plain property
            // sort with no folder grouping.
            if (view is not ListCollectionView listCollectionView)
            {
                // Fallback: 만약 ListCollectionView가 아니면 단순 정렬 시도
                ApplySortPinnedEllipsis(listView, view, propertyName, direction);
                return;
            }

            // No sort property is passed, because this comparer orders by display type and name
            // only.
            var comparer = new ExplorerNameComparer(
                GetNamePropertyName(listView),
                GetDisplayTypePropertyName(listView),
                direction);

            using (listCollectionView.DeferRefresh())
            {
                listCollectionView.SortDescriptions.Clear();
                listCollectionView.CustomSort = comparer;
            }
        }

        private static void UpdateSortGlyph(ListView listView, GridViewColumnHeader newHeader, ListSortDirection direction)
        {
            // This runs before the new glyph is added, so reclicking the same header removes its
            // old arrow and draws one for the new direction.
            RemovePreviousGlyph(listView);
            AddSortGlyph(newHeader, direction);
        }

        private static void RemovePreviousGlyph(ListView listView)
        {
            // There is nothing to remove on the first sort, or when the old header has no adorner
            // layer.
            if (GetSortedHeader(listView) is not { } oldHeader) return;
            if (AdornerLayer.GetAdornerLayer(oldHeader) is not { } layer) return;

            var adorners = layer.GetAdorners(oldHeader);
            if (adorners == null) return;

            // Only SortGlyphAdorner instances are removed; any other adorners on the header stay.
            foreach (var adorner in adorners.OfType<Adorners.SortGlyphAdorner>()) layer.Remove(adorner);
        }

        private static void AddSortGlyph(GridViewColumnHeader header, ListSortDirection direction)
        {
            // Without an adorner layer no arrow appears, but the sort itself has already been
            // applied.
            AdornerLayer.GetAdornerLayer(header)?.Add(new Adorners.SortGlyphAdorner(header, direction));
        }
    }
}

#region 정렬 헬퍼 클래스 정의 (Comparer)

namespace ezZip.AttachedProperty.Comparers
{
    /// <summary>
    ///     [일반 속성 정렬] 날짜, 크기 등
    ///     - '..' 무조건 Top 고정
    /// </summary>
    internal sealed class ExplorerGeneralPinnedComparer : IComparer
    {
        private readonly string _displayTypeProp;
        private readonly ListSortDirection _direction;
        private readonly string _nameProp;

        private readonly string _sortProperty;

        public ExplorerGeneralPinnedComparer(
            string sortProperty,
            string nameProp,
            string displayTypeProp,
            ListSortDirection direction)
        {
            _sortProperty = sortProperty;
            _nameProp = nameProp;
            _displayTypeProp = displayTypeProp;
            _direction = direction;
        }

        /// <summary>
        /// The checks run in order: pinned entries, then the sort value, then the name. The
        /// direction flip at the end applies to the value and name results but not to the pin
        /// result.
        /// </summary>
        public int Compare(object x, object y)
        {
            // 1. 항상 최상단 고정: EntryDisplayTypeEnum.BackWards
            var xPinned = ColumnUtil.IsDisplayType(x, _displayTypeProp, Enums.EntryDisplayTypeEnum.BackWards);
            var yPinned = ColumnUtil.IsDisplayType(y, _displayTypeProp, Enums.EntryDisplayTypeEnum.BackWards);

            // If both entries are BackWards, or neither is, comparison continues with the sort
            // values.
            if (xPinned != yPinned)
                // xPinned가 true면 -1 (Top) 리턴
                // 이 로직은 오름차/내림차 상관없이 CompareTo 결과에 곱해지지 않으므로, 
                // 방향과 관계없이 항상 위(Top)로 올라옵니다.
                return xPinned ? -1 : 1;

            // 2. 값 비교
            var xVal = ColumnUtil.GetValue(x, _sortProperty);
            var yVal = ColumnUtil.GetValue(y, _sortProperty);

            // Two strings use ShellLight.StrCmpLogicalW and two IComparable values use CompareTo.
            // Everything else, nulls included, goes to Comparer.Default, which places null before
            // any value.
            int result;
            // 문자열 비교 (StrCmpLogicalW)
            if (xVal is string s1 && yVal is string s2)
                result = ShellLight.StrCmpLogicalW(s1, s2);
            else if (xVal is IComparable c1 && yVal is IComparable)
                result = c1.CompareTo(yVal);
            else
                result = Comparer.Default.Compare(xVal, yVal);

            // 3. 값이 같으면 이름으로 2차 정렬 (안정성 확보)
            if (result == 0)
            {
                // The tie-break is negated too, so equal values list names in reverse when
                // descending: two 4 KB files a.txt and b.txt put b.txt first.
                var nx = ColumnUtil.GetString(x, _nameProp);
                var ny = ColumnUtil.GetString(y, _nameProp);
                result = ShellLight.StrCmpLogicalW(nx, ny);
            }

            return _direction == ListSortDirection.Ascending ? result : -result;
        }
    }


    /// <summary>
    ///     [이름 정렬] 폴더/파일 그룹 분리
    ///     - 오름차순: Dir -> File
    ///     - 내림차순: File -> Dir
    ///     - EntryDisplayTypeEnum.BackWards : 방향 무관하게 항상 Top
    ///     - EntryDisplayTypeEnum.Directory 여부에 따른 그룹 분리 필수
    /// </summary>
    internal sealed class ExplorerNameComparer : IComparer
    {
        private readonly string _displayTypeProp;
        private readonly ListSortDirection _direction;
        private readonly string _nameProp;

        public ExplorerNameComparer(
            string nameProp,
            string displayTypeProp,
            ListSortDirection direction)
        {
            _nameProp = nameProp;
            _displayTypeProp = displayTypeProp;
            _direction = direction;
        }

        /// <summary>
        /// Example with '..', folder Docs and files a.txt and b.txt: ascending gives '..', Docs,
        /// a.txt, b.txt, and descending gives '..', b.txt, a.txt, Docs.
        /// </summary>
        public int Compare(object x, object y)
        {
            // 1. 항상 최상단 고정: EntryDisplayTypeEnum.BackWards
            var xPinned = ColumnUtil.IsDisplayType(x, _displayTypeProp, Enums.EntryDisplayTypeEnum.BackWards);
            var yPinned = ColumnUtil.IsDisplayType(y, _displayTypeProp, Enums.EntryDisplayTypeEnum.BackWards);

            if (xPinned != yPinned)
            {
                // 어떤 정렬 방향이든 .. 은 항상 맨 위
                return xPinned ? -1 : 1;
            }

            // 2. 폴더/파일 그룹핑 (핵심 로직)
            var xIsDir = ColumnUtil.IsDisplayType(x, _displayTypeProp, Enums.EntryDisplayTypeEnum.Directory);
            var yIsDir = ColumnUtil.IsDisplayType(y, _displayTypeProp, Enums.EntryDisplayTypeEnum.Directory);

            // The group result returns before the direction flip, so each direction is handled
            // explicitly here.
            if (xIsDir != yIsDir)
            {
                // 오름차순이 아닐 때(즉, 내림차순일 때)
                if (_direction != ListSortDirection.Ascending)
                {
                    // 내림차순: 파일이 위 -> File(-1) / Dir(1)
                    return xIsDir ? 1 : -1;
                }

                // 오름차순: 폴더가 위 -> Dir(-1) / File(1)
                return xIsDir ? -1 : 1;
            }

            // 3. 같은 그룹(둘 다 폴더거나 둘 다 파일) 내에서는 순수 이름순 정렬
            var nx = ColumnUtil.GetString(x, _nameProp);
            var ny = ColumnUtil.GetString(y, _nameProp);

            // Reached only when both entries share the same pin state and the same directory
            // state.
            var result = ShellLight.StrCmpLogicalW(nx, ny);

            // 방향 적용
            return _direction == ListSortDirection.Ascending ? result : -result;
        }
    }
}

#endregion
