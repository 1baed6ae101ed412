/*
 * Backs the settings screen. The constructor loads saved passwords and auto-delete tasks, loads
 * the setting, and inserts two extra pages. Change detection joins the base check with a JSON
 * snapshot of the password list taken at load, and it re-runs on collection events and on item
 * property events. Dialog commands edit copies and write results back only when the dialog returns
 * true. File-association commands either call SetFTA directly or, on build 26100 and later, show
 * the Open With dialog. They then refresh each model on the UI dispatcher and raise
 * AllDefaultProgramEnable.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using ezZip.CustomControl;
using ezZip.Enums;
using ezZip.Enums.Extensions;
using ezZip.Model;
using ezZip.Pages.Setting;
using ezZip.Service;
using ezZip.View;
using Fenravik.Core.Foundation.UIComponents;
using Fenravik.Core.Foundation.ViewModels;
using Fenravik.Core.Utils;
using Fenravik.Core.Windows.Explorer;
using Fenravik.Core.Windows.Win32Api;
using Fenravik.Core.Wpf.CustomEventArgs;
using Fenravik.Core.Wpf.Services;
using SevenZipCore.Common.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ezZip.ViewModel
{
    /// <summary>
    /// 설정화면 뷰모델
    /// </summary>
    public sealed partial class SettingViewModel : CoreBaseSettingViewModel
    {
        /// <summary>
        /// CheckSettingChanged compares against this JSON. Edits that end where they started, such
        /// as deleting a row and re-adding identical data, count as no change.
        /// </summary>
        private string _originalPasswordsJson;  // snapshot JSON for compare on change detection

        #region Properties
        /// <summary>
        /// Windows 24H2 이상인지 여부
        /// </summary>
        public bool Upper24h2 => Environment.OSVersion.Version.Build >= 26100;

        /// <summary>
        /// 지원 파일의 연결된 프로그램 측정
        /// </summary>
        public List<FileAssociationModel> FileAssociations { get; } = Enum.GetValues(typeof(SevenZipCompressFormatEnum))
                                    .Cast<SevenZipCompressFormatEnum>()
                                    .Select(i => new FileAssociationModel(i, true))
                                    .ToList();

        /// <summary>
        /// 모든 확장자의 기본 프로그램 설정 여부
        /// </summary>
        public bool AllDefaultProgramEnable { get => FileAssociations.Any(i => i.Enable); }

        /// <summary>
        /// 암호 목록
        /// </summary>
        [ObservableProperty] ObservableCollection<PasswordModel> _passwords;

        /// <summary>
        /// 선택된 암호 목록
        /// </summary>
        [ObservableProperty] ObservableCollection<object> _selectedPasswords = new ObservableCollection<object>();

        /// <summary>
        /// 생성된 자동삭제 스케줄 목록
        /// </summary>
        [ObservableProperty] ObservableCollection<AutoDeleteTaskModel> _autoDeleteTasks;
        #endregion

        #region Constructors
        /// <summary>
        /// 설정화면 뷰모델 생성자
        /// </summary>
        /// <param name="startpageNameResourceKey">시작 페이지 이름 리소스 키</param>
        public SettingViewModel(string startpageNameResourceKey = null)
        {
            #region txtpw에 기존에 작성했던 암호 불러오기
            // The helper's results are copied into an ObservableCollection so that add, remove and
            // edit on the password page raise the events hooked below.
            ObservableCollection<PasswordModel> passwordCollection = new ObservableCollection<PasswordModel>();
            foreach (PasswordModel item in SettingHelper.GetPasswords())
            {
                passwordCollection.Add(item);
            }
            Passwords = passwordCollection;

            // snapshot for compare
            _originalPasswordsJson = JsonUtil.GetSnapshotJson(Passwords);

            // WPF weak event managers are used so these subscriptions do not keep the collection
            // or its items holding strong references to this view model.
            CollectionChangedEventManager.AddHandler(Passwords, OnPasswordsCollectionChanged);
            foreach (var item in Passwords)
            {
                // An empty property name makes PropertyChangedEventManager report every property
                // change of the item, so editing a caption or a password re-runs the comparison.
                PropertyChangedEventManager
                    .AddHandler(item, OnPasswordPropertyChanged, string.Empty);
            }
            #endregion

            #region 생성된 자동삭제 스케줄 목록 불러오기
            var autoDeleteTasks = new ObservableCollection<AutoDeleteTaskModel>();
            // A null result from the helper is treated as an empty list.
            foreach (var item in AutoDeleteTaskHelper.GetAutoDeleteTasks() ?? [])
            {
                autoDeleteTasks.Add(item);
            }
            AutoDeleteTasks = autoDeleteTasks;
            #endregion

            // Setting must be assigned before Initialize and before the custom pages are inserted,
            // because the overrides below cast it to SettingModel.
            Setting = SettingHelper.GetSetting();
            Initialize(Setting);
            InsertCustomPage(4, new CoreSettingPageComponent(this, "SettingMenu_DefaultProgram", "Setting_DefaultProgram_Info", typeof(UcDefaultProgramPage)));
            InsertCustomPage(5, new CoreSettingPageComponent(this, "SettingMenu_Password", "Setting_Pw_Caption", typeof(UcPasswordPage), null, true));
            // Called after the two inserts, so the start page key can also name one of the
            // inserted pages.
            CustomStartPage(startpageNameResourceKey);
        }

        private void OnPasswordsCollectionChanged(object s, NotifyCollectionChangedEventArgs e)
            => CheckSettingChanged();

        private void OnPasswordPropertyChanged(object sender, PropertyChangedEventArgs e)
            => CheckSettingChanged();
        #endregion

        #region Methods
        protected override bool IsLanguageChanged()
        {
            // True when the saved language's locale code differs from the one currently applied.
            return ((SettingModel)Setting).Language.ToLocaleCode() != Fenravik.Core.Wpf.Services.CoreLanguageManager.Instance.LanguageCode;
        }

        protected override string GetLanguageCode()
        {
            return ((SettingModel)Setting).Language.ToLocaleCode();
        }

        /// <summary>
        /// 앱의 설정값이 변경되었는지 확인 (항목 추가/삭제/수정/순서 모두 포함)
        /// </summary>
        protected override void CheckSettingChanged()
        {
            // The base result comes first. The OR means a matching password snapshot cannot clear
            // a change the base found, and a differing snapshot forces true.
            base.CheckSettingChanged();

            var currentJson = JsonUtil.GetSnapshotJson(Passwords);

            IsSettingChanged |= !string.Equals(_originalPasswordsJson, currentJson);
        }

        /// <summary>
        /// 앱의 설정값 저장
        /// </summary>
        protected override void Save()
        {
            // The theme is applied and the passwords are written before the base save runs.
            CoreThemeManager.Instance.ChangeTheme(((SettingModel)Setting).Theme);
            SettingHelper.SavePasswords(Passwords);
            base.Save();
        }
        #endregion

        #region Commands
        [RelayCommand]
        private void AddPassword()
        {
            // Existing captions are trimmed and matched case-insensitively, so " p1 " blocks a
            // generated "P1".
            var existingCaptions = new HashSet<string>(
                Passwords.Select(p => p.Caption.Trim()),
                StringComparer.OrdinalIgnoreCase);

            // The first unused number is chosen. With the prefix P and existing captions P1 and
            // p2, the loop tries P1 and then P2, both taken, and settles on P3.
            int candidate = 1;
            string caption;
            do
            {
                caption = $"{Properties.Resources.Setting_Create_Pw_Prefix}{candidate++}";
            } while (existingCaptions.Contains(caption));

            var viewmodel = new SettingEditPasswordViewModel(new PasswordModel(caption));
            // The new password is added only if the dialog returns true; the change events then
            // trigger the comparison.
            if (CoreViewManager.Instance.ShowDialog<SettingEditPasswordWindow>(viewmodel))
            {
                Passwords.Add(viewmodel.Password);
            }
        }

        [RelayCommand]
        void PasswordRowDoubleClick(CoreRelayCmdEventArgs<RoutedEventArgs> e)
        {
            if (SelectedPasswords.Count == 0) return;

            // Only the first selected row is edited. The dialog gets a clone, so cancelling leaves
            // the row untouched. On accept, fields are copied into the same instance, which stays
            // in the list.
            var data = (PasswordModel)SelectedPasswords[0];
            var viewmodel = new SettingEditPasswordViewModel(data.Clone());
            if (CoreViewManager.Instance.ShowDialog<SettingEditPasswordWindow>(viewmodel))
            {
                data.Caption = viewmodel.Password.Caption;
                data.Password = viewmodel.Password.Password;
            }
        }

        [RelayCommand]
        private void DeletePasswords()
        {
            if (SelectedPasswords.Count == 0) return;

            // OfType skips any selected entry that is not a PasswordModel.
            foreach (var item in SelectedPasswords.OfType<PasswordModel>())
            {
                Passwords.Remove(item);
            }
        }

        [RelayCommand]
        void KeyDownPasswordList(CoreRelayCmdEventArgs<KeyEventArgs> e)
        {
            // The Delete key deletes the selected rows, just like the delete command.
            if (e.EventArgs.Key == Key.Delete)
            {
                DeletePasswords();
            }
        }

        [RelayCommand]
        void OpenAutoDeletePeriod()
        {
            // Does nothing unless Setting is a SettingModel.
            if (Setting is not SettingModel setting) return;
            var viewmodel = new SettingAutoDeletePeriodViewModel(setting.AutoDeletePeriod);
            if (CoreViewManager.Instance.ShowDialog<SettingAutoDeletePeriodWindow>(viewmodel))
            {
                setting.AutoDeletePeriod = viewmodel.AutoDeletePeriod;
            }

        }

        [RelayCommand]
        void OpenAutoDeleteExFolder()
        {
            if (Setting is not SettingModel setting) return;

            // A new collection is handed to the dialog, so adding or removing folders there does
            // not affect the setting unless the dialog is accepted.
            var collection = new ObservableCollection<AutoDeleteExFolderModel>();
            foreach (var item in setting.AutoDeleteExceptFolders)
            {
                collection.Add(item);
            }

            var viewmodel = new SettingAutoDeleteExFolderViewModel(collection);
            if (CoreViewManager.Instance.ShowDialog<SettingAutoDeleteExFolderWindow>(viewmodel))
            {
                setting.AutoDeleteExceptFolders = viewmodel.AutoDeleteExceptFolders;
            }

        }

        [RelayCommand]
        void OpenAutoDeleteExKeyword()
        {
            if (Setting is not SettingModel setting) return;

            // Keywords are strings, so this copy fully isolates the dialog's edits until it is
            // accepted.
            var collection = new ObservableCollection<string>();
            foreach (var item in setting.AutoDeleteExceptKeywords)
            {
                collection.Add(item);
            }

            var viewmodel = new SettingAutoDeleteExKeywordViewModel(collection);
            if (CoreViewManager.Instance.ShowDialog<SettingAutoDeleteExKeywordWindow>(viewmodel))
            {
                setting.AutoDeleteExceptKeywords = viewmodel.AutoDeleteExceptKeywords;
            }
        }

        [RelayCommand]
        void OpenAutoDeleteTask()
        {
            // Same copy-then-replace pattern. On accept, the whole AutoDeleteTasks collection is
            // replaced by the dialog's collection.
            var collection = new ObservableCollection<AutoDeleteTaskModel>();
            foreach (var item in AutoDeleteTasks)
            {
                collection.Add(item);
            }

            var viewmodel = new SettingAutoDeleteTaskScheduleViewModel(collection);
            if (CoreViewManager.Instance.ShowDialog<SettingAutoDeleteTaskScheduleWindow>(viewmodel))
            {
                AutoDeleteTasks = viewmodel.AutoDeleteTasks;
            }
        }

        [RelayCommand]
        async Task SetAllDefaultProgramAsync()
        {
            if (Upper24h2) return;
            // This only checks that at least one format is enabled; if none is, nothing happens.
            // The loop below then sets every format, not just the enabled ones.
            var data = FileAssociations.Where(x => x.Enable)?.ToList();
            if (data.Count == 0) return;

            // The association writes run off the UI thread. For each format, SetFTA gets the
            // program name followed by the caption, plus the caption itself.
            await Task.Run(() =>
            {
                foreach (var info in FileAssociations)
                {
                    FileAssociationHelper.SetFTA(Fenravik.Core.EnvConfig.ProgramName + info.Caption, info.Caption);
                }
            });
            // Explorer is refreshed once, after all formats are written.
            Shell.RefreshExplorer();
            // 변경 사항 적용
            await Application.Current.Dispatcher.InvokeAsync(() =>
            {
                foreach (var info in FileAssociations)
                {
                    // The refreshes are marshalled to the UI dispatcher because the models are
                    // bound to the view.
                    info.Refresh();
                }
            });
            OnPropertyChanged(nameof(AllDefaultProgramEnable));
        }

        [RelayCommand]
        async Task SetDefaultProgramAsync(CoreRelayCmdEventArgs<EventArgs> e)
        {
            // The sender must be the setting item control; its DataContext is taken as the
            // FileAssociationModel to change.
            if (e.Sender is CcFileAssocSettingItem obj)
            {
                FileAssociationModel data = (FileAssociationModel)obj.DataContext;

                if (Upper24h2)
                {
                    // The window handle found by Id is passed to the Open With dialog.
                    await FileAssociationHelper.ShowOpenWithDialogAsync(
                        CoreViewManager.Instance.GetWindowHandle(Id), data.Caption);
                }
                else
                {
                    FileAssociationHelper.SetFTA(Fenravik.Core.EnvConfig.ProgramName + data.Caption, data.Caption);

                    Shell.RefreshExplorer();
                }

                // The single model is refreshed on the dispatcher before AllDefaultProgramEnable
                // is re-raised.
                await Application.Current.Dispatcher.InvokeAsync(() => data.Refresh());
                OnPropertyChanged(nameof(AllDefaultProgramEnable));
            }
        }
        #endregion
    }
}
