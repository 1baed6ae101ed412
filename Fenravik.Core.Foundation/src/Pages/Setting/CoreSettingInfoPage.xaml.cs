/*
 * Code-behind for a settings page that shows a title, the current version, an update button with
 * its command, and a list of version history entries. Each value is a dependency property so the
 * page's XAML and a host can bind to it. The CLR properties only forward to GetValue and SetValue.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Fenravik.Core.Foundation.CustomControls;
using Fenravik.Core.Foundation.Models;

namespace Fenravik.Core.Foundation.Pages.Setting
{
    /// <summary>
    /// CoreSettingInfoPage.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CoreSettingInfoPage : CoreBaseSettingPage
    {
        /// <summary>
        /// XAML bindings and styles write the dependency property directly and skip this wrapper,
        /// so logic added to any setter here would not run for bound values.
        /// </summary>
        public string TitleText
        {
            get => (string)GetValue(TitleTextProperty);
            set => SetValue(TitleTextProperty, value);
        }

        public string Version
        {
            get => (string)GetValue(VersionProperty);
            set => SetValue(VersionProperty, value);
        }

        public string VersionLabelText
        {
            get => (string)GetValue(VersionLabelTextProperty);
            set => SetValue(VersionLabelTextProperty, value);
        }

        public bool ExistsUpdate
        {
            get => (bool)GetValue(ExistsUpdateProperty);
            set => SetValue(ExistsUpdateProperty, value);
        }

        public string UpdateButtonText
        {
            get => (string)GetValue(UpdateButtonTextProperty);
            set => SetValue(UpdateButtonTextProperty, value);
        }

        public ICommand? UpdateCommand
        {
            get => (ICommand?)GetValue(UpdateCommandProperty);
            set => SetValue(UpdateCommandProperty, value);
        }

        public string UpdateHistoryText
        {
            get => (string)GetValue(UpdateHistoryTextProperty);
            set => SetValue(UpdateHistoryTextProperty, value);
        }

        /// <summary>
        /// The ObservableCollection lets items that are added or removed after assignment reach a
        /// bound list without the property being reassigned.
        /// </summary>
        public ObservableCollection<CoreSettingVersionHistoryModel>? VersionHistories
        {
            get => (ObservableCollection<CoreSettingVersionHistoryModel>?)GetValue(VersionHistoriesProperty);
            set => SetValue(VersionHistoriesProperty, value);
        }

        /// <summary>
        /// The string properties default to an empty string rather than null, so a page with no
        /// values set still renders empty text.
        /// </summary>
        public static readonly DependencyProperty TitleTextProperty =
            DependencyProperty.Register(nameof(TitleText), typeof(string), typeof(CoreSettingInfoPage),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty VersionProperty =
            DependencyProperty.Register(nameof(Version), typeof(string), typeof(CoreSettingInfoPage),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty VersionLabelTextProperty =
            DependencyProperty.Register(nameof(VersionLabelText), typeof(string), typeof(CoreSettingInfoPage),
                new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty ExistsUpdateProperty =
            DependencyProperty.Register(nameof(ExistsUpdate), typeof(bool), typeof(CoreSettingInfoPage),
                new PropertyMetadata(false));

        public static readonly DependencyProperty UpdateButtonTextProperty =
            DependencyProperty.Register(nameof(UpdateButtonText), typeof(string), typeof(CoreSettingInfoPage),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Defaults to null, so there is no update action until a host assigns a command.
        /// </summary>
        public static readonly DependencyProperty UpdateCommandProperty =
            DependencyProperty.Register(nameof(UpdateCommand), typeof(ICommand), typeof(CoreSettingInfoPage),
                new PropertyMetadata(null));

        public static readonly DependencyProperty UpdateHistoryTextProperty =
            DependencyProperty.Register(nameof(UpdateHistoryText), typeof(string), typeof(CoreSettingInfoPage),
                new PropertyMetadata(string.Empty));

        /// <summary>
        /// The list defaults to null rather than a collection instance, because a default object in
        /// metadata would be shared by every page. A host assigns its own collection.
        /// </summary>
        public static readonly DependencyProperty VersionHistoriesProperty =
            DependencyProperty.Register(nameof(VersionHistories), typeof(ObservableCollection<CoreSettingVersionHistoryModel>),
                typeof(CoreSettingInfoPage),
                new PropertyMetadata(null));

        /// <summary>
        /// InitializeComponent loads the page's XAML; named elements and bindings do not exist
        /// until it runs.
        /// </summary>
        public CoreSettingInfoPage()
        {
            InitializeComponent();
        }
    }
}
